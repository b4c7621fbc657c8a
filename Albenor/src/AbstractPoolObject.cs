/// <summary>
/// An object that AlbenorObjectPoolManager hands out and takes back: it is set up on each get and
/// reset on each put.
/// </summary>
public abstract class AbstractPoolObject
{
    internal void POInit()
    {
        InternalPOInit();
    }

    internal void POReset()
    {
        InternalPOReset();
    }

    protected abstract void InternalPOInit();

    protected abstract void InternalPOReset();
}
