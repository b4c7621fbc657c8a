/*
 * Creates modules by ID from earlier registrations and hands each new module to ModuleReadyEvent
 * listeners. For a C# module, LoadModule creates an instance by reflection and fires the event at
 * once. For a Lua module, it creates an AlbenorLuaModule, loads the script text asynchronously
 * from a bundle, and fires the event only after the load. RegistModule must run before LoadModule,
 * because unregistered IDs only log an error. All three maps are static, so every caller shares
 * the same state.
 */
using System;
using System.Collections.Generic;
using Albenor;
using Albenor.Commons.Bundles;
using UnityEngine;
//动态模块加载
public class AlbenorModuleFactory
{
    private static AlbenorModuleFactory _instance;

    /// <summary>
    /// Keyed by module ID; the first registration of an ID is kept and later ones are ignored.
    /// </summary>
    private static Dictionary<int, ModuleRegistry> _moduleTypeMap = new Dictionary<int, ModuleRegistry>(new IntEqualityComparer());
    //加载lua模块时 记录加载过程状态的数据
    private static Dictionary<int, AlbenorLuaModule> mLoadingLuaModule = new Dictionary<int, AlbenorLuaModule>(new IntEqualityComparer());
    //映射 moduleID-ScriptAssetName，用于加载正确的lua脚本，和Assetbundle同名
    private static Dictionary<int, String> mLuaModuleAssetMap = new Dictionary<int, String>(new IntEqualityComparer());

    private AlbenorModuleFactory()
    {
    }

    public static AlbenorModuleFactory GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AlbenorModuleFactory();
        }
        return _instance;
    }

    public event AlbenorModuleReadyDele ModuleReadyEvent;

    protected void InvokeModuleReadyEvent(AAlbenorModuleBase newModule)
    {
        // With no subscriber, the event is skipped and the new module is dropped.
        if (ModuleReadyEvent != null)
        {
            ModuleReadyEvent(newModule);
        }
    }

    public void LoadModule(int moduleId)
    {
        AAlbenorModuleBase newModule;
        if (_moduleTypeMap.ContainsKey(moduleId)==false)
        {
            Debug.LogError("Trying to Load an Unregisted Module moduleId[" + moduleId + "]");
            return;
        }
        if(_moduleTypeMap[moduleId].IsLua)
        {
            //load lua module
            if (mLuaModuleAssetMap.ContainsKey(moduleId))
            {
                // A module whose script is still loading is not loaded again.
                if (mLoadingLuaModule.ContainsKey(moduleId))
                {
                    return;
                }
                var newLuaModule = new AlbenorLuaModule();
                // The entry is added before the async request starts, so IsLoading reports true
                // and repeated calls return early until the callback removes it.
                mLoadingLuaModule.Add(moduleId, newLuaModule);
                BundleResources.GetResources().LoadAssetAsync<TextAsset>(mLuaModuleAssetMap[moduleId]).OnCallback((r) =>
                {
                    // The entry is removed before SetLua and the listeners run, so the ID stops
                    // counting as loading even if either of them throws.
                    mLoadingLuaModule.Remove(moduleId);
                    newLuaModule.SetLua(r.Result.text);
                    InvokeModuleReadyEvent(newLuaModule);
                });
            }
            else
            {
                SLog.Error(this, "Init Lua module [" + moduleId + "] Failed: no lua asset!");
            }
        }
        else
        {
            // If ModuleType does not derive from AAlbenorModuleBase, the "as" cast gives null and
            // listeners receive null.
            newModule = Activator.CreateInstance(_moduleTypeMap[moduleId].ModuleType) as AAlbenorModuleBase;
            // For a C# module, listeners run inside LoadModule before it returns.
            InvokeModuleReadyEvent(newModule);
        }
       
    }

    public bool IsLoading(int moduleId)
    {
        // True only between a Lua script request and its callback; a C# module never counts as
        // loading.
        return mLoadingLuaModule.ContainsKey(moduleId);
    }

    public void RegistModule(ModuleRegistry regist)
    {
        if (!_moduleTypeMap.ContainsKey(regist.ModuleID))
        {
            _moduleTypeMap.Add(regist.ModuleID, regist);
            // A Lua module's script is the main asset of its bundle "Lua/<module ID>".
            if (regist.IsLua)
            {
                mLuaModuleAssetMap.Add(regist.ModuleID, "Lua/" + regist.ModuleID);
            }
        }
    }

    public void LoadModuleScriptRes()
    {
    }
}
