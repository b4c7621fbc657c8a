/// <summary>
/// Wraps an NGUI UILabel whose Text setter takes a localization key: it stores the key, shows
/// GameLangManager's string for it, and re-resolves the stored key on each language change. The
/// Text getter returns the shown string, not the key, and Color passes through to the label color.
/// </summary>
public class SUILableWidget : LableWidget
{
    public UILabel lable;

    protected override void SetupExecuter()
    {
        lable = data.widget.GetComponent<UILabel>();
        if (lable == null)
        {
            UnityEngine.Debug.LogError("SUILableWidget Init Failed!! owner[" + owner.name
                                        + "]widget[" + data.widget.name + "]");
            return;
        }
    }

    string mTextKey;

    void HandlelanguageChangeEvt(GameLanguage language)
    {
        lable.text = GameLangManager.GetInstance().GetString(mTextKey);
    }

    public override string Text
    {
        get
        {
            return lable.text;
        }
        set
        {
            // A null key means the handler is not yet subscribed, so only the first set adds it.
            // Release unsubscribes and nulls the key, so a later set subscribes again.
            if (mTextKey == null)
            {
                GameLangManager.GetInstance().languageChangeEvt += HandlelanguageChangeEvt;
            }
            mTextKey = value;
            lable.text = GameLangManager.GetInstance().GetString(value);
        }
    }

    public override UnityEngine.Color Color
    {
        get
        {
            return lable.color;
        }
        set
        {
            lable.color = value;
        }
    }

    public override void Release()
    {
        GameLangManager.GetInstance().languageChangeEvt -= HandlelanguageChangeEvt;
        mTextKey = null;
    }
}
