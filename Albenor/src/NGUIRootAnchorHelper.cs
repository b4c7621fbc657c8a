/*
 * Pins a widget to one corner of the UIRoot at a fixed offset while keeping its size. Start falls
 * back to the GUI manager's UIRoot and to this object's own widget, and disables itself if either
 * is missing. It then caches the widget's size and calls ApplyAnchor, which sets all four anchor
 * edges from the root panel's scaled size. Only the four corner types set anchors.
 */
using UnityEngine;

public class NGUIRootAnchorHelper : MonoBehaviour
{
    public enum AnchorType
    {
        TL,
        T,
        TR,
        L,
        C,
        R,
        BL,
        B,
        BR,
    }

    public enum UpdateType
    {
        OnEnable,
        Update
    }

    public UIRoot root;
    public UIWidget owner;
    public UpdateType updateType = UpdateType.OnEnable;

    public AnchorType type;
    public int offsetX = 0;
    public int offsetY = 0;

    private UIPanel rootPanel;
    private int widthCache;
    private int heightCache;

    public void Start()
    {
        // NGUI anchors on this widget are only recomputed on enable, so per-frame anchor updates
        // do not override the offsets set here. An object without its own widget has none to set.
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.updateAnchors = UIRect.AnchorUpdate.OnEnable;
        }
        if (root == null)
        {
            root = AlbenorGUIManager.GetInstance().GetComponent<UIRoot>();
        }
        if (owner == null)
        {
            owner = GetComponent<UIWidget>();
        }
        if (owner == null || root == null)
        {
            enabled = false;
            return;
        }
        widthCache = owner.width;
        heightCache = owner.height;
        rootPanel = root.GetComponent<UIPanel>();
        ApplyAnchor();
    }

    public void ApplyAnchor()
    {
        switch (type)
        {
            // Example: root width 1280, offsetX 10 and cached width 200 give left 10 and right
            // -1070, so the widget spans 200 units starting 10 in from the root's left edge; the
            // vertical edges follow the same rule.
            case AnchorType.BL:
                int right = -((RelativeWidth - offsetX - widthCache));
                int top = -((RelativeHeight - offsetY - heightCache));
                owner.SetAnchor(root.gameObject, offsetX, offsetY, right, top);
                break;
            case AnchorType.BR:
                int left = ((RelativeWidth - offsetX - widthCache));
                int bottom = ((RelativeHeight - offsetY - heightCache));
                owner.SetAnchor(root.gameObject, left, offsetY, -offsetX, -bottom);
                break;
            case AnchorType.TR:
                int l = ((RelativeWidth - offsetX - widthCache));
                int b = ((RelativeHeight - offsetY - heightCache));
                owner.SetAnchor(root.gameObject, l, b, -offsetX, -offsetY);
                break;
            case AnchorType.TL:
                int rg = -((RelativeWidth - offsetX - widthCache));
                int tp = ((RelativeHeight - offsetY - heightCache));
                owner.SetAnchor(root.gameObject, offsetX, tp, rg, -offsetY);
                break;
            default:
                break;
        }
    }

    int RelativeHeight
    {
        // Scales the panel size by the root's activeHeight over the screen height; with panel
        // height 1080, activeHeight 720 and a 1080-pixel screen this gives 720. RelativeWidth uses
        // the same height ratio.
        get { return (int)(rootPanel.height * ((float) root.activeHeight / Screen.height)); }
    }

    int RelativeWidth
    {
        get { return (int)(rootPanel.width * ((float) root.activeHeight / Screen.height)); }
    }
}
