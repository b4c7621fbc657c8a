/*
 * Plays a sound id through AudioManager.PlayCombatSound when the chosen trigger occurs: NGUI's
 * OnClick, OnHover, OnPress and OnSelect messages, or the component being enabled or disabled.
 * Play sounds it directly whatever the trigger is. Pointer triggers are blocked while the
 * component or its UIButton is disabled, but enable and disable sounds skip that check.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Sound Trigger")]
public class SoundTrigger : MonoBehaviour
{
    /// <summary>
    /// When the sound should be played.
    /// </summary>

    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        Custom,
        OnEnable, 
        OnDisable,
    }

    public int id = 0;

    /// <summary>
    /// Action to listen for.
    /// </summary>

    public Trigger trigger = Trigger.OnClick;

    /// <summary>
    /// 播放声效的音量
    /// </summary>
    [Range(0f, 1f)]
    public float volume = 1f;

    /// <summary>
    /// 播放声效的音调
    /// </summary>
    [Range(0f, 2f)]
    public float pitch = 1f;

    private bool mIsOver = false;


    bool canPlay
    {
        get
        {
            if (!enabled) return false;
            UIButton btn = GetComponent<UIButton>();
            return (btn == null || btn.isEnabled);
        }
    }

    void OnEnable() { if (trigger == Trigger.OnEnable) AudioManager.GetInstance().PlayCombatSound(id); }
    void OnDisable() { if (trigger == Trigger.OnDisable) AudioManager.GetInstance().PlayCombatSound(id); }

    void OnHover(bool isOver)
    {
        // Only the OnMouseOver trigger remembers the hover state, so repeated hover messages with
        // the same state play nothing; OnMouseOut plays on every hover-out.
        if (trigger == Trigger.OnMouseOver)
        {
            if (mIsOver == isOver)
            {
                return;
            }
            mIsOver = isOver;
        }

        if (canPlay && (isOver && trigger == Trigger.OnMouseOver ||
            !isOver && trigger == Trigger.OnMouseOut))
        {
            AudioManager.GetInstance().PlayCombatSound(id);
        }
    }

    void OnPress(bool isPressed)
    {
        // OnPress reuses mIsOver as the pressed state: a press plays once, a repeated press is
        // ignored, and a release only updates the state. The OnRelease trigger plays on every
        // release.
        if (trigger == Trigger.OnPress)
        {
            if (mIsOver == isPressed)
            {
                return;
            }
            mIsOver = isPressed;
        }

        if (canPlay && (isPressed && trigger == Trigger.OnPress ||
            !isPressed && trigger == Trigger.OnRelease))
        {
            AudioManager.GetInstance().PlayCombatSound(id);
        }
    }

    void OnClick()
    {
        if (canPlay && trigger == Trigger.OnClick)
        {
            AudioManager.GetInstance().PlayCombatSound(id);
        }
    }

    void OnSelect(bool isSelected)
    {
        // Deselection always counts as hover-out, while selection counts as hover only under the
        // controller scheme.
        if (canPlay && (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller))
            OnHover(isSelected);
    }

    public void Play()
    {
        AudioManager.GetInstance().PlayCombatSound(id);
    }
}
