/// <summary>
/// A row of client data, found by its main key.
/// </summary>
public interface IClientData
{
    int MainKey { get; }
}
