// Stand-in for NGUI's UITweener: the base of the tweens. Each frame it moves its factor from 0 to 1
// over duration by Time.deltaTime, shapes it with animationCurve and sets the tween's value that far
// from its start to its end. Once ends at 1, disables the tween and runs onFinished; Loop starts
// over; PingPong goes back and forth.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public Style style = Style.Once;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private Vector3 mFrom;
    protected Vector3 mTo;
    private float mFactor;
    private float mDirection = 1f;

    void Update()
    {
        mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection;
        if (style == Style.Loop && mFactor > 1f)
        {
            mFactor -= Mathf.FloorToInt(mFactor);
        }
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mFactor = Mathf.Clamp01(mFactor);
            mDirection = -mDirection;
        }
        if (style == Style.Once && mFactor >= 1f)
        {
            mFactor = 1f;
            Sample(1f);
            // Disabled first, so a delegate may begin this tween again.
            enabled = false;
            EventDelegate.Execute(onFinished);
            return;
        }
        Sample(mFactor);
    }

    private void Sample(float factor)
    {
        factor = animationCurve != null ? animationCurve.Evaluate(factor) : factor;
        value = mFrom * (1f - factor) + mTo * factor;
    }

    /// <summary>
    /// What the tween moves: a position, a scale, Euler angles, or an alpha in x.
    /// </summary>
    protected abstract Vector3 value { get; set; }

    public void SetStartToCurrentValue()
    {
        mFrom = value;
    }

    public void SetEndToCurrentValue()
    {
        mTo = value;
    }

    /// <summary>
    /// The object's tween of that type, added when it has none, started again from the beginning
    /// from its current value to the given one with the new duration. Its style, curve and
    /// onFinished stay as they were.
    /// </summary>
    protected static T Begin<T>(GameObject go, float duration, Vector3 to) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.duration = duration;
        comp.enabled = true;
        comp.mFrom = comp.value;
        comp.mTo = to;
        return comp;
    }
}
