/*
 * Shows alerts through the AlertModule UI. Button alerts open at once, while text alerts wait in a
 * queue that FrameUpdate drains one at a time. Startup must register the manager with
 * SDevidedUpdater, or queued text never appears.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlertManager : IUpdateListener
{
    #region 获取单例

    private static AlertManager _instance;
    private float lastShowTime = 0f;
    private float lastAlertDuration = 0f;

    private AlertManager()
    {
    }

    public static AlertManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AlertManager();
        }

        return _instance;
    }
    #endregion
    public void Startup()
    {
        SDevidedUpdater.AddUpdateListener(this);
    }

    public void Terminate()
    {
        SDevidedUpdater.RemoveUpdateListener(this);
    }
    
    private const float SHOW_ALERT_INTERVAL = 0.5f;

    System.Collections.Generic.Queue<AlertData> alertQueue = new System.Collections.Generic.Queue<AlertData>();

    public void FrameUpdate(float delta)
    {
        // A toast opens only after the previous one's duration plus 0.5 seconds has passed, e.g.
        // one shown at 10.0 with duration 2 lets the next appear after 12.5. The first toast needs
        // RealTime.time past 0.5.
        if (alertQueue.Count > 0 && RealTime.time > lastShowTime + lastAlertDuration + SHOW_ALERT_INTERVAL)
        {
            lastShowTime = RealTime.time;
            AlertData data = alertQueue.Dequeue();
            lastAlertDuration = data.duration;
            ShowText(data);
        }
    }


    
    public void ShowAlert(AlertData data)
    {
        // Alert types outside these four cases are ignored.
        switch (data.alertType)
        {
            case AlertType.SingleBtn:
                SLog.Info("Alert", "Open single btn alert");
                AlbenorModuleManager.GetInstance().OpenUI((int)AlbenorModuleDefs.AlertModule, (int)AlertModuleUIs.SingleBtnUI, data);
                break;
            case AlertType.TwoBtn:
                SLog.Info("Alert", "Open two btn alert");
                AlbenorModuleManager.GetInstance().OpenUI((int)AlbenorModuleDefs.AlertModule, (int)AlertModuleUIs.TwoBtnUI, data);
                break;
            case AlertType.ThreeBtn:
                SLog.Info("Alert", "Open three btn alert");
                AlbenorModuleManager.GetInstance().OpenUI((int)AlbenorModuleDefs.AlertModule, (int)AlertModuleUIs.ThreeBtnUI, data);
                break;
            case AlertType.Text:
                // Text alerts are not shown here; FrameUpdate opens the toast UI once the spacing
                // allows.
                alertQueue.Enqueue(data);
                break;
        }
    }

    private void ShowText(AlertData data)
    {
        AlbenorModuleManager.GetInstance().OpenUI((int)AlbenorModuleDefs.AlertModule, (int)AlertModuleUIs.ToastTextUI, data);
    }

    private bool showReconnectDialog = false;

    public bool ShowReconnectDialog
    {
        get { return showReconnectDialog; }
        set { showReconnectDialog = value; }
    }
}
