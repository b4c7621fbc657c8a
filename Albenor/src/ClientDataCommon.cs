/*
 * Shared constants: the names of the language files, one per language, and an index for saved test
 * data.
 */
using UnityEngine;

public class ClientDataCommon
{
    /// <summary>
    /// 多语言文件的名称
    /// </summary>
    public const string LANG_NAME_CHINESE = "LangChinese";
    public const string LANG_NAME_ENGLISH = "LangEnglish";
    public const string LANG_NAME_BRAZILIAN = "LangBrazilian";
    public const string LANG_NAME_POLISH = "LangPolish";
    public const string LANG_NAME_TURLISH = "LangTurlish";

    /// <summary>
    /// 保存测试信息
    /// </summary>
    public const int DATA_TEST = 0;
}
