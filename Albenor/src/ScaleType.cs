/// <summary>
/// How NGUIBgSpriteFixer sizes a background: to the screen's width and height, or to cover the
/// screen at the art's own aspect.
/// </summary>
public enum ScaleType
{
    FixWidth,
    BaseOnMix
}
