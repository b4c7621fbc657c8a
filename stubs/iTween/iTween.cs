// Stand-in for iTween: MoveTo and ScaleTo add a tween to the object that moves its position or
// scale to the value given, evenly over "time" seconds of frame time. Each frame it sends the
// "onupdate" method name as a message to "onupdatetarget", and at the end "oncomplete" to
// "oncompletetarget" (both default to the tweened object). A new tween replaces the one of the same
// kind running on the object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private enum Kind
    {
        Move,
        Scale
    }

    private Kind mKind;
    private Hashtable mArgs;
    private bool mIsLocal;
    private float mTime;
    private float mElapsed;
    private Vector3 mFrom;
    private Vector3 mTo;
    private bool mDone;

    /// <summary>
    /// A table of the keys and values given in turn.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Keys: "position", "islocal" (false: world position), "time", and the callbacks.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, args);
    }

    /// <summary>
    /// Keys: "scale" (the local scale), "time", and the callbacks.
    /// </summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Scale, args);
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        foreach (iTween running in target.GetComponentsInChildren<iTween>(true))
        {
            if (running.gameObject == target && running.mKind == kind && !running.mDone)
            {
                Destroy(running);
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.mKind = kind;
        tween.mArgs = args;
        tween.mIsLocal = args.Contains("islocal") && (bool)args["islocal"];
        tween.mTime = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.mFrom = tween.GetValue();
        tween.mTo = (Vector3)args[kind == Kind.Move ? "position" : "scale"];
    }

    private Vector3 GetValue()
    {
        if (mKind == Kind.Scale)
        {
            return transform.localScale;
        }
        return mIsLocal ? transform.localPosition : transform.position;
    }

    private void SetValue(Vector3 value)
    {
        if (mKind == Kind.Scale)
        {
            transform.localScale = value;
        }
        else if (mIsLocal)
        {
            transform.localPosition = value;
        }
        else
        {
            transform.position = value;
        }
    }

    void Update()
    {
        mElapsed += Time.deltaTime;
        float percent = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
        SetValue(mFrom + (mTo - mFrom) * percent);
        SendCallback("onupdate", "onupdatetarget");
        if (percent >= 1f)
        {
            // Gone before the message, so its receiver may start a new tween on this object.
            mDone = true;
            Destroy(this);
            SendCallback("oncomplete", "oncompletetarget");
        }
    }

    private void SendCallback(string methodKey, string targetKey)
    {
        if (!mArgs.Contains(methodKey))
        {
            return;
        }
        GameObject receiver = mArgs.Contains(targetKey) ? (GameObject)mArgs[targetKey] : gameObject;
        receiver.SendMessage((string)mArgs[methodKey], SendMessageOptions.DontRequireReceiver);
    }
}
