// 直线子弹
using UnityEngine;

public class LineBulletEffectView : BulletTypeBase {
    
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
           
            // When the gap is within endRadius plus one frame's travel, the bullet lands exactly
            // on the target rather than stepping past it: endRadius 0.2, speed 10 and a 0.02 s
            // frame give 0.4, so a 0.35 gap ends on the target.
            if (checkPos.magnitude < endRadius + speed * Time.deltaTime)
			{
                source.position += checkPos;
			}
            else
            {
                source.position += checkPos.normalized * speed * Time.deltaTime;
            }
        }
    }
}
