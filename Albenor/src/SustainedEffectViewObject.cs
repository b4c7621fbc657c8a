/*
 * Shows an effect for a fixed duration. OnSpawned creates the visual object, or reactivates the
 * one kept from before, then places it by offsetPosition and direction. It then moves the object
 * under DefaultRootNode, sets the skill layer and plays its particles. FrameUpdate accumulates
 * time and dispatches EndEvent on each frame once lastTime is reached, which is also when
 * IsComplete turns true.
 */
using UnityEngine;

public class SustainedEffectViewObject : AbstractEffectViewObject {
    public GameObject effectPrefab;
    private float interval;
    /// <summary>
    /// Total duration in seconds, set by SetEffectParams; _lastTime counts elapsed time toward it.
    /// </summary>
    private float lastTime;
    public Vector3 offsetPosition;
    public Quaternion direction;

    private GameObject _effectObj;

    private Transform _sourceTransform;
    private Transform _targetTransform;

    private float _intervaltime;
    private float _lastTime;

    public override FXViewType effectType {
        get { return FXViewType.Sustain; }
    }

    public GameObject effectObj {
        get { return _effectObj; }
    }

    protected override void OnSpawned() {
        _lastTime = 0;
        // After OnDespawned destroys the object, this test is true again, so the next spawn makes
        // a fresh copy.
        if (_effectObj == null) {
            _effectObj = GameObject.Instantiate(effectPrefab.gameObject) as GameObject;
        } else {
            _effectObj.SetActive(true);
        }

        Transform trans = null;
        if (_source != null) {
            trans = _source.FindBone(string.Empty);
        }

        _effectObj.transform.parent = trans;
        _effectObj.transform.localPosition = offsetPosition;
        _effectObj.transform.localRotation = direction;

        // Reparenting keeps the world pose just computed relative to the source's bone, so the
        // effect stays where it was placed instead of following the source.
        _effectObj.transform.parent = AbstractEffectViewObject.DefaultRootNode;
        foreach (Renderer render in _effectObj.GetComponentsInChildren<Renderer>()) {
            if (render != null) {
                render.gameObject.layer = LayerConfig.SkillLayer;
            }
        }

        var particleSystem = _effectObj.GetComponent<ParticleSystem>();
        if (particleSystem != null) {
            particleSystem.Play();
        }
    }

    protected override void OnStartup() { }

    protected override void OnDespawned() {
        Destroy(_effectObj);
    }

    public override bool IsComplete {
        get {
            return _lastTime >= lastTime;
        }
    }


    public override void FrameUpdate(float detlaTime) {
        _lastTime += detlaTime;

        if (_lastTime >= lastTime) {
            DispatchEvent(EffectViewEventType.EndEvent);
        }
    }

    public override void SetSource(ICreatureBip source) {
        base.SetSource(source);
    }

    public override void SetTarget(ICreatureBip target) {
        base.SetTarget(target);
    }

    /// <summary>
    /// Sets x and z in the parent's space while keeping the configured height offsetPosition.y.
    /// </summary>
    public void SetPostion(Vector3 pos) {
        _effectObj.transform.localPosition = new Vector3(pos.x, offsetPosition.y, pos.z);
    }

    public override void SetEffectParams(string[] effectParam) {
        // Expects at least two entries: index 0 is parsed into interval, and index 1 gives the
        // duration.
        interval = float.Parse(effectParam[0]);
        lastTime = float.Parse(effectParam[1]);
    }

}
