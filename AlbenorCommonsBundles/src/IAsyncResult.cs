using System;
using System.Collections;

namespace Albenor.Commons.Bundles
{
    /// <summary>
    /// The state of an asynchronous operation; a coroutine can yield it to wait until it is done.
    /// </summary>
    public interface IAsyncResult<T> : IEnumerator
    {
        float Progress { get; }

        string Error { get; }

        bool IsDone { get; }

        T Result { get; }

        void OnCallback(Action<IAsyncResult<T>> callback);
    }
}
