/// <summary>
/// A container that wraps its item views as they scroll.
/// </summary>
public abstract class WrapContainerWidget : WidgetBase
{
    protected SUIWrapContainer itemContainer;
}
