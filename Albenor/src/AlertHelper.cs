/*
 * Builds alert requests and hands them to the alert module. Callers start with InitAlert, which
 * replaces the one static AlertData. They then call the SetAlert methods to fill in the title,
 * content, buttons and mask. Last, ShowAlert opens the single-, two- or three-button UI according
 * to the type the button setters chose. Since every call writes the same static object, a new
 * InitAlert drops the previous request as far as this helper is concerned. Text and LoadingShow
 * use the same object for the toast and loading UIs, and a flag keeps the loading UI from being
 * opened again until LoadingClose.
 */
using UnityEngine;

/// <summary>
/// Cost shown with an alert: a shared icon id plus a description.
/// </summary>
public class AlertConsume
{
    /// <summary>
    /// 消耗品公共贴图
    /// </summary>
    public int iconid;

    /// <summary>
    /// 消耗描述
    /// </summary>
    public string consumeDes;
}

/// <summary>
/// Everything one alert needs: its type, texts, up to three buttons with callbacks, mask behaviour,
/// optional consume info and a display duration.
/// </summary>
public class AlertData
{
    public AlertType alertType;
    public string title;
    public string content;
    public object Data;

    public string BtnName_Positive;
    public AlertDelegate OnBtnPositive;

    public string BtnName_Neutrual;
    public AlertDelegate OnBtnNeutrual;

    public string BtnName_Negative;
    public AlertDelegate OnBtnNegtive;

    public bool maskCancelable;
    public AlertDelegate OnMask;

    public AlertConsume consume;
    public bool isShowTips;
    public float duration = 1.5f;

    /// <summary>
    /// Drops the payload and every callback reference so their targets are no longer held; texts
    /// and flags are left unchanged.
    /// </summary>
    public void Release()
    {
        Data = null;
        OnBtnPositive = null;
        OnBtnNeutrual = null;
        OnBtnNegtive = null;
        OnMask = null;
    }
}

public static class AlertHelper
{
    /// <summary>
    /// InitAlert must run before any setter, since they all write through this field.
    /// </summary>
    private static AlertData mAlertData = null;

    //Toast text
    public static void Text(string text, float duration=1.5f)
    {
        // InitAlert resets duration to 0, so the caller's duration is set after it. If the toast
        // is already open, the new data goes to it through the refresh call instead of opening a
        // second toast.
        InitAlert(null);
        mAlertData.content=text;
        mAlertData.duration = duration;

        var mm = AlbenorModuleManager.GetInstance();
        if (!mm.IsOpen((int)AlbenorModuleDefs.AlertModule, (int)AlertModuleUIs.ToastTextUI))
        {
            mm.OpenUI((int)AlbenorModuleDefs.AlertModule, (int)AlertModuleUIs.ToastTextUI, mAlertData);
        }
        else
        {
            mm.CallModule((int)AlbenorModuleDefs.AlertModule, (int)AlertModuleCalls.ToastTextRefresh, mAlertData);
        }
    }

    public static void InitAlert(object Data)
    {
        // A fresh object each time, so nothing from the previous alert carries over.
        mAlertData = new AlertData();
        mAlertData.Data = Data;
        mAlertData.duration = 0.0f;
    }

    public static void SetAlertButtonPositive(string btnName, AlertDelegate callback,float time=0.0f)
    {
        // Sets the type to SingleBtn unconditionally, so calling this after the negative or
        // neutral setter would lower the type; openAlert calls it first.
        mAlertData.alertType = AlertType.SingleBtn;
        mAlertData.BtnName_Positive = btnName;
        mAlertData.OnBtnPositive = callback;
        mAlertData.duration = time;
    }

    public static void SetAlertButtonNeutrual(string btnName, AlertDelegate callback)
    {
        mAlertData.alertType = AlertType.ThreeBtn;
        mAlertData.BtnName_Neutrual = btnName;
        mAlertData.OnBtnNeutrual = callback;
    }

    public static void SetAlertButtonNegative(string btnName,AlertDelegate callbadk) 
    {
        // A neutral button already means three buttons, so the negative button only sets TwoBtn
        // when the type is not ThreeBtn.
        if (mAlertData.alertType != AlertType.ThreeBtn)
        {
            mAlertData.alertType = AlertType.TwoBtn;
        }

        mAlertData.BtnName_Negative = btnName;
        mAlertData.OnBtnNegtive = callbadk;
    }

    public static void SetAlertMask(bool cancelable, AlertDelegate callback)
    {
        mAlertData.maskCancelable = cancelable;
        mAlertData.OnMask = callback;
    }

    public static void SetAlertTitle(string title)
    {
        mAlertData.title = title;
    }

    public static void SetAlertContent(string content)
    {
        mAlertData.content = content;
    }

    public static void ShowAlert()
    {
        // A type that matches none of the three cases opens nothing and logs nothing.
        switch (mAlertData.alertType)
        {
            case AlertType.SingleBtn:
                SLog.Info("Alert", "Open single btn alert");
                AlbenorModuleManager.GetInstance().OpenUI((int)AlbenorModuleDefs.AlertModule,
                    (int)AlertModuleUIs.SingleBtnUI, mAlertData);
                break;

            case AlertType.TwoBtn:
                SLog.Info("Alert", "Open two btn alert");
                AlbenorModuleManager.GetInstance().OpenUI((int)AlbenorModuleDefs.AlertModule,
                    (int)AlertModuleUIs.TwoBtnUI, mAlertData);
                break;

            case AlertType.ThreeBtn:
                SLog.Info("Alert", "Open three btn alert");
                AlbenorModuleManager.GetInstance().OpenUI((int)AlbenorModuleDefs.AlertModule,
                    (int)AlertModuleUIs.ThreeBtnUI, mAlertData);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Set while the loading UI is shown so that repeated LoadingShow calls do not reopen it;
    /// LoadingClose clears it.
    /// </summary>
    private static bool loadingAlertOpen = false;
    public static void LoadingShow(float lastTime=2f)
    {
        if (loadingAlertOpen)
            return;

        loadingAlertOpen = true;
        InitAlert(null);
        mAlertData.duration = lastTime;
        AlbenorModuleManager.GetInstance().OpenUI(
            (int)AlbenorModuleDefs.AlertModule,
            (int)AlertModuleUIs.LoadingUI,
            mAlertData);
    }

    public static void LoadingClose()
    {
        loadingAlertOpen = false;
        AlbenorModuleManager.GetInstance().CloseUI(
            (int)AlbenorModuleDefs.AlertModule,
            (int)AlertModuleUIs.LoadingUI);
    }

	/// <summary>
	/// Two-button shortcut: the left button becomes the positive one and the right button the
	/// negative one, which gives TwoBtn.
	/// </summary>
	public static void openAlert(string title, string content, string lBtnName, AlertDelegate lCallback,string rBtnName, AlertDelegate rCallback ){
		AlertHelper.InitAlert(null);
		AlertHelper.SetAlertTitle(title);
		AlertHelper.SetAlertContent (content);
		AlertHelper.SetAlertButtonPositive (lBtnName,lCallback);
		AlertHelper.SetAlertButtonNegative (rBtnName, rCallback);
		AlertHelper.ShowAlert ();
	}

	/// <summary>
	/// One-button shortcut that produces a SingleBtn alert.
	/// </summary>
	public static void openAlert(string title, string content, string btnName, AlertDelegate callback ){
		AlertHelper.InitAlert(null);
		AlertHelper.SetAlertTitle(title);
		AlertHelper.SetAlertContent (content);
		AlertHelper.SetAlertButtonPositive (btnName,callback);
		AlertHelper.ShowAlert ();
	}
}
