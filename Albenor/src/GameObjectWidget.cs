/// <summary>
/// A plain object of the view, bound so the screen can find it by name.
/// </summary>
public class GameObjectWidget : WidgetBase
{
}
