/// <summary>
/// A button; a click runs the owner's method named in OnBtnClick.
/// </summary>
public abstract class ButtonWidget : WidgetBase
{
    protected void OnButtonClick()
    {
        _executer.Execute(data.OnBtnClick);
    }
}
