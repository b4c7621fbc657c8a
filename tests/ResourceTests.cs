using System.IO;
using Albenor.Commons;
using Albenor.Commons.Bundles;
using UnityEngine;
using Xunit;

public class ResourceTests
{
    [Fact]
    public void StartupMakesTheResourcesFromTheShippedManifest()
    {
        Host.Start();
        AlbenorResourceManager manager = AlbenorResourceManager.GetInstance();
        IAsyncResult<Bundle> result = BundleResources.GetResources().LoadAssetBundle("ClientData/data");
        Host.RunUntil(delegate { return result.IsDone; });
        Assert.Null(result.Error);
        result.Result.Dispose();
        Assert.Equal(new System.Version(1, 0, 0), manager.OriginalVersion);
    }
}
