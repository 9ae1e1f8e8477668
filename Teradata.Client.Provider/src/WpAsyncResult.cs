using System;
using System.Data.SqlTypes;
using System.Threading;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// A utility class to expose queued messages to the network session
    /// </summary>
    class WpAsyncResult : IAsyncResult
    {
        /// <summary>
        /// Shared counter behind ObjectId; Interlocked.Increment keeps ids distinct across threads,
        /// and the first id handed out is 1.
        /// </summary>
        private static int s_objectId;
        private int _objectId;

        // Used in AsyncResult for Begin/EndXXX asynchronous operations
        private Object _asyncState;
        private System.AsyncCallback _callback;

        internal int ObjectId
        {
            get
            {
                // Zero means no id yet, so the id is assigned lazily on first read and then stays
                // fixed.
                if (0 == _objectId)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        // Exceptions for AsyncResult
        private System.Exception _exception;

        private bool _completedSynchronously;
        private bool _messageBuilt;

        public WpAsyncResult(System.AsyncCallback callback, Object asyncState)
        {
            // Forces the id to be taken at construction, so every instance numbers itself in
            // creation order.
            _objectId = ObjectId;
            _callback = callback;
            _asyncState = asyncState;
        }

        public Object AsyncState
        {
            get
            {
                return _asyncState;
            }

            set
            {
                _asyncState = value;
            }
        }
        public WaitHandle AsyncWaitHandle
        {
            get
            {
                // No wait handle is offered; callers must rely on the callback or poll instead of
                // blocking on this.
                return null;
            }
        }
        public bool CompletedSynchronously
        {
            get
            {
                return _completedSynchronously;
            }

            set
            {
                _completedSynchronously = value;
            }
        }
        public bool IsCompleted
        {
            get
            {
                // Always reports not completed; completion is signalled only through
                // InvokeCallback.
                return false;
            }
        }

        public Exception Exception
        {
            get
            {
                Exception exception = _exception;
                return exception;
            }
            set
            {
                _exception = value;
            }
        }

        public bool MessageBuilt
        {
            get
            {
                return _messageBuilt;
            }
            set
            {
                _messageBuilt = value;
            }

        }

        public void InvokeCallback()
        {
            // Only call the callback if it is not null.  The callback can be null in cases where you just want to poll for an
            // asynchronous operation to complete.
            if (_callback != null)
            {
                // Any exception thrown by the callback is swallowed, so a failing callback never
                // reaches the session that invoked it.
                try
                {
                    _callback(this);
                }
                catch
                {
                }
            }
        }

    }
}
