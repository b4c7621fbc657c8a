// Stand-in for iTween: MoveTo and ScaleTo add a tween to the object that moves its position or
// scale to the value given, evenly over "time" seconds of frame time. Each frame it sends the
// "onupdate" method name as a message to "onupdatetarget", and at the end "oncomplete" to
// "oncompletetarget" (both default to the tweened object). A new tween replaces the one of the same
// kind running on the object.
// MoveTo with a "path" (Vector3[] or Transform[]) moves the object along the straight lines between
// the nodes at an even pace, from its own position first unless "movetopath" is false; "speed"
// gives the time from the path's length. Transform nodes are read at the start, relative to the
// "pathparent" when one is given, and the path then moves with that parent. "orienttopath" turns the
// object to face its way. With "looptype" loop the move starts again at the end, with pingPong it
// runs back; neither ends. Easing is not applied: every ease type moves evenly.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    public enum EaseType
    {
        linear
    }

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
    private Vector3[] mPath;
    private Transform mPathParent;
    private bool mOrientToPath;
    private LoopType mLoopType;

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
        if (kind == Kind.Move && args.Contains("path"))
        {
            tween.SetPath(args);
            return;
        }
        tween.mTo = (Vector3)args[kind == Kind.Move ? "position" : "scale"];
    }

    private void SetPath(Hashtable args)
    {
        mPathParent = args["pathparent"] as Transform;
        mOrientToPath = args.Contains("orienttopath") && (bool)args["orienttopath"];
        mLoopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
        System.Collections.Generic.List<Vector3> points = new System.Collections.Generic.List<Vector3>();
        if (!args.Contains("movetopath") || (bool)args["movetopath"])
        {
            points.Add(mIsLocal || mPathParent == null ? mFrom : mPathParent.InverseTransformPoint(mFrom));
        }
        Transform[] nodes = args["path"] as Transform[];
        if (nodes != null)
        {
            foreach (Transform node in nodes)
            {
                points.Add(mPathParent != null ? mPathParent.InverseTransformPoint(node.position) : node.position);
            }
        }
        else
        {
            points.AddRange((Vector3[])args["path"]);
        }
        mPath = points.ToArray();
        if (args.Contains("speed"))
        {
            mTime = PathLength() / Convert.ToSingle(args["speed"]);
        }
    }

    private float PathLength()
    {
        float length = 0f;
        for (int i = 1; i < mPath.Length; i++)
        {
            length += Vector3.Distance(mPath[i - 1], mPath[i]);
        }
        return length;
    }

    /// <summary>
    /// The point that lies the given part of the path's length along it.
    /// </summary>
    private Vector3 PointOnPath(float percent)
    {
        float left = PathLength() * percent;
        for (int i = 1; i < mPath.Length; i++)
        {
            float segment = Vector3.Distance(mPath[i - 1], mPath[i]);
            if (left <= segment && segment > 0f)
            {
                return mPath[i - 1] + (mPath[i] - mPath[i - 1]) * (left / segment);
            }
            left -= segment;
        }
        return mPath[mPath.Length - 1];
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
            transform.position = mPathParent != null ? mPathParent.TransformPoint(value) : value;
        }
    }

    void Update()
    {
        mElapsed += Time.deltaTime;
        float percent = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
        if (mPath != null)
        {
            Vector3 before = transform.position;
            SetValue(PointOnPath(percent));
            if (mOrientToPath && transform.position != before)
            {
                transform.rotation = Quaternion.LookRotation(transform.position - before);
            }
        }
        else
        {
            SetValue(mFrom + (mTo - mFrom) * percent);
        }
        SendCallback("onupdate", "onupdatetarget");
        if (percent >= 1f && mPath != null && mLoopType != LoopType.none)
        {
            mElapsed = 0f;
            if (mLoopType == LoopType.pingPong)
            {
                Array.Reverse(mPath);
            }
        }
        else if (percent >= 1f)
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
