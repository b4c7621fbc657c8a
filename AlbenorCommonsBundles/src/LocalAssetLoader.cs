using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace Albenor.Commons.Bundles {
	/// <summary>
	/// Loads an asset from Resources asynchronously, with the extension dropped from the path. On
	/// success it caches the asset in the BundleManager under the name as given. A manager
	/// coroutine polls the request, then sets Result or Error, marks the load done and runs the
	/// callback.
	/// </summary>
	public class LocalAssetLoader<T> : AsyncResult<T> where T:UnityEngine.Object {

		BundleManager manager;
		Type type;
		string name;
		ResourceRequest request;

		public LocalAssetLoader(BundleManager manager, string name) : this(manager, name, null) {
		}

		/// <summary>
		/// The request starts at construction; a given type uses the untyped overload.
		/// </summary>
		public LocalAssetLoader(BundleManager manager, string name, Type type) {
			this.manager = manager;
			this.type = type;
			this.name = name;
			if (type != null) {
				request = Resources.LoadAsync(RemoveExtension(name), type);
			} else {
				request = Resources.LoadAsync<T>(RemoveExtension(name));
			}
			this.manager.StartCoroutine(DoCheckFinished());
		}

		protected string RemoveExtension(string name) {
			// Only the final suffix is removed, e.g. "ui/icon.png" becomes "ui/icon".
			return Regex.Replace(name, "\\.[a-zA-Z0-9-_]+$", "");
		}

		public override float Progress {
			get {
				return request.progress;
			}
		}

		protected IEnumerator DoCheckFinished() {
			while (!request.isDone) {
				yield return null;
			}
			Result = request.asset as T;
			if (Result != null) {
				manager.AddAsset(name, Result);
			} else {
				Error = string.Format("Not found the Asset[{0}].", name);
			}
			IsDone = true;
			RaiseOnCallback();
		}

	}
}
