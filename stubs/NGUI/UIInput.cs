// Stand-in for NGUI's UIInput: a text field that keeps its value and runs onChange when the value
// changes and onSubmit when the text is submitted, with UIInput.current set to it.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField]
    protected string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            if (mValue == value)
            {
                return;
            }
            mValue = value;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    /// <summary>
    /// What the return key does in the field.
    /// </summary>
    public void Submit()
    {
        current = this;
        EventDelegate.Execute(onSubmit);
        current = null;
    }
}
