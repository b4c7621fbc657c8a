/*
 * Shows a two-button alert from AlertData, with two optional extras. One is a consumed-item row
 * with an icon and text. The other is a tips mode that hides the confirm button and shows the
 * positive button's name in a tips label. OnPostWidgetAssemble collects the widgets by GameObject
 * name, and OnOpenBegin fills them. A positive duration starts a countdown that rewrites the
 * positive label on each tick and presses the positive button when it ends. Either button, the
 * tips button and a cancelable mask close the dialog; OnCloseComplete unsubscribes from the timer.
 */
using System.Text;
using Albenor.UI;
using UnityEngine;

/// <summary>
/// 双按钮对话框和积极单选对话框
/// </summary>
public class TwoBtnDialogUI : ADialogUIBase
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
    /// 负面按钮文本
    /// </summary>
    private LableWidget mNegtiveBtnText;

    /// <summary>
    /// 消耗物品
    /// </summary>
    GameObjectWidget consumeObj;

    /// <summary>
    /// 消耗物品的icon
    /// </summary>
    UIIcon consumIcon;

    /// <summary>
    /// 消耗物品的数量
    /// </summary>
    LableWidget consumeNumLbl;

    /// <summary>
    /// Tips文本
    /// </summary>
    LableWidget showTipsLbl;

    /// <summary>
    /// 确认按钮
    /// </summary>
    GameObjectWidget confirmBtnObj;

    /// <summary>
    /// 确认按钮的文字
    /// </summary>
    LableWidget showPositivBtnText;
    /// <summary>
    /// 按比时间自动关闭
    /// </summary>
    private bool AutoClose { get { return mAlertData.duration > 0; } }


    /// <summary>
    /// Created on the first open with a positive duration and kept for later opens.
    /// </summary>
    AlbenorTimer mTimer;

    #region UI模型生命周期

    /// <summary>
    /// UI模型启动
    /// </summary>
    /// <param name="param">需要 AlertData</param>
    public override void OnStart(object param = null)
    {
        // Only a warning is logged; afterwards AlertDataReady gates OnOpenBegin and the click
        // handlers.
        mAlertData = param as AlertData;
        if (mAlertData == null)
        {
            SLog.Warnning(this, "Null alert data");
        }
    }

    /// <summary>
    /// UI模型开始动画前
    /// </summary>
    public override void OnOpenBegin()
    {
        if (AlertDataReady())
        {
            if (!string.IsNullOrEmpty(mAlertData.title))
            {
                mTitle.Text = mAlertData.title;
            }
            else
            {
                // An empty title is cleared so an earlier title does not remain; empty content or
                // button names keep the label's current text.
                mTitle.Text = string.Empty;
            }

            if (!string.IsNullOrEmpty(mAlertData.content))
            {
                mContent.Text = mAlertData.content;
            }

            if (!string.IsNullOrEmpty(mAlertData.BtnName_Positive))
            {
                // Example: "Confirm" with duration 10 shows "Confirm(" + GetTimeStr(10, ...) +
                // ")", the same format the Tick handler keeps updating.
                if (AutoClose)
                {
                    StringBuilder sb = new StringBuilder();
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

            if (!string.IsNullOrEmpty(mAlertData.BtnName_Negative))
            {
                mNegtiveBtnText.Text = mAlertData.BtnName_Negative;
            }

            // consume decides whether the consumed-item row is visible. Its iconid goes to the
            // UIIcon and consumeDes to the itemName label.
            if (mAlertData.consume != null)
            {
                consumeObj.widgetGo.SetActive(true);
                consumIcon.IconID = mAlertData.consume.iconid;
                consumeNumLbl.Text = mAlertData.consume.consumeDes;
            }
            else
            {
                consumeObj.widgetGo.SetActive(false);
            }

            // In tips mode the confirm button is hidden and the tips label's parent is shown, with
            // BtnName_Positive as its text. Otherwise the confirm button is shown and the tips
            // label's parent is hidden.
            if (mAlertData.isShowTips)
            {
                confirmBtnObj.widgetGo.SetActive(false);
                showTipsLbl.widgetGo.transform.parent.gameObject.SetActive(true);
                showTipsLbl.Text = mAlertData.BtnName_Positive;
            }
            else
            {
                confirmBtnObj.widgetGo.SetActive(true);
                showTipsLbl.widgetGo.transform.parent.gameObject.SetActive(false);
            }

            if (AutoClose)
            {
                //这个方法只作为当前时间的显示，不作为游戏时间的倒计时
                if (mTimer == null)
                {
                    mTimer = AlbenorTimer.GenerateCountDownTimer();
                }
                // Removing the handler before adding it leaves exactly one subscription however
                // often the dialog opens. Removing a handler that is not subscribed does nothing
                // in C#.
                mTimer.OnAlbenorTimerEvent -= HandleOnAlbenorTimerEvent;
                mTimer.OnAlbenorTimerEvent += HandleOnAlbenorTimerEvent;
                mTimer.StartTimer(mAlertData.duration);
            }
        }
    }

    private void HandleOnAlbenorTimerEvent(AlbenorTimerEvent eventType, float[] paramArray)
    {
        // Once OnStop has cleared the data, a late timer event unsubscribes this handler and does
        // nothing else.
        if (mAlertData == null) {
            mTimer.OnAlbenorTimerEvent -= HandleOnAlbenorTimerEvent;
            return;
        }
        switch (eventType)
        {
            case AlbenorTimerEvent.Tick:
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(mAlertData.BtnName_Positive);
                    sb.Append("(");
                    // paramArray[0] is the time value shown on each tick.
                    sb.Append(StringUtils.GetTimeStr(paramArray[0], false, false, false, true));
                    sb.Append(")");
                    mPositiveBtnText.Text = sb.ToString();
                }
                break;
            case AlbenorTimerEvent.TimeUp:
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(mAlertData.BtnName_Positive);
                    sb.Append("(");
                    sb.Append(StringUtils.GetTimeStr(0, false, false, false, true));
                    sb.Append(")");
                    mPositiveBtnText.Text = sb.ToString();
                    // At time-up the label shows zero and the positive action runs as if clicked,
                    // which also closes the dialog.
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
        // Only the data is cleared here. The timer keeps its subscription until OnCloseComplete or
        // the null-data check in the handler removes it.
        if (mAlertData != null)
        {
            mAlertData = null;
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
        // Lable widgets are matched by GameObject name; every other widget type falls to the
        // default branch and is also matched by name.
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
                    case "negtive_text":
                        mNegtiveBtnText = widget as LableWidget;
                        break;
                    case "itemName":
                        consumeNumLbl = widget as LableWidget;
                        break;
                    case "showtips_text":
                        showTipsLbl = widget as LableWidget;//Tips弹框，用来兼容以前的样式
                        break;
                }

                break;
            default:
                //ui组件的组装状态。
                switch (widget.widgetGo.name)
                {
                    case "icon":
                        // For "icon", the UIIcon component is read from the widget's GameObject
                        // rather than taken from the widget itself.
                        consumIcon = widget.widgetGo.GetComponent<UIIcon>();
                        break;
                    case "consumItem":
                        consumeObj = widget as GameObjectWidget;
                        break;
                    case "confirmBtnObj":
                        confirmBtnObj = widget as GameObjectWidget;
                        break;

                }
                break;
        }
    }

    #endregion
    #endregion

    #region 按钮响应方法
    /// <summary>
    /// 响应积极按钮点击回调
    /// </summary>
    public void OnPositiveClick()
    {
        // The callback receives mAlertData.Data. The dialog closes even when there is no callback
        // or no ready data.
        if (AlertDataReady() && mAlertData.OnBtnPositive != null)
        {
            mAlertData.OnBtnPositive(mAlertData.Data);
        }
        SelfClose();
    }

    /// <summary>
    /// 响应消极按钮点击回调
    /// </summary>
    public void OnNegtiveClick()
    {
        // Same flow as the positive button, using OnBtnNegtive.
        if (AlertDataReady() && mAlertData.OnBtnNegtive != null)
        {
            mAlertData.OnBtnNegtive(mAlertData.Data);
        }
        SelfClose();
    }
    #endregion

    public override void OnCloseComplete()
    {
        base.OnCloseComplete();
        // mTimer is still null if the dialog never opened with a positive duration.
        if (mTimer != null)
        {
            mTimer.OnAlbenorTimerEvent -= HandleOnAlbenorTimerEvent;
        }
    }

    public void OnShowTipsClick()
    {
        // Closes without running any AlertData callback.
        SelfClose();
    }

    /// <summary>
    /// 遮罩的点击事件
    /// </summary>
    public void OnMaskClick()
    {
        // When the data is not ready, a mask click neither runs a callback nor closes the dialog.
        if (AlertDataReady())
        {
            if (mAlertData.OnMask != null) mAlertData.OnMask(mAlertData.Data);
            //如果是可点击的遮罩，则点击后可以退出界面
            if (mAlertData.maskCancelable)
            {
                SelfClose();
            }
        }
    }
}
