/// <summary>
/// A text field.
/// </summary>
public abstract class InputWidget : WidgetBase
{
    public virtual string Text { get; set; }
}
