/*
 * Simple visibility LOD: the object is active only while its horizontal distance to the observer
 * stays below viewDistance.
 */
using UnityEngine;

public class LODObjDecal : LODObject
{
	public float viewDistance;

    protected float mDistance;
    protected override void InitInternal()
	{
		mDistance = viewDistance*viewDistance;
	}

	public override void LODUpdate()
	{
        if (this.CalcuSqrDistance()>=mDistance)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
		}
	}
}
