using Albenor.Commons.Bundles;
using UnityEngine;

/// <summary>
/// Loads the client data tables: a registered form is filled from its table, the TextAsset
/// ClientData/<fileName>, once that has loaded.
/// </summary>
public class AlbenorClientDataManager
{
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

    public void RegistClientData(int dataType, string fileName, AAlbenorDataForm form)
    {
        IAsyncResult<TextAsset> result = BundleResources.GetResources().LoadAssetAsync<TextAsset>(AlbenorResType.ClientData + "/" + fileName);
        result.OnCallback(r =>
        {
            if (!string.IsNullOrEmpty(r.Error))
            {
                Debug.LogError("Load client data [" + fileName + "] failed: " + r.Error);
                return;
            }
            form.LoadData(r.Result.text);
        });
    }
}
