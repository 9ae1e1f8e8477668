/*
 * Implements IAsyncResult for an operation whose work finishes on another path. The constructor
 * stores the caller's callback and state. When the work is done, the code doing it calls
 * InvokeCallback, which marks the result complete and then runs the callback. The wait handle is
 * created only when someone asks for it. Creating it and marking completion share one lock, so a
 * waiter cannot miss the completion signal. Each instance gets a trace id from a counter shared by
 * all instances.
 */
using System;
using System.Threading;


namespace Teradata.Client.Provider.Common
{
    internal class TdAsyncResult : IAsyncResult
    {
        /// <summary>
        /// Shared counter behind every instance's id; the first instance gets 1, the second 2, and
        /// so on.
        /// </summary>
        private static int s_objectId;
        private int _objectId;

        private LogComponent _logComponent;
        private object _asyncState;
        private AsyncCallback _callback;
        private Exception _exception;
        private bool _completedSynchronously;
        private bool _isCompleted;
        private ManualResetEvent _manualResetEvent;
        private object _manualResetEventLock;

        internal int ObjectId
        {
            get
            {
                // Zero means no id has been taken yet. Interlocked.Increment keeps two instances
                // from ever receiving the same number, even when they are built on different
                // threads at once.
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        public TdAsyncResult(AsyncCallback callback, object asyncState, LogComponent logComponent = LogComponent.Session)
        {
            // Takes the id during construction, because the logging in the constructor and in
            // several getters reads _objectId directly rather than through ObjectId.
            _objectId = ObjectId;
            _logComponent = logComponent;
            Logger.Instance?.LogTraceCallEnter(_logComponent, "TdAsyncResult", "TdAsyncResult(AsyncCallback callback, object asyncState)", _objectId);

            _callback = callback;
            _asyncState = asyncState;
            // A separate lock object is needed because _manualResetEvent starts out null and is
            // created lazily, so it cannot be locked itself.
            _manualResetEventLock = new Object();

            Logger.Instance?.LogTraceCallReturn(_logComponent, "TdAsyncResult", "TdAsyncResult(AsyncCallback callback, object asyncState)", _objectId, "void");
        }

        private void SetProcessingComplete()
        {
            Logger.Instance?.LogTraceCallEnter(_logComponent, "TdAsyncResult", "SetProcessingComplete()", ObjectId);

            // Pairs with the lock in AsyncWaitHandle. Either the getter sees _isCompleted and
            // creates an already-signaled event, or this method finds the event already created
            // and sets it.
            lock (_manualResetEventLock)
            {
                _isCompleted = true;
                if (_manualResetEvent != null)
                {
                    _manualResetEvent.Set();
                }
            }

            Logger.Instance?.LogTraceCallReturn(_logComponent, "TdAsyncResult", "SetProcessingComplete()", ObjectId, "void");
        }

        // 
        // IAsyncResult implementation
        //

        public object AsyncState
        {
            get
            {
                Logger.Instance?.LogTraceCallEnter(_logComponent, "TdAsyncResult", "object get_AsyncState()", _objectId);
                Logger.Instance?.LogTraceCallReturn(_logComponent, "TdAsyncResult", "object get_AsyncState()", _objectId, "RET_VALUE={0}", _asyncState);
                return _asyncState;
            }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(_logComponent, "TdAsyncResult", "WaitHandle get_AsyncSWaitHandle()", ObjectId);

                lock (_manualResetEventLock)
                {
                    // The event is created once and then reused by every later call.
                    if (_manualResetEvent == null)
                    {
                        // For example, if InvokeCallback has already run before the first call
                        // here, the event starts signaled, so a WaitOne on it returns at once
                        // instead of blocking forever.
                        if (_isCompleted)
                        {
                            _manualResetEvent = new ManualResetEvent(true);
                        }
                        else
                        {
                            _manualResetEvent = new ManualResetEvent(false);
                        }
                    }
                }

                Logger.Instance?.LogTraceExternalCallReturn(_logComponent, "TdAsyncResult", "WaitHandle get_AsyncWaitHandle()", ObjectId, " ");
                return _manualResetEvent;
            }
        }

        public bool CompletedSynchronously
        {
            get
            {
                Logger.Instance?.LogTraceCallEnter(_logComponent, "TdAsyncResult", "Boolean get_CompletedSynchronously()", _objectId);
                Logger.Instance?.LogTraceCallReturn(_logComponent, "TdAsyncResult", "Boolean get_CompletedSynchronously()", _objectId, "RET_VALUE={0}", _completedSynchronously);
                return _completedSynchronously;
            }
            // Not synchronized and not set anywhere in this class, so it stays false unless a
            // caller assigns it.
            set
            {
                Logger.Instance?.LogTraceCallEnter(_logComponent, "TdAsyncResult", "Boolean set_CompletedSynchronously()", _objectId, "VALUE={0}", value);
                _completedSynchronously = value;
                Logger.Instance?.LogTraceCallReturn(_logComponent, "TdAsyncResult", "Boolean set_CompletedSynchronously()", _objectId, string.Empty);
            }
        }

        public bool IsCompleted
        {
            get
            {
                // Read without the lock. It turns true inside InvokeCallback before the callback
                // runs.
                Logger.Instance?.LogTraceExternalCallEnter(_logComponent, "TdAsyncResult", "Boolean get_IsCompleted()", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(_logComponent, "TdAsyncResult", "Boolean get_IsCompleted()", ObjectId, "RETURN_VALUE = {0}", _isCompleted);
                return _isCompleted;
            }
        }

        public Exception Exception
        {
            // Plain storage with no lock; whatever code finishes the work is expected to set it
            // before calling InvokeCallback so readers see it.
            get
            {
                return _exception;
            }
            set
            {
                _exception = value;
            }
        }

        public void InvokeCallback()
        {
            Logger.Instance?.LogTraceCallEnter(_logComponent, "TdAsyncResult", "void InvokeCallback", _objectId);

            // Completion is marked before the callback runs, so a callback that checks IsCompleted
            // or waits on AsyncWaitHandle sees the operation finished and does not block.
            SetProcessingComplete();

            if (_callback != null)
            {
                try
                {
                    Logger.Instance?.LogTraceMessage(_logComponent, "TdAsyncResult", _objectId, "Invoking callback.");
                    // Passes this instance so the callback can read AsyncState and Exception from
                    // it.
                    _callback(this);
                }
                catch (Exception ex)
                {
                    // Since this is meant as a invoke and forget call, eat any exceptions.

                    UtlTrace.TraceException(_logComponent, ex);
                    Logger.Instance?.LogTraceMessage(_logComponent, "TdAsyncResult", _objectId, "Callback threw an exception.");
                }
            }

            Logger.Instance?.LogTraceCallReturn(_logComponent, "TdAsyncResult", "void InvokeCallback", _objectId, string.Empty);
        }
    }
}
