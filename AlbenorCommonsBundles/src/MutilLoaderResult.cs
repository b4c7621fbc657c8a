/*
 * Waits on several main loaders and their dependency loaders as one result, whose Result is the
 * main loaders as bundles in the given order. The constructor subscribes to every loader. The
 * handler raises this result's callbacks once all loaders are done, and a flag latches that state.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Albenor.Commons.Bundles
{
    public class MutilLoaderResult : AsyncResult<Bundle[]>
    {
        private bool done = false;

        private List<BundleLoader> bundls = new List<BundleLoader>();

        private List<BundleLoader> dependencies = new List<BundleLoader>();

        public MutilLoaderResult(List<BundleLoader> bundls, List<BundleLoader> dependencies)
        {
            // Main loaders are kept as given. Dependencies are kept once each, and only when they
            // are not also a main loader, so a dependency is not counted twice in progress.
            this.bundls.AddRange(bundls);
            foreach(BundleLoader l in dependencies){
                if(!this.bundls.Contains(l) && !this.dependencies.Contains(l)){
                    this.dependencies.Add(l);
                }
            }

            foreach (BundleLoader loader in this.bundls)
            {
                loader.OnCallback(OnCallback);
            }

            foreach (BundleLoader loader in this.dependencies)
            {
                loader.OnCallback(OnCallback);
            }
        }

        public override Bundle[] Result
        {
            // Failed loaders are included too, and Error tells whether any failed.
            get { return this.bundls.ToArray(); }
        }

        public override float Progress
        {
            get
            {
                // The done check comes first, so with no loaders at all this returns 1 before the
                // division could use a count of 0.
                if (this.IsDone) return 1f;

                float count = 0;
                float sum = 0;
                foreach (BundleLoader bundle in this.bundls)
                {
                    sum += bundle.Progress;
                    count++;
                }
                foreach (BundleLoader dependency in this.dependencies)
                {
                    sum += dependency.Progress;
                    count++;
                }
                return sum / count;
            }
        }

        public override string Error
        {
            get
            {
                // Null until done. After that, a main loader's error is reported before a
                // dependency's.
                if (!this.IsDone) return null;

                var loader = this.bundls.Find(l => !string.IsNullOrEmpty(l.Error));
                if (loader != null)
                {
                    return loader.Error;
                }

                loader = this.dependencies.Find(l => !string.IsNullOrEmpty(l.Error));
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

                if (this.bundls.Exists(loader => !loader.IsDone)) return false;
                if (this.dependencies.Exists(loader => !loader.IsDone)) return false;

                done = true;
                return true;
            }
        }

        protected void OnCallback(IAsyncResult<Bundle> result)
        {

            if (this.IsDone)
            {
                RaiseOnCallback();
            }
        }
    }
}
