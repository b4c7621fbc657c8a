using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Albenor.Commons;

namespace Albenor.Commons.Bundles
{
	public class WWWCacheDownloader : WWWDownloader
	{
		protected override IEnumerator DoDownload (DownloadAsyncResult<bool> result, List<BundleDescription> files) {
			try {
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

				List<KeyValuePair<BundleDescription, WWW>> tasks = new List<KeyValuePair<BundleDescription, WWW>>();
				
				var descriptions = noExistFiles.ToArray();
				for (int i = 0; i < descriptions.Length; i++) {
					var description = descriptions[i];
					WWW www = WWW.LoadFromCacheOrDownload(GetDownloadURL(description.UniqueFullName), Hash128.Parse(description.Hash), description.CRC);
					tasks.Add(new KeyValuePair<BundleDescription, WWW>(description, www));

					// Polls once per frame while the running count is at maxTaskCount, and after
					// the last start until none remain. For example, with maxTaskCount 3 and five
					// files, three start at once and the fourth waits until one finishes.
					do {
						yield return null;

						long partial = 0;
						// Walks backwards so RemoveAt does not shift a task that has not been
						// checked yet.
						for (int j = tasks.Count - 1; j >= 0; j--) {
							var task = tasks[j];
							var d = task.Key;
							var w = task.Value;
							if (w.isDone) {
								tasks.RemoveAt(j);
								cur += d.Size;
								if (!string.IsNullOrEmpty(w.error)) {
									result.Error = w.error;
									result.Result = false;
									result.IsDone = true;
									Debug.LogErrorFormat("下载文件错误：{0} reason:{1}", d.UniqueFullName, w.error);
									w.Dispose();
									// One failure ends the whole run: the remaining requests are
									// disposed and Result is left false.
									foreach (var running in tasks) {
										running.Value.Dispose();
									}
									yield break;
								}
								AssetBundle bundle = w.assetBundle;
								// Only the cache entry is wanted, so the bundle is unloaded at
								// once, together with any objects loaded from it.
								if (bundle != null) {
									bundle.Unload(true);
								}
								w.Dispose();
							} else {
								// Unfinished tasks add their fraction of the file size, so
								// progress moves between completions.
								partial += (long)(w.progress * d.Size);
							}
						}
						result.Update(cur + partial);
					} while (tasks.Count >= maxTaskCount || (i == descriptions.Length - 1 && tasks.Count > 0));
				}
				result.Result = true;
			} finally {
				result.IsDone = true;
			}
		}
	}

}
