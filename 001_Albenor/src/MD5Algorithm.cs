public class MD5Algorithm
{
    public MD5Algorithm()
    {

    }
    /// <summary>
    /// Delegates to CustomMD5, not DotNetMD5, so the exact output format rests on that class.
    /// </summary>
    public static string GetMD5LowerString(string input)
    {
        return CustomMD5.GetMD5Lower(input);
    }
}
