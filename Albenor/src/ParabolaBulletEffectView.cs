/*
 * Flies a bullet on an arc under a constant acceleration chosen on the first update. Starting from
 * the launch velocity given to SetParams, that acceleration brings the bullet to the target after
 * the straight-line distance divided by the z speed. Each update then advances position and
 * velocity, adds the target's horizontal movement so the arc tracks it, and turns the bullet to
 * face its velocity.
 */
using UnityEngine;

public class ParabolaBulletEffectView : BulletTypeBase {
    private Vector3 targetLastPosition;
    private Vector3 position;
    private Vector3 currVelocity;
    private Vector3 accelerated;
    private bool initialized = false;

    public override void SetParams(params float[] bulletParams)
    {
        float dx = bulletParams[0];
        float dy = bulletParams[1];
        float dz = bulletParams[2];
        currVelocity = new Vector3(dx, dy, dz);
    }


    public override void UpdatePosition(Transform source, Transform target)
    {
        if (!initialized)
        {
            // The acceleration below comes from distance = v·t + ½·a·t²: a gap of 10 on z with
            // velocity (0, 5, 8.66) gives t of about 1.155 and an acceleration of about (0, -8.66,
            // 0).
            Vector3 targetPos = target.position;

            // 位置差
            var distance = targetPos - source.position;

            // 水平方向的时间
            var interval = distance.magnitude / Mathf.Abs(currVelocity.z);

            // 加速度
            accelerated = 2 * (distance - currVelocity * interval) / Mathf.Pow(interval,2);
            targetLastPosition = target.position;
            position = source.position;
            source.rotation = Quaternion.LookRotation(currVelocity.normalized);
            initialized = true;
        }

        Vector3 targetMove = target.position - targetLastPosition;
        targetLastPosition = target.position;

        targetMove.y = 0.0f;
        position = position + currVelocity * Time.deltaTime + 0.5f * accelerated * Mathf.Pow(Time.deltaTime, 2) + targetMove;
        currVelocity = currVelocity + (accelerated * Time.deltaTime);
        source.position = position;

        source.rotation = Quaternion.LookRotation(currVelocity.normalized);
    }
}
