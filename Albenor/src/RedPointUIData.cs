/*
 * Inspector-serialized list of red-point marker entries, each pairing a GameObject with a count.
 */
using UnityEngine;

[System.Serializable]
public class RedPointControlData
{
    public GameObject point;    // 显示红点的地方
    public int pointIndex;      // 此节点需要的红点数量
}

public class RedPointUIData : MonoBehaviour {

    public RedPointControlData[] PointList;
}
