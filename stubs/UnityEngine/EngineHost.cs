// Stand-in for the Unity engine's player loop. The host (a program or a test) calls RunFrame for
// each frame: it advances Time, then calls Start, Update, the coroutines, LateUpdate and OnGUI on
// the scripts of the active objects, as the engine does. There is no rendering. ApplicationPause
// sends OnApplicationPause, as the engine does when the application is paused or resumed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Static scene lists shared by GameObject and the frame loop: objects register here, Invoke
    /// calls script methods by name through a per-type reflection cache, and coroutines and timed
    /// destroys wait in lists that RunFrame drains. Unlike Unity, RunFrame sends no FixedUpdate,
    /// and OnGUI runs once per frame rather than once per GUI event.
    /// </summary>
    public static class EngineHost
    {
        private static readonly List<GameObject> _scene = new List<GameObject>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> _pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static readonly List<Vector2> _clicks = new List<Vector2>();

        internal static void AddToScene(GameObject go)
        {
            _scene.Add(go);
        }

        internal static void RemoveFromScene(GameObject go)
        {
            _scene.Remove(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return _scene.ToArray();
        }

        /// <summary>
        /// Runs one frame of the given length in seconds.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            List<MonoBehaviour> behaviours = ActiveBehaviours();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && IsRunning(behaviour))
                {
                    behaviour.started = true;
                    Invoke(behaviour, "Start", null);
                }
            }
            CallAll(behaviours, "Update");
            ResumeCoroutines();
            CallAll(behaviours, "LateUpdate");
            GUI.BeginPass(_clicks);
            CallAll(ActiveBehaviours(), "OnGUI");
            GUI.EndPass();
            _clicks.Clear();
            DestroyDue();
        }

        /// <summary>
        /// A click at a screen point, seen by the GUI.Button calls of the next frame's OnGUI.
        /// </summary>
        public static void Click(Vector2 screenPoint)
        {
            _clicks.Add(screenPoint);
        }

        /// <summary>
        /// The left mouse button is held (or not) at a screen point, as Input reports it from now on.
        /// </summary>
        public static void SetMouse(bool pressed, Vector3 screenPoint)
        {
            Input.mouseDown = pressed;
            Input.mouse = screenPoint;
        }

        /// <summary>
        /// The fingers on the screen, as Input reports them from now on; none lifts them all.
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            Input.touchList = touches;
        }

        /// <summary>
        /// The application is paused (true) or resumed (false): the running scripts get
        /// OnApplicationPause with that state.
        /// </summary>
        public static void ApplicationPause(bool pauseStatus)
        {
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
            {
                if (IsRunning(behaviour))
                {
                    Invoke(behaviour, "OnApplicationPause", pauseStatus);
                }
            }
        }

        private static bool IsRunning(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (GameObject go in _scene.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.Components)
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null && behaviour.enabled)
                    {
                        result.Add(behaviour);
                    }
                }
            }
            return result;
        }

        private static void CallAll(List<MonoBehaviour> behaviours, string methodName)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && IsRunning(behaviour))
                {
                    Invoke(behaviour, methodName, null);
                }
            }
        }

        #region Messages

        /// <summary>
        /// Calls a script's method by name, with the value when it takes one; an exception is logged
        /// as the engine logs it. Returns whether the script has such a method.
        /// </summary>
        internal static bool Invoke(Component target, string methodName, object value)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName);
            if (method == null)
            {
                return false;
            }
            try
            {
                object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
                object result = method.Invoke(target, args);
                IEnumerator routine = result as IEnumerator;
                if (routine != null && target is MonoBehaviour)
                {
                    StartCoroutine((MonoBehaviour)target, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        private static MethodInfo FindMethod(Type type, string methodName)
        {
            string key = type.FullName + ":" + methodName;
            MethodInfo method;
            if (_methods.TryGetValue(key, out method))
            {
                return method;
            }
            for (Type t = type; t != null && method == null; t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name == methodName && candidate.GetParameters().Length <= 1)
                    {
                        method = candidate;
                        break;
                    }
                }
            }
            _methods[key] = method;
            return method;
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            _coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                Finish(coroutine);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (ReferenceEquals(coroutine.owner, owner) && coroutine.routine == routine)
                {
                    Finish(coroutine);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (ReferenceEquals(coroutine.owner, owner))
                {
                    Finish(coroutine);
                }
            }
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.done = true;
            _coroutines.Remove(coroutine);
        }

        private static void ResumeCoroutines()
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.startFrame < Time.frameCount && IsReady(coroutine))
                {
                    Step(coroutine);
                }
            }
        }

        private static bool IsReady(Coroutine coroutine)
        {
            object waitFor = coroutine.waitFor;
            if (waitFor == null)
            {
                return true;
            }
            WaitForSeconds seconds = waitFor as WaitForSeconds;
            if (seconds != null)
            {
                return Time.time >= coroutine.resumeTime;
            }
            Coroutine other = waitFor as Coroutine;
            if (other != null)
            {
                return other.done;
            }
            AsyncOperation operation = waitFor as AsyncOperation;
            if (operation != null)
            {
                return operation.isDone;
            }
            return true;
        }

        /// <summary>
        /// Runs the routine to its next yield and records what it waits for.
        /// </summary>
        private static void Step(Coroutine coroutine)
        {
            coroutine.startFrame = Time.frameCount;
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                Finish(coroutine);
                return;
            }
            object current = coroutine.routine.Current;
            WaitForSeconds seconds = current as WaitForSeconds;
            if (seconds != null)
            {
                coroutine.resumeTime = Time.time + seconds.seconds;
            }
            IEnumerator nested = current as IEnumerator;
            if (nested != null && !(current is Coroutine))
            {
                Coroutine child = new Coroutine(coroutine.owner, nested);
                _coroutines.Add(child);
                Step(child);
                current = child;
            }
            coroutine.waitFor = current;
        }

        #endregion

        #region Delayed destroy

        internal static void DestroyLater(Object obj, float time)
        {
            _pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time));
        }

        private static void DestroyDue()
        {
            foreach (KeyValuePair<Object, float> pending in _pendingDestroys.ToArray())
            {
                if (Time.time >= pending.Value)
                {
                    _pendingDestroys.Remove(pending);
                    Object.DestroyImmediate(pending.Key);
                }
            }
        }

        #endregion
    }
}
