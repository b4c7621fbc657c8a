/// <summary>
/// Shared string constants for resource paths: URL scheme prefixes, a media-mounted state value,
/// per-platform server folder names and a path terminator.
/// </summary>
public class AlbenorResourceCommon
{
    public const string UrlFileHead = "file://";
    public const string HttpHead = "http://";
    public const string Environment_MEDIA_MOUNTED = "mounted";

    public const string SERVER_RES_PLATFORM_EDITOR = "EDITOR/";
    public const string SERVER_RES_PLATFORM_IOS = "IOS/";
    public const string SERVER_RES_PLATFORM_ANDROID = "ANDROID/";

    public const string LOCAL_RAW_RES_PATH_END = "/";
}
