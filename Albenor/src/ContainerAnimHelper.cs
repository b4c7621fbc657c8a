/*
 * Plays a pop-in on the items of an SUIFactoryContainer one at a time. Each item is first hidden
 * and enlarged to beginScale, then shown, tweened down to smallScale and tweened back to scale 1.
 * The steps chain through tween finish callbacks, or are called directly when a time is zero or
 * less, and NextScale moves on to the next index. The run ends when GetItem gives null, which
 * fires OnAllAnimComplete. Pause stops the chain after the current item, and Continue starts the
 * next one.
 */
using UnityEngine;

/// <summary>
/// 为一个容器添加一个按顺序播放动作（或者其他行为）的辅助类,比如说技能详细里要添加新属性
/// </summary>
public class ContainerAnimHelper
{
    protected SUIFactoryContainer container;
    //从第几个Item开始须要播放动作
    protected int itemIndexToPlay;
    //时间长度须要外部设定
    public float beginScale = 1.2f;
    public float smallScale = 0.9f;
    public float scaleToSmallTime = 0.2f;
    public float scaleToNormalTime = 0.1f;

    public event AlbenorSimpleDele OnAllAnimComplete;

    public event ItemAnimCompleteDele itemAnimCompleteEvt;

    public ContainerAnimHelper(SUIFactoryContainer container)
    {
        this.container = container;
    }

    protected ASUIItemBase currentItem;

    protected bool _paused = false;

    public virtual void PrepareItem()
    { 
        // Begin sets the index to 0 before calling this, so every item in the container is
        // prepared.
        for(int i = itemIndexToPlay ; i < container.Count; ++ i)
        {
            var item = container.GetItem(i);
            item.transform.localScale = new Vector3(beginScale,beginScale,beginScale);
            NGUITools.SetActive(item.gameObject,false);
        } 
    }

    public void Begin()
    { 
        itemIndexToPlay = 0;
        // An empty container fires completion at once and never starts a tween.
        if(container.Count < 1)
        { 
            if(OnAllAnimComplete!= null)
            { 
                OnAllAnimComplete();
            }
            return;
        }
        PrepareItem(); 
        ScaleToSmall();
    } 

    protected virtual void ScaleToSmall()
    { 
        currentItem = container.GetItem(itemIndexToPlay);
        // The end of the sequence is found here, when the index goes past the last item and
        // GetItem returns null.
        if(currentItem == null)
        {
            InvokeAllCompleteEvent();
            return;
        }
        NGUITools.SetActive(currentItem.gameObject,true); 
        //此处是因为如果不强制Reposition会出现有一个卡每位置的BUG，这不是根本方式，根本方式是从根据项目动态创建处将GameObject立即挂载入父级物体进行总体Reposition，但会导致Inspector显示项目部清晰，而且会持久造成BUG
        container.Reposition(); 

        // A time of zero or less sets the scale straight away and calls the next step
        // synchronously, within the same call.
        if(scaleToSmallTime <= 0)
        {
            currentItem.gameObject.transform.localScale = new Vector3(smallScale,smallScale,smallScale);
            OnScaleToSmallFinished();
        }
        else
        {
            var tw = TweenScale.Begin(currentItem.gameObject,scaleToSmallTime,new Vector3(smallScale,smallScale,smallScale));
            // The true argument makes the handler one-shot, so a TweenScale that is reused on the
            // same object will not call an old handler again.
            EventDelegate.Add(tw.onFinished,OnScaleToSmallFinished,true);
        }
    }

    protected virtual void OnScaleToSmallFinished()
    {
        if(scaleToNormalTime <= 0)
        {
            currentItem.gameObject.transform.localScale = Vector3.one;
            OnScaleToNormalFinished();
        }
        else
        {
            var tw = TweenScale.Begin(currentItem.gameObject,scaleToNormalTime,Vector3.one);
            EventDelegate.Add(tw.onFinished,OnScaleToNormalFinished,true);
        }
    }

    protected virtual void OnScaleToNormalFinished()
    {
        if(itemAnimCompleteEvt!= null)
        {
            itemAnimCompleteEvt(currentItem);
        }
        // While paused, the chain stops here after itemAnimCompleteEvt has fired; Continue resumes
        // it with the next index.
        if(_paused)
        {
            //由外部决定玩了以后要不要接着玩NextScale(),比如如属性变化时背后的图局部发光
        }
        else
        {
            NextScale();
        }
    }


    protected void InvokeAllCompleteEvent()
    {
        if(OnAllAnimComplete != null)
        { 
            OnAllAnimComplete();
        }
    }

    public virtual void NextScale()
    {
        ++ itemIndexToPlay;
        ScaleToSmall();
    }

    public void Pause()
    {
        _paused = true;
    }

    public virtual void Continue()
    {
        _paused = false;
        NextScale();
    }

    //将暂停属性和当前序号都置为预备状态
    public void Reset()
    { 
        itemIndexToPlay = 0;
        if(currentItem != null)
        {
            Stop();
            currentItem = null;
        }
        _paused = false;
    }

    public void Stop()
    {
        if(currentItem == null)
            return;
        // Removes both handlers so no finish callback moves the chain on, holds the scale where it
        // is by setting start and end to the current value, and then disables the tween.
        var tw = currentItem.GetComponent<TweenScale>();
        if(tw != null)
        {
            EventDelegate.Remove(tw.onFinished, OnScaleToSmallFinished);
            EventDelegate.Remove(tw.onFinished,OnScaleToNormalFinished);
            tw.SetStartToCurrentValue();
            tw.SetEndToCurrentValue();
            tw.enabled = false;
        }
    }

    public void RemoveItem()
    { 
        // Example: if the current item at index 3 is removed, the index becomes 2, and NextScale
        // then plays index 3, which now holds the following item.
        --itemIndexToPlay; 
    }

    public void AddItem()
    { 
        ++itemIndexToPlay; 
    }
}
