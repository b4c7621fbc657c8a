/*
 * Runs one screen module. It loads the module's UI asset bundle on demand, builds and caches its
 * screens from that bundle, and tracks which screens are open. Open, close and custom requests
 * that arrive before the bundle is loaded are wrapped as commands and cached under ModuleID, and
 * each cached command asks TryLoadUIRes to start the load. TryProcessCached replays the cached
 * commands once _resData is set. Opening goes GetUI, OnStart, then AlbenorGUIManager.ShowUI;
 * closing goes HideUI, then the screen's background event, then OnStop and removal from
 * mOpennedUIList, after which the module may ask the manager to unload it. Startup must run before
 * any screen is opened, and Terminate closes everything and disposes the bundle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Albenor.Commons.Bundles;
using System;
using Albenor;

/// <summary>
/// 模块基类
/// </summary>
public abstract class AAlbenorModuleBase
{
    /// <summary>
    /// 指令缓存器
    /// </summary>
    protected ModuleCommandCache _commandCachae = new ModuleCommandCache();

    /// <summary>
    /// Nothing reads or writes this list.
    /// </summary>
    private List<object> resList = new List<object>();

    /// <summary>
    /// 资源加载结果
    /// </summary>
    private IAsyncResult<Bundle> result;

    /// <summary>
    /// 模块资源
    /// </summary>
    protected Bundle _resData;

    /// <summary>
    /// Key under which commands are cached and retrieved, and the id passed to every screen event
    /// and to AlbenorModuleManager.UnloadModule.
    /// </summary>
    public abstract int ModuleID { get; }

    /// <summary>
    /// Forms the bundle path as AlbenorResType.UI + "/" + ModuleName, so it must match the bundle's
    /// name.
    /// </summary>
    public abstract string ModuleName { get; }

    /// <summary>
    /// When true, closing with no screen left in the open list asks AlbenorModuleManager to unload
    /// this module; subclasses return false to keep it loaded.
    /// </summary>
    public virtual bool UnLoadWhenCloseAll
    {
        get
        {
            return true;
        }
    }

    public virtual bool LoadAssetbundleAll
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// 子类实现：组件启动
    /// </summary>
    public virtual void Startup(object param = null)
    {
        _canUnload = true;
        // Startup rebuilds these lists and the registrations, so OpenUI and CloseUI must not run
        // before Startup or after Terminate.
        mOpennedUIList = new List<AAlbenorUIBase>();
        // Built screens stay in this cache by UI index after they close, so a reopen reuses the
        // same GameObject instead of instantiating the prefab again.
        mUICache = new ListCache<AAlbenorUIBase>();
        // Cleared before RegistUIs because Dictionary.Add throws on a duplicate key, and a second
        // Startup would otherwise register every index again.
        UIRegist.Clear();
        RegistUIs();
    }


    /// <summary>
    /// 子类实现：关闭组件
    /// </summary>
    public virtual void Terminate(object param = null)
    {
        // Cleared first so that the forced CloseUI calls below never reach
        // AlbenorModuleManager.UnloadModule through TryUnloadUIAfterClose.
        _canUnload = false;
        // Commands still cached at this point are only reported here, not executed.
        var cmds = _commandCachae.RetrievesCommands(ModuleID);
        if (cmds != null)
        {
            Debug.LogWarning("UI Module Has commands but release it!!");
        }
        if (mOpennedUIList != null)
        {
            //强制关闭所有打开的UI
            List<AAlbenorUIBase> toClose = new List<AAlbenorUIBase>(mOpennedUIList);
            // Iterates a copy because each close can remove its screen from mOpennedUIList through
            // HandleOnUIDidEnterBackground while the loop is running.
            for (int i = 0; i < toClose.Count; i++)
            {
                CloseUI(toClose[i], null);
            }
            toClose.Clear();
            toClose = null;
            mOpennedUIList.Clear();
            mOpennedUIList = null;
        }

        if (mUICache != null)
        {
            // Each cached screen is released from the GUI manager before its GameObject is
            // destroyed; screens closed above are still in this cache, so they are destroyed here
            // too.
            foreach (AAlbenorUIBase ui in mUICache.GetAllCache())
            {
                AlbenorGUIManager.GetInstance().ReleaseUI(ui);
                UnityEngine.Object.Destroy(ui.gameObject);
            }

            mUICache.Clear();
        }
        // Clearing the load handle lets a later Startup begin a fresh bundle load through
        // TryLoadUIRes.
        result = null;
        if (_resData != null)
        {
            _resData.Dispose();
            _resData = null;
        }
    }
    /// <summary>
    /// 去除ui上的image引用防止gc
    /// </summary>
    /// <param name="pBaseUI"></param>
    void RemoveUISPrite(AAlbenorUIBase pBaseUI)
    {
        // Walks every UISprite below the screen, inactive ones included, and detaches its atlas;
        // the atlas material is also cleared, except for sprites carrying a UIIcon and atlases
        // whose GameObject has either of the two names checked.
        UISprite[] piarr = pBaseUI.transform.GetComponentsInChildren<UISprite>(true);
        int i = piarr.Length - 1;
        for (; i >= 0; i--)
        {
            if (piarr[i].atlas != null && piarr[i].GetComponent<UIIcon>() == null && !piarr[i].atlas.gameObject.name.Equals(@"UICommonTrueColor") && !piarr[i].atlas.gameObject.name.Equals(@"AtlasCommon"))
            {
                piarr[i].atlas.spriteMaterial = null;
            }

            piarr[i].atlas = null;
        }
    }

    /// <summary>
    /// UI打开容器
    /// </summary>
    protected List<AAlbenorUIBase> mOpennedUIList;

    /// <summary>
    /// Per-index store of built screens, filled by GetUI and emptied in Terminate.
    /// </summary>
    protected ListCache<AAlbenorUIBase> mUICache;

    /// <summary>
    /// UI打开回调
    /// </summary>
    public event UIOpenDele OnUIDidUIOpened;
    /// <summary>
    /// UI关闭回调
    /// </summary>
    public event UICloseDele OnUIDidUIClosed;


    /// <summary>
    /// 模块加载完成回调
    /// </summary>
    public event AlbenorIntDele moduleLoadCompleteEvt;

    /// <summary>
    /// 执行指令
    /// </summary>
    /// <param name="command"></param>
    public virtual void ExecuteCommand(AModuleCommandBase command)
    {
        // Commands run at once only while the bundle is loaded; otherwise they are queued and
        // trigger the load.
        if (CanExecuteCommand())
        {
            InternalProcessCommand(command);
        }
        else
        {
            _commandCachae.CacheCommand(command);
            OnCommandCached();
        }
    }

    /// <summary>
    /// 执行缓存的命令
    /// </summary>
    protected void ProcessCachedCommands()
    {
        // Null when nothing is queued for this ModuleID.
        IEnumerable<AModuleCommandBase> cmds = _commandCachae.RetrievesCommands(ModuleID);
        if (cmds == null)
        {
            return;
        }
        foreach (AModuleCommandBase cmd in cmds)
        {
            // Each command runs in its own try block, so one failing command is logged and the
            // rest still run.
            try
            {
                InternalProcessCommand(cmd);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("InternalProcessCommand执行错误:{0}+{1}", e.StackTrace, e.ToString());
            }
        }
    }

    /// <summary>
    /// 执行自定义命令
    /// </summary>
    /// <param name="command"></param>
    protected void ProcessCustomCommand(CustomModuleCommand command)
    {
        this.ProcessCustomCommand(command.operation, command.param);
    }

    /// <summary>
    /// 子类实现：自定义命令
    /// </summary>
    public abstract void ProcessCustomCommand(int operation, object param);

    /// <summary>
    /// 是否可以执行指令
    /// </summary>
    /// <returns></returns>
    protected bool CanExecuteCommand()
    {
        // The loaded bundle is the only readiness test; a load still in flight, or one that
        // failed, leaves it null.
        return _resData != null;
    }

    /// <summary>
    /// 指令缓存操作
    /// </summary>
    protected void OnCommandCached()
    {
        // Called for every cached command, but TryLoadUIRes starts at most one load at a time.
        TryLoadUIRes();
    }

    /// <summary>
    /// 执行指令
    /// </summary>
    /// <param name="command"></param>
    protected void InternalProcessCommand(AModuleCommandBase command)
    {
        // Command types other than these three fall through and are only destroyed.
        switch (command.commandType)
        {
            case AModuleCommandBase.CommandType.UI:
                {
                    ProcessUICommand(command as UIControlCommand);
                }
                break;
            case AModuleCommandBase.CommandType.Custom:
                {
                    ProcessCustomCommand(command as CustomModuleCommand);
                }
                break;
            case AModuleCommandBase.CommandType.UIEventListener:
                {
                    ProcessUIEventListenerCommand(command as UIEventListenerCommand);
                }
                break;
        }
        // Runs for every command after dispatch, so a command must not be used after this call.
        AModuleCommandBase.Destroy(command);
    }

    /// <summary>
    /// 执行UI指令
    /// </summary>
    /// <param name="command"></param>
    protected void ProcessUICommand(UIControlCommand command)
    {
        switch (command.uiCommand)
        {
            case UIControlCommand.UICommand.Open:
                {
                    OpenUI(command.uiIndex, command.param);
                }
                break;
            case UIControlCommand.UICommand.Close:
                {
                    this.CloseUI(command.uiIndex, command.param);
                }
                break;
            case UIControlCommand.UICommand.Switch:
                {
                    // Switch toggles: an index with no open screen is opened, and an open one is
                    // closed.
                    AAlbenorUIBase ui = GetOpennedUi(command.uiIndex);
                    if (ui == null)
                    {
                        OpenUI(command.uiIndex, command.param);
                    }
                    else
                    {
                        this.CloseUI(command.uiIndex, command.param);
                    }
                }
                break;
        }
    }


    /// <summary>
    /// 执行UIEventListener指令
    /// </summary>
    /// <param name="cmd"></param>
    protected void ProcessUIEventListenerCommand(UIEventListenerCommand cmd)
    {
        // The listener list accepts duplicates, and removal drops only the first match.
        if (cmd.add)
        {
            this.AddUIEventListener(cmd.listener);
        }
        else
        {
            this.RemoveUIEventListener(cmd.listener);
        }
    }

    /// <summary>
    /// 尝试加载资源
    /// </summary>
    protected void TryLoadUIRes()
    {
        // Stops a second load from starting while one is running; result stays set until
        // Terminate, or until the load fails.
        if (result == null)
        {
            // The bundle path depends only on ModuleName, so two modules with the same name load
            // the same bundle.
            result = BundleResources.GetResources().LoadAssetBundle(AlbenorResType.UI + "/" + ModuleName);
            result.OnCallback(
                (r) =>
                {
                    // A bundle already held is disposed before it is replaced, so only one stays
                    // alive.
                    if (_resData != null)
                    {
                        _resData.Dispose();
                    }
                    _resData = r.Result;
                    // A failed load is released, so that the next command starts it again.
                    if (!string.IsNullOrEmpty(r.Error))
                    {
                        if (_resData != null)
                        {
                            _resData.Dispose();
                        }
                        _resData = null;
                        result = null;
                    }
                    // The event fires on success and on failure alike; the callback does not
                    // replay cached commands itself, and TryProcessCached skips the replay while
                    // _resData is null, as after a failed load.
                    if (moduleLoadCompleteEvt != null)
                    {
                        moduleLoadCompleteEvt(this.ModuleID);
                    }
                }
            );
        }
    }

    /// <summary>
    /// 资源已加载时执行缓存的命令
    /// </summary>
    public void TryProcessCached()
    {
        if (_resData != null)
        {
            ProcessCachedCommands();
        }
    }

    /// <summary>
    /// 直接加载GameObject
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject LoadGameObject(string name)
    {
        // Loads straight from the module bundle by asset name without instantiating, so the bundle
        // must already be loaded.
        return _resData.LoadAsset<GameObject>(name);
    }

    /// <summary>
    /// 直接加载Object
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public UnityEngine.Object LoadObject(string name)
    {
        return _resData.LoadAsset<UnityEngine.Object>(name);
    }

    /// <summary>
    /// 子类实现：注册UIs
    /// </summary>
    protected abstract void RegistUIs();

    /// <summary>
    /// Maps UI index to its registration, filled through RegistUI.
    /// </summary>
    protected Dictionary<int, UIRegisttryData> UIRegist = new Dictionary<int, UIRegisttryData>(new IntEqualityComparer());


    public virtual void RegistUI(UIRegisttryData regist)
    {
        // Add throws if the index is already registered.
        UIRegist.Add(regist.uiIndex, regist);
    }

    protected UIRegisttryData GetUIRegistttry(int index)
    {
        UIRegisttryData config;
        // An unknown index is logged and yields null.
        if (!UIRegist.TryGetValue(index, out config))
        {
            Debug.LogError("TryGet UnRegisted UI[" + index + "][" + ModuleID + "]");
        }
        return config;
    }

    /// <summary>
    /// Unregistered indexes count as not Lua.
    /// </summary>
    protected bool IsUILua(int index)
    {
        UIRegisttryData config = GetUIRegistttry(index);
        if (config != null)
        {
            return config.isLua;
        }
        return false;
    }

    protected AAlbenorUIBase GetUI(int index)
    {
        UIRegisttryData config = GetUIRegistttry(index);

        AAlbenorUIBase result = null;
        try
        {
            // A failure while reading the cache is logged and treated as a miss, so a fresh screen
            // is built.
            result = mUICache.PeekCache(index);
        }
        catch(Exception e)
        {
            Debug.LogError("get ui erro module id " + ModuleID + " index " + index);
        }
        if (result == null)
        {
            // Script-driven screens are always built as AlbenorLuaGUI, whatever type is registered.
            if (config.isLua)
            {
                result = CreateUI(index, config.uiName, typeof(AlbenorLuaGUI));
            }
            else
            {
                result = CreateUI(index, config.uiName, config.uiType);
            }
            // A null result from a failed CreateUI is not cached, so the next open tries again.
            if (result != null)
            {
                mUICache.Cache(index, result);
            }
        }

        return result;
    }

    protected AAlbenorUIBase CreateUI(int uiIndex, string uiname, System.Type type)
    {
        // The returned object is already an instantiated copy of the bundle prefab.
        GameObject prefab = InstantiateUI(uiname);
        if (prefab == null)
        {
            Debug.LogError("CreateUI InstantiateUI[" + uiname + "] Failed");
            return null;
        }
        // The component is added when the prefab lacks it, and the foreground handler is attached
        // before OnCreate so no event is missed; CloseUI attaches the background one for each close.
        AAlbenorUIBase ui = AlbenorGeneralUtils.EnsureComponent(prefab, type) as AAlbenorUIBase;
        ui.OnUIDidEnterForground += HandleOnUIDidEnterForground;
        // OnCreate receives the index that GetOpennedUi later matches through UIIndex.
        ui.OnCreate(uiIndex, this);
        return ui;
    }

    protected GameObject InstantiateUI(string uiname)
    {
        if (_resData == null)
        {
            Debug.LogError("UI Res Data Error");
            return null;
        }
        // The lookup uses the registered uiName, so it must match the prefab's asset name in the
        // bundle.
        GameObject prefab = _resData.LoadAsset<GameObject>(uiname);
        if (prefab != null)
        {
            return UnityEngine.Object.Instantiate(prefab) as GameObject;
        }

        Debug.LogError("_resData.Load([" + uiname + "]) Failed");

        return null;
    }

    /// <summary>
    /// 根据索引获取已经打开的Ui
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public AAlbenorUIBase GetOpennedUi(int index)
    {
        try
        {
            if (mOpennedUIList == null)
            {
                return null;
            }
            // Finds the UI by the index it was created with, so a name inside another name does not
            // match.
            return mOpennedUIList.Find(x => x.UIIndex == index);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            return null;
        }
    }

    /// <summary>
    /// 打开一个UI
    /// </summary>
    /// <param name="uiIndex"></param>
    /// <returns></returns>
    public AAlbenorUIBase OpenUI(int uiIndex, object param = null)
    {
        // The manager's OpenUIEvent fires on every call, including calls that only queue an Open
        // command or refresh a screen that is already open.
        if (AlbenorModuleManager.GetInstance().OpenUIEvent != null) { AlbenorModuleManager.GetInstance().OpenUIEvent(this.ModuleID, uiIndex); }
        AAlbenorUIBase result = null;
        if (_resData != null)
        {
            result = GetUI(uiIndex);

            if (result == null)
            {
                Debug.LogError("TryGetUI[" + uiIndex + "] Failed");
                return null;
            }

            // A screen already open is not shown again; OnContentUpdate refreshes it with the new
            // param.
            if (mOpennedUIList.Contains(result))
            {
                result.OnContentUpdate(param);
                return result;
            }
            else
            {
                // Added before OnStart so that code run from OnStart finds the screen through
                // GetOpennedUi.
                AddToOpenned(result);
                try
                {
                    // A throwing OnStart is logged and the open continues.
                    result.OnStart(param);
                }
                catch(Exception e)
                {
                    Debug.LogError("ui start fail module " + ModuleID + " id " + uiIndex);
                }
                // Checked again so that a screen removed from mOpennedUIList during OnStart is not
                // shown.
                if (mOpennedUIList.Contains(result))
                {
                    if (AlbenorGUIManager.GetInstance().ShowUI(result))
                    {
                    }
                }
            }
        }
        else
        {
            //将打开一个UI制作成一个指令
            this.ExecuteCommand(UIControlCommand.Create(UIControlCommand.UICommand.Open, ModuleID, uiIndex, param));
        }
        // Null when the open was queued because the bundle is not loaded yet, or when the screen
        // could not be built.
        return result;
    }

    /// <summary>
    /// 根据索引关闭一个Ui
    /// </summary>
    /// <param name="uiIndex"></param>
    public void CloseUI(int uiIndex, object param = null)
    {
        // Without a bundle, the close is queued as a command and replayed once the bundle loads.
        if (_resData != null)
        {
            AAlbenorUIBase toClose = GetOpennedUi(uiIndex);
            this.CloseUI(toClose, param);
        }
        else
        {
            this.ExecuteCommand(UIControlCommand.Create(UIControlCommand.UICommand.Close, ModuleID, uiIndex, param));
        }
    }

    /// <summary>
    /// 根据UI实例关闭一个UI
    /// </summary>
    /// <param name="toClose"></param>
    public void CloseUI(AAlbenorUIBase toClose, object param = null)
    {
        // Null screens, and any call made without a loaded bundle, are ignored.
        if (toClose == null || _resData == null)
        {
            return;
        }
        // Subscribed on every close; HandleOnUIClosed unsubscribes itself, so the handler runs
        // once per close.
        toClose.OnUIDidEnterBackground += HandleOnUIClosed;
        AlbenorGUIManager.GetInstance().HideUI(toClose);
        // Runs right after HideUI, but the closed screen leaves mOpennedUIList only when its
        // background event reaches HandleOnUIClosed, so until then the count seen here still
        // includes it.
        TryUnloadUIAfterClose();
    }

    /// <summary>
    /// 根据索引显示已经打开的UI
    /// </summary>
    /// <param name="uiIndex"></param>
    public void ShowUI(int uiIndex)
    {
        AlbenorGUIManager.GetInstance().ShowUI(GetOpennedUi(uiIndex));
    }

    /// <summary>
    /// 根据索引隐藏已经打开的UI
    /// </summary>
    /// <param name="uiIndex"></param>
    public void HideUI(int uiIndex)
    {
        AlbenorGUIManager.GetInstance().HideUI(GetOpennedUi(uiIndex));
    }

    /// <summary>
    /// 根据索引设置已经打开的UI的激活状态
    /// </summary>
    /// <param name="uiIndex"></param>
    public void HideUI(int uiIndex, bool active)
    {
        // Unlike HideUI(int), this toggles the GameObject directly, without going through
        // AlbenorGUIManager.
        AAlbenorUIBase UIBase = GetOpennedUi(uiIndex);
        if (UIBase != null)
        {
            UIBase.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// 根据索引切换已经打开的UI
    /// </summary>
    /// <param name="uiIndex"></param>
    public void SwitchUI(int uiIndex, object param = null)
    {
        AAlbenorUIBase ui = GetOpennedUi(uiIndex);
        if (ui == null)
        {
            OpenUI(uiIndex, param);
        }
        else
        {
            CloseUI(uiIndex, param);
        }
    }

    /// <summary>
    /// False between Terminate and the next Startup, which blocks unload requests while Terminate
    /// closes screens.
    /// </summary>
    private bool _canUnload = true;

    /// <summary>
    /// UI打开完毕
    /// </summary>
    /// <param name="ui"></param>
    private void HandleOnUIDidEnterForground(AAlbenorUIBase ui)
    {
        // A listener that throws is logged and skipped, so the other listeners and OnUIDidUIOpened
        // still run.
        foreach (IUIEventListener lis in mUIEventListeners)
        {
            try
            {
                lis.OnUIEnterForground(ModuleID, ui.UIIndex);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
        // Fired after all listeners, on each OnOpenInvoke of any screen built by this module.
        if (OnUIDidUIOpened != null)
        {
            OnUIDidUIOpened(this, ui);
        }
    }

    /// <summary>
    /// UI关闭完毕
    /// </summary>
    /// <param name="ui"></param>
    private void HandleOnUIDidEnterBackground(AAlbenorUIBase ui)
    {
        // The index is read before removal and before listeners run, and OnUIDidUIClosed receives
        // this saved value.
        int uiIndex = ui.UIIndex;
        RemoveFromOpenned(ui);
        foreach (IUIEventListener lis in mUIEventListeners)
        {
            // Listeners are called without a try block here, so an exception from one stops the
            // later listeners and OnUIDidUIClosed.
            lis.OnUIEnterbackground(ModuleID, ui.UIIndex);
        }
        if (OnUIDidUIClosed != null)
        {
            OnUIDidUIClosed(ModuleID, uiIndex);
        }
    }

    /// <summary>
    /// 关闭UI回调
    /// </summary>
    /// <param name="ui"></param>
    private void HandleOnUIClosed(AAlbenorUIBase ui)
    {
        // Unsubscribed first so the next close of this cached screen does not stack a second
        // handler.
        ui.OnUIDidEnterBackground -= HandleOnUIClosed;
        // OnStop runs before the screen is removed from the open list and before any listener
        // hears of the close.
        ui.OnStop();
        HandleOnUIDidEnterBackground(ui);
    }

    private void AddToOpenned(AAlbenorUIBase ui)
    {
        mOpennedUIList.Add(ui);
    }

    private void RemoveFromOpenned(AAlbenorUIBase ui)
    {
        // Null and screens not in the list are ignored.
        if (ui != null && mOpennedUIList.Contains(ui))
        {
            mOpennedUIList.Remove(ui);
        }
    }

    /// <summary>
    /// 尝试卸载资源
    /// </summary>
    private void TryUnloadUIAfterClose()
    {
        // Example: after Startup, with UnLoadWhenCloseAll left true and an empty open list,
        // UnloadModule is called with this ModuleID.
        if (_canUnload && UnLoadWhenCloseAll && mOpennedUIList != null && mOpennedUIList.Count == 0)
        {
            AlbenorModuleManager.GetInstance().UnloadModule(ModuleID);
        }
    }

    /// <summary>
    /// UI事件监听
    /// </summary>
    private List<IUIEventListener> mUIEventListeners = new List<IUIEventListener>();

    /// <summary>
    /// 监听UI
    /// </summary>
    /// <param name="listener"></param>
    public void AddUIEventListener(IUIEventListener listener)
    {
        mUIEventListeners.Add(listener);
    }

    /// <summary>
    /// 移除监听
    /// </summary>
    /// <param name="listener"></param>
    public void RemoveUIEventListener(IUIEventListener listener)
    {
        mUIEventListeners.Remove(listener);
    }

    public void ClearUIEventListener()
    {
        mUIEventListeners.Clear();
    }
}
