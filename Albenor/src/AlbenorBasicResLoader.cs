/*
 * Loads the game's base resources in two stages and raises OnBasicResReady when both are done.
 * BeginLoad requests every registered asset bundle and counts their callbacks down in
 * _loadingCount. TrySetResReady then starts loading the fixed prefab list through
 * Resources.LoadAsync, one path at a time. FrameUpdate is driven by SDevidedUpdater once BeginLoad
 * registers the loader; it polls the current request and advances to the next path.
 * InvokeOnBasicResReady unregisters the loader before raising the event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Albenor.Commons.Bundles;

public class AlbenorBasicResLoader : IHFUpdateListener, IUpdateListener
{

   //////////////////////////////////////////////////////////////////////////
   //单例
   private static AlbenorBasicResLoader _instance;
   private AlbenorBasicResLoader() { }
   public static AlbenorBasicResLoader GetInstance()
   {
      if (_instance == null)
      {
         _instance = new AlbenorBasicResLoader();
      }
      return _instance;
   }

   //////////////////////////////////////////////////////////////////////////
   //加载
   public event AlbenorSimpleDele OnBasicResReady;
   /// <summary>
   /// Bundle requests still awaiting a callback. A failed load counts down the same as a successful
   /// one, so one bad bundle does not hold back readiness.
   /// </summary>
   private int _loadingCount = 0;
   private bool _resReady = false;
   private List<Bundle> depResList = new List<Bundle>();

   //要求提前加载的包
   protected class FirstLoadResData
   {
      public AlbenorResType resType;
      public string resName;
      public FirstLoadResData(AlbenorResType resType, string resName)
      {
         this.resType = resType;
         this.resName = resName;
      }
   }

   protected List<FirstLoadResData> _firstLoadResDataList = new List<FirstLoadResData> {
      new FirstLoadResData(AlbenorResType.UI, "1000"),
      new FirstLoadResData(AlbenorResType.Shaders, "1000"),
      new FirstLoadResData(AlbenorResType.ClientData, "data")
   };

   public void RegistBasicRes(AlbenorResType resType, string resName)
   {
      // A type and name pair already listed is ignored, so registering it twice still loads the
      // bundle once.
      FirstLoadResData resData = _firstLoadResDataList.Find((X) => { return X.resType == resType && X.resName == resName; });
      if (resData == null)
      {
         _firstLoadResDataList.Add(new FirstLoadResData(resType, resName));
      }
   }

   ///开始加载
   public void BeginLoad()
   {
      // Once ready, a later call raises the event again at once without loading anything; while
      // the prefabs still load, the event waits for them.
      if (_resReady)
      {
         if (mCurRequest == null)
         {
            InvokeOnBasicResReady();
         }
         return;
      }
      SDevidedUpdater.AddUpdateListener(this);
      try
      {
         // The count is fixed here, so bundles registered after this point are not part of this
         // load. Setting the full count before issuing any request keeps a callback that runs
         // during the loop from reaching zero early.
         _loadingCount = _firstLoadResDataList.Count;
         if (_loadingCount == 0)
         {
            TrySetResReady();
         }
         else
         {
            IAsyncResult<Bundle> asyncResult;
            foreach (FirstLoadResData resData in _firstLoadResDataList)
            {
               // The bundle path is the type name and resource name joined by a slash, e.g.
               // AlbenorResType.UI with "1000" gives "UI/1000".
               asyncResult = BundleResources.GetResources().LoadAssetBundle(resData.resType.ToString() + "/" + resData.resName);
               asyncResult.OnCallback((r) =>
                  {
                     if (!string.IsNullOrEmpty(r.Error))
                     {
                        UnityEngine.Debug.LogWarningFormat("预加载AssetBundle [{0}] 失败.Error：{1}", resData.resName, r.Error);
                        _loadingCount--;
                        TrySetResReady();
                        return;
                     }

                     depResList.Add(r.Result);

                     _loadingCount--;
                     TrySetResReady();
                  });
            }

         }
      }
      catch (Exception e)
      {
         Debug.LogError(e.ToString());
      }
   }
   protected void TrySetResReady()
   {
      if (_loadingCount <= 0)
      {
         _resReady = true;
         BeginLoadResource();
      }
   }

   protected void InvokeOnBasicResReady()
   {
      SDevidedUpdater.RemoveUpdateListener(this);
      if (OnBasicResReady != null)
      {
         OnBasicResReady();
      }
   }
   #region 异步加载资源
   private List<string> mToloadResourcePathList = new List<string>
      {
         "Creature/SpriteViewRoot",
         "Creature/ShadowReceiver",
         "Effect/19800_zouyan",
         "Creature/LootItem",
         "Effect/circle_skill_indicator",
         "Effect/squre_skill_indicator",
         "Creature/DropEffectView",
         "Effect/19814_diaoluotuowei_01"
      };
   private Dictionary<string, Object> mPathToResource = new Dictionary<string, Object>();
   private void BeginLoadResource()
   {
      mCurRequest = Resources.LoadAsync(mToloadResourcePathList[loadingIndex]);
   }

   public void FrameUpdate(float deltaTime)
   {
      UpdateResourceLoadingState();
   }

   ResourceRequest mCurRequest = null;
   private void UpdateResourceLoadingState()
   {
      if (mCurRequest == null)
      {
         return;
      }

      if (mCurRequest.isDone)
      {
         // Stored even when asset is null for a missing path, so the sequence keeps going; each
         // entry is keyed by its path in mToloadResourcePathList.
         mPathToResource[mToloadResourcePathList[loadingIndex]] = mCurRequest.asset;
         loadingIndex++;
         if (loadingIndex >= mToloadResourcePathList.Count)
         {
            // Cleared before the event is raised, since BeginLoad treats _resReady with a null
            // request as a finished load.
            mCurRequest = null;
            InvokeOnBasicResReady();
         }
         else
         {
            mCurRequest = Resources.LoadAsync(mToloadResourcePathList[loadingIndex]);
         }
      }
   }

   private int loadingIndex = 0;

   /// <summary>
   /// Dictionary indexing throws KeyNotFoundException for a path not yet loaded or not in
   /// mToloadResourcePathList, so call this only after OnBasicResReady.
   /// </summary>
   public Object GetResource(string path)
   {
      return mPathToResource[path];
   }
   #endregion
}
