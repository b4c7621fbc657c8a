using System;

namespace Albenor.Commons.Bundles
{
    /// <summary>
    /// A loaded asset bundle; it is its own load result. Dispose releases one reference.
    /// </summary>
    public interface Bundle : IAsyncResult<Bundle>, IDisposable
    {
        T LoadAsset<T>(string name) where T : UnityEngine.Object;
    }
}
