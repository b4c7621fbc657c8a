/// <summary>
/// Hands out a message for a receiver to decode into.
/// </summary>
public delegate MessageBase MessageFactoryDele();
