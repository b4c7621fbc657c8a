/*
 * Serializable pairing of a layer index with its cull distance.
 */
using UnityEngine;

[System.Serializable]
public class LayerCullSetting
{
	public int layer;
	public float cullDistance;
}
