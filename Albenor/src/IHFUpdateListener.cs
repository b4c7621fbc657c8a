/// <summary>
/// Marks a listener that SDevidedUpdater updates on every call.
/// </summary>
public interface IHFUpdateListener : IUpdateListener
{
}
