/*
 * MonoBehaviour that owns every registered loader by bundle name and queues loads. Update runs the
 * queued loads as coroutines, with at most MaxTaskCount running at once. Load retains the main
 * loader on every call. When cascading, the first call also loads and binds all transitive
 * dependencies, so later releases free the whole tree. Builder and Root must be set before any
 * Load that needs a new loader. A separate weak-reference cache maps keys to assets and is purged
 * of collected entries about once a minute.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Albenor.Commons.Bundles
{
    public class BundleManager : UnityEngine.MonoBehaviour, IDisposable
    {
        protected float nextTime = 0f;

        //准备运行加载器的列表
        protected List<BundleLoader> pending = new List<BundleLoader>();

        //正在运行加载器的列表
        protected List<BundleLoader> running = new List<BundleLoader>();

        //最大的异步任务数量
        protected int maxTaskCount = 10;

        protected string root;

        protected BundleManifest manifest;

        protected BundleLoaderBuilder builder;

        public int MaxTaskCount { get { return maxTaskCount; } set { maxTaskCount = value; } }

        public BundleManifest Manifest { get { return manifest; } set { manifest = value; } }

        public BundleLoaderBuilder Builder { get { return builder; } set { builder = value; } }

        public string Root { get { return root; } set { root = value; } }

        /// <summary>
        /// Weak references let assets be collected when nothing else holds them, and DoRemove drops
        /// the dead entries.
        /// </summary>
        protected Dictionary<string, WeakReference> _cache = new Dictionary<string, WeakReference>();

        protected Dictionary<string, BundleLoader> bundles = new Dictionary<string, BundleLoader>();

        public void Add(BundleLoader loader)
        {
            // Dictionary.Add throws on a name already registered, so each bundle name has at most
            // one loader.
            this.bundles.Add(loader.Name, loader);
        }

        public void Remove(BundleLoader loader)
        {
            this.bundles.Remove(loader.Name);
        }

        /// <summary>
        /// Returns the loader only after it has finished without error. An unknown, still loading
        /// or failed bundle gives null.
        /// </summary>
        public virtual Bundle Get(string bundleName)
        {
            BundleLoader loader = null;
            if (this.bundles.TryGetValue(bundleName, out loader))
            {
                if (loader != null && loader.IsDone && string.IsNullOrEmpty(loader.Error))
                {
                    return loader;
                }
            }
            return null;
        }

        public virtual Bundle Get(BundleDescription description)
        {
            return Get(description.Name);
        }

        /// <summary>
        /// 将资源包管理器中加载的缓存资源，缓存到资源管理器中
        /// </summary>
        public virtual void AddAsset<T>(string key, T asset) where T : UnityEngine.Object
        {
            this._cache[key] = new WeakReference(asset);
        }

        /// <summary>
        /// Returns null when the key is unknown or the asset was collected. A stored asset of
        /// another type makes the cast throw.
        /// </summary>
        public virtual T GetAsset<T>(string key) where T : UnityEngine.Object
        {
            WeakReference reference = null;
            if (!this._cache.TryGetValue(key, out reference))
            {
                return null;
            }
            return (T)reference.Target;
        }

        /// <summary>
        /// Every call retains the main loader once, so each call needs its own Release or Unload. A
        /// new loader, or one whose last load failed, is put in pending for Update to start. With
        /// cascade false the loader is returned without touching dependencies.
        /// </summary>
        public virtual IAsyncResult<Bundle> Load(BundleDescription description, bool cascade = true)
        {
            BundleLoader loader = null;

            //加载主资源
            if (!this.bundles.TryGetValue(description.Name, out loader))
            {
                loader = builder.CreateBundleLoader(this, root, description);
                loader.Retain();
                pending.Add(loader);
            }
            else
            {
                //如果加载完成，则调用计数器加一
                loader.Retain();
                if (loader.NeedReload)
                {
                    pending.Add(loader);
                }
            }

            if (!cascade) return loader;

            List<BundleLoader> loaders = new List<BundleLoader>();

            //加载主资源已经绑定
            if (loader.IsBind)
            {
                // Bound dependencies already hold the reference taken at binding. So here only
                // failed ones are queued again, and none is retained.
                foreach (BundleLoader dependency in loader.Dependencies)
                {
                    if (dependency.NeedReload)
                    {
                        pending.Add(dependency);
                        loaders.Add(dependency);
                    }
                }
            }
            else //加载主资源未绑定
            {
                List<BundleLoader> dependencies = new List<BundleLoader>();
                // Runs the first time only. Each transitive dependency is loaded without
                // cascading, which retains it once. Bind then hands these references to the main
                // loader, whose disposal releases them. Only dependencies not yet finished are
                // waited on.
                foreach (BundleDescription dependency in description.GetAllDependencies())
                {
                    BundleLoader dependencyLoader = (BundleLoader)Load(dependency, false);
                    dependencies.Add(dependencyLoader);
                    if (!dependencyLoader.IsDone)
                    {
                        loaders.Add(dependencyLoader);
                    }
                }
                loader.Bind(dependencies);
            }

            //没有依赖包，直接返回主加载器
            if (loaders.Count <= 0)
            {
                // With nothing left to wait on, the main loader itself is the result. Otherwise
                // FullLoaderResult waits for it and the unfinished dependencies.
                return loader;
            }

            return new FullLoaderResult(loader, loaders);
        }

        /// <summary>
        /// Takes the same steps as the single Load for each description. The result holds every
        /// main loader, plus the dependency loaders still waited on.
        /// </summary>
        public virtual IAsyncResult<Bundle[]> Load(bool cascade = true, params BundleDescription[] descriptions)
        {
            List<BundleLoader> bundlesLoaders = new List<BundleLoader>();
            List<BundleLoader> dependenciesLoaders = new List<BundleLoader>();

            foreach (BundleDescription description in descriptions)
            {
                BundleLoader loader = null;
                if (!this.bundles.TryGetValue(description.Name, out loader))
                {
                    loader = builder.CreateBundleLoader(this, root, description);
                    loader.Retain();
                    this.pending.Add(loader);
                }
                else
                {
                    //如果加载完成，则调用计数器加一
                    loader.Retain();
                    if (loader.NeedReload)
                    {
                        this.pending.Add(loader);
                    }
                }
                bundlesLoaders.Add(loader);

                if (cascade)
                {
                    List<BundleLoader> loaders = new List<BundleLoader>();

                    //主资源已经绑定装载器
                    if (loader.IsBind)
                    {
                        foreach (BundleLoader dependency in loader.Dependencies)
                        {
                            if (dependency.NeedReload)
                            {
                                this.pending.Add(dependency);
                                loaders.Add(dependency);
                            }
                        }
                    }
                    else //主资源未绑定装载器
                    {
                        List<BundleLoader> dependencies = new List<BundleLoader>();
                        foreach (BundleDescription dependency in description.GetAllDependencies())
                        {
                            BundleLoader dependencyLoader = (BundleLoader)Load(dependency, false);
                            dependencies.Add(dependencyLoader);
                            if (!dependencyLoader.IsDone)
                            {
                                loaders.Add(dependencyLoader);
                            }
                        }
                        loader.Bind(dependencies);
                    }
                    dependenciesLoaders.AddRange(loaders);
                }
            }
            return new MutilLoaderResult(bundlesLoaders, dependenciesLoaders);
        }

        /// <summary>
        /// Releases one reference per name, so a bundle is unloaded only when that was its last
        /// reference. Unknown names are ignored.
        /// </summary>
        public virtual void Unload(params string[] bundleNames)
        {
            foreach (string bundleName in bundleNames)
            {
                BundleLoader loader = null;
                if (this.bundles.TryGetValue(bundleName, out loader))
                {
                    if (loader != null)
                    {
                        loader.Dispose();
                    }
                }
            }
        }

        public  virtual void Dispose()
        {
            _cache.Clear();
            // The keys are copied first because disposing a loader can remove entries from bundles
            // during the loop.
            List<string> bundleNames = new List<string>();
            bundleNames.AddRange(bundles.Keys);

            BundleLoader loader = null;
            foreach (string key in bundleNames)
            {
                if (bundles.TryGetValue(key, out loader))
                {
                    loader.Dispose();
                }
            }
        }

        private void DoRemove()
        {
            // Schedules the next purge about 60 seconds later. Because nextTime starts at 0, the
            // first Update purges at once.
            this.nextTime = Time.time + 60f;

            //开始清除缓存
            List<string> keysToRemove = new List<string>();
            foreach (KeyValuePair<string, WeakReference> pair in _cache)
            {
                if (pair.Value == null || pair.Value.Target == null)
                {
                    keysToRemove.Add(pair.Key);
                }
            }
            foreach (string key in keysToRemove)
            {
                _cache.Remove(key);
            }
        }

        protected virtual void DoRun()
        {
            // Finished loaders, failed or not, free their slot first. Then pending loaders start
            // first in, first out until MaxTaskCount are running. E.g. with 10 running and 3 just
            // finished, up to 3 more start.
            running.RemoveAll(loader => loader.IsDone);

            while (this.pending.Count > 0 && this.running.Count < this.maxTaskCount)
            {
                BundleLoader loader = this.pending[0];
                StartCoroutine(loader.Load());
                this.pending.RemoveAt(0);
                this.running.Add(loader);
            }
        }

        void Update()
        {
            if (!UnityEngine.Application.isPlaying) return;

            if (this.nextTime < Time.time)
            {
                DoRemove();
            }

            if (this.pending.Count <= 0 && this.running.Count <= 0) return;
            DoRun();
        }

    }
}
