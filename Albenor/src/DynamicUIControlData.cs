/*
 * Serializable widget entry: its type, its object, and one string per event kind.
 */
using UnityEngine;

[System.Serializable]
public class DynamicUIControlData
{
    public AlbenorUIWidgetType type;
    public GameObject widget;
    public string OnBtnClick;
    public string OnValueChange;
    public string OnPbDrageComplete;
    public string OnInputCommit;
}
