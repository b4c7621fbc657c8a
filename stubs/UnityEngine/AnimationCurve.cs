// Stand-in for the Unity engine's AnimationCurve and Keyframe: a curve through its keys, evaluated
// between two keys as a cubic Hermite segment from their tangents.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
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
                    float span = b.time - a.time;
                    float s = (time - a.time) / span;
                    float s2 = s * s;
                    float s3 = s2 * s;
                    return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * span * a.outTangent
                        + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * span * b.inTangent;
                }
            }
            return mKeys[mKeys.Length - 1].value;
        }
    }
}
