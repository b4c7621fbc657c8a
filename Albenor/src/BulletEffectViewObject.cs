/*
 * Flies a bullet effect from a source creature's bone to a target's bone and reports a hit once it
 * gets close. OnSpawned picks a motion object by type. SetSource and SetTarget place the bullet
 * and resolve both transforms, and OnStartup builds the visual child and passes either speed and
 * radius or a launch velocity to the motion object. The parabola case reads both transforms at
 * startup, so both setters must run before OnStartup. SetTarget also reads _source, so SetSource
 * has to come first. FrameUpdate lets the motion object move this transform on each unpaused
 * frame, then checks the horizontal gap.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

public class BulletEffectViewObject : AbstractEffectViewObject
{
    public GameObject effectPrefab;
    public float speed = 0.0f;
    public float _endAreaRadius = 0.2f; // 到目标多近时算命中
    public float angle = 30f; // 抛物线运动初始角度

    public Vector3 offsetPosition;
    public Quaternion direction;
    public BulletEffectViewType type = BulletEffectViewType.Line; // 特效类型

    public string StartPos;
    public string TargetPos;

    public Vector3 startOffset = Vector3.zero;
    private GameObject _effectObj;

    private Transform _sourceTransform;// 发射源
    private Transform _targetTransform;// 射击的目标

    private BulletTypeBase bulletView; // 子弹运动逻辑
    private bool isComplete = false;

    public override FXViewType effectType
    {
        get { return FXViewType.Bullet; }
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
        // A new motion object is made on each spawn, so per-flight state such as the parabola's
        // first-frame setup starts over; a type outside these three leaves the previous object in
        // place.
        switch (type)
        {
            case BulletEffectViewType.Line:
                bulletView = new LineBulletEffectView();
                break;
            case BulletEffectViewType.Parabola:
                bulletView = new ParabolaBulletEffectView();
                break;
            case BulletEffectViewType.IgnoreDirection:
                bulletView = new IngoreDirectionBulletEffectView();
                break;
        }
    }

    protected override void OnDespawned()
    {
        Destroy(_effectObj);
    }

    public override bool IsComplete
    {
        get { return isComplete; }
    }

    public override void FrameUpdate(float detlaTime)
    {
        if (Paused)
        {
            return;
        }
        if (_sourceTransform != null && _targetTransform != null)
        {
            bulletView.UpdatePosition(transform, _targetTransform);

            // 基于xz平面判断
            Vector3 target = _targetTransform.position;
            Vector3 distance = target - transform.position;
            distance.y = 0.0f; // remove y axis

            // The hit window grows by one frame's travel. With radius 0.2, speed 10 and a 0.02 s
            // frame it is 0.4, so a bullet that would pass the target within the next step counts
            // as arrived.
            float limitLenght = _endAreaRadius + speed * Time.deltaTime;

            //一帧时长内，dis所剩无几的距离，子弹的下一次的位置（结果）的可能性比较大（大于target位置...
            if (distance.magnitude < limitLenght)
            {
                isComplete = true;
            }
        }
        else
        {
            // Without both transforms there is nothing to fly toward, so the effect ends at once.
            isComplete = true;
        }

        // isComplete stays set until OnStartup clears it, so both events are sent again on each
        // later unpaused update.
        if (isComplete)
        {
            DispatchEvent(EffectViewEventType.BulletHit);
            DispatchEvent(EffectViewEventType.EndEvent);
        }
    }
	
	public override void SetSource(ICreatureBip source)
    {
        _source = source;
        if (source != null)
        {
            // If the named bone is not found, the creature's root transform is used instead, and
            // the bullet starts at whichever transform is chosen.
            _sourceTransform = _source.FindBone(StartPos);
            if (_sourceTransform != null)
            {
                transform.position = _sourceTransform.position;
            }
            else
            {
                _sourceTransform = _source.GetTransform;
                transform.position = _sourceTransform.position;
            }
        }
    }

    public override void SetTarget(ICreatureBip target)
    {
        base.SetTarget(target);

        // set bullet direction
        if (this.type == BulletEffectViewType.IgnoreDirection)
        {
            // Only yaw is kept, and it snaps to 0 or 180: 120 becomes 180, while 45 and 300 become
            // 0, so the bullet faces straight along z one way or the other.
            Vector3 tmp = transform.localRotation.eulerAngles;

            tmp.x = 0.0f;
            tmp.z = 0.0f;
            if((tmp.y > 90.0f && tmp.y < 270.0f) || (tmp.y < -90.0f && tmp.y > -270.0f))
                tmp.y = 180.0f;
            else
                tmp.y = 0.0f;
            transform.localRotation = Quaternion.Euler(tmp);
        }
        
        _target = target;
        if (_target != null)
        {
            _targetTransform = _target.FindBone(TargetPos);
            if (_targetTransform == null)
            {
                _targetTransform = _target.GetTransform;
            }

            // 根据发生源进行左前右后调整
            if (_source.GetTransform.position.z > _target.GetTransform.position.z)
            {
                // startOffset is (0, 0, dis) from SetEffectParams, so the bullet is pushed toward
                // the target along z: a source at z 5, a target at z 0 and dis 1 move the start
                // from z 5 to z 4.
                transform.position -= startOffset;
            }
            else
            {
                transform.position += startOffset;
            }


            //坐标转化处理开始
            Vector3 rotation = transform.rotation.eulerAngles;
            rotation.x = 0.0f;
            transform.rotation = Quaternion.Euler(rotation);
            //坐标转化处理结束


        }
    }

    protected override void OnStartup()
    {
        if (_effectObj == null)
        {
            if (_sourceTransform != null)
            {
                // The parenting steps below overwrite this placement; the object is created only
                // when none exists, otherwise it is reactivated.
                _effectObj = Instantiate(effectPrefab.gameObject, _sourceTransform.position + offsetPosition, direction) as GameObject;
            }
            else
            {
                _effectObj = Instantiate(effectPrefab.gameObject) as GameObject;
            }
            
        }
        else
        {
            _effectObj.SetActive(true);
        }
        if (_effectObj == null)
        {
            Debug.Log("_effectObj");
        }
        isComplete = false;

        _effectObj.transform.parent = transform;
        _effectObj.transform.localPosition = offsetPosition;
        _effectObj.transform.localRotation = direction;

        SetBulletParams();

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
        // Expects at least two numbers, the speed and the z distance used for startOffset; a
        // missing entry or unparsable text throws.
        speed = float.Parse(effectParam[0]);
        float dis = float.Parse(effectParam[1]);
        startOffset = new Vector3(0, 0, dis);
    }

    // 对子弹效果进行赋值
    private void SetBulletParams()
    {
        if (this.type == BulletEffectViewType.Line)
        {
            bulletView.SetParams(speed, _endAreaRadius);
        }
        else if (this.type == BulletEffectViewType.IgnoreDirection)
        {
            bulletView.SetParams(speed, _endAreaRadius);
        }
        else
        {
            Vector3 toTarget = _targetTransform.position - _sourceTransform.position;
            // A source and target at the same spot give no direction, so straight ahead along z is
            // used instead.
            if (toTarget.Equals(Vector3.zero))
            {
                toTarget = new Vector3(0f, 0f, 1f);
            }
           
            // axis is the horizontal axis at right angles to the flight direction; turning about
            // it by angle lifts the launch direction to start the arc.
            Vector3 axis = Quaternion.AngleAxis(-90, new Vector3(0, 1, 0)) * toTarget;
            axis = axis.normalized;
            // Example with angle 30 and a target 10 ahead on z: axis is (-1, 0, 0), the rotation
            // tilts the direction up to about (0, 0.5, 0.87), and speed 10 gives (0, 5, 8.66).
            Vector3 velocity = Quaternion.AngleAxis(angle, axis) * toTarget;
            velocity = velocity.normalized;
            velocity = velocity * speed;

            bulletView.SetParams(velocity.x, velocity.y, velocity.z);
        }
    }

    public override void Pause()
    {
        base.Pause();

        // Reads _effectObj, so this needs OnStartup to have run.
        ParticleSystem ps = _effectObj.GetComponent<ParticleSystem>();
        if (ps != null)
        {
            ps.Pause();
        }
    }
    public override void Resume()
    {
        base.Resume();

        ParticleSystem ps = _effectObj.GetComponent<ParticleSystem>();
        if (ps != null)
        {
            ps.Play();
        }
    }
}
