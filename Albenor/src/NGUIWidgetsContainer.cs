/// <summary>
/// NGUI控件容器
/// </summary>
public class NGUIWidgetsContainer : WidgetsContainerBase
{
    /// <summary>
    /// Builds the NGUI-backed wrapper for one widget description. The description's type picks a
    /// wrapper class, which is created and initialized with the description, an executer from
    /// GetExecuter chosen by isLua, and callTarget as owner. Every supported case follows this same
    /// sequence and makes its own GetExecuter call; any other type logs a warning and yields null.
    /// </summary>
    public override WidgetBase GetWidget(DynamicUIControlData widgetData, WidgetsOwner callTarget, bool isLua)
    {
        WidgetBase guiWidget = null;
        switch (widgetData.type)
        {
            case AlbenorUIWidgetType.Button:
                WidgetExecuterBase btnexec = GetExecuter(isLua);
                guiWidget = new SUIButtonWidget();
                guiWidget.Init(widgetData, btnexec, callTarget);
                break;
            case AlbenorUIWidgetType.Container:
                WidgetExecuterBase cexec = GetExecuter(isLua);
                guiWidget = new SUIContainerWidget();
                guiWidget.Init(widgetData, cexec, callTarget);
                break;
            case AlbenorUIWidgetType.FilledSprite:
                WidgetExecuterBase fsexec = GetExecuter(isLua);
                guiWidget = new SUIFilledSpriteWidget();
                guiWidget.Init(widgetData, fsexec, callTarget);
                break;
            case AlbenorUIWidgetType.TextInput:
                WidgetExecuterBase inputexec = GetExecuter(isLua);
                guiWidget = new SUIInputWidget();
                guiWidget.Init(widgetData, inputexec, callTarget);
                break;
            // Lable is the enum member's own spelling, and it pairs with SUILableWidget.
            case AlbenorUIWidgetType.Lable:
                WidgetExecuterBase lexec = GetExecuter(isLua);
                guiWidget = new SUILableWidget();
                guiWidget.Init(widgetData, lexec, callTarget);
                break;
            case AlbenorUIWidgetType.PopupList:
                WidgetExecuterBase plexec = GetExecuter(isLua);
                guiWidget = new SUIPopupListWidget();
                guiWidget.Init(widgetData, plexec, callTarget);
                break;
            case AlbenorUIWidgetType.ProgressBar:
                WidgetExecuterBase pbexec = GetExecuter(isLua);
                guiWidget = new SUIProgressBarWidget();
                guiWidget.Init(widgetData, pbexec, callTarget);
                break;
            case AlbenorUIWidgetType.Sprite:
                WidgetExecuterBase sexec = GetExecuter(isLua);
                guiWidget = new SUISpriteWidget();
                guiWidget.Init(widgetData, sexec, callTarget);
                break;
            case AlbenorUIWidgetType.Toggle:
                WidgetExecuterBase toexec = GetExecuter(isLua);
                guiWidget = new SUIToggleWidget();
                guiWidget.Init(widgetData, toexec, callTarget);
                break;
            case AlbenorUIWidgetType.GameObject:
                WidgetExecuterBase goExec = GetExecuter(isLua);
                guiWidget = new GameObjectWidget();
                guiWidget.Init(widgetData, goExec, callTarget);
                break;
            // WrapContent descriptions map to SUIWrapContainerWidget, whose setup looks for an
            // SUIWrapContainer component on the widget.
            case AlbenorUIWidgetType.WrapContent:
                WidgetExecuterBase wrapContentExecutor = GetExecuter(isLua);
                guiWidget = new SUIWrapContainerWidget();
                guiWidget.Init(widgetData, wrapContentExecutor, callTarget);
                break;
            // Any type without a case ends here, and the caller receives null for it.
            default:
                UnityEngine.Debug.LogWarning("UNSupported widget type [" + widgetData.type + "]");
                break;
        }

        return guiWidget;
    }
}
