/// <summary>
/// A checkbox; OnValueChange tells its listeners each new value.
/// </summary>
public abstract class ToggleWidget : WidgetBase
{
    public event AlbenorBoolDele OnValueChange;

    public virtual bool Value { get; set; }

    protected void InvokeOnValueChange(bool value)
    {
        if (OnValueChange != null)
        {
            OnValueChange(value);
        }
    }
}
