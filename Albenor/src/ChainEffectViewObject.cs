/*
 * Moves a chain effect straight toward a target's bone at a set speed, holds it there for
 * stayTime, then reports a hit and the end. SetSource places it at the source bone and OnStartup
 * attaches the visual child there, so SetSource must run before OnStartup. FrameUpdate moves first
 * and then checks the horizontal gap. Once the gap is within _endAreaRadius it starts counting
 * stay time, and completion comes on a later frame when that count passes stayTime. Pause and
 * Resume work by zeroing and restoring speed.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

// 绑定连锁技效果
public class ChainEffectViewObject : AbstractEffectViewObject
{

    public GameObject effectPrefab;
    public float speed = 0.0f;
    public float _endAreaRadius = 1.5f; // 到目标多近时算命中

    public Vector3 offsetPosition;
    public Quaternion direction;

    public string StartPos;
    public string TargetPos;

    private GameObject _effectObj;

    private Transform _sourceTransform;// 发射源
    private Transform _targetTransform;// 射击的目标

    public float stayTime = 0.0f; // 在触及目标之后停留时间

    private Vector3 _bulletDirection;// 子弹朝向

    private Vector3 _vec = Vector3.zero;

    private float currentStayTime;
    private bool stayState = false;

    private bool isComplete = false;

    private float speedBackup;

    public override FXViewType effectType
    {
        get { return FXViewType.Chain; }
    }

    public GameObject effectObj
    {
        get
        {
            return _effectObj;
        }
    }

    protected override void OnSpawned()
    {
        isComplete = false;
        _vec = Vector3.zero;
    }

    protected override void OnDespawned()
    {
        // Without this, a despawn while paused would leave speed at 0 for the next use of this
        // object.
        stayState = false;
        if (Paused)
        {
            speed = speedBackup;
        }
        Destroy(_effectObj);
    }

    public override bool IsComplete
    {
        get { return isComplete; }
    }

    public override void FrameUpdate(float detlaTime)
    {
        if (_sourceTransform != null && _targetTransform != null)
        {
            UpdatePosition();
            Vector3 distance = _targetTransform.position - transform.position;

            if (stayState)
            {
                // Counting uses the update's delta and starts on the frame after arrival, so with
                // stayTime 0 the hit comes one frame after reaching the target.
                currentStayTime += detlaTime;
                if (currentStayTime > stayTime)
                {
                    isComplete = true;
                }
            }

            // GetDistance returns the squared horizontal gap, so it is compared with the squared
            // radius: a radius of 1.5 gives 2.25.
            if (GetDistance(distance) < _endAreaRadius * _endAreaRadius && !stayState)
            {
                stayState = true;
                currentStayTime = 0.0f;
            }
            else
            {
                _bulletDirection = distance;
            }

            if (isComplete)
            {
                DispatchEvent(EffectViewEventType.BulletHit);
                DispatchEvent(EffectViewEventType.EndEvent);
            }
        }
    }

    // 自己移动
    private void UpdatePosition()
    {
        if (transform != null && _targetTransform != null)
        {
            Vector3 checkPos = _targetTransform.position - transform.position;
            // _vec holds last frame's z heading. If the target now lies on the other side along z,
            // the effect has overshot and snaps onto the target; for example, a forward heading
            // last frame and a z gap of -0.3 now give a negative product.
            if (_vec != Vector3.zero && _vec.z * checkPos.z < 0)
            {
                transform.position = _targetTransform.position;
                return;
            }

            if (checkPos.normalized.z > 0)
            {
                _vec = Vector3.forward;
            }
            else
            {
                _vec = Vector3.back;
            }

            // Within the radius it lands exactly on the target; otherwise it steps speed times the
            // frame time along the full 3D direction.
            if (checkPos.sqrMagnitude < _endAreaRadius * _endAreaRadius)
            {
                transform.position = _targetTransform.position;
            }
            else
            {
                checkPos.Normalize();
                transform.position = transform.position + (checkPos*speed*Time.deltaTime);
            }
        }
    }

    // 子弹到目标距离
    private float GetDistance(Vector3 pos)
    {
        // Height is left out, so a target above or below still counts as near.
        float distance = Mathf.Pow(pos.x, 2) + Mathf.Pow(pos.z, 2);
        return distance;
    }

    public override void SetSource(ICreatureBip source)
    {
        _source = source;
        if (source != null)
        {
            _sourceTransform = _source.FindBone(StartPos);
            // If the named bone is not found, the creature's root transform is used.
            if (_sourceTransform == null)
            {
                _sourceTransform = _source.GetTransform;
            }
            transform.position = _sourceTransform.position;
            
        }
    }

    public override void SetTarget(ICreatureBip target)
    {
        base.SetTarget(target);

        _target = target;
        if (target != null)
        {
            _targetTransform = _target.FindBone(TargetPos);
            if (_targetTransform == null)
            {
                _targetTransform = _target.GetTransform;
            }
        }
        else
        {
            // A null target clears the transform, and FrameUpdate then does nothing.
            _targetTransform = null;
        }
    }

    protected override void OnStartup()
    {
        if (_effectObj == null)
        {
            // Needs _sourceTransform from SetSource; the parenting steps below then reset this
            // placement.
            _effectObj = Instantiate(effectPrefab.gameObject, _sourceTransform.position + offsetPosition, direction) as GameObject;
        }
        else
        {
            _effectObj.SetActive(true);
        }

        _effectObj.transform.parent = transform;
        _effectObj.transform.localPosition = offsetPosition;
        _effectObj.transform.localRotation = direction;

        Renderer[] renderers = _effectObj.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            if (r != null)
            {
                r.gameObject.layer = LayerConfig.SkillLayer;
            }
        }

        ParticleSystem particle = _effectObj.GetComponent<ParticleSystem>();
        if (particle != null)
        {
            particle.Play();
        }
    }

    public override void SetEffectParams(string[] effectParam)
    {
    }

    public override void Pause()
    {
        bool paused = Paused;
        base.Pause();
        // Speed is saved and zeroed so UpdatePosition stands still; Resume puts it back. A second
        // Pause keeps the speed saved by the first.
        if (!paused)
        {
            speedBackup = speed;
        }
        speed = 0;
    }

    public override void Resume()
    {
        base.Resume();
        speed = speedBackup;
    }
}
