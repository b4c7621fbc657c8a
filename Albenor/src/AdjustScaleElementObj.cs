/*
 * Stretches a particle renderer's length to a given distance and keeps the sign the length already
 * has.
 */
using UnityEngine;using System.Collections;
/// <summary>
/// 挂载在的特效要发射的子元素上，表示激光长度的根据距离自适应
/// </summary>
public class AdjustScaleElementObj : MonoBehaviour
{
    public bool isPositivePos = true;

    public float proportion = 1.0f;

    /// <summary>
    /// 重新计算缩放长度
    /// </summary>
    /// <param name="distance"></param>
    public void ResetScaleLength(float distance)
    {
        ParticleSystem particle = base.GetComponent<ParticleSystem>();
        ParticleSystemRenderer particleRender = particle.GetComponent<Renderer>() as ParticleSystemRenderer;
        float tempLen = particleRender.lengthScale;
        // Zero counts as negative. Example: lengthScale -2, distance 5 and proportion 1 give -5.
        int isPositive = (tempLen > 0) ? 1 : -1;
        particleRender.lengthScale = distance * isPositive * proportion;

        //如果是负数嘴比较零点，长度变长
        if (!isPositivePos)
        {
            // Moves the element so its local z equals the new length, e.g. (0, 0, -5).
            Vector3 tempPos = new Vector3(0, 0, particleRender.lengthScale);
            transform.localPosition = tempPos;
        }
    }
}
