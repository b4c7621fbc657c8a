/*
 * A bullet effect that flies in a straight line and detects hits through a trigger. SetSource
 * places it at a bone of the source, SetTarget turns it toward the target and shifts it by
 * startOffset, and OnStartup creates or reactivates the visual and fixes the flight direction.
 * FrameUpdate then moves it each frame and marks it complete after maxExistTime seconds, and hits
 * on capsule colliders are passed on as TargetChange events.
 */
using System;
using UnityEngine;

public class BulletColliderEffectViewObject : AbstractEffectViewObject
{
    public GameObject effectPrefab;
    public float speed;
    public Vector3 offsetPosition;
    public Quaternion direction;
    public BulletEffectViewType type;
    public Vector3 startOffset;
    private GameObject _effectObj;
    private Transform _sourceTransform;
    private Transform _targetTransform;
    private Vector3 _bulletDirection;
    public float maxExistTime = 1.5f;

    public override FXViewType effectType
    {
        get { return FXViewType.ColliderBullet; }
    }
    public GameObject effectObj
    {
        get { return _effectObj; }
    }

    protected override void OnSpawned()
    {
        // Resetting here lets a pooled bullet start a new flight with its timer at zero.
        isComplete = false;
        runTime = 0;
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

    private BulletTypeBase bulletView;
    private float runTime;
    private bool isComplete;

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
        runTime += detlaTime;
        // With the default of 1.5, completion is set on the first frame where the summed time
        // passes 1.5 seconds; the bullet still moves in that frame.
        if (runTime > maxExistTime)
        {
            isComplete = true;
        }
        if (_sourceTransform != null && _targetTransform != null)
        {
            // Distance per frame is speed times Time.deltaTime, e.g. speed 10 at 0.02 seconds
            // gives 0.2 units.
            Vector3 nextPos = transform.position + _bulletDirection * speed * Time.deltaTime;
            transform.position = nextPos;
        }
    }

    private float GetDistance(Vector3 pos)
    {
        float dis = Mathf.Pow(pos.x, 2) + Mathf.Pow(pos.z, 2);
        return dis;
    }
    public override void SetSource(ICreatureBip source)
    {
        // Unlike the base method, this does not reparent or rotate; it only copies the bone's
        // world position.
        _source = source;
        if (source != null)
        {
            _sourceTransform = _source.FindBone(string.Empty);

            if (_sourceTransform != null)
            {
                transform.position = _sourceTransform.position;
            }
        }
    }
    public override void SetTarget(ICreatureBip target)
    {
        base.SetTarget(target);
        if (type == BulletEffectViewType.IgnoreDirection)
        {
            Vector3 angle = transform.localRotation.eulerAngles;
            angle.x = 0;
            angle.z = 0;
            // Yaw snaps to 180 between 90 and 270 degrees and to 0 otherwise, e.g. 120 becomes 180
            // and 300 becomes 0; pitch and roll are cleared.
            if (angle.y > 90 && angle.y < 270)
            {
                angle.y = 180;
            }
            else
            {
                angle.y = 0;
            }
            transform.localRotation = Quaternion.Euler(angle);
        }
        _target = target;
        if (_target != null)
        {
            _targetTransform = _target.FindBone(string.Empty);
        }
        else
        {
            _targetTransform = null;
        }

        if (target != null)
        {
            // Reads _source, so SetSource must have been called with a non-null source before a
            // non-null target is set. The offset moves the bullet along world z toward the
            // target's side.
            if (_source.GetTransform.position.z > _target.GetTransform.position.z)
            {
                transform.position -= startOffset;
            }
            else
            {
                transform.position += startOffset;
            }
        }

    }

    protected override void OnStartup()
    {
        // A Rigidbody without gravity lets this object receive trigger callbacks without falling.
        Rigidbody rigidbody = gameObject.EnsureComponent<Rigidbody>();
        rigidbody.useGravity = false;

        if (_effectObj == null)
        {
            // Only the first startup instantiates, and it needs _sourceTransform, so SetSource
            // must find a bone before then; later startups reactivate the same object.
            _effectObj = Instantiate(effectPrefab.gameObject, _sourceTransform.position + offsetPosition, direction) as GameObject;
        }
        else
        {
            _effectObj.SetActive(true);
        }

        _effectObj.transform.parent = transform;
        _effectObj.transform.localPosition = offsetPosition;
        _effectObj.transform.localRotation = direction;


        foreach (var item in _effectObj.GetComponentsInChildren<Renderer>())
        {
            if (item != null)
            {
                item.gameObject.layer = LayerConfig.SkillLayer;
            }
        }

        ParticleSystem particle = _effectObj.GetComponent<ParticleSystem>();
        if (particle != null)
        {
            particle.Play();
        }

        // Direction is fixed at startup; the bullet flies straight and does not follow a moving
        // target. Without a target it stays put until maxExistTime.
        if (_targetTransform != null)
        {
            _bulletDirection = _targetTransform.position - transform.position;
            _bulletDirection.Normalize();
        }
    }

    public override void SetEffectParams(string[] effectParam)
    {
        // Expects at least two entries, speed and then the z offset; float.Parse throws on text it
        // cannot read.
        speed = float.Parse(effectParam[0]);
        float offset = float.Parse(effectParam[1]);
        startOffset = new Vector3(0, 0, offset);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other is CapsuleCollider)
        {
            DispatchEvent(EffectViewEventType.TargetChange, other);
        }
    }
    public override void Pause()
    {
        base.Pause();
        // Relies on OnStartup having created _effectObj.
        ParticleSystem particle = _effectObj.GetComponent<ParticleSystem>();
        if (particle != null)
        {
            particle.Pause();
        }
    }

    public override void Resume()
    {
        base.Resume();
        ParticleSystem particle = _effectObj.GetComponent<ParticleSystem>();
        if (particle != null)
        {
            particle.Play();
        }
    }
}
