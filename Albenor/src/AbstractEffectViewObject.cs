/*
 * Base for pooled visual effects tied to a source and a target creature. Spawn setup runs once per
 * use through TryInit, from Awake or from Startup, and Terminate undoes it so the next Startup
 * calls OnSpawned again. Subclasses advance themselves through FrameUpdate and report IsComplete;
 * pause state and a one-shot preprocessing flag are kept here.
 */
using UnityEngine;

/// <summary>
/// 特效类代码 基类
/// </summary>
public abstract class AbstractEffectViewObject : MonoBehaviour
{
    public static Transform DefaultRootNode = null;

    protected float bornTime;

    protected ICreatureBip _source;
    protected ICreatureBip _target;

    protected float additionRotation;
    private bool _inited;

    public event EffectViewEventDelegate effectViewEvent;

    public ICreatureBip Target { get { return _target; } }

    public abstract FXViewType effectType { get; }

    protected abstract void OnSpawned();
    protected abstract void OnDespawned();

    protected abstract void OnStartup();

    public abstract void FrameUpdate(float detlaTime);

    public abstract bool IsComplete { get; }

    private void Awake()
    {
        TryInit();
    }

    public void TryInit()
    {
        if (!_inited)
        {
            // bornTime uses scaled game time, while the pause start time uses real time.
            bornTime = Time.time;
            OnSpawned();
            _inited = true;
        }
    }

    public void Startup()
    {
        TryInit();
        OnStartup();
    }

    /// <summary>
    /// Clears _inited so a pooled instance runs OnSpawned again on its next Startup, and a pause
    /// still on, so that it runs again then.
    /// </summary>
    public void Terminate()
    {
        OnDespawned();
        _inited = false;
        _paused = false;
        _source = null;
        _target = null;
    }

    // 是否暂停
    protected bool Paused
    {
        get { return _paused; }
    }

    // 暂停开始时间
    protected float pauseBornTime { get { return _pauseBornTime; } }

    // 暂停
    public virtual void Pause()
    {
        _paused = true;
        // Real time keeps counting while Time.timeScale is zero.
        _pauseBornTime = Time.realtimeSinceStartup;
    }

    public virtual void Resume()
    {
        _paused = false;
        // Reactivates the GameObject whether or not it was deactivated.
        gameObject.SetActive(true);
    }

    private void SetSouceInternal(ICreatureBip source)
    {
        Transform sourceTransform = null;
        if (source != null)
        {
            sourceTransform = source.GetTransform;
        }
        // Parenting and then zeroing the local pose puts the effect exactly on the source; with a
        // null source it goes to the world origin with identity rotation.
        transform.parent = sourceTransform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        // Yaw in radians after alignment, e.g. a source facing 90 degrees gives about 1.571.
        additionRotation = transform.rotation.eulerAngles.y * Mathf.Deg2Rad;
        // Reparenting keeps the world pose, so the effect starts at the source but does not follow
        // it afterwards.
        transform.parent = DefaultRootNode;
    }

    private void SetTargetInternal(ICreatureBip target)
    {
        Transform targetTransform = null;
        if (target != null)
        {
            targetTransform = target.GetTransform;
            // Turns the effect to face the target; a null target leaves the rotation as it is.
            transform.LookAt(targetTransform);
        }

    }

    public virtual void SetSource(ICreatureBip source)
    {
        _source = source;
        SetSouceInternal(source);
    }

    public virtual void SetTarget(ICreatureBip target)
    {
        _target = target;
        SetTargetInternal(target);
    }

    protected virtual void DispatchEvent(EffectViewEventType type, object param = null)
    {
        if (effectViewEvent != null)
        {
            effectViewEvent(type, param);
        }
    }

    public virtual void Show(bool tf)
    {
        // Only the Renderer on this GameObject is toggled; child renderers keep their state.
        if (GetComponent("Renderer") != null)
        {
            GetComponent<Renderer>().enabled = tf;
        }
    }

    // 预处理标记
    private bool _prePrecessed;

    // 暂停
    private bool _paused;

    private float _pauseBornTime;

    public virtual void PreProcess()
    {
        // InternalPreProcess runs at most once until SetDirty clears the flag.
        if (!_prePrecessed)
        {
            _prePrecessed = true;
            InternalPreProcess();
        }
    }

    public virtual void SetDirty()
    {
        _prePrecessed = false;
    }

    public virtual bool IsDirty()
    {
        return !_prePrecessed;
    }

    public virtual void InternalPreProcess()
    {

    }

    protected int layer;

    public void SetLayer(int layer)
    {
        // 有穿透，不要在转一次来优化
        this.layer = layer;
    }

    public abstract void SetEffectParams(string[] effectParam);
}
