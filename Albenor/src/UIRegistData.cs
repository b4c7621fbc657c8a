/// <summary>
/// UI注册数据基类
/// </summary>
public class UIRegistData: RegistDataBase
{
    /// <summary>
    /// 每个模块的自增索引
    /// </summary>
    public int ownerModuleId;
    
    /// <summary>
    /// 全局索引
    /// </summary>
    public int uiIndex;

    /// <summary>
    /// UI显示名称
    /// </summary>
    public string uiName;

    /// <summary>
    /// 是否为lua
    /// </summary>
    public bool isLua;
}
