// Stand-in for NGUI's UIPanel: the depth, alpha and render queue of the widgets under it, and its
// clip region, which a scroll view moves through clipOffset. Nothing is drawn.
using System;
using UnityEngine;

public class UIPanel : UIRect
{
    public enum RenderQueue
    {
        Automatic,
        StartAt,
        Explicit
    }

    public enum Clipping
    {
        None,
        SoftClip
    }

    public delegate void OnClippingMoved(UIPanel panel);

    public RenderQueue renderQueue = RenderQueue.Automatic;
    public int startingRenderQueue = 3000;

    [NonSerialized]
    public OnClippingMoved onClipMove;

    [SerializeField]
    private int mDepth = 0;
    [SerializeField]
    private float mAlpha = 1f;
    [SerializeField]
    private Clipping mClipping = Clipping.None;
    [SerializeField]
    private Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField]
    private Vector2 mClipOffset = Vector2.zero;

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }

    /// <summary>
    /// The clip region before clipOffset: centre x, centre y, width, height.
    /// </summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (mClipOffset == value)
            {
                return;
            }
            mClipOffset = value;
            if (onClipMove != null)
            {
                onClipMove(this);
            }
        }
    }

    /// <summary>
    /// A clipped panel's width is its clip region's; any other panel is as wide as the screen.
    /// </summary>
    public float width
    {
        get { return mClipping != Clipping.None ? mClipRange.z : Screen.width; }
    }

    public float height
    {
        get { return mClipping != Clipping.None ? mClipRange.w : Screen.height; }
    }

    /// <summary>
    /// A clipped panel's rectangle is its clip region moved by clipOffset; any other panel covers the
    /// screen, in the units of the UIRoot above it.
    /// </summary>
    internal override void GetLocalRect(out Vector2 min, out Vector2 max)
    {
        if (mClipping != Clipping.None)
        {
            Vector2 center = new Vector2(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y);
            Vector2 half = new Vector2(mClipRange.z * 0.5f, mClipRange.w * 0.5f);
            min = center - half;
            max = center + half;
            return;
        }
        UIRoot root = GetComponentInParent<UIRoot>();
        float scale = root != null ? (float)root.activeHeight / Screen.height : 1f;
        max = new Vector2(Screen.width * scale * 0.5f, Screen.height * scale * 0.5f);
        min = new Vector2(-max.x, -max.y);
    }

    /// <summary>
    /// How far the rectangle from min to max (in the panel's space) must move to lie inside the
    /// panel's rectangle, or, when it is larger, to cover it.
    /// </summary>
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector2 areaMin;
        Vector2 areaMax;
        GetLocalRect(out areaMin, out areaMax);
        return new Vector3(ConstrainAxis(min.x, max.x, areaMin.x, areaMax.x), ConstrainAxis(min.y, max.y, areaMin.y, areaMax.y), 0f);
    }

    private static float ConstrainAxis(float min, float max, float areaMin, float areaMax)
    {
        bool fits = max - min <= areaMax - areaMin;
        if (fits ? min < areaMin : min > areaMin)
        {
            return areaMin - min;
        }
        if (fits ? max > areaMax : max < areaMax)
        {
            return areaMax - max;
        }
        return 0f;
    }
}
