// Stand-in for NGUI's UIBasicSprite: a widget with a sprite type and, for filled sprites, the part
// of it that is filled.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced
    }

    [SerializeField]
    protected Type mType = Type.Simple;
    [SerializeField]
    protected float mFillAmount = 1f;

    public Type type
    {
        get { return mType; }
        set { mType = value; }
    }

    /// <summary>
    /// From 0 (empty) to 1 (full).
    /// </summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
