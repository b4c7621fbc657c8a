/*
 * Builds custom commands from the object pool. Create fetches a pooled instance, and Setup marks
 * it Custom and stores the target module ID, an operation code and an optional payload. The
 * receiving module reads the operation and payload to decide what to do.
 */
using System;

/// <summary>
/// 自定义命令
/// </summary>
public class CustomModuleCommand : AModuleCommandBase
{
    /// <summary>
    /// 操作类型
    /// </summary>
    public int operation;
    /// <summary>
    /// 重设指令
    /// </summary>
    /// <param name="targetModule"></param>
    /// <param name="operation"></param>
    /// <param name="param"></param>
    public void Setup(int targetModule, int operation, object param = null)
    {
        commandType = CommandType.Custom;
        targetModuleID = targetModule;
        this.operation = operation;
        this.param = param;
    }

    /// <summary>
    /// Create obtains instances through the pool instead of calling this constructor directly.
    /// </summary>
    [Obsolete("Use static Create method instead,this constructor is for internal use")]
    public CustomModuleCommand()
        : base() { }

    public static CustomModuleCommand Create(int targetModule, int operation, object param = null)
    {
        // Setup assigns type, target ID, operation and param, replacing any values left from an
        // earlier use of a pooled instance.
        CustomModuleCommand cmd = AlbenorObjectPoolManager.GetFromPool(typeof(CustomModuleCommand)) as CustomModuleCommand;
        cmd.Setup(targetModule, operation, param);
        return cmd;
    }
}
