// Stand-in for NGUI's UIProgressBar: keeps a value from 0 to 1 and runs onChange, with
// UIProgressBar.current set to it, when the value changes; onDragFinished is raised by the bar that
// the player drags when the drag ends.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public delegate void OnDragFinished();

    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [NonSerialized]
    public OnDragFinished onDragFinished;

    [SerializeField]
    protected float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float clamped = Mathf.Clamp01(value);
            if (mValue == clamped)
            {
                return;
            }
            mValue = clamped;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}
