// Stand-in for the Unity engine's AnimationCurve and Keyframe: a curve through its keys, evaluated
// between two keys as a straight line.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] mKeys;

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            mKeys = keys;
        }

        public Keyframe[] keys
        {
            get { return mKeys; }
            set { mKeys = value; }
        }

        /// <summary>
        /// Before the first key and after the last the curve keeps their values.
        /// </summary>
        public float Evaluate(float time)
        {
            if (mKeys == null || mKeys.Length == 0)
            {
                return 0f;
            }
            if (time <= mKeys[0].time)
            {
                return mKeys[0].value;
            }
            for (int i = 0; i < mKeys.Length - 1; i++)
            {
                Keyframe a = mKeys[i];
                Keyframe b = mKeys[i + 1];
                if (time <= b.time)
                {
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return mKeys[mKeys.Length - 1].value;
        }
    }
}
