/*
 * Records how a module is registered. The constructor that takes a Type marks the module as
 * non-Lua and keeps the type. The constructor that takes only an ID marks it as Lua and leaves
 * ModuleType null.
 */
using System;

/// <summary>
/// 多模块注册器
/// </summary>
public class ModuleRegistry
{
    private int mModuleID;
    private Type mModuleType;

    private bool mIsLua;

    public ModuleRegistry(int moduleId, Type moduleType)
    {
        mModuleID = moduleId;
        mModuleType = moduleType;
        mIsLua = false;
    }

    public ModuleRegistry(int moduleId)
    {
        mModuleID = moduleId;
        mIsLua = true;
    }

    public int ModuleID
    {
        get { return mModuleID; }
    }

    public Type ModuleType
    {
        get { return mModuleType; }
    }

    public bool IsLua
    {
        get { return mIsLua; }
    }
}
