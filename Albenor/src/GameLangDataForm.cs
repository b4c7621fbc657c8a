/// <summary>
/// Declares eight GameLangDataForm subclasses, each a lazily created singleton with a private
/// constructor, so every form exists once and is reached only through its own GetInstance.
/// GameLangManager registers the GameUILangDataForm instance as the target of the current
/// language's UI file and reads strings through it.
/// </summary>
public class GamePlotLangDataForm : GameLangDataForm
{
    #region 获取单例

    /// <summary>
    /// Each subclass declares its own _instance, so the singletons are separate objects even though
    /// they share a base class.
    /// </summary>
    private static GamePlotLangDataForm _instance;

    /// <summary>
    /// Private, so GetInstance is the only way to obtain this form.
    /// </summary>
    private GamePlotLangDataForm()
    {
    }

    public static GamePlotLangDataForm GetInstance()
    {
        // Created on the first call; every later call returns that same object.
        if (_instance == null)
        {
            _instance = new GamePlotLangDataForm();
        }

        return _instance;
    }

    #endregion
}

////////////////////////////////////////////////////////////////////////

public class GameChapterLangDataForm : GameLangDataForm
{
    #region 获取单例

    private static GameChapterLangDataForm _instance;

    private GameChapterLangDataForm()
    {
    }

    public static GameChapterLangDataForm GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameChapterLangDataForm();
        }

        return _instance;
    }

    #endregion
}

//////////////////////////////////////////////////////////////////////////

public class GameHeroLangDataForm : GameLangDataForm
{
    #region 获取单例

    private static GameHeroLangDataForm _instance;

    private GameHeroLangDataForm()
    {
    }

    public static GameHeroLangDataForm GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameHeroLangDataForm();
        }

        return _instance;
    }

    #endregion
}

//////////////////////////////////////////////////////////////////////////

public class GameItemLangDataForm : GameLangDataForm
{
    #region 获取单例

    private static GameItemLangDataForm _instance;

    private GameItemLangDataForm()
    {
    }

    public static GameItemLangDataForm GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameItemLangDataForm();
        }

        return _instance;
    }

    #endregion
}

//////////////////////////////////////////////////////////////////////////

public class GameUILangDataForm : GameLangDataForm
{
    #region 获取单例

    /// <summary>
    /// This is the instance GameLangManager passes to RegistClientData as the target for the UI
    /// file and reads in GetString.
    /// </summary>
    private static GameUILangDataForm _instance;

    private GameUILangDataForm()
    {
    }

    public static GameUILangDataForm GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameUILangDataForm();
        }

        return _instance;
    }

    #endregion
}

/// <summary>
/// Same pattern as the forms above: a private constructor and an instance created on first request.
/// </summary>
public class GameUIClientLangDataForm : GameLangDataForm
{
    #region 获取单例

    private static GameUIClientLangDataForm _instance;

    private GameUIClientLangDataForm()
    {
    }

    public static GameUIClientLangDataForm GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameUIClientLangDataForm();
        }

        return _instance;
    }

    #endregion
}

public class GameSkillLangDataForm : GameLangDataForm
{
    #region 获取单例

    private static GameSkillLangDataForm _instance;

    private GameSkillLangDataForm()
    {
    }

    public static GameSkillLangDataForm GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameSkillLangDataForm();
        }

        return _instance;
    }

    #endregion
}

public class GameNameLangDataForm : GameLangDataForm
{
    #region 获取单例

    private static GameNameLangDataForm _instance;

    private GameNameLangDataForm()
    {
    }

    public static GameNameLangDataForm GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameNameLangDataForm();
        }

        return _instance;
    }

    #endregion
}
