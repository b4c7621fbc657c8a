/*
 * Fills NGUI's recycled wrap-content rows from the list that DataGetterFunc returns. Repostion
 * re-initializes the wrap for the list's count, or hides the object when the list is empty, and
 * then resets the scroll view. UpdateContent installs OnInitializeItemEvent, which gives each row
 * a WrapItemType component implementing IWrapUpdate and passes it its entry. Start hooks the
 * scroll view's drag-finished callback, which calls OnDragToBottom when the y constrain offset at
 * the content's lower bound is at most 1.
 */
using System;
using System.Collections;
using UnityEngine;

public class AlbenorUIWrapContent : UIWrapContent
{
    public DragToBottomHandler OnDragToBottom = null;

    private Type _WrapItemType;
    public Type WrapItemType
    {
        get { return _WrapItemType; }
        set
        {
            // Only a type implementing an interface named IWrapUpdate is accepted, matched by name
            // through reflection; any other type makes the setter throw and keeps the previous
            // value.
            if (value.GetInterface("IWrapUpdate") != null)
            {
                _WrapItemType = value;
            }
            else
            {
                throw new NullReferenceException(value + "  未实现IWrapUpdate接口");
            }
        }
    }

    public Func<IList> DataGetterFunc { get; set; }

    void Start()
    {
        if (!CacheScrollView()) return;

        mScroll.onDragFinished = OnDragFinished;
    }

    public void UpdateContent()
    {
        if (DataGetterFunc == null) return;
        IList datas = DataGetterFunc();
        if (datas.Count > 0)
        {
            if (datas.Count > 1)
            {
                this.onInitializeItem = OnInitializeItemEvent;
                // NGUI gives rows below the first negative real indices, so for 5 entries minIndex
                // is -4, and real indices 0 to -4 map through Mathf.Abs to entries 0 to 4.
                this.minIndex = (datas.Count - 1) * -1;
            }
            else
            {
                // With a single entry the callback is not installed; the first child is filled
                // directly with entry 0.
                Transform child = this.transform.GetChild(0);
                if (child != null)
                {
                    OnInitializeItemEvent(child.gameObject, 0, 0);
                }
            }
        }
    }

    public void Repostion()
    {
        IList datas = DataGetterFunc();
        if (datas != null && datas.Count > 0)
        {
            gameObject.SetActive(true);
            //这里减1是为了兼容表格中的下标一直递增的用法
            //例如表格
            //1，2，3，4，5
            //1，2，3，4
            //所有写成列表的count - 1 ，如果count>3 则循环从头开始创建UI
            this.Init(datas.Count - 1);
        }
        else
        {
            gameObject.SetActive(false);
        }

        if (!CacheScrollView()) return;
        mScroll.ResetPosition();
    }


    void OnInitializeItemEvent(GameObject go, int wrapIndex, int realIndex)
    {
        IList datas = DataGetterFunc();
        int absIndex = Mathf.Abs(realIndex);
        if (datas.Count > 0 && absIndex < datas.Count)
        {
            IWrapUpdate iw = go.GetComponent<IWrapUpdate>();
            if (iw == null && WrapItemType != null)
            {
                go.AddComponent(WrapItemType);
            }

            iw = go.GetComponent<IWrapUpdate>();
            iw.UpdateItem(datas[absIndex]);
        }
    }

    void OnDragFinished()
    {
        Vector3 offest = mScroll.panel.CalculateConstrainOffset(mScroll.bounds.min, mScroll.bounds.min);
        //由于计算超过零边界的offset是两位小数，基本上是零后面两位小数，手动容错比较一下
        if (offest.y <= 1 && OnDragToBottom != null)
        {
            OnDragToBottom();
        }
    }
}
