/// <summary>
/// Marks a listener that SDevidedUpdater updates on every 15th call.
/// </summary>
public interface ILFUpdateListener : IUpdateListener
{
}
