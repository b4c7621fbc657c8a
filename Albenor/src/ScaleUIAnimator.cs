/*
 * Plays a two-stage scale on a UI. Setup stores the scales and durations; Play then sets a uniform
 * scale of from and tweens to the target over fromDuration. iTween sends OnScaleToBig, which
 * UIAnimEventHandler forwards to HandleScaleToBigComplete; that tweens to scale 1 over toDuration,
 * and the final OnUIAnimComplete reaches HandleAnimComplete. With Setup(0.5, 1.2, 0.2, 0.1), the
 * UI grows from 0.5 to 1.2 in 0.2 s, then settles at 1 in 0.1 s.
 */
using UnityEngine;

public class ScaleUIAnimator : UIAnimatorBase
{
    public ScaleUIAnimator()
    {
    }

    protected float mFromDuration;
    protected float mToDuration;
    protected float mOriginScale;
    protected float mTargetScale;

    public void Setup(float from, float to, float fromDuration, float toDuration)
    {
        mOriginScale = from;
        mTargetScale = to;
        mFromDuration = fromDuration;
        mToDuration = toDuration;
    }

    public override void Play(AAlbenorUIBase ui)
    {
        mTarget = ui;
        AddAnimHandler(ui.gameObject);
        ui.transform.localScale = new Vector3(mOriginScale, mOriginScale, mOriginScale);
        iTween.ScaleTo(ui.gameObject, iTween.Hash("target", ui.gameObject, "scale", new Vector3(mTargetScale, mTargetScale, mTargetScale),
                        "time", mFromDuration, "oncompletetarget", ui.gameObject, "oncomplete", "OnScaleToBig"));
    }

    public override void HandleAnimComplete()
    {
        RemoveAnimHandler(mTarget.gameObject);
        InvokeOnAnimComplete();
    }

    public void HandleScaleToBigComplete()
    {
        iTween.ScaleTo(mTarget.gameObject, iTween.Hash("target", mTarget.gameObject, "scale", Vector3.one,
            "time", mToDuration, "oncompletetarget", mTarget.gameObject, "oncomplete", "OnUIAnimComplete"));
    }
}
