/*
 * Contract for bullet motion: numeric setup, then per-frame movement toward a target.
 */
using UnityEngine;

public abstract class BulletTypeBase
{
    public abstract void SetParams(params float[] bulletParams);
    public abstract void UpdatePosition(Transform source, Transform target);
}
