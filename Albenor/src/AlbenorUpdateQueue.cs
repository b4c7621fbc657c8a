/*
 * Calls FrameUpdate on every queued listener once per Update, passing the frame's delta time. Adds
 * and removes go to a CachedLinkedList and are applied only after the pass.
 */
using System.Collections.Generic;


using UnityEngine;



/// @brief 更新队列，会循环更新队列内的listener
/// @details 队列内的listener进行添加、删除操作然后触发apply之后才会正式生效
public sealed class AlbenorUpdateQueue<T> where T : IUpdateListener
{
    private CachedLinkedList<T> _innerList = new CachedLinkedList<T>();

    public void Update(float deltaTime)
    {
        var enumerator = _innerList.GetCurEnumerator();
        while(enumerator.MoveNext())
        {
            enumerator.Current.FrameUpdate(deltaTime);
        }
        // This runs after the loop, so the pass uses the list it started with; changes made inside
        // FrameUpdate apply from the next Update.
        _innerList.ApplyCache();
    }

    public void Add(T listener)
    {
        _innerList.Add(listener);
    }

    public void Remove(T listener)
    {
        _innerList.Remove(listener);
    }
}
