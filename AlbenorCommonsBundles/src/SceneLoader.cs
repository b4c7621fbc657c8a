using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

namespace Albenor.Commons.Bundles {
	/// <summary>
	/// Loads a scene from its asset bundle. Load first gets the bundle through the manager, then
	/// starts Unity's level load by the scene's bare name, either additive or single. Progress
	/// gives the bundle 80% and the level load 20%. In every case the finally block releases the
	/// bundle, marks the load done and raises the callback; Result tells whether the scene loaded.
	/// </summary>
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
			// The extension is dropped, e.g. "Scenes/Town.unity" becomes "Scenes/Town".
			this.sceneName = Regex.Replace(sceneName, "\\.[a-zA-Z0-9_-]+$", "");
		}

		public override float Progress {
			get {
				if (IsDone) {
					return 1;
				}
				float progress = 0f;
				// Bundle at 0.5 gives 0.4, then level at 0.5 gives 0.9. If the bundle was ready at
				// the start, the level load alone counts from 0 to 1.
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
			// "Scenes/Town" becomes "Town", because the level is loaded by name alone.
			if (levelName.LastIndexOf("/") >= 0) {
				levelName = levelName.Substring(levelName.LastIndexOf("/") + 1);
			}
			return levelName;
		}

		public virtual IEnumerator Load() {
			Bundle bundle = null;
			try {
				asyncResult = manager.Load(description, true);
				// Records whether the bundle was already done when asked; Progress weighs its
				// steps by this.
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
