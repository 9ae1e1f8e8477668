using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// ExeContext class that handles exception strategy and reset
    /// </summary>
    /// <typeparam name="Retry">indicator the Retry strategy</typeparam>
    /// <typeparam name="Notify">indicator the Notification strategy</typeparam>
    /// <typeparam name="Fault">indicator the Fault strategy</typeparam>
    internal partial class ExeContext<Retry, Notify, Fault> : ISession, IDisposable
        where Retry : IRetry, new()
        where Notify : INotify, new()
        where Fault : IFault, new()
    {
        #region Fields

        private static int s_objectId;

        private int _objectId;
        private Retry _retry;
        private Notify _notify;
        private Fault _fault;
        /// <summary>
        /// The underlying session does the real I/O; this context only wraps it with retry,
        /// notification and fault handling.
        /// </summary>
        private WpSession _session;
        private Timer _asyncReconnectTimer;
        /// <summary>
        /// The request number and kind of the last real request, kept so a reconnect can look that
        /// request up in the server's session status.
        /// </summary>
        private uint _lastRequestNumber;
        private bool _disposed = false;
        private WpLanHeader _lanHeader;
        /// <summary>
        /// Set when a broken connection is recovered; the Get...Code methods below read
        /// SessionStatus from it and must not run while it is null.
        /// </summary>
        private RedriveInfo _redriveInfo;
        private WpMessageKind _lastSentMessageKind;
        private UtlStopwatchWrapper _watch;
        private int _timeout;
        private string _password;

        private System.Threading.CancellationToken _cancellationToken;
        /// <summary>
        /// First failure seen during an asynchronous open. Later failures and the final error carry
        /// its errors, so the caller sees the root cause and not only the last timeout.
        /// </summary>
        private TdException _savedEx = null;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Constructs an execution context instance.
        /// </summary>
        public ExeContext(WpSession session)
        {
            _session = session;
            // The strategies are created before Initialize runs, and Initialize reads the
            // connection string, so the session must already hold its connection string here.
            _fault = new Fault();
            _notify = new Notify();
            _retry = new Retry();
            _retry.Initialize(_session.ConnectionString);
            _notify.Initialize(_session.ConnectionString, session.RecoveryCallback);
        }

#endregion

        #region Properties

        internal int ObjectId
        {
            get
            {
                if (this._objectId == 0)
                {
                    this._objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }
                return this._objectId;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Dispose() calls the protected Dispose(Boolean) method and suppresses finalization for this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed timer is released. The session is owned by the caller and is not
        /// disposed here.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                // If a timer has been created then it must also be disposed.
                this._asyncReconnectTimer?.Dispose();

                _disposed = true;
            }
        }

        #region Async Methods

        /// <summary>
        /// Initiates receiving a response from the server
        /// </summary>
        /// <param name="buffer">The buffer used to store and return the received messages</param>
        /// <param name="timeout">The timeout value in seconds.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <param name="callback">AsyncCallback implementing the method to be called when the receive send is completed.</param>
        /// <param name="state">The state to be passed back to the callback.</param>
        /// <returns>The asynchronous invocation.</returns>
        public virtual IAsyncResult BeginReceive(Buffer buffer, int timeout, CancellationToken ct, AsyncCallback callback, object state)
        {
            TdAsyncResult asyncResult = new TdAsyncResult(callback, state, LogComponent.Session);
            // OnReceiveComplete is routed in so the header is captured and the outer result
            // completes. The caller gets the wrapper result, not the session's own.
            _session.BeginReceive(buffer, timeout, ct, OnReceiveComplete, asyncResult);
            return asyncResult;
        }

        /// <summary>
        /// Completes a request from the client to the server for the results of a request.
        /// </summary>
        /// <param name="asyncResult">An IAsyncResult that represents the asynchronous call.</param>
        /// <returns>The received LAN header.</returns>
        public virtual WpLanHeader EndReceive(IAsyncResult asyncResult)
        {
            TdAsyncResult tdAsyncResult = (TdAsyncResult)asyncResult;

            if (tdAsyncResult.Exception != null)
            {
                // ExceptionDispatchInfo rethrows the exception captured on the callback thread and
                // keeps its original stack trace.
                ExceptionDispatchInfo.Capture(tdAsyncResult.Exception).Throw();
            }
            // The header comes from the field set in OnReceiveComplete. It is null when the
            // receive failed, which the throw above already covers.
            return _lanHeader;
        }

        /// <summary>
        /// Ends sending a request to the server
        /// </summary>
        /// <param name="asyncResult">The asynchronous invocation.</param>
        public virtual void EndSend(IAsyncResult asyncResult)
        {
            TdAsyncResult tdAsyncResult = (TdAsyncResult)asyncResult;

            if (tdAsyncResult.Exception != null)
            {
                ExceptionDispatchInfo.Capture(tdAsyncResult.Exception).Throw();
            }
        }

        /// <summary>
        /// Initiates sending a request to the server.
        /// </summary>
        /// <param name="message">The message identifier.</param>
        /// <param name="buffer">An object used to hold the data to be sent.</param>
        /// <param name="unicodeCharset">A value indicating whether the data is represented in Unicode.</param>
        /// <param name="encrypt">A value indicating whether the data should be encrypted.</param>
        /// <param name="callback">AsyncCallback implementing the method to be called when the receive send is completed.</param>
        /// <param name="state">The state to be passed back to the callback.</param>
        /// <returns>
        /// The asynchronous invocation.
        /// </returns>
        public virtual IAsyncResult BeginSend(WpMessage message, Buffer buffer, bool unicodeCharset, bool encrypt, AsyncCallback callback, object state)
        {
            TdAsyncResult asyncResult = new TdAsyncResult(callback, state, LogComponent.Session);

            // Test and MsgReceived messages are not requests and must not replace the request a
            // reconnect would look up.
            if (message.MessageKind != WpMessageKind.Test && message.MessageKind != WpMessageKind.MsgReceived)
            {
                _lastRequestNumber = message.RequestNumber;
                _lastSentMessageKind = message.MessageKind;
                // An Abort updates only the local kind. The session keeps the kind of the aborted
                // request, and the redrive checks fall back to it when the local kind is Abort.
                if (message.MessageKind != WpMessageKind.Abort)
                {
                    _session.LastSentMessageKind = message.MessageKind;
                }
            }

            _session.BeginSend(message, buffer, unicodeCharset, encrypt, OnSendComplete, asyncResult);
            return asyncResult;
        }

        /// <summary>
        /// Start connecting to the server.
        /// </summary>
        /// <param name="timeout">The timeout value in seconds.</param>
        /// <param name="password">password</param>
        public virtual void Open(int timeout, string password)
        {
            // The first attempt gets the full timeout. Each retry gets only what remains of it,
            // measured from the stopwatch below.
            int interval = timeout;
            UtlStopwatchWrapper watch = new UtlStopwatchWrapper();
            watch.Start();
            TdException firstException = null;

            // Restarts the retry count and its clock, so every Open call gets a fresh retry
            // budget.
            _retry.Reset(timeout);
            while (true)
            {
                try
                {
                    _session.Open(interval, password);
                    _fault.Reset();
                    break;
                }
                catch (TdException tde)
                {
                    // A timeout from the session ends the loop at once. Retrying would exceed the
                    // caller's overall limit.
                    if (tde.Errors[0].Number == ProviderErrors.ConnectionTimeout)
                    {
                        PopulateException(tde,firstException);
                        throw;
                    }

                    if (firstException == null)
                    {
                        firstException = tde;
                    }

                    // A result of 0 means the budget is spent. A result of -1 means no limit, so
                    // the retry loop keeps going until the fault strategy stops it.
                    interval = RemainingTime(watch.ElapsedMilliseconds, timeout);
                    if (_fault.IsRetryable(tde.Errors[0].Number))
                    {
                        // The error was retryable but no time is left, so the error is reported as
                        // a connection timeout, with the first failure's errors appended.
                        if (interval == 0)
                        {
                            PopulateException(tde,firstException);
                            tde.Errors.AddInOrderReceived(new TdError("TdConnectionTimeout"));
                            throw;
                        }

                        // Note the argument order: this call copies the current errors into the
                        // first exception, so that exception builds a running history across
                        // retries.
                        PopulateException(firstException, tde);
                        if (_fault.MustWaitBeforeRetrying(tde.Errors[0].Number))
                        {
                            // GetRetryInterval throws once the retry strategy's limit is reached,
                            // so the loop is bounded even when the timeout is infinite.
                            WaitOnClose(_retry.GetRetryInterval());
                        }
                    }
                    else
                    {
                        PopulateException(tde,firstException);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Initiates an asynchronous call to open a connection on the WpSocket
        /// </summary>
        /// <param name="connectionTimeout">The connection timeout.</param>
        /// <param name="password">The password.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="callback">AsyncCallback implementing the method to be called when the open has completed.</param>
        /// <param name="state">The state to be passed back to the callback.</param>
        /// <returns>The asynchronous invocation.</returns>
        public virtual IAsyncResult BeginOpen(int connectionTimeout, string password, CancellationToken cancellationToken, AsyncCallback callback, object state)
        {
            // These fields let OnOpenComplete start further attempts with the same password and
            // token, and measure the time left against the same clock.
            _timeout = connectionTimeout;
            _password = password;
            _cancellationToken = cancellationToken;

            _watch = new UtlStopwatchWrapper();
            _watch.Start();

            TdAsyncResult asyncResult = new TdAsyncResult(callback, state, LogComponent.Session);
            _session.BeginOpen(_timeout, password, cancellationToken, this.OnOpenComplete, asyncResult);
            return asyncResult;
        }

        /// <summary>
        /// Completes the asynchronous open call on the WpSocket.
        /// </summary>
        /// <param name="asyncResult">An IAsyncResult that represents the asynchronous call.</param>
        public virtual void EndOpen(IAsyncResult asyncResult)
        {
            TdAsyncResult tdAsyncResult = (TdAsyncResult)asyncResult;

            if (tdAsyncResult.Exception != null)
            {
                ExceptionDispatchInfo.Capture(UtlTrace.TraceException(tdAsyncResult.Exception)).Throw();
            }
        }
        #endregion
        #endregion

        #region Private Methods
        /// <summary>
        /// Private method to handle completion of BeginReceive.
        /// </summary>
        /// <param name="asyncResult">The asynchronous result.</param>
        private void OnReceiveComplete(IAsyncResult asyncResult)
        {
            // The outer result travels as the state of the inner call. That is how the callback
            // finds the operation to complete.
            TdAsyncResult currentAsyncResult = (TdAsyncResult)asyncResult.AsyncState;

            // Cleared first so a failed receive never leaves a header from an earlier call for
            // EndReceive to return.
            _lanHeader = null;
            try
            {
                _lanHeader = _session.EndReceive(asyncResult);
            }
            catch (Exception ex)
            {
                // The exception is stored and not thrown, because this runs on the I/O callback.
                // EndReceive rethrows it to the caller.
                currentAsyncResult.Exception = ex;
            }
            OnExeContextComplete(currentAsyncResult);
        }

        /// <summary>
        /// Private method to handle completion of BeginSend.
        /// </summary>
        /// <param name="asyncResult">The asynchronous result.</param>
        private void OnSendComplete(IAsyncResult asyncResult)
        {
            TdAsyncResult currentAsyncResult = (TdAsyncResult)asyncResult.AsyncState;

            try
            {
                _session.EndSend(asyncResult);
            }
            catch (TdException ex)
            {
                currentAsyncResult.Exception = ex;
            }
            OnExeContextComplete(currentAsyncResult);
        }

        /// <summary>
        /// Private method to handle completion of BeginOpen.
        /// </summary>
        /// <param name="asyncResult">The asynchronous result.</param>
        private void OnOpenComplete(IAsyncResult asyncResult)
        {
            TdAsyncResult tdAsyncResult = (TdAsyncResult)asyncResult.AsyncState;
            // Set to false once a retry is handed to a new BeginOpen. That retry's own
            // OnOpenComplete then completes the result, so the callback runs exactly once.
            bool ownedByAsyncCall = true;
            try
            {
                _session.EndOpen(asyncResult);
                _fault.Reset();
            }
            // For User Driven cancellation
            catch (OperationCanceledException exception)
            {
                tdAsyncResult.Exception = exception;
            } 
            catch (AggregateException ae) when (ae.InnerException is TdException && 
                                                (((TdException)ae.InnerException).Errors[0].Number == ProviderErrors.ConnectionTimeout ||
                                                 ((TdException)ae.InnerException).Errors[0].Number == ProviderErrors.MismatchedClaim || 
                                                 ((TdException)ae.InnerException).Errors[0].Number == ProviderErrors.WpSessionMechOidcIdpError))
            {
                var exception = (TdException)ae.InnerException;
                PopulateException(exception, _savedEx);
                tdAsyncResult.Exception = exception;
            }
            catch (TdException tde)
            {

                if (tde.Errors[0].Number == ProviderErrors.ConnectionTimeout)
                {
                    PopulateException(tde,_savedEx);
                    tdAsyncResult.Exception = tde;
                }
                else
                {
                    if (_savedEx == null)
                    {
                        _savedEx = tde;
                    }
                    if (_fault.IsRetryable(tde.Errors[0].Number))
                    {
                        // The time left is measured from the stopwatch started in BeginOpen, so
                        // the whole chain of retries shares a single timeout.
                        int interval = RemainingTime(_watch.ElapsedMilliseconds, _timeout);
                        if (interval == 0)
                        {
                            PopulateException(tde,_savedEx);
                            tde.Errors.AddInOrderReceived(new TdError("TdConnectionTimeout"));
                            tdAsyncResult.Exception = tde;
                        }
                        else
                        {
                            try
                            {
                                PopulateException(_savedEx,tde);
                                if (_fault.MustWaitBeforeRetrying(tde.Errors[0].Number))
                                {
                                    // The wait blocks the callback thread before the next
                                    // asynchronous attempt starts.
                                    WaitOnClose(_retry.GetRetryInterval());
                                }
                                _session.BeginOpen(interval, _password, this._cancellationToken, OnOpenComplete, tdAsyncResult);
                                // Set only after BeginOpen returns. If BeginOpen throws, the
                                // finally block still completes the result, carrying the error.
                                ownedByAsyncCall = false;
                            }
                            catch (TdException tdException)
                            {
                                PopulateException(tdException,_savedEx);
                                tdAsyncResult.Exception = tdException;
                            }
                        }
                    }
                    else
                    {
                        PopulateException(tde,_savedEx);
                        tdAsyncResult.Exception = tde;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unexpected errors are wrapped so that EndOpen always surfaces a TdException.
                tdAsyncResult.Exception = new TdException(ex, "TdUnexpectedError", null);
            }
            finally
            {
                if (ownedByAsyncCall)
                {
                    tdAsyncResult.InvokeCallback();
                }
            }
        }

        /// <summary>
        /// Wait before sending logoff
        /// </summary>
        /// <param name="interval">time to wait in milliseconds</param>
        /// <returns>whether the wait is being cancelled/abort</returns>
        private bool WaitOnClose(int interval)
        {
            // Returns early if the session's cancel-reconnect event is signalled, so a close is
            // not held up by the full interval.
            return _session.WaitOnCancelReconnectEvent(interval);
        }

        #endregion

        #region Reconnect Methods

        private WpReconnectManager.RedriveStatusCode GetStatusCodeAndElicitResponse()
        {
            WpReconnectManager.RedriveStatusCode redriveStatusCode = WpReconnectManager.RedriveStatusCode.Initialized;
            var openResponse = _redriveInfo.SessionStatus.OpenResponse;
            // After an Abort, the kind of the request that was aborted, kept by the session,
            // decides what to do, not the Abort itself.
            var lastMessageKind = _lastSentMessageKind == WpMessageKind.Abort ? _session.LastSentMessageKind : _lastSentMessageKind;
            var requestFound = openResponse.RequestInfoList.Any(x => x.RequestNumber == _lastRequestNumber);
            // A start request the server still knows about, on a server that allows redrive: its
            // response is fetched right away, and the status tells the caller it is available.
            if (lastMessageKind == WpMessageKind.Start && openResponse.RedriveOrNewRequestOk == 1 && requestFound)
            {
                new WpElicitStartResponseManager(_session, _lastRequestNumber).Action();
                redriveStatusCode = WpReconnectManager.RedriveStatusCode.ResponseAvailable;
            }
            return redriveStatusCode;
        }

        private WpReconnectManager.RedriveStatusCode GetContinueRequestResponseCode()
        {
            WpReconnectManager.RedriveStatusCode redriveStatusCode = WpReconnectManager.RedriveStatusCode.Initialized;
            WpMessageKind lastMsgKind = _lastSentMessageKind == WpMessageKind.Abort ? _session.LastSentMessageKind : _lastSentMessageKind;
            PclSessionStatusResponse.PclOpenResponseExtension openResponse = _redriveInfo.SessionStatus.OpenResponse;

            // A continue request counts as resubmittable only when the server lists it as
            // complete. Any other state leaves the status at Initialized.
            if (lastMsgKind == WpMessageKind.Continue && openResponse.RedriveOrNewRequestOk == 1)
            {
                PclSessionStatusResponse.RequestInfo req = openResponse.RequestInfoList.FirstOrDefault(x => x.RequestNumber == _lastRequestNumber);

                if (req != null && req.RequestStates == PclSessionStatusResponse.RequestState.Complete)
                {
                    redriveStatusCode = WpReconnectManager.RedriveStatusCode.RedriveOrSubmitNewRequest;
                }
            }
            return redriveStatusCode;
        }

        private WpReconnectManager.RedriveStatusCode GetResendStartRequestCode()
        {
            WpReconnectManager.RedriveStatusCode redriveStatusCode = WpReconnectManager.RedriveStatusCode.Initialized;
            PclSessionStatusResponse.PclOpenResponseExtension openResponse = _redriveInfo.SessionStatus.OpenResponse;
            var lastMsgkind = _lastSentMessageKind == WpMessageKind.Abort ? _session.LastSentMessageKind : _lastSentMessageKind;
            // Unlike GetStatusCodeAndElicitResponse, this does not fetch the response. A start
            // request the server has not listed becomes redrive-or-resubmit. Because this runs
            // after that method, the found case was normally handled there already.
            if ((lastMsgkind) == WpMessageKind.Start &&
                openResponse.RedriveOrNewRequestOk == 1)
            {
                if (openResponse.RequestInfoList.Any(x => x.RequestNumber == _lastRequestNumber))
                {
                    redriveStatusCode = WpReconnectManager.RedriveStatusCode.ResponseAvailable;
                }
                else
                {
                    redriveStatusCode = WpReconnectManager.RedriveStatusCode.RedriveOrSubmitNewRequest;
                }
            }
            return redriveStatusCode;
        }

        private WpReconnectManager.RedriveStatusCode GetDeferredStatusCodeAndElicitResponse()
        {
            WpReconnectManager.RedriveStatusCode redriveStatusCode = WpReconnectManager.RedriveStatusCode.Initialized;
            var openResponse = _redriveInfo.SessionStatus.OpenResponse;
            var lastMessageKind = _lastSentMessageKind == WpMessageKind.Abort ? _session.LastSentMessageKind : _lastSentMessageKind;
            var requestFound = openResponse.RequestInfoList.Any(x => x.RequestNumber == _lastRequestNumber);

            // This is the same as the start case, but for a deferred ElicitData request.
            if (lastMessageKind == WpMessageKind.ElicitData && openResponse.RedriveOrNewRequestOk == 1 && requestFound)
            {
                new WpElicitStartResponseManager(_session, _lastRequestNumber).Action();
                redriveStatusCode = WpReconnectManager.RedriveStatusCode.ResponseAvailable;
            }
            return redriveStatusCode;
        }


        /// <summary>
        /// Send an abort request in order to send output in buffer
        /// </summary>
        /// <param name="requestNumber"></param>
        private void AbortRequest(uint requestNumber)
        {
            Request abortFailRequest = new Request(_session);
            abortFailRequest.RequestNumber = requestNumber;
            abortFailRequest.State = RequestState.Active;
            abortFailRequest.RNPStrategy = ExeContextType.Off;

            // The buffer is sized from the session's negotiated response buffer limit.
            Buffer buffer = new Buffer(_session.SessionContext[WpSessionContext.SessionLimits.ResponseBufferSize]);
            ParcelFactory parcelFactory = new ParcelFactory(_session.GetParcelReader(buffer), _session.SessionContext);

            try
            {
                WpAbortRequestManager requestManager =
                    new WpAbortRequestManager(_session, buffer, parcelFactory, abortFailRequest, true);
                requestManager.Action();
            }
            finally
            {
                // The transmission is always ended, even if the abort fails, so the session is not
                // left mid-exchange.
                _session.EndTransmit();
            }
        }

        /// <summary>
        /// Throw a connection Exception
        /// </summary>
        /// <param name="redriveStatusCode">Redrive status code</param>
        /// <param name="pclError">Original error to return</param>
        private void ThrowRedriveException(WpReconnectManager.RedriveStatusCode redriveStatusCode,PclError pclError)
        {
            TdException ex;
            if (redriveStatusCode == WpReconnectManager.RedriveStatusCode.RedriveOrSubmitNewRequest)
            {
                ex = new TdException("WpSessionRedriveResubmit");
            }
            else if (redriveStatusCode == WpReconnectManager.RedriveStatusCode.ResponseAvailable)
            {
                // ElicitData gets its own error, so the caller knows to request the data again
                // rather than the response.
                ex = _lastSentMessageKind != WpMessageKind.ElicitData
                            ? new TdException("WpSessionRedriveElicitResponse")
                            : new TdException("WpSessionRedriveElicitData");
            }
            else
            {
                // When no redrive outcome applies, the server's original error is what the caller
                // sees.
                ex = new TdException(pclError);
            }
            // This method always throws. Even a successful reconnect ends the pending request with
            // an exception that tells the caller what to do next.
            throw UtlTrace.TraceException(ex);
        }

        /// <summary>
        /// Verify time constraint of the reconnecting
        /// </summary>
        private void ValidateConstraint()
        {
            // A positive value means recovery time is still left, yet this method was reached, so
            // the retry strategy's own limit stopped recovery.
            int recoveryTimeout = _retry.RemainingRecoveryTimeout;

            if (recoveryTimeout <= 0)
            {
                // With no time left, or no limit (-1), the notify strategy gets a chance to grant
                // more recovery time. If it grants zero, the connection is marked broken and
                // recovery fails.
                recoveryTimeout = _notify.GetRecoveryTime(_retry.RemainingRecoveryTimeout);
                _retry.RemainingRecoveryTimeout = recoveryTimeout;
                if (recoveryTimeout == 0)
                {
                    _notify.SetConnectionBrokenState();
                    throw UtlTrace.TraceException(new TdException(
                                                      new TdException("WpSessionReconnectTimeoutExpired"),
                                                      "WpSessionRecoveryFailed"));
                }
            }
            else
            {
                _notify.SetConnectionBrokenState();
                throw UtlTrace.TraceException(new TdException(new TdException(
                        "WpSessionRetryIntervalError", _retry.ConstraintName,
                        _retry.ConstraintValue), "WpSessionRecoveryFailed"));
            }
        }

        /// <summary>
        /// Connect and verify the session reconnection
        /// </summary>
        private void ThrowAndVerifyReconnection()
        {
            WpReconnectManager.RedriveStatusCode redriveStatusCode = WpReconnectManager.RedriveStatusCode.Initialized;

            if (_redriveInfo.SessionStatus != null)
            {
                // The checks run in this order and the first one that returns a status other than
                // Initialized wins. This matters because two checks match the same start request
                // with different effects.
                foreach (Func<WpReconnectManager.RedriveStatusCode> action in new Func<WpReconnectManager.RedriveStatusCode>[]
                                                                          {
                                                                              GetStatusCodeAndElicitResponse,
                                                                              GetContinueRequestResponseCode,
                                                                              GetResendStartRequestCode,
                                                                              GetDeferredStatusCodeAndElicitResponse
                                                                          })
                {
                    redriveStatusCode = action();
                    if (redriveStatusCode != WpReconnectManager.RedriveStatusCode.Initialized)
                    {
                        break;
                    }

                }
            }

            // The session is marked open before the throw below, because the connection itself was
            // recovered.
            _notify.SetConnectionOpenState();
            ThrowRedriveException(redriveStatusCode, _redriveInfo.PclError);
        }

        #endregion

        #region Utility Methods
        /// <summary>
        /// Both arguments are in milliseconds. A timeout of 0 or -1 means no limit and returns -1.
        /// Otherwise the time left is returned, or 0 once it is used up. Example: timeout 5000,
        /// elapsed 3200 gives 1800. Elapsed 6000 gives 0.
        /// </summary>
        private static int RemainingTime(long elapsedTime, int timeout)
        {
            int interval = 0;

            if (timeout == 0 || timeout == -1)
            {
                interval = -1;
            }
            else if (elapsedTime < timeout)
            {
                // Cannot overflow, because elapsed is less than timeout here, and timeout fits in
                // an int.
                interval = timeout - (int)elapsedTime;
            }

            return interval;
        }

        /// <summary>
        /// Get the inner exception of the original tercd host
        /// </summary>
        /// <param name="e">exception inspected</param>
        /// <returns>inner exception error if found</returns>
        private static int? GetInnerException(TdException e)
        {
            Exception e1 = e;
            while (e1.InnerException != null)
            {
                e1 = e1.InnerException;
            }

            // Returns the deepest inner error number only when it differs from the outer one.
            // Otherwise it returns null.
            if (e1 is TdException e2 && e2.Errors[0].Number != e.Errors[0].Number)
            {
                return e2.Errors[0].Number;
            }
            return null;
        }

        /// <summary>
        /// Populate local exceptions into a main exception
        /// </summary>
        /// <param name="e">The main exception</param>
        /// <param name="localE">exceptions captured locally</param>
        private static void PopulateException(TdException e, TdException localE)
        {
            if (localE != null)
            {
                // Skips self-merging, which happens on the first retry when the first and current
                // exceptions are the same object. Without this, its errors would be appended to
                // itself.
                if (!ReferenceEquals(localE, e))
                {
                    // The errors are walked in reverse order, so the most recent entries of localE
                    // come first in e.
                    for (int i = localE.Errors.Count - 1; i >= 0; i--)
                    {
                        e.Errors.Add(localE.Errors[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Asynchronous open connection
        /// </summary>
        /// <param name="state">object with state of the current method</param>
        private void AsyncReconnectTimer(object state)
        {
            TdAsyncResult asyncResult = (TdAsyncResult)state;
            try
            {
                // Runs on a timer thread. A TdException is reported through the result, but any
                // other exception escapes on that thread.
                ReconnectAsync();
            }
            catch (TdException tde)
            {
                asyncResult.Exception = tde;
                asyncResult.InvokeCallback();
            }
        }
        #endregion
    }
}
