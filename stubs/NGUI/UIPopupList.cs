// Stand-in for NGUI's UIPopupList: keeps the chosen item and runs onChange, with
// UIPopupList.current set to it, when the choice changes.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField]
    protected string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value)
            {
                return;
            }
            mSelectedItem = value;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}
