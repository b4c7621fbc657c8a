// Stand-in for NGUI's TweenRotation: tweens the object's local rotation from its Euler angles to
// the Euler angles `to`, angle by angle, so -1 to -359 turns almost a full circle.
using UnityEngine;

public class TweenRotation : UITweener
{
    public Vector3 to
    {
        get { return mTo; }
        set { mTo = value; }
    }

    protected override Vector3 value
    {
        get { return transform.localRotation.eulerAngles; }
        set { transform.localRotation = Quaternion.Euler(value); }
    }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        return UITweener.Begin<TweenRotation>(go, duration, rot.eulerAngles);
    }
}
