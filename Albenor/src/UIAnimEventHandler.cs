/*
 * Receives iTween messages on its GameObject. Completion goes to owner, updates mark NGUI widgets
 * dirty, and OnScaleToBig goes to a ScaleUIAnimator owner.
 */
using UnityEngine;

/// <summary>
/// UI Animator的动画结束事件处理器
/// </summary>
public class UIAnimEventHandler : MonoBehaviour 
{
    public UIAnimatorBase owner;

    public void OnUIAnimComplete()
    {
        owner.HandleAnimComplete();
    } public void OnUIAnimUpdate()
    {
        NGUITools.SetDirty(gameObject);
    }

    public void OnScaleToBig()
{
    (owner as ScaleUIAnimator).HandleScaleToBigComplete();
}
}
