// Stand-in for NGUI's UIWrapContent: a few child rows inside a scroll view, itemSize apart, standing
// for a longer list. Each row's place gives its index in the list (realIndex: the place divided by
// itemSize, so rows below the first count down from 0), and onInitializeItem fills a row for its
// index. When the scroll view moves a row out of the window, the row goes to the other end and is
// filled for its new index, if that lies within minIndex and maxIndex.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public int minIndex = 0;
    public int maxIndex = 0;

    [NonSerialized]
    public OnInitializeItem onInitializeItem;

    protected UIScrollView mScroll;
    protected UIPanel mPanel;
    protected bool mHorizontal;
    protected List<Transform> mChildren = new List<Transform>();

    /// <summary>
    /// Finds the scroll view above; false when there is none.
    /// </summary>
    protected bool CacheScrollView()
    {
        mScroll = GetComponentInParent<UIScrollView>();
        if (mScroll == null)
        {
            return false;
        }
        mPanel = mScroll.panel;
        mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
        return true;
    }

    /// <summary>
    /// Sets the list up for realIndex 0 to lastIndex: downwards (minIndex -lastIndex, maxIndex 0)
    /// or, in a horizontal scroll view, rightwards (minIndex 0, maxIndex lastIndex). The rows are laid
    /// out from the start in their order, each row within the list is shown and filled through
    /// onInitializeItem, each row past its end is hidden, and from then on the rows wrap as the scroll
    /// view moves. This is all the setup the list gets: a subclass's own Start hides any other.
    /// </summary>
    public void Init(int lastIndex)
    {
        if (CacheScrollView())
        {
            mPanel.onClipMove -= OnMove;
            mPanel.onClipMove += OnMove;
        }
        minIndex = mHorizontal ? 0 : -lastIndex;
        maxIndex = mHorizontal ? lastIndex : 0;
        mChildren.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            mChildren.Add(transform.GetChild(i));
        }
        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform t = mChildren[i];
            t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(t, i);
        }
    }

    private void OnMove(UIPanel panel)
    {
        WrapContent();
    }

    /// <summary>
    /// Moves each row that is more than half the rows' length from the window's centre to the
    /// other end, when its new index lies within the list, and fills it again.
    /// </summary>
    private void WrapContent()
    {
        float length = itemSize * mChildren.Count;
        Vector2 min;
        Vector2 max;
        mPanel.GetLocalRect(out min, out max);
        Vector3 center = transform.InverseTransformPoint(mPanel.transform.TransformPoint((min + max) * 0.5f));
        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform t = mChildren[i];
            float distance = mHorizontal ? t.localPosition.x - center.x : t.localPosition.y - center.y;
            int turns = Mathf.RoundToInt(distance / length);
            if (turns == 0)
            {
                continue;
            }
            Vector3 pos = t.localPosition;
            if (mHorizontal)
            {
                pos.x -= turns * length;
            }
            else
            {
                pos.y -= turns * length;
            }
            int realIndex = RealIndex(pos);
            if (realIndex >= minIndex && realIndex <= maxIndex)
            {
                t.localPosition = pos;
                UpdateItem(t, i);
            }
        }
    }

    private int RealIndex(Vector3 pos)
    {
        return Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
    }

    private void UpdateItem(Transform item, int wrapIndex)
    {
        int realIndex = RealIndex(item.localPosition);
        bool inList = realIndex >= minIndex && realIndex <= maxIndex;
        NGUITools.SetActive(item.gameObject, inList);
        if (inList && onInitializeItem != null)
        {
            onInitializeItem(item.gameObject, wrapIndex, realIndex);
        }
    }
}
