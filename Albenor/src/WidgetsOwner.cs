/*
 * Owner side of widget assembly: AutoAssembleUI adds an NGUIWidgetsContainer on its first call,
 * then has it assemble widgets from this object's data. The container calls OnPostWidgetAssemble
 * for each widget.
 */
using UnityEngine;


public class WidgetsOwner : MonoBehaviour
{
    protected WidgetsContainerBase _widgetContainer;

    public void AutoAssembleUI(bool isLua)
    {
        if (_widgetContainer == null)
        {
            _widgetContainer = AlbenorGeneralUtils.EnsureComponent<NGUIWidgetsContainer>(gameObject);
            //顯示類容器默認需要補充完整控件
        }
        else 
        { 
            //之前已經補充完的控件不應該需要重複調用這個方法
        }
        // This runs on every call, so calling it again assembles again and appends more widgets.
        _widgetContainer.AssembleWidget(this, isLua);
    }
    public virtual void OnPostWidgetAssemble(WidgetBase widget)
    {

    }
}
