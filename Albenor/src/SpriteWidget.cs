using UnityEngine;

/// <summary>
/// A sprite of an atlas.
/// </summary>
public abstract class SpriteWidget : WidgetBase
{
    public virtual string SpriteName { get; set; }

    public virtual Color Color { get; set; }
}
