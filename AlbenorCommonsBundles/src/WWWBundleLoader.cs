/*
 * The builder gives each bundle description a new WWW loader with its cache setting, which is on
 * by default. The loader's Load coroutine requests the bundle from Url, either from the cache or
 * by a plain request. It stores the bundle on success or the error text on failure. In either case
 * it then disposes the request, marks itself done and raises the callback. Progress combines
 * time-based padding with request progress, so it moves before the request reports any.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Albenor.Commons;

namespace Albenor.Commons.Bundles
{
	public class WWWBundleLoaderBuilder : BundleLoaderBuilder{

		public WWWBundleLoaderBuilder() : this(true) {}

		protected bool useCache = true;

		public WWWBundleLoaderBuilder(bool useCache) {
			this.useCache = useCache;
		}

		public BundleLoader CreateBundleLoader(BundleManager manager, string root, BundleDescription description)
		{
			return new WWWBundleLoader(manager, root, description, useCache);
		}
	}

	/// <summary>
	/// Loads one bundle through WWW, either from the version cache or by a plain request.
	/// </summary>
	public class WWWBundleLoader : BundleLoader {

		protected bool done = false;

		protected string error;

		protected float _startTime;

		protected float _progress;
	
		protected WWW www;

		protected bool useCache = true;

		public WWWBundleLoader(BundleManager manager, string root, BundleDescription description, bool useCache = true) : base(manager, root, description) {
			// A null or empty root is rejected here as well.
			if (manager == null || description == null || string.IsNullOrEmpty(root))
				throw new ArgumentNullException("manager or description is null!");
			// Padding is timed from construction, not from the start of Load.
			_startTime = Time.time;
			this.useCache = useCache;
		}

		public override float Progress {
			get {
				if (done) {
					return 1f;
				}
				if (_progress < 1f) {
					// Time-based padding grows toward 0.2 without reaching it: atan(1) gives 0.1
					// after one second, about 0.18 after ten; download progress fills the
					// remaining 0.8.
					_progress = 0.2f * Mathf.Atan(Time.time - _startTime) * 2 / Mathf.PI;
				}
				if (www != null) {
					// Example: after one second with half downloaded, 0.1 + 0.8 * 0.5 gives 0.5.
					return _progress + 0.8f * www.progress;
				}
				return _progress;
			}
		}
		
		public override bool IsDone {
            get
            {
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
				// A CRC of zero skips the cache and uses a plain request.
				if (useCache && description.CRC > 0) {
					www = WWW.LoadFromCacheOrDownload(Url, Hash128.Parse(description.Hash), description.CRC);
				} else {
					www = new WWW(Url);
				}

				yield return www;
				if (!string.IsNullOrEmpty(www.error)) {
					error = www.error;
					Debug.LogErrorFormat("AssetBundle({0}) URL:{1} Load Error:{2}", description.Name, Url, error);
					yield break;
				}
				bundle = www.assetBundle;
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
