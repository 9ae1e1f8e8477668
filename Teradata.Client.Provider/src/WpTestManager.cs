/*
 * Sends a Test message and waits for one reply, either blocking in Action or through BeginAction
 * and EndAction. The wait is a quarter of the connection timeout, clamped between 2000 and 10000.
 * The reply's kind is deliberately not checked. In the asynchronous path, BeginAction sends
 * synchronously and starts a receive. OnTestReceiveComplete then copies the completion mode and
 * any exception into the caller's result and invokes the callback, and EndAction rethrows the
 * stored exception.
 */
using System;
using System.Threading;
using System.Runtime.ExceptionServices;

namespace Teradata.Client.Provider
{
    sealed internal class WpTestManager : WpMessageManager
    {
        public WpTestManager(WpSession session, uint connectionTimeout, byte byteVar)
            : base(session, ExeContextType.Off)
        {
            // The decimal product is truncated to int, then clamped. For example, 20000 gives
            // 5000, 4000 gives 1000 which becomes 2000, and 60000 gives 15000 which becomes 10000.
            _timeout = (int)(connectionTimeout * _percentageOfTimeout);
            if (_timeout < 2000)
                _timeout = 2000;
            else if (_timeout > 10000)
                _timeout = 10000;
            _byteVar = byteVar;
        }

        #region WpMessageProcessor

        public override void Action()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpTestManager", "public override void Action()", ObjectId);
            // build the Test request message
            WpTestMessage message = new WpTestMessage(this.ParcelHeaderType, _byteVar);
            // Unlike the request managers, no redrive handling is done here; any send or receive
            // error propagates directly.
            Send(message);
            // Expect an Echo response back
            Receive(_timeout);
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpTestManager", "public override void Action()", ObjectId, null);
        }

        /// <summary>
        /// The send happens before the asynchronous receive starts, so a send failure is thrown
        /// from BeginAction itself rather than reported through the returned result.
        /// </summary>
        public IAsyncResult BeginAction(CancellationToken ct, AsyncCallback callback, object state)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpTestManager", "public IAsyncResult BeginAction()", ObjectId);
            // build the Test request message
            WpTestMessage message = new WpTestMessage(this.ParcelHeaderType, _byteVar);
            Send(message);
            // Expect an Echo response back
            _asyncResult = new TdAsyncResult(callback, state, LogComponent.Session);
            // The cancellation token goes only to the receive, together with the same clamped
            // timeout as the blocking path.
            this.BeginReceive(_timeout, ct, new AsyncCallback(OnTestReceiveComplete), null);
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpTestManager", "public IAsyncResult BeginAction()", ObjectId, "RETURN_VALUE = {0}", _asyncResult.ObjectId);
            return _asyncResult;
        }

        /// <summary>
        /// ExceptionDispatchInfo rethrows the stored exception with its original stack trace; if
        /// there was none, this returns normally.
        /// </summary>
        public void EndAction(IAsyncResult asyncResult)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpTestManager", "public EndAction(IAsyncResult)", ObjectId);
            TdAsyncResult result = (TdAsyncResult)asyncResult;
            if (result.Exception != null)
            {
                ExceptionDispatchInfo.Capture(UtlTrace.TraceException(result.Exception)).Throw();
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpTestManager", "public EndAction(IAsyncResult)", ObjectId, string.Empty);
        }

        override protected void ValidateResponseMessage(WpLanHeader header)
        {
            // Dev Note: Do not check header.CopKind even though we expect test, because to prevent us from sending
            // other messages, we often just deactivate a session via a test message, so sometimes we get other messages
            // like error messages back
        }

        #endregion
        #region Asynchronous Handling

        private void OnTestReceiveComplete(IAsyncResult asyncResult)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpTestManager", "private void OnTestReceiveComplete(IAsyncResult asyncResult)", ObjectId, "asyncResult={0}", asyncResult == null ? -1 : asyncResult.GetHashCode());
            TdAsyncResult result = (TdAsyncResult)asyncResult;
            // Lets the caller know whether the receive completed on the calling thread.
            _asyncResult.CompletedSynchronously = result.CompletedSynchronously;

            if (result.Exception != null)
            {
                _asyncResult.Exception = result.Exception;
            }
            // The caller's callback runs on success and on failure; EndAction then surfaces any
            // stored exception.
            _asyncResult.InvokeCallback();
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpTestManager", "private void OnTestReceiveComplete(IAsyncResult asyncResult)", ObjectId, "void");
        }

        /// <summary>
        /// A quarter of the connection timeout before clamping.
        /// </summary>
        private const decimal _percentageOfTimeout = 0.25M;

        #endregion

        private byte _byteVar;
        private int _timeout;
        /// <summary>
        /// Holds the result of the most recent BeginAction, which the receive callback completes.
        /// </summary>
        private TdAsyncResult _asyncResult;
    }
}
