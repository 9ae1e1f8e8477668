using System;
using System.Threading;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// The blocking send and receive of the execution context, and the recovery that runs when
    /// one of them, or an asynchronous send or receive, fails with an error the fault strategy
    /// allows to reconnect after. Recovery reconnects the session (new transport, reassign and
    /// the reconnect message), waiting the retry strategy's intervals between attempts, and then
    /// always ends the failed operation with an error telling the caller what became of its
    /// request (see ThrowAndVerifyReconnection).
    /// </summary>
    internal partial class ExeContext<Retry, Notify, Fault>
    {
        #region ISession blocking members

        public virtual void Send(WpMessage message, Buffer buffer, bool dataEncryption, bool unicodeCharset)
        {
            TrackSentMessage(message);
            try
            {
                _session.Send(message, buffer, dataEncryption, unicodeCharset);
            }
            catch (TdException e) when (CanRecover(e))
            {
                Recover(null);
            }
        }

        public virtual void Send(WpMessage message, Buffer buffer, bool unicodeCharset)
        {
            TrackSentMessage(message);
            try
            {
                _session.Send(message, buffer, unicodeCharset);
            }
            catch (TdException e) when (CanRecover(e))
            {
                Recover(null);
            }
        }

        public virtual WpLanHeader Receive(Buffer buffer, int timeout)
        {
            try
            {
                return _session.Receive(buffer, timeout);
            }
            catch (TdException e) when (CanRecover(e))
            {
                Recover(timeout > 0 ? (int?)timeout : null);
                // Recover always throws.
                throw;
            }
        }

        #endregion

        #region Completion of asynchronous operations

        /// <summary>
        /// Completes an asynchronous send or receive. A failure that allows a reconnect starts
        /// the recovery on a timer thread instead, which completes the operation when it ends.
        /// </summary>
        private void OnExeContextComplete(TdAsyncResult asyncResult)
        {
            TdException tde = asyncResult.Exception as TdException;
            if (tde != null && CanRecover(tde))
            {
                try
                {
                    StartRecovery(null);
                    // The timer carries the failed operation as its state, so a new one is made
                    // for each recovery.
                    _asyncReconnectTimer?.Dispose();
                    _asyncReconnectTimer = new Timer(AsyncReconnectTimer, asyncResult, Timeout.Infinite, Timeout.Infinite);
                    _asyncReconnectTimer.Change(0, Timeout.Infinite);
                    return;
                }
                catch (TdException startError)
                {
                    asyncResult.Exception = startError;
                }
            }
            asyncResult.InvokeCallback();
        }

        /// <summary>
        /// One reconnect attempt on the timer thread. A failed attempt that may be retried
        /// schedules the next one; every other outcome throws, which completes the operation.
        /// </summary>
        private void ReconnectAsync()
        {
            if (!TryReconnect())
            {
                _asyncReconnectTimer.Change(0, Timeout.Infinite);
                return;
            }

            ThrowAndVerifyReconnection();
        }

        #endregion

        #region Recovery

        /// <summary>
        /// True for an error after which the fault strategy allows a reconnect, on a session that
        /// supports it and is not being closed.
        /// </summary>
        private bool CanRecover(TdException e)
        {
            return !_disposed && _session.RNP && e.Errors.Count > 0 && IsReconnectError(e);
        }

        private bool IsReconnectError(TdException e)
        {
            return _fault.IsReconnectable(e.Errors[0].Number, GetInnerException(e));
        }

        /// <summary>
        /// Drops the broken connection and starts a new recovery budget. The command timeout, in
        /// milliseconds, limits recovery unless the recovery timeout overrides it.
        /// </summary>
        private void StartRecovery(int? commandTimeout)
        {
            _session.DisconnectSession();
            _retry.Reset(commandTimeout);
            _notify.SetConnectionConnectingState();
            // The first read picks the budget for this recovery.
            if (_retry.RemainingRecoveryTimeout == 0)
            {
                ValidateConstraint();
            }
        }

        /// <summary>
        /// Blocking recovery: reconnects, waiting between attempts, until it succeeds or the
        /// retry and recovery limits stop it. Always throws.
        /// </summary>
        private void Recover(int? commandTimeout)
        {
            StartRecovery(commandTimeout);
            while (!TryReconnect())
            {
            }

            ThrowAndVerifyReconnection();
        }

        /// <summary>
        /// One reconnect attempt after the retry strategy's interval: true when it succeeded,
        /// false when it failed with an error that allows another attempt; otherwise it throws.
        /// </summary>
        private bool TryReconnect()
        {
            int interval;
            while (!_retry.TryGetRetryInterval(out interval))
            {
                ValidateConstraint();
            }

            if (WaitOnClose(interval))
            {
                _notify.SetConnectionBrokenState();
                throw UtlTrace.TraceException(new TdException(new TdException("WpSessionCannotReconnect"), "WpSessionRecoveryFailed"));
            }

            try
            {
                _redriveInfo = _session.Reconnect(_retry.RemainingRecoveryTimeout, _lastRequestNumber);
                return true;
            }
            catch (TdException e) when (IsReconnectError(e))
            {
                Logger.Instance?.LogTraceMessage(LogComponent.Session, "ExeContext", ObjectId, "Reconnect attempt failed, retrying: " + e.Message);
                return false;
            }
            catch (TdException e)
            {
                _notify.SetConnectionBrokenState();
                throw UtlTrace.TraceException(new TdException(e, "WpSessionRecoveryFailed"));
            }
        }

        /// <summary>
        /// Records the request a reconnect would look up. Test and received messages are not
        /// requests; an abort keeps the session's record of the aborted request's kind.
        /// </summary>
        private void TrackSentMessage(WpMessage message)
        {
            if (message.MessageKind != WpMessageKind.Test && message.MessageKind != WpMessageKind.MsgReceived)
            {
                _lastRequestNumber = message.RequestNumber;
                _lastSentMessageKind = message.MessageKind;
                if (message.MessageKind != WpMessageKind.Abort)
                {
                    _session.LastSentMessageKind = message.MessageKind;
                }
            }
        }

        #endregion
    }
}
