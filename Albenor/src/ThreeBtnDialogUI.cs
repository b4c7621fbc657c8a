using Albenor.UI;

/// <summary>
/// 三按钮对话框
/// </summary>
public class ThreeBtnDialogUI : ADialogUIBase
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
    /// 中性按钮文本
    /// </summary>
    private LableWidget mNeutrualBtnText;

    #region UI模型生命周期

    /// <summary>
    /// UI模型启动
    /// </summary>
    /// <param name="param">需要 AlertData</param>
    public override void OnStart(object param = null)
    {
        // A null here is only logged. OnOpenBegin relies on AlertDataReady to skip filling the
        // labels.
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
                // The title is cleared, so an earlier dialog's title never shows through.
                mTitle.Text = string.Empty;
            }

            if (!string.IsNullOrEmpty(mAlertData.content))
            {
                mContent.Text = mAlertData.content;
            }

            // An empty name leaves whatever text the label already had, which may be from an
            // earlier open.
            if (!string.IsNullOrEmpty(mAlertData.BtnName_Positive))
            {
                mPositiveBtnText.Text = mAlertData.BtnName_Positive;
            }

            if (!string.IsNullOrEmpty(mAlertData.BtnName_Negative))
            {
                mNegtiveBtnText.Text = mAlertData.BtnName_Negative;
            }

            if (!string.IsNullOrEmpty(mAlertData.BtnName_Neutrual))
            {
                mNeutrualBtnText.Text = mAlertData.BtnName_Neutrual;
            }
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
                    case "neutrual_text":
                        mNeutrualBtnText = widget as LableWidget;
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
        // Unlike the one- and two-button dialogs, these handlers do not close the dialog. A
        // missing callback is skipped.
        if (AlertDataReady() && mAlertData.OnBtnPositive != null)
        {
            mAlertData.OnBtnPositive(mAlertData.Data);
        }
    }

    /// <summary>
    /// 响应消极按钮点击回调
    /// </summary>
    public void OnNegtiveClick()
    {
        if (AlertDataReady() && mAlertData.OnBtnNegtive != null)
        {
            mAlertData.OnBtnNegtive(mAlertData.Data);
        }
    }

    /// <summary>
    /// 响应中性按钮点击回调
    /// </summary>
    public void OnNeutrualClick()
    {
        if (AlertDataReady() && mAlertData.OnBtnNeutrual != null)
        {
            mAlertData.OnBtnNeutrual(mAlertData.Data);
        }
    }
}
