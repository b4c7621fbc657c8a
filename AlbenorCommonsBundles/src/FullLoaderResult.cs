/*
 * Joins a main loader and the dependency loaders it waits on into one result, whose Result is the
 * main bundle. It registers its own handler on every loader. Each handler checks whether all are
 * done and, once they are, raises the callbacks registered on this result. The done flag latches,
 * so IsDone stays true after all loaders first finish.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Albenor.Commons.Bundles
{
    public class FullLoaderResult : AsyncResult<Bundle>
    {
        private BundleLoader main;

        private List<BundleLoader> dependencies;

        private bool done = false;

        public FullLoaderResult(BundleLoader main, List<BundleLoader> dependencies)
        {
            this.main = main;
            this.dependencies = dependencies;

            this.main.OnCallback(OnCallback);
            foreach (BundleLoader loader in this.dependencies)
            {
                loader.OnCallback(OnCallback);
            }
        }

        public override Bundle Result
        {
            get { return main.Result; }
        }

        /// <summary>
        /// Plain average over all loaders. E.g. main at 1.0 with dependencies at 0.5 and 0 gives
        /// 0.5.
        /// </summary>
        public override float Progress
        {
            get
            {
                if (this.IsDone) return 1f;

                float progress = main.Progress;
                float count = 1;
                foreach (BundleLoader dependency in dependencies)
                {
                    progress += dependency.Progress;
                    count++;
                }
                return progress / count;
            }
        }

        /// <summary>
        /// Null while not done. After that, the main loader's error is reported before the first
        /// failing dependency's.
        /// </summary>
        public override string Error
        {
            get
            {
                if (!this.IsDone) return null;

                if (!string.IsNullOrEmpty(main.Error))
                {
                    return main.Error;
                }

                var loader = dependencies.Find(l => !string.IsNullOrEmpty(l.Error));
                if (loader != null)
                {
                    return loader.Error;
                }

                return null;
            }
        }

        public override bool IsDone
        {
            get
            {
                if (done) return true;

                if (!main.IsDone) return false;

                if (dependencies.Exists(loader => !loader.IsDone)) return false;

                done = true;
                return true;
            }
        }

        protected void OnCallback(IAsyncResult<Bundle> result)
        {
            // Loaders that finish early find IsDone false and do nothing. The last one raises the
            // callbacks, which clears the queue, so later calls find no handlers.
            if (this.IsDone)
            {
                RaiseOnCallback();
            }
        }
    }
}
