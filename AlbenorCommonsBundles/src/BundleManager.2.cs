using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Albenor.Commons.Bundles {
	/// <summary>
	/// Wraps an asynchronous Resources load of one asset; the load starts in the constructor and a
	/// coroutine on the manager publishes the result and fires the callback once it finishes.
	/// </summary>
	public class LocalAssetLoader<T> : AsyncResult<T> where T:UnityEngine.Object {

		BundleManager manager;
		Type type;
		string name;
		ResourceRequest request;

		public LocalAssetLoader(BundleManager manager, string name) : this(manager, name, null) {
		}

		public LocalAssetLoader(BundleManager manager, string name, Type type) {
			this.manager = manager;
			this.type = type;
			this.name = name;
			if (type != null) {
				// Resources paths carry no file extension, so "ui/icon.png" is requested as
				// "ui/icon"; a non-null type overrides T for the lookup.
				request = Resources.LoadAsync(RemoveExtension(name), type);
			} else {
				request = Resources.LoadAsync<T>(RemoveExtension(name));
			}
			this.manager.StartCoroutine(DoCheckFinished());
		}

		protected string RemoveExtension(string name) {
			// Strips only the final extension: "a/b.tar.gz" becomes "a/b.tar".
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
			// A missing asset or one of another type both yield null here and are reported as an
			// error.
			Result = request.asset as T;
			if (Result != null) {
				// Registered under the name as passed, extension included, not the stripped path.
				manager.AddAsset(name, Result);
			} else {
				Error = string.Format("Not found the Asset[{0}].", name);
			}
			IsDone = true;
			RaiseOnCallback();
		}

	}

	/// <summary>
	/// Base for manifest loaders; the variants list is always non-null, copied from the argument,
	/// so later changes to the caller's list do not reach it.
	/// </summary>
	public abstract class ManifestLoader : Loader, IAsyncResult<BundleManifest> {

		System.Action<IAsyncResult<BundleManifest>> callback;

		protected string root;

		protected string name;

		protected List<string> variants;

		protected BundleManifest manifest;

		public ManifestLoader(string root, string name, List<string> variants) {
			this.root = root;
			this.name = name;
			this.variants = new List<string>();
			if (variants != null && variants.Count > 0) {
				this.variants.AddRange(variants);
			}
		}

		public void Dispose() {
			Dispose(true);
		}

		public virtual BundleManifest Manifest {
			get;
			protected set;
		}

		public virtual float Progress {
			get;
			protected set;
		}

		public virtual string Error {
			get;
			protected set;
		}

		public virtual bool IsDone {
			get;
			protected set;
		}

		public BundleManifest Result {
			get { return manifest; }
		}
		public object Current {
			get {
				return manifest;
			}
		}

		/// <summary>
		/// Lets the loader be yielded from a coroutine, which waits until IsDone turns true.
		/// </summary>
		public bool MoveNext() {
			return !IsDone;
		}

		public void Reset() {}

		protected virtual void Dispose(bool disposing) {
			if (manifest != null) {
				manifest = null;
			}
		}

		public virtual IEnumerator Load() {
			yield break;
		}

		/// <summary>
		/// The callback is cleared after it runs so it fires at most once; exceptions thrown by it
		/// are swallowed.
		/// </summary>
		protected void RaiseOnCallback() {
			try {
				if (callback != null) {
					callback(this);
				}
				callback = null;
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Registering after completion invokes the callback at once, so late subscribers are not
		/// lost; a second registration replaces the first.
		/// </summary>
		public virtual void OnCallback(Action<IAsyncResult<BundleManifest>> callback) {
			this.callback = callback;
			if (IsDone) {
				RaiseOnCallback();
			}
		}

	}

	public class SceneLoader : AsyncResult<bool>, Loader {

		BundleManager manager;
		BundleDescription description;
		string sceneName;
		bool additive;
		IAsyncResult<Bundle> asyncResult;
		AsyncOperation op = null;
		bool bundleLoaded;

		public SceneLoader(BundleManager manager, BundleDescription description, string sceneName, bool additive = false) {
			this.manager = manager;
			this.description = description;
			this.additive = additive;
			this.sceneName = Regex.Replace(sceneName, "\\.[a-zA-Z0-9_-]+$", "");
		}

		/// <summary>
		/// Bundle loading covers 0 to 0.8 and scene loading 0.8 to 1; when the bundle was already
		/// done at start, the scene progress alone spans 0 to 1.
		/// </summary>
		public override float Progress {
			get {
				if (IsDone) {
					return 1;
				}
				float progress = 0f;
				if (asyncResult != null && !bundleLoaded) {
					progress = asyncResult.Progress * 0.8f;
				}
				if (op != null) {
					if (!bundleLoaded) {
						progress = 0.8f + op.progress * 0.2f;
					} else {
						progress = op.progress;
					}
				}
				return progress;
			}
		}

		protected string GetLevelName() {
			string levelName = sceneName;
			// Scenes load by bare name, so "levels/forest" becomes "forest".
			if (levelName.LastIndexOf("/") >= 0) {
				levelName = levelName.Substring(levelName.LastIndexOf("/") + 1);
			}
			return levelName;
		}

		public virtual IEnumerator Load() {
			Bundle bundle = null;
			try {
				asyncResult = manager.Load(description, true);
				bundleLoaded = asyncResult.IsDone;
				while (!asyncResult.IsDone) {
					yield return asyncResult;
				}
				bundle = asyncResult.Result;
				if (!string.IsNullOrEmpty(asyncResult.Error)) {
					Error = asyncResult.Error;
					Result = false;
					yield break;
				}
				if (additive) {
					op = Application.LoadLevelAdditiveAsync(GetLevelName());
				} else {
					op = Application.LoadLevelAsync(GetLevelName());
				}
				while (!op.isDone) {
					yield return null;
				}
				op = null;
				Result = true;
			} finally {
				asyncResult = null;
				if (bundle != null) {
					bundle.Dispose();
					bundle = null;
				}
				IsDone = true;
				RaiseOnCallback();
			}
		}

	}

}
