using System;
using System.Collections;
using System.Collections.Generic;

namespace Albenor.Commons.Bundles {
	/// <summary>
	/// A base class for loaders of a BundleManifest that are also their own async result. A
	/// coroutine can yield one, since MoveNext stays true until IsDone is set. Subclasses override
	/// Load to fill the manifest field and set Progress, Error and IsDone. Callers are told through
	/// OnCallback.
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
			// The variants are copied, so later changes to the caller's list do not reach the
			// loader.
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

		/// <summary>
		/// Result and Current return the manifest field, not the Manifest property.
		/// </summary>
		public BundleManifest Result {
			get { return manifest; }
		}
		public object Current {
			get {
				return manifest;
			}
		}

		public bool MoveNext() {
			return !IsDone;
		}

		public void Reset() {}

		protected virtual void Dispose(bool disposing) {
			if (manifest != null) {
				manifest = null;
			}
		}

		/// <summary>
		/// The base Load yields nothing and sets no state; subclasses supply the loading.
		/// </summary>
		public virtual IEnumerator Load() {
			yield break;
		}

		protected void RaiseOnCallback() {
			try {
				if (callback != null) {
					callback(this);
				}
				// The callback is cleared after it runs, so it fires once.
				callback = null;
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Only one callback is kept, and a new one replaces the old. If the load is already done,
		/// the callback runs at once.
		/// </summary>
		public virtual void OnCallback(Action<IAsyncResult<BundleManifest>> callback) {
			this.callback = callback;
			if (IsDone) {
				RaiseOnCallback();
			}
		}

	}
}
