/*
 * Aggregates results of one type. It is done when all are done, reports the first error found,
 * returns the values that succeeded, and gives a smoothed average progress. It does not subscribe
 * to its children, so its queued callbacks run only when RaiseOnCallback is called on it. With an
 * empty list it is done at once, with progress 1 and an empty Result.
 */
using System;
using System.Collections.Generic;

namespace Albenor.Commons.Bundles
{
    public class MultiAsyncResult<T> : AsyncResult<T[]>
    {
        //当前进度
        private float _progress = 0.0f;

        //集合
        private List<IAsyncResult<T>> list = new List<IAsyncResult<T>>();

        public MultiAsyncResult() { }

        public MultiAsyncResult(List<IAsyncResult<T>> results)
        {
            if (results != null && results.Count > 0)
            {
                this.list.AddRange(results);
            }
            this._progress = 0.0f;
        }

        public void Add(IAsyncResult<T> result) { this.list.Add(result); }

        /// <summary>
        /// Builds a new array on each read and leaves out results that have an error or a null
        /// value, so its length can be below the list's count.
        /// </summary>
        public override T[] Result
        {
            get
            {
                List<T> ts = new List<T>();
                foreach (IAsyncResult<T> r in this.list)
                {
                    if (string.IsNullOrEmpty(r.Error) && r.Result != null)
                    {
                        ts.Add(r.Result);
                    }
                }
                return ts.ToArray();
            }
        }

        public override float Progress
        {
            get
            {
                if (this.list.Count <= 0) return 1.0f;

                float sum = 0.0f;
                float count = 0.0f;
                foreach (IAsyncResult<T> result in this.list)
                {
                    sum += result.Progress * 1;
                    count++;
                }
                // Each read moves the stored value halfway to the average through Lerp, so the
                // value depends on how often it is read. From 0 toward an average of 1, reads give
                // 0.5, 0.75, 0.875, then 1 once the gap is below 0.15.
                _progress = this.Lerp(this._progress, count <= 0 ? 1.0f : sum / count, 0.5F);
                return _progress;
            }
        }


        public override string Error
        {
            get
            {
                foreach (IAsyncResult<T> result in this.list)
                {
                    if (!string.IsNullOrEmpty(result.Error))
                    {
                        return result.Error;
                    }
                }
                return null;
            }
        }

        public override bool IsDone
        {
            get
            {
                foreach (IAsyncResult<T> result in this.list)
                {
                    if (!result.IsDone)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
