/*
 * Moves a bullet toward its target along z only, ignoring sideways and height gaps, at speed units
 * per second. When the z gap drops below endRadius, the bullet jumps to the target's full
 * position, including x and y; endRadius 0.2 and a z gap of 0.1 cause that jump.
 */
using UnityEngine;

// 无方向直线飞子弹
public class IngoreDirectionBulletEffectView : BulletTypeBase {
    private float speed;
    private float endRadius;

    public override void SetParams(params float[] bulletParams)
    {
        speed = bulletParams[0];
        endRadius = bulletParams[1];
    }

    public override void UpdatePosition(Transform source, Transform target)
    {
        if (source != null && target != null)
        {
            Vector3 checkPos = target.position - source.position;
            checkPos.x = 0.0f;
            checkPos.y = 0.0f;

            if (checkPos.sqrMagnitude < endRadius * endRadius)
            {
                source.position = target.position;
            }
            else
            {
                checkPos.Normalize();
                source.position = source.position + (checkPos * speed * Time.deltaTime);
            }
        }
    }
}
