/// <summary>
/// The networks NetworkConfig.GetNetwork makes.
/// </summary>
public enum NetworkType
{
    TcpMessage,
    WWWMessage,
    HttpMessage,
    OfflineMessage,
    SimpleWWW,
    ProtoBuffTcp
}
