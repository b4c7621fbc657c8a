/// <summary>
/// The component of a wrapped list's row that shows one entry of the list.
/// </summary>
public interface IWrapUpdate
{
    void UpdateItem(object data);
}
