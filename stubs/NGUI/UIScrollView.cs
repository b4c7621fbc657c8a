// Stand-in for NGUI's UIScrollView: content under a clipped panel, dragged along one axis. It takes
// the OnPress and OnDrag messages sent to its object, as NGUI's camera would send them: a drag moves
// the panel and its clip region the other way, so the content moves in the window; the end of the
// press raises onDragFinished.
using System;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;

    [NonSerialized]
    public OnDragNotification onDragFinished;

    private bool mPressed;

    public UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    /// <summary>
    /// The box around the active widgets under the scroll view, in the panel's space.
    /// </summary>
    public Bounds bounds
    {
        get
        {
            Bounds result = new Bounds(Vector3.zero, Vector3.zero);
            bool first = true;
            foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
            {
                Vector2 min;
                Vector2 max;
                widget.GetLocalRect(out min, out max);
                Vector3 a = transform.InverseTransformPoint(widget.transform.TransformPoint(min));
                Vector3 b = transform.InverseTransformPoint(widget.transform.TransformPoint(max));
                if (first)
                {
                    result = new Bounds(a, Vector3.zero);
                    first = false;
                }
                result.Encapsulate(a);
                result.Encapsulate(b);
            }
            return result;
        }
    }

    /// <summary>
    /// Scrolls back to the start: the top of the content (the left when horizontal) at the top (the
    /// left) of the clip region.
    /// </summary>
    public void ResetPosition()
    {
        Bounds content = bounds;
        Vector2 min;
        Vector2 max;
        panel.GetLocalRect(out min, out max);
        if (movement == Movement.Vertical)
        {
            MoveRelative(new Vector3(0f, max.y - content.max.y, 0f));
        }
        else
        {
            MoveRelative(new Vector3(min.x - content.min.x, 0f, 0f));
        }
    }

    private void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        Vector2 offset = panel.clipOffset;
        panel.clipOffset = new Vector2(offset.x - relative.x, offset.y - relative.y);
    }

    void OnPress(bool pressed)
    {
        bool wasPressed = mPressed;
        mPressed = pressed;
        if (wasPressed && !pressed && onDragFinished != null)
        {
            onDragFinished();
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (movement == Movement.Vertical)
        {
            MoveRelative(new Vector3(0f, delta.y, 0f));
        }
        else
        {
            MoveRelative(new Vector3(delta.x, 0f, 0f));
        }
    }
}
