/*
 * Plain data holders: scene size, two pathfinding mesh objects, the main camera, and the far and
 * near ids for each lightmap.
 */
using System;
using UnityEngine;

public class AlbenorSceneData : MonoBehaviour
{
    public Vector2 sceneSize;
    public GameObject pathfindingMesh;
    public GameObject pathfindingMesh2;
    public Camera mainCamera;
}

[System.Serializable]
public class AlbenorLightmapData
{
    public string farLightmapId;
    public string nearLightmapId;
}
