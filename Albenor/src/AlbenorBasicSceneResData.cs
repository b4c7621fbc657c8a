/*
 * Base component that tags scene data with a type, plus a doodad record built from a GameObject:
 * its name mapped to a prefab id, and its captured object data.
 */
using UnityEngine;
using UnityEngine.Rendering;

public abstract class ASceneResData : MonoBehaviour
{
    public AlbenorSceneResDataType dataType;
}

[System.Serializable]
public class AlbenorSceneDoodadResData : ADoodadResData
{
    public string prefabId;
    public string lodGroup;

    public AlbenorSceneDoodadResData(GameObject originalGo)
    {
        doodadType = AlbenorDoodadType.Normal;
        prefabId = AlbenorGeneralUtils.ResNameToID(originalGo.name);
        gameObjectData = AlbenorGameObjectData.GetGameObjectData(originalGo);
    }
}
