/*
 * Tweens a GameObject between two positions with iTween, using the values stored by Setup, which
 * must run before Play. Play snaps the object to _from and starts the move; iTween sends
 * OnUIAnimUpdate and OnUIAnimComplete to that object, and HandleAnimComplete removes the handler
 * that AddAnimHandler attached and raises completion. With no object set, Play does nothing.
 */
using UnityEngine;

public class MoveUIAnimator : UIAnimatorBase
{
    public MoveUIAnimator()
    {
    }

    //! 动画参数
    protected Vector3 _from;
    protected Vector3 _to;
    protected float _duration;
    protected GameObject _moveObj;
    protected bool _isLocalPos;

    public void Setup(GameObject go, Vector3 from, Vector3 to, float duration, bool isLocal = true)
    {
        _moveObj = go;
        _from = from;
        _to = to;
        _duration = duration;
        _isLocalPos = isLocal;
    }

    public override void Play(AAlbenorUIBase ui)
    {
        if (_moveObj == null) return;
        AddAnimHandler(_moveObj);
        _moveObj.transform.localPosition = _from;
        iTween.MoveTo(_moveObj,
            iTween.Hash("target", _moveObj, "position", _to, "islocal", _isLocalPos, "time", _duration,
             "oncompletetarget", _moveObj, "oncomplete", "OnUIAnimComplete", "onupdatetarget", _moveObj, "onupdate", "OnUIAnimUpdate"));
    }

    public override void HandleAnimComplete()
    {
        RemoveAnimHandler(_moveObj);
        InvokeOnAnimComplete();
    }
}
