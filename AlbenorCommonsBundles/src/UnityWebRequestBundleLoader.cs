using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
#if UNITY_5_3_OR_NEWER || UNITY_5
using UnityEngine.Networking;
#endif
using Albenor.Commons;

namespace Albenor.Commons.Bundles
{
	public class UnityWebRequestBundleLoaderBuilder : BundleLoaderBuilder{

		public BundleLoader CreateBundleLoader(BundleManager manager, string root, BundleDescription description)
		{
			return new UnityWebRequestBundleLoader(manager, root, description);
		}
	}

	public class UnityWebRequestBundleLoader : BundleLoader
	{

		protected bool done = false;

		protected string error;

		protected UnityEngine.Networking.UnityWebRequest www;

		public UnityWebRequestBundleLoader(BundleManager manager, string root, BundleDescription description) : base(manager, root, description) {}

		public override float Progress {
			get {
				if (done) {
					return 1f;
				}
				if (www != null) {
					return www.downloadProgress;
				}
				return 0f;
			}
		}

		public override bool IsDone {
			get {
				return done;
			}
		}

		public override string Error {
			get {
				return error;
			}
		}

		protected override void Dispose(bool disposing) {
			if (www != null) {
				www.Dispose();
				www = null;
			}
			base.Dispose (true);
		}

		public override IEnumerator Load() {
			try {
				done = false;
				www = UnityEngine.Networking.UnityWebRequest.GetAssetBundle(Url, UnityEngine.Hash128.Parse(description.Hash), description.CRC);
				yield return www.Send();
				if (!string.IsNullOrEmpty(www.error)) {
					error = www.error;
					Debug.LogErrorFormat("AssetBundle({0}) URL:{1} Load Error:{2}", description.Name, Url, error);
					yield break;
				}

				DownloadHandlerAssetBundle handler = www.downloadHandler as DownloadHandlerAssetBundle;
				bundle = handler.assetBundle;

				error = null;
			} finally {
				if (www != null) {
					www.Dispose();
					www = null;
				}
				done = true;
				RaiseOnCallback();
			}
		}

	}

}
