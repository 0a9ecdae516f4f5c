// Stands in for the Realm package: the sync session error event. Nothing syncs here, so it is
// never raised.
using System;

namespace Realms
{
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}

namespace Realms.Sync
{
    public static class Session
    {
        public static event EventHandler<ErrorEventArgs> Error;
    }
}

namespace Realms.Sync.Exceptions
{
    public class SessionException : Exception
    {
        public SessionException(string message) : base(message)
        {
        }
    }
}
