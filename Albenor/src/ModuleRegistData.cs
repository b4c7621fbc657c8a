/// <summary>
/// 模块注册信息
/// </summary>
public class ModuleRegistData : RegistDataBase
{
    /// <summary>
    /// 模块Id
    /// </summary>
    public int moduleId;

    /// <summary>
    /// 模块名称
    /// </summary>
    public string moduleName;

    /// <summary>
    /// 是否为lua模块
    /// </summary>
    public bool isLua;
}
