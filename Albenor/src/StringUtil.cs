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

            // Removes control and format characters and lone surrogates; text of any script stays.
            return Regex.Replace(input, @"[\p{Cc}\p{Cf}]|[\ud800-\udbff](?![\udc00-\udfff])|(?<![\ud800-\udbff])[\udc00-\udfff]", string.Empty);
        }
        catch (Exception)
        {
            // should not be catch exception.
            return String.Empty;
        }
    }
}
