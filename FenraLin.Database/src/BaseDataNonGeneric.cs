using System;

namespace FenraLin.Database
{
    /// <summary>
    /// Base of the actions and queries. MuteProviderRequests keeps their requests from being
    /// published by the provider; LocalUpdate makes the entry actions store a record without
    /// touching its sync flags.
    /// </summary>
    public abstract class BaseData : IDisposable
    {
        public bool MuteProviderRequests { get; set; }

        public bool LocalUpdate { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
