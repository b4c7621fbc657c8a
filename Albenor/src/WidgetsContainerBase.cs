/*
 * Base component that builds widget objects from the DynamicUIData entries on its GameObject,
 * keeps them, and releases them together. AssembleWidget asks the subclass's GetWidget for one
 * widget per entry and keeps the non-null ones. Release calls Release on each kept widget and then
 * empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class WidgetsContainerBase : MonoBehaviour 
{
    protected List<WidgetBase> widgetList = new List<WidgetBase>();

    public virtual void AssembleWidget(WidgetsOwner callTarget, bool isLua)
    {
        DynamicUIData data = GetComponent<DynamicUIData>();
        // Without a DynamicUIData component, nothing is assembled and the owner gets no callbacks.
        if (data != null)
        {
            foreach (DynamicUIControlData td in data.widgetList)
            {
                WidgetBase widget = GetWidget(td, callTarget, isLua);
                if (widget != null)
                {
                    widgetList.Add(widget);
                }
                else
                {
                    Debug.LogError(string.Concat("Assemble Widget[", td.type, "][", td.widget.name, "] Failed!!"));
                }
                // The owner is called for every entry, including failed ones, in which case it
                // receives null.
                callTarget.OnPostWidgetAssemble(widget);
            }
        }
    }

    public WidgetExecuterBase GetExecuter(bool isLua)
    {
        // Chooses the executer type by the same isLua flag that is passed through assembly.
        if(isLua)
            return new LuaExecuter();
        else 
            return new NormalExecuter();
    }

    public virtual void Release()
    { 
        for(int i = 0; i < widgetList.Count; ++i)
        {
            widgetList[i].Release();
        }
        widgetList.Clear();
    }

    public abstract WidgetBase GetWidget(DynamicUIControlData widgetData, WidgetsOwner callTarget , bool isLua);
}
