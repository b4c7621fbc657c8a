/// <summary>
/// UGUI控件容器
/// </summary>
public class UGUIWidgetsContainer : WidgetsContainerBase {
 
    /// <summary>
    /// Builds no widgets: returns null for every description, owner and isLua value.
    /// </summary>
    public override WidgetBase GetWidget(DynamicUIControlData widgetData, WidgetsOwner callTarget, bool isLua)
    {
        WidgetBase guiWidget = null;

        return guiWidget;
    }
}
