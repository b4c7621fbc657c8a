using UnityEngine;
using System;
using Albenor.Commons;

namespace Albenor.Commons.Bundles
{
	public class WWWCompositeBundleLoaderBuilder : BundleLoaderBuilder{

		private bool useCache = false;

		/// <summary>
		/// The parameterless form turns caching off.
		/// </summary>
		public WWWCompositeBundleLoaderBuilder() : this(false) {}

		public WWWCompositeBundleLoaderBuilder(bool useCache) {
			this.useCache = useCache;
		}

		/// <summary>
		/// 优先级:
		/// 	1. cache
		///     2. storable directory
		///     3. read-only directory
		///     4. server
		/// </summary>
		/// <returns>The bundle loader.</returns>
		/// <param name="manager">Manager.</param>
		/// <param name="root">Root.</param>
		/// <param name="description">Description.</param>
		public BundleLoader CreateBundleLoader(BundleManager manager, string root, BundleDescription description) {
			string dir = root;
			// With useCache off the cache is never checked, so a cached bundle falls through to
			// the directory checks.
			if (useCache && BundleFileUtil.ExistsInCache(description)) {
				dir = root;
			} else if (BundleFileUtil.ExistsInStorableDirectory(description)) {
				dir = string.Format ("file:///{0}", BundleFileUtil.GetStorableDirectory());
			} else if (BundleFileUtil.ExistsInReadOnlyDirectory(description)) {
				if (RuntimePlatform.Android.Equals(Application.platform)) {
					dir = BundleFileUtil.GetReadOnlyDirectory();
				} else {
					dir = string.Format ("file:///{0}", BundleFileUtil.GetReadOnlyDirectory());
				}
			}
			return new WWWBundleLoader(manager, dir, description, useCache);
		}
	}

}
