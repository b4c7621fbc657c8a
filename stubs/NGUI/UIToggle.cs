// Stand-in for NGUI's UIToggle: a checkbox that flips on the OnClick message and runs its onChange
// delegates, with UIToggle.current set to it, whenever its value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField]
    private bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value)
            {
                return;
            }
            mIsActive = value;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}
