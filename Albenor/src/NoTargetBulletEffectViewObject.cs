/*
 * Drives a bullet effect that flies in a straight line toward a point past its target and ends
 * after a time limit. SetSource places this object at the source bone, and SetTarget resolves the
 * target bone and snaps the yaw to 0 or 180 degrees. OnStartup needs both of them: it spawns the
 * visual child, fixes the destination and starts the particles. Each FrameUpdate moves toward that
 * point at speed and dispatches EndEvent once maxStayTime has passed. Entering a capsule collider
 * raises GoThrough.
 */
using UnityEngine;

public class NoTargetBulletEffectViewObject : AbstractEffectViewObject {
    public GameObject effectPrefab;
    public float speed;
    public Vector3 offsetPosition;
    public Quaternion direction;

    public string StartPos;
    public string TargetPos;

    public float maxStayTime;

    private GameObject _effectObj;
    public GameObject effectObj {
        get { return _effectObj; }
    }

    private Transform _sourceTransform;
    private Transform _targetTransform;

    /// <summary>
    /// Fixed in OnStartup: the starting position with z pushed 30 units beyond the target's z, so
    /// the bullet passes the target instead of stopping on it.
    /// </summary>
    private Vector3 _targetPos;

    private float currentStayTime;

    private bool isComplete;

    private float speedBackup;

    public override FXViewType effectType {
        get { return FXViewType.NoTargetBullet; }
    }


    protected override void OnSpawned() {
        isComplete = false;
        currentStayTime = 0;
    }

    protected override void OnDespawned() {
        Destroy(_effectObj);
    }

    public override bool IsComplete {
        get { return isComplete; }
    }


    public override void FrameUpdate(float detlaTime) {
        // Nothing moves or times out until both a source and a target transform are resolved.
        if (_sourceTransform == null || _targetTransform == null) {
            return;
        }
        UpdatePosition();
        currentStayTime += detlaTime;
        if (currentStayTime > maxStayTime) {
            isComplete = true;
        }

        // Once complete, EndEvent is dispatched on every later frame as well, until OnSpawned
        // resets the flag.
        if (isComplete) {
            DispatchEvent(EffectViewEventType.EndEvent);
        }
    }

    private void UpdatePosition() {
        if (transform != null && _targetTransform != null) {

            // On reaching the destination dir is zero and Normalize leaves it zero, so the bullet
            // holds still until the time limit ends it.
            Vector3 dir = _targetPos - transform.position;
            dir.Normalize();
            transform.position = transform.position + (dir * speed * Time.deltaTime);
        }

    }

    public override void SetSource(ICreatureBip source) {
        _source = source;
        if (source != null) {
            _sourceTransform = _source.FindBone(StartPos);
            if (_sourceTransform == null) {
                _sourceTransform = _source.GetTransform;
            }
            transform.position = _sourceTransform.position;
        }
    }

    public override void SetTarget(ICreatureBip target) {
        base.SetTarget(target);// Borrow logic
        Vector3 eu = transform.localRotation.eulerAngles;
        eu.x = 0;
        eu.z = 0;
        // Keeps only the yaw, snapped: between 90 and 270 degrees becomes 180, and anything else
        // becomes 0. Example: 120 gives 180, 45 gives 0.
        if ((eu.y > 90 && eu.y < 270) || (eu.y < -90 && eu.y > -270)) {
            eu.y = 180;
        } else {
            eu.y = 0;
        }
        transform.localRotation = Quaternion.Euler(eu);

        _target = target;
        if (target != null) {
            _targetTransform = _target.FindBone(TargetPos);
            if (_targetTransform == null) {
                _targetTransform = _target.GetTransform;
            }
        } else {
            _targetTransform = null;
        }
    }

    protected override void OnStartup() {
        // A Rigidbody is needed for trigger callbacks; gravity is off so that only UpdatePosition
        // moves the object.
        var rigidbody = AlbenorGeneralUtils.EnsureComponent<Rigidbody>(gameObject);
        rigidbody.useGravity = false;

        if (_effectObj == null) {
            // Needs SetSource to have run first; _sourceTransform is used without a null check.
            _effectObj = GameObject.Instantiate(effectPrefab.gameObject, _sourceTransform.position + offsetPosition, direction) as GameObject;
        } else {
            _effectObj.SetActive(true);
        }

        // Newly made or reused, the child is placed at offsetPosition and direction relative to
        // this object.
        _effectObj.transform.parent = transform;
        _effectObj.transform.localPosition = offsetPosition;
        _effectObj.transform.localRotation = direction;
        foreach (Renderer render in _effectObj.GetComponentsInChildren<Renderer>()) {
            if (render != null) {
                render.gameObject.layer = LayerConfig.SkillLayer;
            }
        }

        _targetPos = transform.position;
        if (_targetTransform != null) {
            // Example: start z 0 with target z 10 gives destination z 40; with target z -10 it
            // gives -40.
            if (_targetTransform.position.z > transform.position.z) {
                _targetPos.z = _targetTransform.position.z + 30f;
            } else {
                _targetPos.z = _targetTransform.position.z - 30f;
            }
        }

        var particleSystem = _effectObj.GetComponent<ParticleSystem>();
        if (particleSystem != null) {
            particleSystem.Play();
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other is CapsuleCollider) {
            DispatchEvent(EffectViewEventType.GoThrough, other);
        }
    }

    public override void SetEffectParams(string[] effectParam) {
        // Expects at least three entries: index 0 is the speed and index 2 a distance, and index 1
        // is not read. Example: speed 20 and distance 100 give a maxStayTime of 5 seconds.
        speed = float.Parse(effectParam[0]);
        float distance = float.Parse(effectParam[2]);
        maxStayTime = distance / speed;
    }

    public override void Pause() {
        // Read before base.Pause changes it.
        bool paused = Paused;
        base.Pause();

        // A second Pause keeps the speed saved by the first, for Resume to restore.
        if (!paused) {
            speedBackup = speed;
        }
        speed = 0;

        ParticleSystem pSys = _effectObj.GetComponent<ParticleSystem>();
        if (pSys != null) {
            pSys.Pause();
        }
    }

    public override void Resume() {
        base.Resume();

        // Restores the speed saved by Pause so the bullet continues at its former rate.
        speed = speedBackup;

        ParticleSystem pSys = _effectObj.GetComponent<ParticleSystem>();
        if (pSys != null) {
            pSys.Play();
        }
    }
}
