/*
 * Serializable pairing of an OCArea with the visibility state given to it.
 */
using UnityEngine;
[System.Serializable]
public class OCAreaVisibleSetting
{
	public OCArea area;
	public OCVisibleState visibleState;

	public OCAreaVisibleSetting(OCArea area, OCVisibleState visible)
	{
		this.area = area;
		this.visibleState = visible;
	}
}
