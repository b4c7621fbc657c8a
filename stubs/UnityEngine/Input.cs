// Stand-in for the Unity engine's Input, Touch and TouchPhase: no device is read. The host (a test
// or the example) sets the left mouse button, the mouse position and the touches with
// EngineHost.SetMouse and EngineHost.SetTouches, as a device would.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static bool mouseDown;
        internal static Vector3 mouse;
        internal static Touch[] touchList = new Touch[0];

        /// <summary>
        /// Only the left button (0) is ever held.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseDown;
        }

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])touchList.Clone(); }
        }

        public static int touchCount
        {
            get { return touchList.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touchList[index];
        }
    }
}
