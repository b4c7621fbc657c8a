/// <summary>
/// The IDs of the modules the framework itself calls.
/// </summary>
public enum AlbenorModuleDefs
{
    AlertModule = AlbenorModuleCommon.BUILDIN_MODULE_DIALOG
}
