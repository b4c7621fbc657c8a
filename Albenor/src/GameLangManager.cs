/// <summary>
///自定义的GameLangManager
/// </summary>
public class GameLangManager
{
    public delegate void LanguageChangeDele(GameLanguage language);


    #region 获取单例

    protected static GameLangManager _instance;

    private GameLangManager()
    {
    }

    public static GameLangManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameLangManager();
        }
        return _instance;
    }

    #endregion

    #region 多语言

    /// <summary>
    /// Defaults to TC. On an actual change the setter loads that language's table, and
    /// languageChangeEvt is raised once it has loaded; assigning the current language is silent.
    /// </summary>
    private GameLanguage _localLang = GameLanguage.TC;

    public GameLanguage localLang
    {
        get { return _localLang; }
        set
        {
            if (_localLang != value)
            {
                _localLang = value;
                LoadLang();
            }
        }
    }

    public event LanguageChangeDele languageChangeEvt;

    #endregion

    public void Startup()
    {
        AlbenorClientDataManager.GetInstance().OnAllDataLoaded += OnLangDataLoaded;
        LoadLang();
    }

    public void Terminate()
    {
    }

    /// <summary>
    /// Registers the UI text for the current language, e.g. TC gives "TCUI.xml".
    /// </summary>
    void LoadLang()
    {
        string uiFilePath = GetPrefix() + "UI.xml";

       
        AlbenorClientDataManager.GetInstance()
            .RegistClientData(3, uiFilePath, GameUILangDataForm.GetInstance());
    }

    /// <summary>
    /// A language outside SC, EN and TC gives an empty prefix, so the file is just "UI.xml".
    /// </summary>
    public string GetPrefix()
    {
        string prefix = string.Empty;
        switch (_localLang)
        {
            case GameLanguage.SC:
                prefix = "SC";
                break;
            case GameLanguage.EN:
                prefix = "EN";
                break;
            case GameLanguage.TC:
                prefix = "TC";
                break;
        }
        return prefix;


    }

    /// <summary>
    /// 所有语言包数据加载完后，主动触发语言改变事件
    /// </summary>
    void OnLangDataLoaded()
    {
        DispatchEvent(_localLang);
    }

    void DispatchEvent(GameLanguage lang)
    {
        if (languageChangeEvt != null)
        {
            languageChangeEvt(lang);
        }
    }

    /// <summary>
    /// Always reads from the UI form, whatever other form may hold the key.
    /// </summary>
    public string GetString(string key)
    {
        return GameUILangDataForm.GetInstance().GetString(key);
    }
}
