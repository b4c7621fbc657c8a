/*
 * Describes one serializable particle effect and manages its pooled instance. Startup spawns the
 * prefab through ObjectPoolManager, either at a source bone or at a fixed offset, then applies the
 * mount mode, layer and visibility and starts playback. Pause, Resume and Simulate drive the
 * instance's first ParticleSystem, and Terminate returns the instance to the pool. A static
 * dictionary keyed by prefab name shares one prefab per name across all elements; ReleasePrefabDic
 * destroys their pools. SetLayer has to come before Startup, because Startup copies the stored
 * layer onto every renderer.
 */
#region using

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

 [Serializable]
public class EffectViewElement {

    /// <summary>
    /// Maps a prefab name to the first prefab registered under it; a different prefab object with
    /// the same name resolves to the registered one.
    /// </summary>
    public static Dictionary<string, GameObject> sEffectPrefabDic = new Dictionary<string, GameObject>();

    public GameObject effectPrefab;

    public float startTime;
    public float lastTime;
    public Vector3 offsetPosition;
    public Quaternion direction;

    public bool isStatic;

    public string mountPos = string.Empty;
    public FXMountType mountType = FXMountType.MOUNT;

    [HideInInspector]
    public bool showOnStart = true;

    //inspector 依赖EffectObject
    private GameObject effectObject;
    public GameObject EffectObject {
        get { return effectObject; }
    }

    [NonSerialized] public bool terminateFlag = false;

    [NonSerialized]
    public int index = -1;

    /// <summary>
    /// Example: startTime 0.5 and lastTime 2 give endTime 2.5.
    /// </summary>
    public float endTime {
        get {
            return startTime + lastTime;
        }
    }

    private float _additionRotation;
    public static GameObject GetEffectPrefabFromDic(GameObject pObj) {
        // Returns the cached prefab for this name, or registers pObj when the name is absent or
        // its entry tests null, such as a destroyed object.
        if (sEffectPrefabDic.ContainsKey(pObj.name) && null != sEffectPrefabDic[pObj.name]) {
            return sEffectPrefabDic[pObj.name];
        }
        sEffectPrefabDic[pObj.name] = pObj;
        return pObj;
    }
    public static void ReleasePrefabDic() {
        foreach (GameObject one in sEffectPrefabDic.Values) {
            ObjectPoolManager.DestroyPoolsByPrefab(one);
        }
        sEffectPrefabDic.Clear();
    }

    public bool Startup(ICreatureBip source, ICreatureBip target, float additionRotation = 0) {
        Transform mountBone = null;
        if (source != null) {
            // Bone lookup falls back to the source's root transform, so mountBone is null only
            // when there is no source.
            mountBone = source.FindBone(mountPos);
            if (mountBone == null) {
                mountBone = source.GetTransform;
            }
        }

        if (effectPrefab == null) {
            return false;
        }

        if (mountBone != null) {
            // Spawns at the bone plus offset with the source's rotation, then applies direction on
            // top of it; without a source, offsetPosition and direction become the world
            // placement.
            effectObject = ObjectPoolManager.CreatePooled(GetEffectPrefabFromDic(effectPrefab.gameObject), mountBone.position + offsetPosition, source.GetTransform.rotation);
            effectObject.transform.Rotate(direction.eulerAngles);
        } else {
            effectObject = ObjectPoolManager.CreatePooled(GetEffectPrefabFromDic(effectPrefab.gameObject), offsetPosition, direction);
        }

        // Parenting to a null mountBone leaves the object at the scene root, and the check below
        // then moves it under DefaultRootNode.
        effectObject.transform.parent = mountBone;
        effectObject.transform.localScale = Vector3.one;
        if (mountBone != null) {
            effectObject.gameObject.layer = mountBone.gameObject.layer;
        }

        // Only effects with both a source and a target are re-aimed and stretched, using the
        // distance between the two.
        if (source != null && target != null) {
            float distance = Vector3.Distance(source.GetTransform.position, target.GetTransform.position);

            ResetParticleSystemParam(mountBone, target.GetTransform, distance);
        }

        if (mountType == FXMountType.NONE || effectObject.transform.parent == null) {
            effectObject.transform.parent = AbstractEffectViewObject.DefaultRootNode;
            effectObject.transform.localScale = Vector3.one;
        }

        // MOUNT_LOCAL re-places the effect at offsetPosition relative to the bone with zero local
        // rotation, replacing the spawn pose.
        if (mountType == FXMountType.MOUNT_LOCAL && mountBone != null) {// 绑定到骨骼上，并且是项目自己的动画
            effectObject.transform.localPosition = offsetPosition;
            effectObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
            
        }

        // 面向相机
        if (mountType == FXMountType.MOUNT_FACE_CAMERA) {
            var bill = AlbenorGeneralUtils.EnsureComponent<SimpleBillboard>(effectObject.gameObject);
            bill.target = Camera.main.transform;
        }

        // Renderers start hidden when showOnStart is false, and each one takes the layer from
        // SetLayer (0 if it was never called), replacing the bone layer set above.
        foreach (Renderer render in effectObject.GetComponentsInChildren<Renderer>()) {
            if (render != null) {
                render.enabled = showOnStart;
                render.gameObject.layer = layer;
            }
        }
        // Stored before Resume, which adds it to the particle start rotation.
        _additionRotation = additionRotation;
        terminateFlag = false;
        Resume();

        return true;
    }

    private int layer;
    public void SetLayer(int layer) {
        this.layer = layer;
    }

    public void Terminate() {
        if (effectObject != null) {
            // Pause runs before terminateFlag is set because Pause returns early once the flag is
            // set, and it must remove the added start rotation.
            Pause();
            terminateFlag = true;
            effectObject.transform.parent = AbstractEffectViewObject.DefaultRootNode;
            ObjectPoolManager.DestroyPooled(effectObject);
            effectObject = null;
        }
    }

    public void Pause() {
        if (terminateFlag || effectObject == null) {
            return;
        }
        var pSys = effectObject.GetComponentInChildren<ParticleSystem>();
        // Pause subtracts _additionRotation while Resume and Simulate add it, so the start
        // rotation returns to its base only when the calls alternate.
        if (!isStatic) {
           pSys.startRotation -= _additionRotation;
        }
        pSys.Pause();
    }
    public void Simulate() {
        if (terminateFlag || effectObject == null) {
            return;
        }
        var pSys = effectObject.GetComponentInChildren<ParticleSystem>();
        if (!isStatic) {
            pSys.startRotation += _additionRotation;
        }
        // Advances the system to its current time before playing again.
        pSys.Simulate(pSys.time);
        pSys.Play();
    }

    public void Resume() {
        if (terminateFlag || effectObject == null) {
            return;
        }
        var pSys = effectObject.GetComponentInChildren<ParticleSystem>();
        if (!isStatic) {
            pSys.startRotation += _additionRotation;
        }
        pSys.Play();
    }

    public void ResetParticleSystemParam(Transform source, Transform target, float distance) {
        AdjustScaleElementObj[] adustElements = effectObject.GetComponentsInChildren<AdjustScaleElementObj>();

        // Effects without AdjustScaleElementObj children keep their spawn rotation and size.
        if (adustElements == null || adustElements.Length < 1) {
            return;
        }

        effectObject.transform.rotation = RotateTowards(source, target);
        foreach (AdjustScaleElementObj element in adustElements) {
            element.ResetScaleLength(distance);
        }
    }

    public Quaternion RotateTowards(Transform source, Transform target) {
        Vector3 targetDirecton = target.position - source.position;
        // Coincident source and target give a zero vector that LookRotation can't aim along, so
        // identity is returned.
        if (targetDirecton == Vector3.zero) return Quaternion.identity;
        Quaternion targetRotation = Quaternion.LookRotation(targetDirecton);

        return targetRotation;
    }


}
