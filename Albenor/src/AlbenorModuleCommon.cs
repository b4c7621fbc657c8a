/// <summary>
/// Holds the built-in dialog module's ID and name, plus a layer name.
/// </summary>
public class AlbenorModuleCommon
{
    public const int BUILDIN_MODULE_DIALOG = 1000;

    public const string BUILDIN_DISPLAYER_DIALOG = "Dialog";

    public const string BUILDIN_LAYER_MAIN = "main";
}
