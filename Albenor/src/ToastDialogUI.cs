/*
 * Shows short toast messages one after another. PopItem adds each AlertData's content to a queue,
 * along with a delay that shrinks as the queue grows. Update shows the first queued item once its
 * delay has passed since the previous toast. For each toast it reuses a free label clone or
 * instantiates one from the template label. The clone starts 240 units below centre, fades out
 * over 1.5 s and slides to centre over the alert's duration. When a slide finishes, FinishAnim
 * returns the oldest active clone to the free queue for reuse.
 */
using System.Collections.Generic;
using Albenor.UI;
using UnityEngine;

/// <summary>
/// 悬浮框提示
/// </summary>
public class ToastDialogUI : ADialogUIBase
{
    /// <summary>
    /// One queued toast: its text, and how long Update waits after the previous toast before
    /// showing it.
    /// </summary>
    private struct toastQueueItem
    {
        /// <summary>
        /// 数据信息
        /// </summary>
        public string str;
        /// <summary>
        /// 显示多久后显示下一个
        /// </summary>
        public float nextTime;
    }

    private struct lableStruct
    {
        //文本lable
        public GameObject lbl;
        //是否正在显示
        public bool isShow;
    }

    /// <summary>
    /// 悬浮框
    /// </summary>  
    private LableWidget mLable;
    /// <summary>
    /// 按比时间自动关闭
    /// </summary>
    private bool AutoClose { get { return mAlertData.duration > 0; } }
    AlbenorTimer mTimer;

    Vector3 pos;

    TweenAlpha alp;

    /// <summary>
    /// Real time at which the last toast was shown; each queued item's delay is measured from it.
    /// </summary>
    float lastTopPopTime;
    private const float LAST_TOP_INTERVAL_TIME = 0.5f;//第一条等待时间 s

    List<toastQueueItem> toastList = new List<toastQueueItem>();
    /// <summary>
    /// Free label clones that can be reused.
    /// </summary>
    Queue<lableStruct> unActiveLbl = new Queue<lableStruct>();
    /// <summary>
    /// Clones still animating, in the order they were shown.
    /// </summary>
    Queue<lableStruct> activeLbl = new Queue<lableStruct>();

    #region UI模型生命周期

    /// <summary>
    /// UI模型启动
    /// </summary>
    /// <param name="param">需要 AlertData</param>
    public override void OnStart(object param = null)
    {
        // The template label stays hidden; only its clones are ever shown.
        NGUITools.SetActive(mLable.widgetGo, false);
        if (param == null) { return; }
        if (param is AlertData)
        {
            PopItem(param);
        }
    }

    /// <summary>
    ///  强制刷新内容
    /// </summary>
    /// <param name= "param">需要 AlertData</param>
    public void PopItem(object param)
    {
        if (param is AlertData)
        {
            // Each call replaces mAlertData. The slide length read in Update therefore comes from
            // whichever alert arrived last, not from the toast being shown.
            mAlertData = param as AlertData;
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

            toastQueueItem item = new toastQueueItem();
            item.str = mAlertData.content;
            // The delay depends on how many toasts are already waiting. The first waits 0.5 s, the
            // next ones 0.4, 0.3 and 0.2 s, the fifth to seventh 0.1 s, and any beyond that 0.05
            // s, so a burst drains faster. Example: with four items pending, the new one gets 0.1
            // s.
            switch (toastList.Count)
            {
                case 0: item.nextTime = LAST_TOP_INTERVAL_TIME; break;
                case 1: item.nextTime = 0.4f; break;
                case 2: item.nextTime = 0.3f; break;
                case 3: item.nextTime = 0.2f; break;
                case 4:
                case 5:
                case 6: item.nextTime = 0.1f; break;
                default: item.nextTime = 0.05f; break;
            }
            toastList.Add(item);
        }
    }

    /// <summary>
    /// UI模型开始动画前
    /// </summary>
    public override void OnOpenBegin()
    {
    }

    /// <summary>
    /// UI模型打开完成
    /// </summary>
    public override void OnOpenComplete()
    {
        base.OnOpenComplete();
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
        if (mTimer != null)
        {
            // The timer is unsubscribed and dropped, so the next timed PopItem creates a fresh
            // one.
            mTimer.OnAlbenorTimerEvent -= HandleOnAlbenorTimerEvent;
            mTimer = null;
        }
    }

    public void Update()
    {
        if (toastList.Count > 0)
        {
            // At most one toast leaves the queue per frame. Example: with lastTopPopTime 10.0 and
            // a head delay of 0.5, the toast appears on the first frame after 10.5.
            if (RealTime.time - lastTopPopTime > toastList[0].nextTime)
            {
                lastTopPopTime = RealTime.time;
                lableStruct entry;

                if (unActiveLbl.Count > 0)
                {
                    entry = unActiveLbl.Dequeue();
                }
                else
                {
                    // No free clone is available, so a new one is instantiated from the template.
                    entry.lbl = GameObject.Instantiate(mLable.widgetGo) as GameObject;
                    //新建的也是显示着的，不过移到了最底下
                    entry.isShow = true;
                }
                entry.lbl.SetActive(true);
                // Each clone is reparented under this UI and reset to scale 1 and the start
                // position, because a reused clone is left where its last slide ended.
                entry.lbl.transform.parent = gameObject.transform;
                entry.lbl.transform.localPosition = Vector3.up * -240;
                entry.lbl.transform.localScale = Vector3.one;

                UILabel labelC = entry.lbl.GetComponent<UILabel>();
                labelC.text = toastList[0].str;
                // Alpha is reset to 1 because the previous fade left a reused clone transparent.
                labelC.alpha = 1.0f;

                TweenAlpha tween = TweenAlpha.Begin(entry.lbl, 1.5f, 0f);
                // If this UI's own GameObject has a TweenAlpha, its curve is copied to shape this
                // fade.
                if(entry.lbl.transform.parent != null && entry.lbl.transform.parent.GetComponent<TweenAlpha>() != null)
                {
                    tween.animationCurve = entry.lbl.transform.parent.GetComponent<TweenAlpha>().animationCurve;
                }

                // The slide lasts mDurationTime, which is the alert's duration, or 1 s when there
                // is no alert data. Its finish callback frees a clone.
                TweenPosition.Begin(entry.lbl, mDurationTime, Vector3.zero).onFinished.Add(new EventDelegate(FinishAnim));

                activeLbl.Enqueue(entry);
                toastList.RemoveAt(0);
            }
        }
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
                mLable = widget as LableWidget;
                break;
        }
    }

    #endregion

    private void HandleOnAlbenorTimerEvent(AlbenorTimerEvent eventType, float[] paramArray)
    {
    }
    //动画持续时间
    float mDurationTime
    {
        get
        {
            if (mAlertData == null)
            {
                return 1;
            }
            return mAlertData.duration;
        }
    }
    void PlayUIAnim()
    {


    }
    //执行结束动画
    void FinishAnim()
    {
        // Frees the oldest active clone in show order. The Count check makes a call with no active
        // clone do nothing.
        if (activeLbl.Count > 0)
        {
            unActiveLbl.Enqueue(activeLbl.Dequeue());
        }

    }
}
