// Stand-in for NGUI's UIButton: on the OnClick message (which NGUI's camera sends to the clicked
// object) an enabled button runs its onClick delegates, with UIButton.current set to it.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    void OnClick()
    {
        if (!isEnabled)
        {
            return;
        }
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}
