/// <summary>
/// A container of item views.
/// </summary>
public abstract class ContainerWidget : WidgetBase
{
    protected SUIItemContainer itemContainer;
}
