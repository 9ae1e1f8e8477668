namespace Teradata.Client.Provider
{
    using System;
    using System.Threading;

    /// <summary>
    /// Class for handling the request and response a single requestNumber.
    /// </summary>
    internal abstract class WpRequestManager : WpMessageManager
    {
        /// <summary>
        /// The class that contains the field relevant to the WpRequestMessage sent now and the status of the request.
        /// </summary>
        private Request _request;

        /// <summary>
        /// Gets the Request object associated with this message pump.
        /// </summary>
        protected Request Request
        {
            get { return this._request; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">The WpSessionManager that owns this instance.</param>
        /// <param name="buffer">Buffer to be used for send/receive.</param>
        /// <param name="parcelFactory">Factory to be used for the receive.</param>
        /// <param name="request">The Request object - contains all the parameter settings for the request.</param>
        public WpRequestManager(WpSession session, Buffer buffer, ParcelFactory parcelFactory, Request request)
            : base(session, buffer, parcelFactory, request.RNPStrategy)
        {
            this._request = request;
        }

        /// <summary>
        /// Checks to see if the current response has caused a response buffer overflow.
        /// If so, loops until the response is complete and processes the accumulated Parcels into the ResultSet.
        /// </summary>
        /// <param name="callback">Async callback.</param>
        /// <param name="asyncState">This parameter will be used to pass any state data for async operations.</param>
        /// <returns>If callback is null then false returns and we are done reading response.
        /// If callback is not null we return true if we initiate another async read, otherwise we return false.</returns>
        protected bool CheckForBufferOverflow(AsyncCallback callback = null, object asyncState = null)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpRequestManager", "protected void CheckForBufferOverflow()", this.ObjectId);

            while (true)
            {
                // Only an Error parcel can report that the buffer is too small; any other flavor
                // means the response fitted, and the loop ends.
                if (this.ParcelFactory.GetFlavor() != ParcelFlavor.Error)
                {
                    break;
                }

                PclError error = (PclError)this.ParcelFactory.GetParcel();

                // If BufferTooSmall, a Parcel determines how large a buffer is required
                // for the results.  This code requests a larger buffer from Wp then
                // sends a Continue to the DBS for the (expectant) saved results from
                // TD_GetNextStmtResp.
                uint requiredResponseBufferSize;
                // Errors that do not ask for a larger buffer leave the loop and are left for the
                // caller's normal error handling.
                if (!error.ShouldGrowResponseBuffer(out requiredResponseBufferSize))
                {
                    break;
                }

                // The buffer is grown before the Continue is built, so the Continue carries the
                // new ResponseBufferSize.
                this._request.AdjustResponseBuffer(requiredResponseBufferSize);

                // The first pass both sends the Continue and receives the reply; after a redrive
                // error, only the actions that still need doing are repeated.
                WpMessageManager.ManagerActions actions = WpMessageManager.ManagerActions.Receive | WpMessageManager.ManagerActions.Send;
                for (; ; )
                {
                    try
                    {
                        if (WpMessageManager.ActionIsSet(actions, WpMessageManager.ManagerActions.Send))
                        {
                            Logger.Instance?.LogDebug(LogComponent.Session, "WpRequestManager response buffer overflow, sending continue with responseBufferSize={0}", this._request.ResponseBufferSize);

                            WpContinueMessage continueMessage = new WpContinueMessage(
                                this.ParcelHeaderType,
                                this._request.RequestNumber,
                                this._request.ResponseBufferSize,
                                this._request.KeepResponse,
                                this._request.ContinueContextParcel,
                                this._request.GetOAuthTokensParcel());
                            this.SendRequestMessage(continueMessage);
                        }

                        if (WpMessageManager.ActionIsSet(actions, WpMessageManager.ManagerActions.Receive))
                        {
                            if (callback == null)
                            {
                                // This resolves to the inherited overload that takes an argument,
                                // not the timed Receive() below, so no request-timeout timer is
                                // armed here.
                                this.Receive(-1);
                                // The continue context from this reply is saved so that the next
                                // Continue in the outer loop carries it.
                                this._request.ContinueContextParcel = this.ContinueContextParcel;
                            }
                            else
                            {
                                // In the async path the caller's callback must process the reply
                                // and check again for overflow; this loop is not re-entered.
                                this.BeginReceive(callback, asyncState);
                                return true;
                            }
                        }

                        break;
                    }
                    catch (TdException e)
                    {
                        // RedriveResubmit repeats both the send and the receive,
                        // RedriveAndElicitResponse repeats only the receive, and any other error
                        // propagates.
                        if (e.Errors[0].Number == ProviderErrors.RedriveResubmit)
                        {
                            // DBS has redriven the request and indicates that we just
                            // need to resubmit the request again.
                            actions = WpMessageManager.ManagerActions.Receive | WpMessageManager.ManagerActions.Send;
                        }
                        else if (e.Errors[0].Number == ProviderErrors.RedriveAndElicitResponse)
                        {
                            // DBS has redriven the request and doesn't need any more data
                            // from us. We just need to wait for the response.
                            actions = WpMessageManager.ManagerActions.Receive;
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpRequestManager", "protected void CheckForBufferOverflow()", this.ObjectId, "void");
            // The synchronous path always ends here with false, after repeating the growth until
            // the reply is no longer a buffer-too-small error.
            return false;
        }

        /// <summary>
        /// Builds an exception for a Pcl.Error response from the DBS for a XSP request.
        /// Aborts any active request, and throws a TdException if the Request.MapErrorToException is true.
        /// </summary>
        protected void HandleElicitFileParcel()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpRequestManager", "protected void HandleElicitFileParcel()", this.ObjectId);

            // AbortRequest sets the state to Failed, and the next line overrides it, so this order
            // leaves the request Errored.
            this.AbortRequest(false);

            this._request.State = RequestState.Errored;
            // When MapErrorToException is false, the caller sees only the Errored state.
            if (this._request.MapErrorToException)
            {
                throw UtlTrace.TraceException(new TdException("InvalidUdfOrStoredProcedure"));
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpRequestManager", "protected void HandleElicitFileParcel()", this.ObjectId, "void");
        }

        /// <summary>
        /// Aborts the current request, typically because of an error that arises from the response.
        /// </summary>
        /// <param name="throwException">Set to true if we should throw a TdException.</param>
        protected void AbortRequest(Boolean throwException)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpRequestManager", "protected void AbortRequest(Boolean throwException)", this.ObjectId, "throwException={0}", throwException);

            Logger.Instance?.LogDebug(LogComponent.Session, "Sending UcAbort for requestNumber={0}", this._request.RequestNumber);
            // The state is set before sending, so it reads Failed even if the send or receive
            // throws.
            this._request.State = RequestState.Failed;

            this.SendRequestMessage(new WpAbortMessage(this.ParcelHeaderType, this._request.RequestNumber, true));
            // This is the timed Receive below, so waiting for the abort reply is also bounded by
            // RequestTimeout.
            this.Receive();

            if (throwException)
            {
                // The exception is built from the current parcel, which is the one from the abort
                // reply just received.
                this.HandleRequestError();
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpRequestManager", "protected void AbortRequest(Boolean throwException)", this.ObjectId, "void");
        }

        /// <summary>
        /// Aborts the current request, making it an asynchronous operation for post processing.
        /// </summary>
        /// <param name="invokedByTimer">Timer-invoked abort will stop processing on the next parcel in the response.</param>
        protected virtual void SendAsyncAbort(Boolean invokedByTimer)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpRequestManager", "protected virtual void SendAsyncAbort()", this.ObjectId);
            Logger.Instance?.LogDebug(LogComponent.Session, "Sending Abort for requestNumber={0}", this._request.RequestNumber);

            // The flag is set before sending, so processing of the remaining parcels stops even if
            // the send fails.
            if (invokedByTimer)
            {
                // If the abort is due to request timeout, we would like to make sure that
                // processing for the reset of this requests normal response will cease
                // as quickly as possible.
                this._request.CancelRequestDueToTimeout = true;
            }

            // This runs on a timer thread-pool thread when invokedByTimer is true; an exception
            // escaping a thread-pool callback ends the process, so send failures are swallowed
            // there.
            try
            {
                this.SendRequestMessage(new WpAbortMessage(this.ParcelHeaderType, this._request.RequestNumber, false));
            }
            catch
            {
                // No special handling of send exceptions if we were called by the timer.
                // Otherwise we throw as normal.
                if (!invokedByTimer)
                {
                    throw;
                }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpRequestManager", "protected virtual void SendAsyncAbort()", this.ObjectId, "void");
        }

        /// <summary>
        /// Internal implementation of WpMessageManager.Receive() that checks request_timeout value.
        /// If set, sets a timer for expiration where we abort the request.  This overrides some debug tracing.
        /// </summary>
        /// <returns>The received message.</returns>
        protected new WpLanHeader Receive()
        {
            // Note the request timeout must be triggered if there is no reply to a XMOD message
            if (this._request.RequestTimeout != -1)
            {
                // The timer fires once, after RequestTimeout milliseconds (for example 30000 gives
                // 30 seconds), because the period is Timeout.Infinite. Disposing it on return
                // stops any later firing.
                using (Timer timer = new Timer(
                    _ => { this.SendAsyncAbort(invokedByTimer: true); },
                    null,
                    this._request.RequestTimeout,
                    Timeout.Infinite))
                {
                    return base.Receive();
                }
            }
            else
            {
                // A RequestTimeout of -1 means no timeout, so no timer is created.
                return base.Receive();
            }
        }

        /// <summary>
        /// Converts a Pcl.Error or Pcl.Failure instance into a TdException.
        /// </summary>
        protected void HandleRequestError()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpRequestManager", "protected void HandleRequestError()", this.ObjectId);
            TdException exception;

            ParcelFlavor flavor = this.ParcelFactory.GetFlavor();
            if (flavor == ParcelFlavor.Error)
            {
                exception = new TdException((PclError)this.ParcelFactory.GetParcel());
            }
            else if (flavor == ParcelFlavor.Failure)
            {
                exception = new TdException((PclFailure)this.ParcelFactory.GetParcel());
            }
            else
            {
                // A parcel that is neither Error nor Failure still becomes an exception that names
                // the flavor received.
                exception = new TdException("InvalidResponseParcelReceived", "Error or Failure", flavor);
            }

            // This runs whether or not the exception is thrown.
            this.IsFatalError(exception, this._request);

            // When MapErrorToException is false, the exception is dropped and the method returns
            // normally.
            if (this._request.MapErrorToException)
            {
                throw UtlTrace.TraceException(exception);
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpRequestManager", "protected void HandleRequestError()", this.ObjectId, "void");
        }

        /// <summary>
        /// Wrapper to WpMessageManager.Send that handles setting our DataEncryption.
        /// </summary>
        /// <param name="message">Message to send.</param>
        protected void SendRequestMessage(WpMessage message)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpRequestManager", "protected void SendRequestMessage(WpMessage message)", this.ObjectId, "message={0}", message == null ? -1 : message.ObjectId);

            // Every request-level send uses the request's DataEncryption setting.
            this.Send(message, this._request.DataEncryption);

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpRequestManager", "protected void SendRequestMessage(WpMessage message)", this.ObjectId, "void");
        }
    }
}
