// Stand-in for NGUI's TweenAlpha: tweens the alpha of the object's widget or panel, held in x of the
// tweened value.
using UnityEngine;

public class TweenAlpha : UITweener
{
    /// <summary>
    /// Kept here when the object has no widget or panel.
    /// </summary>
    private float mAlpha = 1f;

    protected override Vector3 value
    {
        get
        {
            UIRect rect = GetComponent<UIRect>();
            return new Vector3(rect != null ? rect.alpha : mAlpha, 0f, 0f);
        }
        set
        {
            UIRect rect = GetComponent<UIRect>();
            if (rect != null)
            {
                rect.alpha = value.x;
            }
            mAlpha = value.x;
        }
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        return UITweener.Begin<TweenAlpha>(go, duration, new Vector3(alpha, 0f, 0f));
    }
}
