// Stand-in for NGUI's EventDelegate: a callback, or a method without parameters named on a target
// script, kept in the lists that NGUI's controls run when they fire.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField]
    private MonoBehaviour mTarget;
    [SerializeField]
    private string mMethodName;
    [NonSerialized]
    private Callback mCachedCallback;

    /// <summary>
    /// A one-shot delegate leaves its list after it runs.
    /// </summary>
    public bool oneShot;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        mCachedCallback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    /// <summary>
    /// False without a callback or method, or when the script it calls was destroyed.
    /// </summary>
    public bool isValid
    {
        get
        {
            Callback callback = GetCallback();
            if (callback == null)
            {
                return false;
            }
            UnityEngine.Object owner = callback.Target as UnityEngine.Object;
            return ReferenceEquals(owner, null) || owner != null;
        }
    }

    private Callback GetCallback()
    {
        if (mCachedCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
        {
            for (Type type = mTarget.GetType(); type != null && mCachedCallback == null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null && method.ReturnType == typeof(void))
                {
                    mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, method);
                }
            }
        }
        return mCachedCallback;
    }

    public bool Execute()
    {
        if (!isValid)
        {
            if (mTarget != null)
            {
                Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName + "()");
            }
            return false;
        }
        mCachedCallback();
        return true;
    }

    /// <summary>
    /// Runs the delegates of the list in order; one that leaves the list while it runs is skipped.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            if (del == null || !list.Contains(del))
            {
                continue;
            }
            del.Execute();
            if (del.oneShot)
            {
                list.Remove(del);
            }
        }
    }

    /// <summary>
    /// Adds the callback unless the list already holds it; returns its delegate.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        foreach (EventDelegate del in list)
        {
            if (del != null && del.mCachedCallback != null && del.mCachedCallback.Equals(callback))
            {
                return del;
            }
        }
        EventDelegate added = new EventDelegate(callback);
        added.oneShot = oneShot;
        list.Add(added);
        return added;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate del in list)
        {
            if (del != null && del.mCachedCallback != null && del.mCachedCallback.Equals(callback))
            {
                list.Remove(del);
                return true;
            }
        }
        return false;
    }
}
