using UnityEngine;

/// <summary>
/// Plays a screen's animation and reports its end through OnAnimComplete. The animated object gets
/// a UIAnimEventHandler that hands the tween's messages back to the animator.
/// </summary>
public abstract class UIAnimatorBase
{
    protected AAlbenorUIBase mTarget;

    public event AlbenorSimpleDele OnAnimComplete;

    public abstract void Play(AAlbenorUIBase ui);

    public virtual void HandleAnimComplete()
    {
        InvokeOnAnimComplete();
    }

    protected void InvokeOnAnimComplete()
    {
        if (OnAnimComplete != null)
        {
            OnAnimComplete();
        }
    }

    protected void AddAnimHandler(GameObject go)
    {
        UIAnimEventHandler handler = AlbenorGeneralUtils.EnsureComponent<UIAnimEventHandler>(go);
        handler.owner = this;
    }

    protected void RemoveAnimHandler(GameObject go)
    {
        UIAnimEventHandler handler = go.GetComponent<UIAnimEventHandler>();
        if (handler != null)
        {
            UnityEngine.Object.Destroy(handler);
        }
    }
}
