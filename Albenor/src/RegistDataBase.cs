/// <summary>
/// 注册数据基类
/// </summary>
public abstract class RegistDataBase : IClientData
{
    /// <summary>
    /// 注册信息显示的ID
    /// </summary>
    public int id;

    /// <summary>
    /// 模块注册类型
    /// </summary>
    public ModuleRegistType registType;

    /// <summary>
    /// 主键
    /// </summary>
    public int MainKey
    {
        get
        {
            // The key is the id, so two records with the same id share one key.
            return id;
        }
    }
}
