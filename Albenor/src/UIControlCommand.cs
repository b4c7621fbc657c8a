/// <summary>
/// UI 命令
/// </summary>
public class UIControlCommand : AModuleCommandBase
{

    #region UI命令枚举

    /// <summary>
    /// UI命令枚举。
    /// Open-打开目标UI，Close-关闭目标UI，Switch-切换到目标UI
    /// </summary>
    public enum UICommand
    {
        Open = 0,
        Close = 1,
        Switch = 2,
    }
    #endregion

    /// <summary>
    /// UI 命令的类型
    /// </summary>
    public UICommand uiCommand;

    /// <summary>
    /// 索引 
    /// </summary>
    public int uiIndex;

    /// <summary>
    /// Sets every field the command carries: type UI, the target module ID, the Open, Close or
    /// Switch action, the UI index and an optional parameter.
    /// </summary>
    public void Setup(UICommand command, int targetModule, int index, object param = null)
    {
        commandType = CommandType.UI;
        targetModuleID = targetModule;
        uiCommand = command;
        uiIndex = index;
        this.param = param;
    }

    public UIControlCommand()
        : base() { }

    /// <summary>
    /// Instances come from AlbenorObjectPoolManager and are set up in place;
    /// AModuleCommandBase.Destroy puts them back in the pool.
    /// </summary>
    public static UIControlCommand Create(UICommand command, int targetModule, int index, object param = null)
    {
        UIControlCommand cmd = AlbenorObjectPoolManager.GetFromPool(typeof(UIControlCommand)) as UIControlCommand;
        cmd.Setup(command, targetModule, index, param);
        return cmd;
    }
}
