/*
 * Holds the state of one asynchronous operation (progress, error, result and a done flag). Callers
 * can poll it as a coroutine enumerator or register callbacks on it. Callbacks added before
 * completion are queued until RaiseOnCallback is called by whatever finishes the operation, and
 * callbacks added after completion run at once. Subclasses override the virtual properties to
 * derive this state from other operations.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Albenor.Commons.Bundles
{
    public class AsyncResult<T> : IAsyncResult<T>, IEnumerator
    {
        //回调函数
        private Action<IAsyncResult<T>> callback;

        public AsyncResult() { }

        /// <summary>
        /// Builds an already finished result, so any callback registered on it runs immediately.
        /// </summary>
        public AsyncResult(T result, string error = null)
        {
            this.Result = result;
            this.Error = error;
            this.IsDone = true;
            this.Progress = 1.0f;
        }

        public virtual float Progress { set; get; }

        public virtual string Error { set; get; }

        public virtual bool IsDone { set; get; }

        public virtual T Result { set; get; }

        public virtual object Current { get { return Result; } }

        /// <summary>
        /// A coroutine waits on this while it is not done, and Current then yields the result.
        /// </summary>
        public virtual bool MoveNext() { return !IsDone; }

        public virtual void Reset() { }

        /// <summary>
        /// Clamps t to 0..1, and when to is less than 0.15 above from, or below it, jumps straight
        /// to to. E.g. from 0.5, to 1.0, t 0.5 gives 0.75, but from 0.9, to 1.0 gives 1.0.
        /// </summary>
        protected float Lerp(float from, float to, float t = 0.5F)
        {
            t = t < 0F ? 0F : t; t = t > 1F ? 1F : t;
            if (t == 0F) return from;
            if (t == 1F) return to;

            float d = to - from;
            if (d < 0.15)
            {
                return to;
            }

            return from + (d * t);
        }

        //触发操作
        public virtual void RaiseOnCallback()
        {
            try
            {
                if (this.callback == null) return;

                // The handlers are copied and the field cleared before invoking, so each queued
                // handler runs once. A handler that throws is logged and does not stop the rest.
                Delegate[] handlers = this.callback.GetInvocationList();
                this.callback = null;
                foreach (Action<IAsyncResult<T>> h in handlers)
                {
                    try
                    {
                        h(this);
                    }
                    catch (Exception e)
                    {
                        Debug.LogFormat("AsyncResult回调异常 Error:{0}", e.StackTrace);
                    }

                }
            }
            catch (Exception e)
            {
                Debug.LogFormat("AsyncResult回调异常 Error:{0}", e.StackTrace);
            }

        }

        public virtual void OnCallback(Action<IAsyncResult<T>> callback)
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
                    Debug.LogFormat("AsyncResult回调异常 Error:{0}", e.StackTrace);
                }
            }
            else
            {
                this.callback += callback;
            }
        }
    }
}
