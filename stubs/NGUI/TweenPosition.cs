// Stand-in for NGUI's TweenPosition: tweens the object's local position.
using UnityEngine;

public class TweenPosition : UITweener
{
    protected override Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        return UITweener.Begin<TweenPosition>(go, duration, pos);
    }
}
