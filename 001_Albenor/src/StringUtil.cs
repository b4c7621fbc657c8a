using System;
using System.Text.RegularExpressions;

/// <summary>
/// 字串工具类
/// </summary>
/// <seealso cref="StringUtil">
public static class StringUtil
{
    /// <summary>
    /// 把包含Unicode 的字串轉換乘正常可見字串
    /// ex: 卡妙\udcab\udcab\udcab => 卡妙
    /// </summary>
    /// <param name="input">字串</param>
    /// <returns>正常可見字串</returns>
    ///  <example>此範例會移除包含Unicode 的字串
    ///   <code>
    ///   string teststr = StringUtil.ReplaceNonvisibleCharacters(SomeString);
    ///   </code>
    /// </example>
    ///  <seealso cref="http://msdn.microsoft.com/zh-tw/library/20bw873z.aspx">
    public static string ReplaceNonvisibleCharacters(string input)
    {
        try
        {
            // Null or empty input returns an empty string, never null.
            if (String.IsNullOrEmpty(input))
                return String.Empty;

            // Keeps only ASCII letters, digits, underscore and hyphen, e.g. "ab c!" becomes "abc".
            // Non-ASCII text is removed as well.
            return Regex.Replace(input, @"[^a-zA-Z0-9_-]", string.Empty);
        }
        catch (Exception)
        {
            // should not be catch exception.
            return String.Empty;
        }
    }
}
