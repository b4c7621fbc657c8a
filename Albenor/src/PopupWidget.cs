/// <summary>
/// A list that pops up to choose an item.
/// </summary>
public abstract class PopupWidget : WidgetBase
{
}
