/*
 * Serializable pair that links a UILabel to its index within its UI.
 */
using UnityEngine;

[System.Serializable]
public class AutoLangInfo 
{
    public UILabel lable;
    public int lableIndex;
}
