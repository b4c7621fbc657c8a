/*
 * Asset that records a main prefab and the ids of the prefabs, meshes and textures it depends on,
 * each id derived from an asset name.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlbenorResDependence : ScriptableObject
{
    public GameObject mainPrefab;
    public string mainPrefabName;
    public string[] prefabIds;
    public string[] meshIds;
    public string[] textureIds;

    /// <summary>
    /// Each non-null list replaces its id array, one id per element in list order. A null list
    /// leaves that array as it was, and an empty list gives an empty array.
    /// </summary>
    public void UpdateDependence(List<Mesh> mesList, List<Texture> texList, List<GameObject> prefabList)
    {
        if (prefabList != null)
        {
            prefabIds = new string[prefabList.Count];
            for (int i = 0; i < prefabList.Count; i++)
            {
                prefabIds[i] = AlbenorGeneralUtils.ResNameToID(prefabList[i].name);
            }
        }
        

        if (mesList != null)
        {
            meshIds = new string[mesList.Count];
            for (int i = 0; i < mesList.Count; i++)
            {
                meshIds[i] = AlbenorGeneralUtils.ResNameToID(mesList[i].name);
            }
        }

        if (texList != null)
        {
            textureIds = new string[texList.Count];
            for (int i = 0; i < texList.Count; i++)
            {
                textureIds[i] = AlbenorGeneralUtils.ResNameToID(texList[i].name);
            }
        }
    }
}
