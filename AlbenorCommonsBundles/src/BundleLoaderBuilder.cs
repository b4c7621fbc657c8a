namespace Albenor.Commons.Bundles
{
    /// <summary>
    /// Makes the loader of one bundle for the manager.
    /// </summary>
    public interface BundleLoaderBuilder
    {
        BundleLoader CreateBundleLoader(BundleManager manager, string root, BundleDescription description);
    }
}
