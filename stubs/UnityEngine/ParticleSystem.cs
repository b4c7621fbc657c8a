// Stand-in for the Unity engine's ParticleSystem and ParticleSystemRenderer: nothing is emitted or
// drawn. A system keeps its start rotation and its playback time, which runs with game time while
// it plays and stands still while it is paused.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool _playing;
        private float _time;
        private float _playedSince;

        public float startRotation;

        public float time
        {
            get { return _playing ? _time + (Time.time - _playedSince) : _time; }
        }

        public void Play()
        {
            if (!_playing)
            {
                _playing = true;
                _playedSince = Time.time;
            }
        }

        public void Pause()
        {
            if (_playing)
            {
                _time = time;
                _playing = false;
            }
        }

        /// <summary>
        /// Restarts the system and runs it forward by t seconds; it is left paused there.
        /// </summary>
        public void Simulate(float t)
        {
            _playing = false;
            _time = t;
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale;
    }
}
