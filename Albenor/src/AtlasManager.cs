/*
 * Caches UIAtlas components by resource id and reports each one through RequestAtlasOkEvent. A
 * cache hit raises the event at once; a miss starts an asynchronous bundle load whose callback
 * caches the atlas and raises the event. A pending-id list stops repeat requests from starting
 * duplicate loads, and one shared instance holds both collections.
 */
using UnityEngine;
using System.Collections.Generic;
using Albenor.Commons.Bundles;

public class AtlasManager
{
    public const int MaxCellNum = 100000;
    public const int MaxCellNum1 = 10;
    public delegate void RequestAtlasDelegate(UIAtlas atlas, string resId);
    /// <summary>
    /// Subscribe before calling RequestAtlas, because a cache hit raises this synchronously inside
    /// that call.
    /// </summary>
    public RequestAtlasDelegate RequestAtlasOkEvent;

    private Dictionary<string, UIAtlas> atlasBuf = new Dictionary<string, UIAtlas>();
    private BetterList<string> _requestList = new BetterList<string>();
    private static AtlasManager _instance = null;

    private AtlasManager() { }

    public static AtlasManager GetInstance() {
        if (_instance == null) {
            _instance = new AtlasManager();
        }
        return _instance;
    }

    /// <summary>
    /// 请求UIAtlas.
    /// 如果本地有缓存，则直接返回
    /// 如果没有，则先从资源包加载
    /// </summary>
    /// <param name="atlasResId"></param>
    public void RequestAtlas(string atlasResId)
    {
        UIAtlas atlas = null;
        if (atlasBuf.TryGetValue(atlasResId, out atlas))
        {
            OnRequestAtlasOk(atlas, atlasResId);
            return;
        }

        LoadAtlas(atlasResId);
    }

    public static string GetAtlasId(int iconId)
    {
        // Integer division drops the low five digits before scaling, e.g. 1234567 / 100000 = 12,
        // then 12 * 10 gives "120".
        return (iconId / MaxCellNum * MaxCellNum1).ToString();
    }

    public static string GetSpriteName(int iconId)
    {
        // Keeps the low five digits, e.g. 1234567 % 100000 gives "34567".
        return (iconId % MaxCellNum).ToString();
    }

    private void OnRequestAtlasOk(UIAtlas atlas, string resId)
    {
        if (RequestAtlasOkEvent != null)
        {
            RequestAtlasOkEvent(atlas, resId);
        }
    }

    private void LoadAtlas(string atlasResId)
    {
        // A load for this id is already in flight, and its callback will raise the event.
        if (_requestList.Contains(atlasResId))
            return;

        _requestList.Add(atlasResId);
        IAsyncResult<GameObject> result = BundleResources.GetResources().LoadAssetAsync<GameObject>(AlbenorResType.UI.ToString()+"/"+atlasResId);
        result.OnCallback(r=> {
             if (!string.IsNullOrEmpty(r.Error))
            {
                Debug.LogWarningFormat("加载UI图集 [{0}] 失败.Error：{1}",atlasResId, result.Error);
                // No longer pending, so the next request for this atlas loads it again.
                _requestList.Remove(atlasResId);
                return;
            }

            GameObject goAtlas = r.Result;
            UIAtlas atlas = goAtlas.GetComponent<UIAtlas>();
            if (atlas != null && !atlasBuf.ContainsKey(atlasResId))
            {
                atlasBuf.Add(atlasResId,atlas);
                // Cleared only after caching, so later requests are served from atlasBuf instead.
                _requestList.Remove(atlasResId);
                OnRequestAtlasOk(atlas, atlasResId);
            }
        });
    }
}
