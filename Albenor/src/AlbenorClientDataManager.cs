using Albenor.Commons.Bundles;
using UnityEngine;

/// <summary>
/// Loads the client data tables: a registered form is filled from its table, the TextAsset of that
/// file name in the client data bundle, once the bundle has loaded. OnAllDataLoaded is raised each
/// time no registered table is left loading.
/// </summary>
public class AlbenorClientDataManager
{
    private const string DATA_BUNDLE = "data";

    private static AlbenorClientDataManager _instance;

    private AlbenorClientDataManager()
    {
    }

    public static AlbenorClientDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AlbenorClientDataManager();
        }
        return _instance;
    }

    private int _loadingCount = 0;

    public event AlbenorSimpleDele OnAllDataLoaded;

    public void RegistClientData(int dataType, string fileName, AAlbenorDataForm form)
    {
        _loadingCount++;
        IAsyncResult<Bundle> result = BundleResources.GetResources().LoadAssetBundle(AlbenorResType.ClientData + "/" + DATA_BUNDLE);
        result.OnCallback(r =>
        {
            _loadingCount--;
            if (!string.IsNullOrEmpty(r.Error))
            {
                Debug.LogError("Load client data [" + fileName + "] failed: " + r.Error);
            }
            else
            {
                TextAsset table = r.Result.LoadAsset<TextAsset>(fileName);
                r.Result.Dispose();
                if (table == null)
                {
                    Debug.LogError("Client data [" + fileName + "] not found");
                }
                else
                {
                    form.LoadData(table.text);
                }
            }
            if (_loadingCount == 0 && OnAllDataLoaded != null)
            {
                OnAllDataLoaded();
            }
        });
    }
}
