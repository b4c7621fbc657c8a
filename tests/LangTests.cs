/*
 * Checks language switching and lookups. Use sets the language and pumps frames until key "2"
 * yields the expected text, which marks that language's table as loaded. The tests cover missing
 * keys answering with the key itself, alert labels changing on an open dialog, and auto-language
 * labels resolving through their module id when ApplyLang runs. The R lookups cover formatting and
 * integers.
 */
using Albenor;
using UnityEngine;
using Xunit;

public class LangTests
{
    /// <summary>
    /// Module id of the alert dialogs, used to find their open views.
    /// </summary>
    private const int Dialogs = 1000;

    /// <summary>
    /// From the start, until the table of the language set has loaded.
    /// </summary>
    private static void Use(GameLanguage language, string okText)
    {
        Host.Start();
        GameLangManager.GetInstance().localLang = language;
        Host.RunUntil(() => GameLangManager.GetInstance().GetString("2") == okText);
    }

    private static AAlbenorUIBase Open(AlertModuleUIs ui)
    {
        Host.RunUntil(() => AlbenorModuleManager.GetInstance().IsOpen(Dialogs, (int)ui));
        Host.Frames(3);
        return AlbenorModuleManager.GetInstance().GetModule(Dialogs).GetOpennedUi((int)ui);
    }

    private static string Text(AAlbenorUIBase view, string path)
    {
        return view.transform.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void TheStartLoadsTheUITableAndMissingKeysAnswerThemselves()
    {
        Use(GameLanguage.TC, "確定");
        Assert.Equal("TC", GameLangManager.GetInstance().GetPrefix());
        Assert.Equal("載入中…", GameUILangDataForm.GetInstance().GetString(1000401));
        // A missing key comes back as the key itself, as a string in one table and as the number's
        // text in the other.
        Assert.Equal("99", GameLangManager.GetInstance().GetString("99"));
        Assert.Equal("99", GameUILangDataForm.GetInstance().GetString(99));
    }

    [Fact]
    public void DialogLabelsFollowTheLanguage()
    {
        Use(GameLanguage.TC, "確定");
        try
        {
            AlertHelper.openAlert("1", "Body", "2", null);
            AAlbenorUIBase single = Open(AlertModuleUIs.SingleBtnUI);
            Assert.Equal("提示", Text(single, "title"));
            Assert.Equal("確定", Text(single, "positive/positive_text"));

            // The open dialog updates its labels on the switch; the content "Body" is not a key
            // and stays as given.
            Use(GameLanguage.EN, "OK");
            Assert.Equal("Notice", Text(single, "title"));
            Assert.Equal("OK", Text(single, "positive/positive_text"));
            Assert.Equal("Body", Text(single, "content"));

            Use(GameLanguage.SC, "确定");
            Assert.Equal("确定", Text(single, "positive/positive_text"));
            single.transform.Find("positive").gameObject.SendMessage("OnClick");
        }
        finally
        {
            // Restores TC so later tests start from the language they expect.
            Use(GameLanguage.TC, "確定");
        }
    }

    [Fact]
    public void AViewsAutoLangLabelsTakeTheTextOfTheirIds()
    {
        Use(GameLanguage.TC, "確定");
        AlertHelper.LoadingShow(10f);
        AAlbenorUIBase loading = Open(AlertModuleUIs.LoadingUI);
        // The view is made once; it may have been made before the table had loaded.
        loading.ApplyLang();
        Assert.Equal("載入中…", Text(loading, "text"));

        AutoLangData data = loading.GetComponent<AutoLangData>();
        // With moduleId -1 the label resolves to 提示 instead of 載入中…. Restoring the id only after
        // ApplyLang shows the text is fixed when ApplyLang runs.
        data.moduleId = -1;
        loading.ApplyLang();
        data.moduleId = Dialogs;
        Assert.Equal("提示", Text(loading, "text"));
        AlertHelper.LoadingClose();
    }

    [Fact]
    public void RAnswersFromTheLocalizationTable()
    {
        Assert.Equal("Loading...", R.Str("Loading"));
        // The number argument fills the LoadProgress text; a missing key returns itself.
        Assert.Equal("Loading 50%", R.Str("LoadProgress", 50));
        Assert.Equal(3, R.Int("MaxRetry"));
        Assert.Equal("NoSuchKey", R.Str("NoSuchKey"));
    }
}
