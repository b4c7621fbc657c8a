// Stand-in for NGUI's UIRect: the base of widgets and panels, with their alpha, their rectangle in
// their own space and when their anchors are applied.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public enum AnchorUpdate
    {
        OnEnable,
        OnUpdate,
        OnStart
    }

    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    public abstract float alpha { get; set; }

    /// <summary>
    /// The bottom-left and top-right corners in the object's own space.
    /// </summary>
    internal abstract void GetLocalRect(out Vector2 min, out Vector2 max);
}
