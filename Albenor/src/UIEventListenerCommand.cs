/// <summary>
/// A pooled command that carries a UI event listener and an add flag. Create takes an instance from
/// AlbenorObjectPoolManager, and the private Setup marks it UIEventListener and sets the target
/// module, listener and flag.
/// </summary>
public class UIEventListenerCommand : AModuleCommandBase
{
    public bool add;
    public IUIEventListener listener;


    private void Setup(int moduleId, IUIEventListener listener, bool add)
    {
        commandType = CommandType.UIEventListener;
        targetModuleID = moduleId;
        this.listener = listener;
        this.add = add;
    }

    public UIEventListenerCommand() : base() { }

    public static UIEventListenerCommand Create(int moduleId, IUIEventListener listener, bool add)
    {
        UIEventListenerCommand cmd = AlbenorObjectPoolManager.GetFromPool(typeof(UIEventListenerCommand)) as UIEventListenerCommand;
        cmd.Setup(moduleId, listener, add);
        return cmd;
    }
}
