/*
 * Shows a one-button alert built from AlertData. OnStart stores the data, and OnOpenBegin fills
 * the title, content and button labels that OnPostWidgetAssemble picked out by name. When the
 * duration is positive, a countdown rewrites the button label on each tick and presses the button
 * when time runs out. The button, or a cancelable mask, runs the data's callback and closes the
 * dialog. OnStop drops the data, clears AlertManager's reconnect-dialog flag and stops the timer.
 */
using Albenor.UI;
using UnityEngine;

/// <summary>
/// 单按钮对话框
/// </summary>
public class SingleBtnDialogUI : ADialogUIBase
{

    /// <summary>
    /// 标题
    /// </summary>  
    private LableWidget mTitle;
    /// <summary>
    /// 内容
    /// </summary>
    private LableWidget mContent;
    /// <summary>
    /// 积极按钮文本
    /// </summary>
    private LableWidget mPositiveBtnText;

    /// <summary>
    /// 按比时间自动关闭
    /// </summary>
    private bool AutoClose { get { return mAlertData.duration > 0; } }

    /// <summary>
    /// 计时器只作为倒计时，不要当作是游戏时间的计算
    /// </summary>
    private AlbenorTimer mTimer;

    #region UI模型生命周期

    /// <summary>
    /// UI模型启动
    /// </summary>
    /// <param name="param">需要 AlertData</param>
    public override void OnStart(object param = null)
    {
        mAlertData = param as AlertData;
        if (mAlertData == null)
        {
            // Only a warning is logged here; OnOpenBegin checks again and returns without touching
            // the labels when the data is missing.
            SLog.Warnning(this, "Null alert data");
        }
    }

    /// <summary>
    /// UI模型开始动画前
    /// </summary>
    public override void OnOpenBegin()
    {
        if (mAlertData == null)
        {
            SLog.Warnning(this, "Null alert data");
            return;
        }

        // An empty title or content keeps whatever text the label already shows.
        if (!string.IsNullOrEmpty(mAlertData.title))
        {
            mTitle.Text = mAlertData.title;
        }

        if (!string.IsNullOrEmpty(mAlertData.content))
        {
            mContent.Text = mAlertData.content;
        }

        if (!string.IsNullOrEmpty(mAlertData.BtnName_Positive))
        {
            if (AutoClose)
            {
                // Example: BtnName_Positive "OK" with duration 5 gives "OK(" + GetTimeStr(5, ...)
                // + ")"; the time format itself comes from StringUtils.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(mAlertData.BtnName_Positive);
                sb.Append("(");
                sb.Append(StringUtils.GetTimeStr(mAlertData.duration, false, false, false, true));
                sb.Append(")");
                mPositiveBtnText.Text = sb.ToString();
            }
            else
            {
                mPositiveBtnText.Text = mAlertData.BtnName_Positive;
            }
        }

        // The timer is created and subscribed only once per instance; later opens just restart it
        // with the new duration.
        if (AutoClose)
        {
            //这个方法只作为当前时间的显示，不作为游戏时间的倒计时
            if (mTimer == null)
            {
                mTimer = AlbenorTimer.GenerateCountDownTimer();
                mTimer.OnAlbenorTimerEvent += HandleOnAlbenorTimerEvent;
            }

            mTimer.StartTimer(mAlertData.duration);
        }
    }

    /// <summary>
    /// On Tick, the value in paramArray[0] becomes the time shown on the button. On TimeUp, a zero
    /// time is written and OnPostiveClick is called, which runs the positive callback and closes
    /// the dialog.
    /// </summary>
    private void HandleOnAlbenorTimerEvent(AlbenorTimerEvent eventType, float[] paramArray)
    {
        switch (eventType)
        {
            case AlbenorTimerEvent.Tick:
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(mAlertData.BtnName_Positive);
                    sb.Append("(");
                    sb.Append(StringUtils.GetTimeStr(paramArray[0], false, false, false, true));
                    sb.Append(")");
                    mPositiveBtnText.Text = sb.ToString();
                }
                break;
            case AlbenorTimerEvent.TimeUp:
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(mAlertData.BtnName_Positive);
                    sb.Append("(");
                    sb.Append(StringUtils.GetTimeStr(0, false, false, false, true));
                    sb.Append(")");
                    mPositiveBtnText.Text = sb.ToString();
                    OnPositiveClick();
                }
                break;
        }
    }

    /// <summary>
    /// UI回收前
    /// </summary>
    public override void OnStop(object param = null)
    {
        if (mAlertData != null)
        {
            mAlertData = null;
        }
        // Every stop of this dialog sets AlertManager's ShowReconnectDialog flag to false.
        AlertManager.GetInstance().ShowReconnectDialog = false;
        if (mTimer != null)
        {
            // The timer is stopped but stays subscribed, so the same handler serves the next timed
            // open.
            mTimer.StopTimer();
        }
    }

    #endregion

    #region UI 组件相关接口实现
    #region UI控件相关方法

    /// <summary>
    /// 手动组装UI
    /// </summary>
    protected override void ManualAssembleUI()
    {

    }

    /// <summary>
    /// UI 组件组装回调
    /// </summary>
    /// <param name="widget"></param>
    public override void OnPostWidgetAssemble(WidgetBase widget)
    {
        // The three label fields are assigned only here, so OnOpenBegin depends on this callback
        // having run for each named label.
        switch (widget.data.type)
        {
            case AlbenorUIWidgetType.Lable:
                switch (widget.widgetGo.name)
                {
                    case "title":
                        mTitle = widget as LableWidget;
                        break;
                    case "content":
                        mContent = widget as LableWidget;
                        break;
                    case "positive_text":
                        mPositiveBtnText = widget as LableWidget;
                        break;
                }

                break;

        }
    }

    #endregion

    #endregion

    /// <summary>
    /// 响应积极按钮点击回调
    /// </summary>
    public void OnPositiveClick()
    {
        // The callback receives mAlertData.Data. The dialog closes whether or not a callback ran.
        if (AlertDataReady() && mAlertData.OnBtnPositive != null)
        {
            mAlertData.OnBtnPositive(mAlertData.Data);
        }
        SelfClose();
    }

    /// <summary>
    /// 遮罩的点击事件
    /// </summary>
    public void OnMaskClick()
    {
        // When the data is not ready, nothing happens: no callback runs and the dialog stays open.
        if (AlertDataReady())
        {
            // The mask callback runs first; the dialog closes only when maskCancelable is set.
            if (mAlertData.OnMask != null) mAlertData.OnMask(mAlertData.Data);
            //如果是可点击的遮罩，则点击后可以退出界面
            if (mAlertData.maskCancelable)
            {
                SelfClose();
            }
        }
    }
}
