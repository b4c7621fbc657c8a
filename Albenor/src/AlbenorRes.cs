/*
 * Serializable camera setups kept per scene: basic Camera state copied by CollectSetting, three
 * post-effect blocks, and two camera modes that hand out their own values as a Hashtable.
 * Scene-wide lighting, doodad, area and pathfinding data sit in separate components, each derived
 * from ASceneResData.
 */
using System;
using System.Collections;
using Albenor.Commons.Bundles;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[System.Serializable]
public class SceneCameraMobileBloomData
{
    public bool CanUse;
    public float Intensity;
    public float Threshhod;
    public float Blurwidth;
    public bool Extrablurry;
    public string Textureid1;
    public string Textureid2;
    /// <summary>
    /// Texture fields are not serialized; only the id strings persist, so after loading the
    /// textures hold their default null until code assigns them.
    /// </summary>
    [System.NonSerialized]
    public Texture2D Texture1;
    [System.NonSerialized]
    public Texture2D Texture2;
}

[System.Serializable]
public class SceneCameraScreenOverlayData
{
    public bool CanUse;
    public ScreenOverlay.OverlayBlendMode Blendmode;
    public float Intensity;
    public string Textureid;
    [System.NonSerialized]
    public Texture2D Texture;
}

[System.Serializable]
public class SceneCameraBloomAndFlareData
{
    public bool CanUse;
    public float Intensity;
    public float Threshold;
    public int BlurIterations;
    public float BlurSpread;
}

/// <summary>
/// Camera setup stored per scene. CollectSetting copies the basic Camera state, and subclasses
/// supply their parameters keyed by AlbenorTweenParamType.
/// </summary>
public abstract class SceneCameraData : ASceneResData
{
    public AlbenorCameraType camType;
    public CameraClearFlags clearFlags;
    public Color backgroundColor;
    public int cullingMask;
    public bool orthographic;
    public float orthographicSize;
    public float fieldOfView;
    public float farClipPlane;
    public float nearClipPlane;
    public string camFxName;
    public Vector3 camFxOffset;
    public LayerCullSetting[] layerCullSetting;
    /// <summary>
    /// Y向最小可视角度
    /// </summary>
    public float yMinView;
    /// <summary>
    /// Y向最大可视角度
    /// </summary>
    public float yMaxView;
    public SceneCameraMobileBloomData mobileBloomData;
    public SceneCameraScreenOverlayData screenOverlayData;
    public SceneCameraBloomAndFlareData bloomAndFlareData;

    /// <summary>
    /// Each call returns a new table, keyed by AlbenorTweenParamType.
    /// </summary>
    public abstract Hashtable GetCamParams();

    /// <summary>
    /// Copies only the eight basic Camera properties; camType, effect names, layer culling, view
    /// limits and the effect blocks keep their current values.
    /// </summary>
    public void CollectSetting(Camera cam)
    {
        clearFlags = cam.clearFlags;
        backgroundColor = cam.backgroundColor;
        cullingMask = cam.cullingMask;
        orthographic = cam.orthographic;
        orthographicSize = cam.orthographicSize;
        fieldOfView = cam.fieldOfView;
        farClipPlane = cam.farClipPlane;
        nearClipPlane = cam.nearClipPlane;
    }
}

public class FollowCameraData : SceneCameraData
{
    public float distance;
    public Quaternion rotation;
    public Vector3 offset;

    /// <summary>
    /// Three entries: Distance, Rotation and Offset. The values are boxed copies of struct fields,
    /// so later edits to the fields do not change a table already returned.
    /// </summary>
    public override Hashtable GetCamParams()
    {
        Hashtable hs = new Hashtable();
        hs.Add(AlbenorTweenParamType.Distance, distance);
        hs.Add(AlbenorTweenParamType.Rotation, rotation);
        hs.Add(AlbenorTweenParamType.Offset, offset);
        return hs;
    }
}

public class FixTransformCameraData : SceneCameraData
{
    public Quaternion rotation;
    public Vector3 position;
    /// <summary>
    /// Two entries, Position and Rotation; this mode has no distance or offset.
    /// </summary>
    public override Hashtable GetCamParams()
    {
        Hashtable hs = new Hashtable();
        hs.Add(AlbenorTweenParamType.Position, position);
        hs.Add(AlbenorTweenParamType.Rotation, rotation);
        return hs;
    }
}

/// <summary>
/// Scene-wide data: size, roots for doodads, LOD and areas, the doodad records, lightmap ids, and
/// settings for fog, ambient light, reflections and skybox.
/// </summary>
public class AlbenorBasicSceneResData : ASceneResData
{
    public Vector3 SceneSize;
    public GameObject DoodadRoot;
    public GameObject LodRoot;
    [SerializeField]
    public AlbenorSceneDoodadResData[] Doodads;

    // Lightmap Data
    public bool fog;
    public Color fogColor;
    public FogMode fogMode;
    public float fogDensity;
    public float fogStartDistance;
    public float fogEndDistance;
    
    public Color ambientLight;
    public float ambientIntensity;
    
    /// <summary>
    /// These reflection fields use the same types as the matching properties of Unity's
    /// RenderSettings.
    /// </summary>
    public UnityEngine.Rendering.DefaultReflectionMode reflectionMode;
    public int reflectionBounces;
    public float reflectionIntensity;
    
    public Material skybox;
    
    public AlbenorLightmapData[] lightmaps;

    public GameObject AreaRoot;
    [SerializeField]
    public SceneAreaData[] areaData;
}



/// <summary>
/// Holds the scene mesh used for pathfinding and its collider.
/// </summary>
public class AlbenorPathfindingResData : ASceneResData
{
    public MeshCollider sceneMeshCollider;
    public Mesh sceneMesh;
}
