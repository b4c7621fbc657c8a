/*
 * Scene area component that reports trigger entries to an IAreaTriggle with its areaId. LoadEffect
 * adds a collider, then orients the object and grounds it on the terrain. Last, it loads an effect
 * asynchronously and attaches it.
 */
using System;
using System.Collections.Generic;
using Albenor.Commons.Bundles;
using UnityEngine;

public class AlbenorSceneArea : ASceneResData
{
    public int areaId = 0;

    public string targetMapId;
    public Vector3 targetMapPos;
    public int targetDirection;
    public string targetMapName;
    public int minLevel;
    public int maxLevel;
    public string effectId;

    public List<JumpTargetStr> jumpTargetList;

    void OnTriggerEnter(Collider other)
    {
        if (other == null)
        {
            return;
        }
        // Only colliders whose object has an IAreaTriggle component react; all others are ignored.
        IAreaTriggle triger = other.GetComponent<IAreaTriggle>();
        if (triger != null)
        {
            triger.EnterArea(areaId);
        }
    }


    public void LoadEffect(string effid, Vector3 rotVec)
    {
        effectId = effid;
        //add BoxCollider
        BoxCollider boxColider = gameObject.AddComponent<BoxCollider>();
        boxColider.size = new Vector3(8.08f, 10.12f, 4.9f);
        boxColider.center = new Vector3(0, 4.5f, 0);
        //change direction
        transform.eulerAngles = rotVec;
        RaycastHit rayHit;
        int layermask = 1 << LayerConfig.RuntimeTerrainLayer; 
        // Casts down from 500 units above over 800 units, so it finds terrain from 500 above to
        // 300 below the current position. Without a hit, the position is left unchanged.
        if (Physics.Raycast (transform.position + new Vector3(0f,500f,0f), Vector3.down, out rayHit, 800, layermask))
        {
            transform.position = new Vector3(rayHit.point.x, rayHit.point.y, rayHit.point.z);
        }

        // The asset path is the enum name, a slash, then the effect id.
        var loadreq = BundleResources.GetResources().LoadAssetAsync<GameObject>(AlbenorResType.Effects.ToString() + '/' + effid);
        loadreq.OnCallback((r) =>
        {
            if (!string.IsNullOrEmpty(r.Error))
            {
                Debug.LogWarningFormat("加载特效 [{0}] 失败.Error：{1}", effid, loadreq.Error);
                return;
            }
            var go = GameObject.Instantiate(r.Result) as GameObject;
            go.transform.SetParent(transform, false);
            // Parented without keeping its world position, then lifted 3 units above the area.
            go.transform.localPosition = Vector3.up * 3;
            return;
        });
    }

    public void Release()
    {
        Destroy(gameObject);
    }
}

[System.Serializable]
public class JumpTargetStr
{
    public string targetMapId;
    public string targetMapName;

    public int targetPosX;
    public int targetPosZ;

    public int targetDirection;
    public int minLevel;
    public int maxLevel;
}

[System.Serializable]
public class SceneAreaData
{
    public int areaId;
    public GameObject areaNode;
}
