/*
 * Plain record for one UI registration: its index, name, class type and Lua flag, with isLua false
 * by default.
 */
using System;

/// <summary>
/// UI注册数据
/// </summary>
public class UIRegisttryData
{
    public int uiIndex;
    public Type uiType;
    public string uiName;
    public bool isLua;

    public UIRegisttryData(int uiIndex, string uiName, Type uiType, bool isLua = false)
    {
        this.uiIndex = uiIndex;
        this.uiName = uiName;
        this.uiType = uiType;
        this.isLua = isLua;
    }
}
