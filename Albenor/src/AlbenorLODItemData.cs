/*
 * Per-object LOD settings: LOD type, group name, distance thresholds and a deactivation flag.
 */
using UnityEngine;

public class AlbenorLODItemData : MonoBehaviour
{
	public LODObjectType type;
	public string groupName;
	public float[] lodDistance;

    /// <summary>
    /// 是否在一个lod等级以外关闭
    /// </summary>
    public bool lastLevelDeactive = false;

}
