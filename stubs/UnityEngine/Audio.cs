// Stand-in for the Unity engine's sound output. An AudioClip is a silent placeholder that only has a
// length; an AudioSource keeps its clip, volume, mute and loop and plays the clip for its length in
// frame time (real time, as the engine's sound does not follow timeScale). Nothing is heard.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Seconds of sound, read from the asset.
        /// </summary>
        public float length;
    }

    public sealed class AudioSource : Behaviour
    {
        private AudioClip _clip;
        private float _volume = 1f;
        private bool _mute;
        private bool _loop;
        private bool _playing;
        private bool _paused;
        private float _position;
        private float _startTime;

        /// <summary>
        /// A new clip stops the one that plays.
        /// </summary>
        public AudioClip clip
        {
            get { return _clip; }
            set
            {
                if (_clip != value)
                {
                    Stop();
                }
                _clip = value;
            }
        }

        public float volume
        {
            get { return _volume; }
            set { _volume = value; }
        }

        public bool mute
        {
            get { return _mute; }
            set { _mute = value; }
        }

        /// <summary>
        /// A looping clip starts over at its end; when the loop is turned off it plays to its end.
        /// </summary>
        public bool loop
        {
            get { return _loop; }
            set
            {
                if (isPlaying)
                {
                    _position = Played();
                    _startTime = Time.realtimeSinceStartup;
                }
                _loop = value;
            }
        }

        /// <summary>
        /// True from Play until the clip ends (never when it loops), a pause or a stop.
        /// </summary>
        public bool isPlaying
        {
            get { return _playing && _clip != null && (_loop || Played() < _clip.length); }
        }

        /// <summary>
        /// Seconds into the clip.
        /// </summary>
        private float Played()
        {
            float played = _position + Time.realtimeSinceStartup - _startTime;
            return _loop && _clip.length > 0f ? played % _clip.length : played;
        }

        /// <summary>
        /// Resumes a paused source; otherwise plays the clip from its start.
        /// </summary>
        public void Play()
        {
            if (!_paused)
            {
                _position = 0f;
            }
            _paused = false;
            _playing = true;
            _startTime = Time.realtimeSinceStartup;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                _position = Played();
                _playing = false;
                _paused = true;
            }
        }

        public void UnPause()
        {
            if (_paused)
            {
                Play();
            }
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _position = 0f;
        }
    }
}
