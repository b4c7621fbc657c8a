using System.Collections;

namespace Albenor.Commons.Bundles
{
    /// <summary>
    /// Something loaded by a coroutine running Load.
    /// </summary>
    public interface Loader
    {
        IEnumerator Load();
    }
}
