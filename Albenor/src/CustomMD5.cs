/// <summary>
/// The MD5 that MD5Algorithm uses: DotNetMD5 under this name, so its output is the lower-case hex
/// pairs joined by dashes.
/// </summary>
public class CustomMD5 : DotNetMD5
{
}
