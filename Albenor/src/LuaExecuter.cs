/// <summary>
/// Calls the Lua function of that name on the owner, a Lua screen.
/// </summary>
public class LuaExecuter : WidgetExecuterBase
{
    public override void SetupMethod(string name)
    {
    }

    public override void Execute(string name, params object[] args)
    {
        (mOwner as AlbenorLuaGUI).CallLuaFunction(name, args);
    }
}
