// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: the scripts on a
// GameObject, with the engine's calls (Awake, OnEnable, Start, Update, LateUpdate, OnGUI,
// OnDisable, OnDestroy) and coroutines, driven by EngineHost.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        internal void AttachGameObject(GameObject go)
        {
            _gameObject = go;
        }

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public override string name
        {
            get { return _gameObject != null ? _gameObject.name : base.name; }
            set
            {
                if (_gameObject != null)
                {
                    _gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return _gameObject.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return _gameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName)
        {
            _gameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            _gameObject.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            _gameObject.SendMessage(methodName, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            _gameObject.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        internal void SetEnabledFlag(bool value)
        {
            _enabled = value;
        }

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                MonoBehaviour behaviour = this as MonoBehaviour;
                if (behaviour != null && gameObject != null && gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        behaviour.OnBecameActive();
                    }
                    else
                    {
                        behaviour.CallDisable();
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;

        /// <summary>
        /// Awake once, then OnEnable while enabled; Start comes with the next frame.
        /// </summary>
        internal void OnBecameActive()
        {
            if (!awoken)
            {
                awoken = true;
                EngineHost.Invoke(this, "Awake", null);
            }
            if (enabled && !enableCalled && !destroyed && gameObject.activeInHierarchy)
            {
                enableCalled = true;
                EngineHost.Invoke(this, "OnEnable", null);
            }
        }

        internal void OnBecameInactive()
        {
            CallDisable();
            EngineHost.StopCoroutines(this);
        }

        internal void CallDisable()
        {
            if (enableCalled)
            {
                enableCalled = false;
                EngineHost.Invoke(this, "OnDisable", null);
            }
        }

        internal void CallDestroy()
        {
            if (awoken && !destroyed)
            {
                EngineHost.Invoke(this, "OnDestroy", null);
            }
            EngineHost.StopCoroutines(this);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineHost.StopCoroutine(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineHost.StopCoroutine(this, routine);
        }
    }
}
