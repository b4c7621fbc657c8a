/// <summary>
/// The kind of control a DynamicUIControlData binds; NGUIWidgetsContainer makes its widget.
/// </summary>
public enum AlbenorUIWidgetType
{
    Button,
    Container,
    FilledSprite,
    TextInput,
    Lable,
    PopupList,
    ProgressBar,
    Sprite,
    Toggle,
    GameObject,
    WrapContent
}
