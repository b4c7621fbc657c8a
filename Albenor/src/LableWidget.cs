using UnityEngine;

/// <summary>
/// A text label.
/// </summary>
public abstract class LableWidget : WidgetBase
{
    public virtual string Text { get; set; }

    public virtual Color Color { get; set; }
}
