/// <summary>
/// How a module or screen is registered; RegistDataBase keeps it.
/// </summary>
public enum ModuleRegistType
{
    None
}
