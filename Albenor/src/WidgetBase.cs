using UnityEngine;

/// <summary>
/// A control of a view, bound from its DynamicUIControlData to the owner whose methods the data
/// names; the executer calls them.
/// </summary>
public abstract class WidgetBase
{
    public DynamicUIControlData data;
    public GameObject widgetGo;

    protected WidgetsOwner owner;
    protected WidgetExecuterBase _executer;

    public void Init(DynamicUIControlData data, WidgetExecuterBase executer, WidgetsOwner owner)
    {
        this.data = data;
        this.widgetGo = data.widget;
        this.owner = owner;
        _executer = executer;
        _executer.Bind(owner);
        SetupExecuter();
    }

    protected virtual void SetupExecuter()
    {
    }

    public virtual void Release()
    {
    }
}
