/// <summary>
/// A bar showing a value from 0 to 1.
/// </summary>
public abstract class ProgressBarWidget : WidgetBase
{
    public virtual float Value { get; set; }
}
