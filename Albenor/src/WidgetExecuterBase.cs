/// <summary>
/// Calls the owner's handlers by the names a view's data gives.
/// </summary>
public abstract class WidgetExecuterBase
{
    protected WidgetsOwner mOwner;

    public void Bind(WidgetsOwner owner)
    {
        mOwner = owner;
    }

    public abstract void SetupMethod(string name);

    public abstract void Execute(string name, params object[] args);
}
