namespace Albenor.Commons.Bundles
{
    /// <summary>
    /// The result of a download, whose progress is the bytes done out of the total; the callbacks
    /// run when it is set done.
    /// </summary>
    public class DownloadAsyncResult<T> : AsyncResult<T>
    {
        private long total;
        private long current;

        public void Init(long total, long current)
        {
            this.total = total;
            this.current = current;
        }

        public void Update(long current)
        {
            this.current = current;
        }

        public override float Progress
        {
            get
            {
                if (total <= 0)
                {
                    return IsDone ? 1f : 0f;
                }
                return (float)current / total;
            }
        }

        public override bool IsDone
        {
            get { return base.IsDone; }
            set
            {
                base.IsDone = value;
                if (value)
                {
                    RaiseOnCallback();
                }
            }
        }
    }
}
