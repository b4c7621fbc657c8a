/*
 * Wraps Unity's Debug logging and prefixes each message with a bracketed tag: either the sender's
 * runtime type name or a given string.
 */
using System;
using UnityEngine;

/// <summary>
/// Log lines tagged with their sender's type, or with a given tag.
/// </summary>
public static class SLog
{
    /// <summary>
    /// The sender must not be null, because GetType is called on it.
    /// </summary>
    public static void Log(object sender, string msg)
    {
        Debug.Log("[" + sender.GetType().Name + "] " + msg);
    }

    public static void Info(string tag, string msg)
    {
        Debug.Log("[" + tag + "] " + msg);
    }

    public static void Warnning(object sender, string msg)
    {
        Debug.LogWarning("[" + sender.GetType().Name + "] " + msg);
    }

    public static void Error(object sender, string msg)
    {
        Debug.LogError("[" + sender.GetType().Name + "] " + msg);
    }

    public static void Exception(object sender, Exception ex)
    {
        // The exception is concatenated through its ToString, which includes its message and stack
        // trace.
        Debug.LogError("[" + sender.GetType().Name + "] " + ex);
    }
}
