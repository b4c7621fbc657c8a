using System.Collections.Generic;
using Albenor;

/// <summary>
/// Keeps the loaded modules by ID and routes the calls for their screens to them. A module is
/// loaded through AlbenorModuleFactory on its first use and started at once; its commands wait until
/// its bundle has loaded.
/// </summary>
public class AlbenorModuleManager
{
    public delegate void OpenUIDele(int moduleId, int uiIndex);

    private static AlbenorModuleManager _instance;

    private Dictionary<int, AAlbenorModuleBase> _modules = new Dictionary<int, AAlbenorModuleBase>(new IntEqualityComparer());

    private ModuleCommandCache _waitingCommands = new ModuleCommandCache();

    /// <summary>
    /// Told of every OpenUI a module gets, also of one that only queues a command.
    /// </summary>
    public OpenUIDele OpenUIEvent;

    private AlbenorModuleManager()
    {
        AlbenorModuleFactory.GetInstance().ModuleReadyEvent += HandleModuleReady;
    }

    public static AlbenorModuleManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AlbenorModuleManager();
        }
        return _instance;
    }

    /// <summary>
    /// The module of that ID, loaded when it is not; null when it is not registered.
    /// </summary>
    public AAlbenorModuleBase GetModule(int moduleId)
    {
        AAlbenorModuleBase module;
        if (!_modules.TryGetValue(moduleId, out module))
        {
            AlbenorModuleFactory.GetInstance().LoadModule(moduleId);
            _modules.TryGetValue(moduleId, out module);
        }
        return module;
    }

    private void HandleModuleReady(AAlbenorModuleBase module)
    {
        if (module == null)
        {
            return;
        }
        _modules[module.ModuleID] = module;
        module.moduleLoadCompleteEvt += HandleModuleLoadComplete;
        module.Startup();
        IEnumerable<AModuleCommandBase> waiting = _waitingCommands.RetrievesCommands(module.ModuleID);
        if (waiting != null)
        {
            foreach (AModuleCommandBase cmd in waiting)
            {
                cmd.targetModule = module;
                cmd.ExecuteCommand();
            }
        }
    }

    private void HandleModuleLoadComplete(int moduleId)
    {
        AAlbenorModuleBase module;
        if (_modules.TryGetValue(moduleId, out module))
        {
            module.TryProcessCached();
        }
    }

    public void OpenUI(int moduleId, int uiIndex, object param = null)
    {
        AAlbenorModuleBase module = GetModule(moduleId);
        if (module != null)
        {
            module.OpenUI(uiIndex, param);
        }
        else if (AlbenorModuleFactory.GetInstance().IsLoading(moduleId))
        {
            _waitingCommands.CacheCommand(UIControlCommand.Create(UIControlCommand.UICommand.Open, moduleId, uiIndex, param));
        }
    }

    /// <summary>
    /// A module that is not loaded has nothing open, so it is not loaded for this.
    /// </summary>
    public void CloseUI(int moduleId, int uiIndex, object param = null)
    {
        AAlbenorModuleBase module;
        if (_modules.TryGetValue(moduleId, out module))
        {
            module.CloseUI(uiIndex, param);
        }
    }

    public bool IsOpen(int moduleId, int uiIndex)
    {
        AAlbenorModuleBase module;
        return _modules.TryGetValue(moduleId, out module) && module.GetOpennedUi(uiIndex) != null;
    }

    public void SwitchUI(int moduleId, int uiIndex, object param = null)
    {
        ExecuteCommand(moduleId, UIControlCommand.Create(UIControlCommand.UICommand.Switch, moduleId, uiIndex, param));
    }

    public void CallModule(int moduleId, int operation, object param = null)
    {
        ExecuteCommand(moduleId, CustomModuleCommand.Create(moduleId, operation, param));
    }

    public void AddUIEventListener(int moduleId, IUIEventListener listener)
    {
        ExecuteCommand(moduleId, UIEventListenerCommand.Create(moduleId, listener, true));
    }

    public void RemoveUIEventListener(int moduleId, IUIEventListener listener)
    {
        ExecuteCommand(moduleId, UIEventListenerCommand.Create(moduleId, listener, false));
    }

    private void ExecuteCommand(int moduleId, AModuleCommandBase cmd)
    {
        AAlbenorModuleBase module = GetModule(moduleId);
        if (module == null && AlbenorModuleFactory.GetInstance().IsLoading(moduleId))
        {
            _waitingCommands.CacheCommand(cmd);
            return;
        }
        if (module == null)
        {
            AModuleCommandBase.Destroy(cmd);
            return;
        }
        cmd.targetModule = module;
        cmd.ExecuteCommand();
    }

    public void UnloadModule(int moduleId)
    {
        AAlbenorModuleBase module;
        if (!_modules.TryGetValue(moduleId, out module))
        {
            return;
        }
        _modules.Remove(moduleId);
        module.moduleLoadCompleteEvt -= HandleModuleLoadComplete;
        module.Terminate();
    }
}
