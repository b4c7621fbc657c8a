/// <summary>
/// The form the client data tables take; AlbenorGameConfiger keeps it as a setting.
/// </summary>
public enum ClientDataType
{
    None
}
