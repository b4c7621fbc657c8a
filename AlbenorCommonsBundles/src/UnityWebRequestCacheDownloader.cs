using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#if UNITY_5_3_OR_NEWER || UNITY_5
using UnityEngine.Networking;
#endif
using Albenor.Commons;

namespace Albenor.Commons.Bundles
{
	public class UnityWebRequestCacheDownloader : WWWDownloader
	{
		protected override IEnumerator DoDownload (DownloadAsyncResult<bool> result, List<BundleDescription> files) {
			long total = 0;
			long cur = 0;
			List<BundleDescription> noExistFiles = new List<BundleDescription>();
			foreach (var description in files) {
				total += description.Size;
				if (BundleFileUtil.Exists(description)) {
					cur += description.Size;
				} else {
					noExistFiles.Add(description);
				}
			}
			result.Init(total, cur);
			yield return null;

			foreach (var description in noExistFiles) {
#if UNITY_5_3_OR_NEWER || UNITY_5
				using (UnityWebRequest request = UnityWebRequest.GetAssetBundle(GetDownloadURL(description.UniqueFullName), Hash128.Parse(description.Hash), description.CRC)) {
					request.Send();

					while (!request.isDone) {
						if (request.downloadProgress > 0) {
							result.Update((long)(cur + request.downloadProgress * description.Size));
						}
						yield return null;
					}

					if (!string.IsNullOrEmpty(request.error)) {
						result.Error = request.error;
						result.IsDone = true;
						Debug.LogError("下载文件错误：" + description.UniqueFullName);
						yield break;
					}

					DownloadHandlerAssetBundle handler = request.downloadHandler as DownloadHandlerAssetBundle;
					AssetBundle bundle = handler.assetBundle;
					if (bundle != null) {
						bundle.Unload(true);
					}
					cur += description.Size;
					result.Update(cur);
				}
#endif
			}
			result.Result = true;
			result.IsDone = true;
		}
	}

}
