namespace Albenor.Commons.Bundles
{
    /// <summary>
    /// Loads asset bundles by name and assets by path ("Sounds/12": the bundle, then its asset).
    /// </summary>
    public interface IResources
    {
        IAsyncResult<Bundle> LoadAssetBundle(string name);

        IAsyncResult<Bundle[]> LoadAssetBundle(params string[] names);

        IAsyncResult<T> LoadAssetAsync<T>(string path) where T : UnityEngine.Object;
    }
}
