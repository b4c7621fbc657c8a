public class MD5Algorithm
{
    public MD5Algorithm()
    {

    }
    /// <summary>
    /// Delegates to CustomMD5, which is DotNetMD5: lower-case hex pairs joined by dashes.
    /// </summary>
    public static string GetMD5LowerString(string input)
    {
        return CustomMD5.GetMD5Lower(input);
    }
}
