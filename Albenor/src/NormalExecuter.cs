using System.Reflection;
using UnityEngine;

/// <summary>
/// Calls a C# method of the owner by name; a method without parameters is called without the
/// arguments.
/// </summary>
public class NormalExecuter : WidgetExecuterBase
{
    private string mMethodName;
    private MethodInfo mMethod;

    public override void SetupMethod(string name)
    {
        mMethodName = name;
        mMethod = null;
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        mMethod = mOwner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (mMethod == null)
        {
            Debug.LogError("NormalExecuter: [" + mOwner.name + "] has no method [" + name + "]");
        }
    }

    public override void Execute(string name, params object[] args)
    {
        if (name != mMethodName)
        {
            SetupMethod(name);
        }
        if (mMethod == null)
        {
            return;
        }
        mMethod.Invoke(mOwner, mMethod.GetParameters().Length == 0 ? null : args);
    }
}
