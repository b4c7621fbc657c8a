/// <summary>
/// A sprite filled from 0 to 1.
/// </summary>
public abstract class FilledSpriteWidget : WidgetBase
{
    public virtual float Amount { get; set; }
}
