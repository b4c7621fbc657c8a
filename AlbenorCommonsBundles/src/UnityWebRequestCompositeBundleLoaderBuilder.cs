/*
 * Picks where a bundle is loaded from, checking in order the cache, the storable directory and the
 * read-only directory, and builds the loader that can read that location. A cached bundle, or one
 * found in none of these places, keeps the given root.
 */
using UnityEngine;
using System;
using Albenor.Commons;

namespace Albenor.Commons.Bundles
{
	public class UnityWebRequestCompositeBundleLoaderBuilder : BundleLoaderBuilder{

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
			if (BundleFileUtil.ExistsInCache(description)) {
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

			// Only a jar:file: directory gets a WWWBundleLoader, created with its last argument
			// true. Every other source, root included, gets a UnityWebRequestBundleLoader.
			if (dir.StartsWith("jar:file:")) {
				return new WWWBundleLoader(manager, dir, description, true);
			}

			return new UnityWebRequestBundleLoader(manager, dir, description);
		}
	}

}
