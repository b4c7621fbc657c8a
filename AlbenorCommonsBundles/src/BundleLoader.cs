/*
 * Base class for loading one asset bundle. It holds the AssetBundle, its description, the loaders
 * of the bundles it depends on and a reference count. It serves both as the Bundle assets are
 * loaded from and as the async result of its own loading. Subclasses supply Load, a coroutine that
 * BundleManager starts, which sets IsDone, Progress, Error and bundle and calls RaiseOnCallback so
 * queued callbacks run. When the count of Retain calls falls to zero through Release, the bundle
 * is unloaded, the loader leaves the manager and its dependencies are released in turn.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Text.RegularExpressions;

namespace Albenor.Commons.Bundles
{
    public abstract class BundleLoader : Bundle, Loader
    {
        //回调函数
        private Action<IAsyncResult<Bundle>> callback;

        //资源包文件下载根目录
        protected string root;
        //资源包描述
        protected BundleDescription description;
        //资源包
        protected AssetBundle bundle;
        //引用计数器，单一责任原则 引用计数器移动到加载器里，资源管理器只负责保存管理资源，这个引用计数器负责资源的生命周期管理，符合单一责任原则；
        protected int count;
        //资源包已被销毁
        protected bool disposed;

        /// <summary>
        /// 是否完成装载业务[递归]
        /// </summary>
        protected bool bind;

        /// <summary>
        /// 依赖的资源包装载器
        /// </summary>
        protected List<BundleLoader> dependencies = new List<BundleLoader>();
        /// <summary>
        /// 资源包管理器
        /// </summary>
        protected BundleManager manager;

        /// <summary>
        /// The loader registers itself with the manager under its bundle name, so a second loader
        /// for the same name makes the manager's dictionary throw.
        /// </summary>
        public BundleLoader(BundleManager manager, string root, BundleDescription description)
        {
            if (description == null || string.IsNullOrEmpty(root))
            {
                throw new ArgumentNullException("description or root is null!");
            }
            this.root = root;
            this.description = description;
            this.manager = manager;
            this.manager.Add(this);
        }

        /// <summary>
        /// Drops a single reference, so the bundle is only unloaded when this was the last one.
        /// </summary>
        public void Dispose()
        {
            Release();
        }

        /// <summary>
        /// 是否完成装载业务
        /// </summary>
        public bool IsBind
        {
            get { return bind; }
        }

        /// <summary>
        /// 完成装载业务，将加载的依赖添加到装载器
        /// </summary>
        public void Bind(List<BundleLoader> dependencies)
        {
            // Takes over one reference to each loader in the list, which Dispose(bool) releases
            // later.
            this.dependencies.AddRange(dependencies);
            this.bind = true;
        }

        public virtual string Name
        {
            get { return this.description.Name; }
        }

        public virtual BundleDescription Description
        {
            get { return this.description; }
        }

        public virtual List<BundleLoader> Dependencies
        {
            get { return dependencies; }
        }

        public virtual AssetBundle Bundle
        {
            get { return bundle; }
        }


        public virtual float Progress { protected set; get; }

        public virtual string Error { protected set; get; }

        public virtual bool IsDone { protected set; get; }

        /// <summary>
        /// Root is joined without a separator, so it must end with one.
        /// </summary>
        protected virtual string Url { get { return this.root + this.description.UniqueFullName; } }

        public Bundle Result
        {
            get { return this; }
        }

        /// <summary>
        /// Yields the AssetBundle (null until loaded), not the loader that Result returns.
        /// </summary>
        public object Current
        {
            get { return bundle; }
        }

        public bool MoveNext() { return !IsDone; }

        public void Reset() { }

        /// <summary>
        /// True only for a load that finished with an error. A loader still loading, or one loaded
        /// without error, is not queued again.
        /// </summary>
        public virtual bool NeedReload
        {
            get
            {
                //是否装载过
                if (!IsDone) return false;

                //装载异常
                if (!string.IsNullOrEmpty(Error)) return true;

                return false;
            }
        }


        //触发操作
        protected void RaiseOnCallback()
        {
            if (this.callback == null) return;

            // The field is cleared before invoking, so a raise runs each queued handler once.
            // Handlers added afterwards, while IsDone is true, run directly in OnCallback.
            Delegate[] handlers = this.callback.GetInvocationList();
            this.callback = null;
            foreach (Action<IAsyncResult<Bundle>> h in handlers)
            {
                try
                {
                    h(this);
                }
                catch (Exception e)
                {
                    Debug.LogFormat("BundleLoader回调异常 Error:{0}", e.StackTrace);
                }
            }
        }

        /// <summary>
        /// On a finished loader the callback runs at once. Otherwise it waits for RaiseOnCallback.
        /// </summary>
        public virtual void OnCallback(Action<IAsyncResult<Bundle>> callback)
        {
            if (callback == null) return;
            if (this.IsDone)
            {
                try
                {
                    callback(this);
                }
                catch (Exception e)
                {
                    Debug.LogFormat("BundleLoader回调异常 Error:{0}", e.StackTrace);
                }
            }
            else
            {
                this.callback += callback;
            }
        }

        /// <summary>
        /// Sets disposed first so Check fails from now on. Then it removes the loader from the
        /// manager and unloads the bundle with Unload(false), which leaves assets already loaded
        /// from it alive. Last, it releases each dependency once, which may dispose those too.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            this.disposed = true;

            //管理器移除
            this.manager.Remove(this);

            //销毁资源包
            if (this.bundle != null)
            {
                this.bundle.Unload(false);
                this.bundle = null;
            }

            //对依赖资源进行计数
            foreach (BundleLoader loader in dependencies)
            {
                loader.Release();
            }
            dependencies.Clear();
        }

        internal void Retain()
        {
            this.count++;
        }

        /// <summary>
        /// A release at zero is ignored, so Dispose(bool) runs only when the count actually drops
        /// from one to zero.
        /// </summary>
        internal void Release()
        {
            if (count <= 0) return;
            count--;
            if (this.count == 0)
            {
                this.Dispose(true);
            }
        }

        /// <summary>
        /// Guards every asset load. It throws once all references are released or the loader is
        /// disposed, and also before the first Retain.
        /// </summary>
        internal void Check()
        {
            if (count <= 0 || disposed)
            {
                Debug.LogFormat("Bundle[{0}]已经销毁.", this.description.Name);
                throw new ObjectDisposedException(this.description.Name);
            }
        }

        /// <summary>
        /// 取得短名称
        /// </summary>
        protected string GetShortName(string name)
        {
            // Drops everything up to the first '/', so "ui/panel/hero" gives "panel/hero". A name
            // without '/' is returned as is.
            int index = name.IndexOf("/");
            if (index < 0)
                return name;
            return name.Substring(index + 1, name.Length - (index + 1));
        }

        /// <summary>
        /// Returns the first asset path in the bundle that ends in "/" plus the short name plus an
        /// extension, ignoring case. E.g. "hero" finds "assets/prefabs/hero.prefab". Returns null
        /// if nothing matches.
        /// </summary>
        protected string GetRealFullName(string name)
        {
            string shortName = GetShortName(name);
            string[] names = bundle.GetAllAssetNames();
            foreach (string n in names)
            {
                // The short name is matched literally, as a file name followed by its extension.
                if (Regex.IsMatch(n, "/" + Regex.Escape(shortName) + "\\.[^/]*$", RegexOptions.IgnoreCase))
                {
                    return n;
                }
            }
            return null;
        }

        /// <summary>
        /// 用于Editor
        /// </summary>
        /// <param name="go"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected T ResetShader<T>(T go) where T : UnityEngine.Object
        {
            // Acts only in the editor and only on GameObjects. Every material on the renderers of
            // the object and its children, inactive ones included, gets the shader Shader.Find
            // returns for the same name. The shared material itself is changed.
            if (Application.isEditor)
            {
                if (go == null || !(go is GameObject)) return go;
                Renderer[] renderers = ((go as GameObject).GetComponentsInChildren<Renderer>(true));
                foreach (Renderer renderer in renderers)
                {
                    foreach (Material matel in renderer.sharedMaterials)
                    {
                        if (matel != null && matel.shader != null)
                        {
                            matel.shader = Shader.Find(matel.shader.name);
                        }
                    }
                }
            }
            return go;
        }

        /// <summary>
        /// Tries three names in order. First the main asset, when the lower-cased name equals the
        /// description name, so a description name with capitals never takes this path. Then the
        /// short name, if the bundle contains it. Then "Assets/" plus the full name.
        /// </summary>
        public T LoadAsset<T>(string name) where T : UnityEngine.Object
        {
            Check();

            //如果加载的是主资源
            if (name.ToLower().Equals(this.description.Name))
            {
                string realFullName = GetRealFullName(name);
                return ResetShader<T>(bundle.LoadAsset<T>(realFullName));
            }

            string shortName = GetShortName(name);
            //如果包含有该名称，则用该名称加载
            if (bundle.Contains(shortName))
            {
                return ResetShader<T>(bundle.LoadAsset<T>(shortName));
            }

            return ResetShader<T>(bundle.LoadAsset<T>(("Assets/" + name)));
        }

        public UnityEngine.Object LoadAsset(string name, Type type)
        {
            Check();
            //如果加载的是主资源
            if (name.ToLower().Equals(this.description.Name))
            {
                string realFullName = GetRealFullName(name);
                return ResetShader<UnityEngine.Object>(bundle.LoadAsset(realFullName, type));
            }

            string shortName = GetShortName(name);
            //如果包含有该名称，则用该名称加载
            if (bundle.Contains(shortName))
            {
                return ResetShader<UnityEngine.Object>(bundle.LoadAsset(shortName, type));
            }

            return ResetShader<UnityEngine.Object>(bundle.LoadAsset("Assets/" + name, type));
        }

        public T[] LoadAllAssets<T>() where T : UnityEngine.Object
        {
            Check();

            return bundle.LoadAllAssets<T>();
        }

        public UnityEngine.Object[] LoadAllAssets(Type type)
        {
            Check();

            return bundle.LoadAllAssets(type);
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : UnityEngine.Object
        {
            Check();

            // Unlike LoadAsset, the async loads skip the short-name step.
            if (name.ToLower().Equals(this.description.Name))
            {
                string realFullName = GetRealFullName(name);
                return bundle.LoadAssetAsync<T>(realFullName);
            }

            return bundle.LoadAssetAsync<T>("Assets/" + name);
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            Check();
            if (name.ToLower().Equals(this.description.Name))
            {
                string realFullName = GetRealFullName(name);
                return bundle.LoadAssetAsync(realFullName, type);
            }

            return bundle.LoadAssetAsync("Assets/" + name, type);
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : UnityEngine.Object
        {
            Check();

            return bundle.LoadAllAssetsAsync<T>();
        }

        public AssetBundleRequest LoadAllAssetsAsync(Type type)
        {
            Check();

            return bundle.LoadAllAssetsAsync(type);
        }

        /// <summary>
        /// Loads nothing here; subclasses override it with the coroutine that does the loading.
        /// </summary>
        public virtual IEnumerator Load()
        {
            yield break;
        }
    }
}
