// Stand-in for NGUI's UIWidget: a rectangle of a size, depth and colour, centred on its object, that
// can be anchored to the rectangle of another widget or panel. Nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
    [SerializeField]
    protected Color mColor = Color.white;
    [SerializeField]
    protected int mWidth = 100;
    [SerializeField]
    protected int mHeight = 100;
    [SerializeField]
    protected int mDepth = 0;

    [SerializeField]
    protected GameObject mAnchorTarget;
    [SerializeField]
    protected int mAnchorLeft;
    [SerializeField]
    protected int mAnchorBottom;
    [SerializeField]
    protected int mAnchorRight;
    [SerializeField]
    protected int mAnchorTop;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public void SetDimensions(int w, int h)
    {
        mWidth = w;
        mHeight = h;
    }

    internal override void GetLocalRect(out Vector2 min, out Vector2 max)
    {
        min = new Vector2(-mWidth * 0.5f, -mHeight * 0.5f);
        max = new Vector2(mWidth * 0.5f, mHeight * 0.5f);
    }

    /// <summary>
    /// Anchors the edges to the rectangle of go (a widget or a panel): each edge keeps its offset in
    /// pixels from the same edge of go.
    /// </summary>
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        mAnchorTarget = go;
        mAnchorLeft = left;
        mAnchorBottom = bottom;
        mAnchorRight = right;
        mAnchorTop = top;
        UpdateAnchors();
    }

    void OnEnable()
    {
        if (updateAnchors == AnchorUpdate.OnEnable)
        {
            UpdateAnchors();
        }
    }

    void Start()
    {
        if (updateAnchors == AnchorUpdate.OnStart)
        {
            UpdateAnchors();
        }
    }

    void Update()
    {
        if (updateAnchors == AnchorUpdate.OnUpdate)
        {
            UpdateAnchors();
        }
    }

    /// <summary>
    /// Sets the size and position from the anchor target's corners, taken into the parent's space.
    /// </summary>
    protected void UpdateAnchors()
    {
        if (mAnchorTarget == null)
        {
            return;
        }
        UIRect target = mAnchorTarget.GetComponent<UIRect>();
        if (target == null)
        {
            return;
        }
        Vector2 min;
        Vector2 max;
        target.GetLocalRect(out min, out max);
        Vector3 bottomLeft = target.transform.TransformPoint(min);
        Vector3 topRight = target.transform.TransformPoint(max);
        Transform parent = transform.parent;
        if (parent != null)
        {
            bottomLeft = parent.InverseTransformPoint(bottomLeft);
            topRight = parent.InverseTransformPoint(topRight);
        }
        float left = bottomLeft.x + mAnchorLeft;
        float bottom = bottomLeft.y + mAnchorBottom;
        float right = topRight.x + mAnchorRight;
        float top = topRight.y + mAnchorTop;
        mWidth = Mathf.RoundToInt(right - left);
        mHeight = Mathf.RoundToInt(top - bottom);
        transform.localPosition = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, transform.localPosition.z);
    }
}
