/// <summary>
/// Three bullet effect paths; Line is zero, so an unset value means Line.
/// </summary>
public enum BulletEffectViewType
{
    Line,
    Parabola,
    IgnoreDirection,
}
