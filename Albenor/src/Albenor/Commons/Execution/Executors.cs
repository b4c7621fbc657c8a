using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Albenor.Commons.Execution
{
    /// <summary>
    /// Runs work on the main thread. Any thread may queue a routine; the runner object that Startup
    /// creates starts the queued routines as coroutines in its next Update.
    /// </summary>
    public static class Executors
    {
        private static readonly object _lock = new object();
        private static List<IEnumerator> _pending = new List<IEnumerator>();
        private static CoroutineRunner _runner;

        /// <summary>
        /// Creates the runner; called once from the main thread by the start.
        /// </summary>
        public static void Startup()
        {
            if (_runner == null)
            {
                _runner = new GameObject("Executors").AddComponent<CoroutineRunner>();
            }
        }

        public static void RunOnCoroutineNoReturn(IEnumerator routine)
        {
            lock (_lock)
            {
                _pending.Add(routine);
            }
        }

        private class CoroutineRunner : MonoBehaviour
        {
            void Update()
            {
                List<IEnumerator> routines;
                lock (_lock)
                {
                    if (_pending.Count == 0)
                    {
                        return;
                    }
                    routines = _pending;
                    _pending = new List<IEnumerator>();
                }
                foreach (IEnumerator routine in routines)
                {
                    StartCoroutine(routine);
                }
            }
        }
    }
}
