/// <summary>
/// 模块命令基类
/// </summary>
public abstract class AModuleCommandBase : AbstractPoolObject
{
    /// <summary>
    /// ID of the module the command is addressed to. ModuleCommandCache drops commands whose ID is
    /// negative and groups the rest by this value.
    /// </summary>
    public int targetModuleID;

    /// <summary>
    /// 命令目标模块
    /// </summary>
    public AAlbenorModuleBase targetModule;

    /// <summary>
    /// 命令类型
    /// </summary>
    public CommandType commandType;

    /// <summary>
    /// 命令参数
    /// </summary>
    public object param;

    /// <summary>
    /// 命令类型
    /// </summary>
    public enum CommandType
    {
        /// <summary>
        /// UI控制命令
        /// </summary>
        UI,

        /// <summary>
        /// 自定义命令
        /// </summary>
        Custom,

        UIEventListener,
    }

    public AModuleCommandBase() { }

    public AModuleCommandBase(CommandType type, int targetModule)
    {
        commandType = type;
        targetModuleID = targetModule;
    }

    public void ExecuteCommand()
    {
        // targetModule must be assigned before this call. Neither the constructors nor the
        // subclasses' Create methods set it, and InternalPOReset sets it back to null.
        targetModule.ExecuteCommand(this);
    }

    protected override void InternalPOInit()
    {
    }

    protected override void InternalPOReset()
    {
        targetModule = null;
        param = null;
    }

    public static void Destroy(AModuleCommandBase command)
    {
        // Hands the command back to AlbenorObjectPoolManager, which is where the subclasses'
        // Create methods fetch their instances from.
        AlbenorObjectPoolManager.PutToPool(command);
    }
}
