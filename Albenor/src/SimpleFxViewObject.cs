/*
 * Spawns a prefab effect when OnStartup runs and destroys it on despawn. If the source's mount
 * bone is found, the effect is parented to it and placed at offsetPosition and direction relative
 * to the bone; otherwise the same values are applied in world space. IsComplete turns true
 * lifeTime seconds after bornTime, and never when lifeTime is 0 or less.
 */
using UnityEngine;

public class SimpleFxViewObject : AbstractEffectViewObject {
    public GameObject fxPrefab;
    public float lifeTime = 0;
    public FXMountType mountType = FXMountType.MOUNT;
    public string mountPos;
    public Vector3 offsetPosition;
    public Quaternion direction;
    protected GameObject _fxObj;

    protected override void OnSpawned() {
    }

    protected override void OnDespawned() {
        Destroy(_fxObj);
    }

    protected override void OnStartup() {
        if (fxPrefab == null) {
            Debug.LogError("No fxPrefab Assigned!");
            return;
        }

        // _source must be set before startup.
        var tran = _source.FindBone(mountPos);
        if (tran == null) {
            _fxObj = GameObject.Instantiate(fxPrefab) as GameObject;
        } else {
            _fxObj = GameObject.Instantiate(fxPrefab, tran.position + offsetPosition, tran.rotation) as GameObject;
            _fxObj.transform.parent = tran;
            // Renderers below are then moved to the skill layer regardless of the bone's layer.
            _fxObj.layer = tran.gameObject.layer;
        }

        _fxObj.transform.localPosition = offsetPosition;
        _fxObj.transform.localRotation = direction;
        _fxObj.transform.localScale = Vector3.one;

        foreach (Renderer render in _fxObj.GetComponentsInChildren<Renderer>()) {
            if (render != null) {
                render.gameObject.layer = LayerConfig.SkillLayer;
            }
        }

        Resume();
    }

    public override void FrameUpdate(float detlaTime) {
    }



    public override void SetEffectParams(string[] effectParam) {

    }

    public override FXViewType effectType {
        get { return FXViewType.Simple; }
    }

    public override bool IsComplete {
        get {
            if (lifeTime <= 0) {
                return false;
            }

            // Example: lifeTime 2 and bornTime 10 report complete from Time.time 12 onward.
            return Time.time - bornTime >= lifeTime;
        }
    }
}
