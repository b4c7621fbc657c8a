// Stand-in for NGUI's UILabel: a widget that keeps its text; colour and alpha are the widget's.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField]
    protected string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value; }
    }
}
