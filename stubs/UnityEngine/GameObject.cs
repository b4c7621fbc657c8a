// Stand-in for the Unity engine's GameObject: a named node with its components, its active state
// and the message calls that the engine sends to the scripts on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// GameObject keeps its components in the order they were added, with its Transform always
    /// first, and registers itself with EngineHost unless it is an asset. Activation changes walk
    /// the Transform children, waking or quieting each MonoBehaviour through OnBecameActive and
    /// OnBecameInactive. Destroying marks the whole subtree and unlinks it from its parent and the
    /// scene. Lookups and SendMessage scan the component list in order, so the first match wins.
    /// </summary>
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private readonly Transform _transform;
        private bool _activeSelf = true;

        /// <summary>
        /// An asset (a prefab or a loaded object) is not in the scene: it gets no messages.
        /// </summary>
        internal bool isAsset;

        /// <summary>
        /// These are plain fields, so any layer number and any tag string are kept, while Unity
        /// rejects a layer outside 0 to 31 and a tag not defined in the project.
        /// </summary>
        public int layer;
        public string tag = "Untagged";
        public bool isStatic;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            _transform = new Transform();
            _transform.AttachGameObject(this);
            _components.Add(_transform);
            if (!asset)
            {
                EngineHost.AddToScene(this);
            }
        }

        internal List<Component> Components
        {
            get { return _components; }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || isAsset || destroyed)
                {
                    return false;
                }
                Transform parent = _transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        internal void SetActiveFlag(bool value)
        {
            _activeSelf = value;
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            OnHierarchyActiveChanged(wasActive);
        }

        internal void OnHierarchyActiveChanged(bool wasActive)
        {
            bool isActive = activeInHierarchy;
            if (isActive && !wasActive)
            {
                Activate();
            }
            else if (!isActive && wasActive)
            {
                Deactivate();
            }
        }

        /// <summary>
        /// Wakes and enables the scripts of this object and of its active children.
        /// </summary>
        internal void Activate()
        {
            foreach (Component component in _components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null && activeInHierarchy)
                {
                    behaviour.OnBecameActive();
                }
            }
            foreach (Transform child in _transform.ChildList.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Activate();
                }
            }
        }

        internal void Deactivate()
        {
            foreach (Transform child in _transform.ChildList.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Deactivate();
                }
            }
            foreach (Component component in _components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    behaviour.OnBecameInactive();
                }
            }
        }

        #region Components

        internal Component CreateComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.AttachGameObject(this);
            _components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // Only the first type of each RequireComponent is added here; Unity also adds its
            // second and third.
            foreach (object attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent require = (RequireComponent)attribute;
                if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component component = CreateComponent(componentType);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && activeInHierarchy)
            {
                behaviour.OnBecameActive();
            }
            return component;
        }

        internal void DestroyComponent(Component component)
        {
            if (component is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + name + "'.");
                return;
            }
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                behaviour.OnBecameInactive();
                behaviour.CallDestroy();
            }
            _components.Remove(component);
            component.destroyed = true;
        }

        internal void DestroyTree()
        {
            if (activeInHierarchy)
            {
                Deactivate();
            }
            MarkDestroyed();
            if (_transform.parent != null)
            {
                _transform.parent.ChildList.Remove(_transform);
            }
            EngineHost.RemoveFromScene(this);
        }

        private void MarkDestroyed()
        {
            foreach (Transform child in _transform.ChildList.ToArray())
            {
                child.gameObject.MarkDestroyed();
            }
            foreach (Component component in _components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    behaviour.CallDestroy();
                }
                component.destroyed = true;
            }
            destroyed = true;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in _components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component component in _components)
            {
                for (Type t = component.GetType(); t != null; t = t.BaseType)
                {
                    if (t.Name == type)
                    {
                        return component;
                    }
                }
            }
            return null;
        }

        private void CollectComponents<T>(List<T> result)
        {
            foreach (Component component in _components)
            {
                if (component is T)
                {
                    result.Add((T)(object)component);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectComponents(result);
            foreach (Transform child in _transform.ChildList)
            {
                child.gameObject.CollectInChildren(result, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            T[] found = GetComponentsInParent<T>(false);
            return found.Length > 0 ? found[0] : default(T);
        }

        private T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            for (Transform t = _transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    t.gameObject.CollectComponents(result);
                }
            }
            return result.ToArray();
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>
        /// Calls the method of that name on every script of an active object.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component component in _components.ToArray())
                {
                    if (component is MonoBehaviour && !component.destroyed)
                    {
                        received |= EngineHost.Invoke(component, methodName, value);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        #endregion

        /// <summary>
        /// Finds an active object by name, or by a path of names separated by '/'.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            bool fromRoot = name.StartsWith("/");
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (go.activeInHierarchy && go.MatchesPath(path, fromRoot))
                {
                    return go;
                }
            }
            return null;
        }

        private bool MatchesPath(string[] path, bool fromRoot)
        {
            Transform t = _transform;
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (i == 0 && fromRoot)
                {
                    return t == null;
                }
                if (t == null || t.name != path[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return true;
        }
    }
}
