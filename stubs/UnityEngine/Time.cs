// Stand-in for the Unity engine's Time: frame time that advances as EngineHost runs frames.
namespace UnityEngine
{
    public static class Time
    {
        private static float _timeScale = 1f;

        public static float deltaTime { get; private set; }

        public static float time { get; private set; }

        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value; }
        }

        /// <summary>
        /// Game time follows timeScale; real time follows the frame's length.
        /// </summary>
        internal static void Advance(float frameLength)
        {
            frameCount++;
            deltaTime = frameLength * _timeScale;
            time += deltaTime;
            realtimeSinceStartup += frameLength;
        }
    }
}
