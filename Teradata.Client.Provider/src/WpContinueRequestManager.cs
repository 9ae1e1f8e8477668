/*
 * Sends a Continue message to fetch the next response for an active request and turns the reply
 * into a request state. It works either blocking or, when a callback is given, asynchronously. In
 * the blocking path, public Action loops over the private Action(step). Redrive errors choose
 * between resending and receiving only; other errors mark the request Errored and propagate. In
 * the asynchronous path, private Action starts BeginReceive, and OnContinueReceiveComplete
 * processes the reply, restarts the steps on a redrive, or disposes the execution context and
 * invokes the caller's callback. ProcessContinueResponse first checks for a buffer overflow, which
 * can restart the receive, then maps the parcel flavor to a state.
 */
using System;

namespace Teradata.Client.Provider
{
    sealed internal class WpContinueRequestManager : WpRequestManager
    {
        /// <summary>
        /// The callback decides the mode for the lifetime of the manager.
        /// </summary>
        public WpContinueRequestManager(WpSession session, Buffer buffer, ParcelFactory parcelFactory, Request request, AsyncCallback callback)
            : base(session, buffer, parcelFactory, request)
        {
            _callback = callback;

            // A null callback leaves the manager synchronous.
            if (_callback != null)
                _asynchronous = true;
        }

        /// <summary>
        /// Synchronous form; it delegates with a null callback.
        /// </summary>
        public WpContinueRequestManager(WpSession session, Buffer buffer, ParcelFactory parcelFactory, Request request)
            : this(session, buffer, parcelFactory, request, null)
        {
        }

        #region WpMessageProcessor

        public override void Action()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpContinueRequestManager", "public override void Action()", ObjectId);

            // In asynchronous mode, Action(step) returns as soon as BeginReceive is started, so
            // the loop ends after one pass and later errors arrive through _asyncResult.Exception.
            bool success = false;
            ManagerActions managerActions = ManagerActions.Send | ManagerActions.Receive;
            do
            {
                try
                {
                    // Perform the continue request message actions
                    Action(managerActions);
                    success = true;
                }
                catch (TdException e)
                {
                    // A resubmit rebuilds and resends the Continue message;
                    // RedriveAndElicitResponse only reads again.
                    if (e.Errors[0].Number == ProviderErrors.RedriveResubmit)
                    {
                        // Resubmit the continue request message
                        managerActions = ManagerActions.Send | ManagerActions.Receive;
                    }
                    else if (e.Errors[0].Number == ProviderErrors.RedriveAndElicitResponse)
                    {
                        // Receive next parcel down the line
                        managerActions = ManagerActions.Receive;
                    }
                    else
                    {
                        // Any non-redrive provider error leaves the request Errored before
                        // propagating.
                        this.Request.State = RequestState.Errored;
                        throw;
                    }
                }
            }
            while (success == false);

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpContinueRequestManager", "public override void Action()", ObjectId, "void");
        }

        #endregion
        #region WpMessageManager Overrides

        /// <summary>
        /// Only a Continue header is accepted as the reply to a continue message.
        /// </summary>
        override protected void ValidateResponseMessage(WpLanHeader header)
        {
            if (header.CopKind != WpMessageKind.Continue)
                this.InvalidMessageKind(header.CopKind);
        }

        #endregion

        private void Action(ManagerActions step)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpContinueRequestManager", "private void Action(step)", ObjectId);

            // Each send builds a fresh message from the Request's current fields, including its
            // ContinueContextParcel.
            if ((step & ManagerActions.Send) == ManagerActions.Send)
            {
                // build the continue request message
                WpContinueMessage continueMessage = new WpContinueMessage(ParcelHeaderType, this.Request.RequestNumber, this.Request.ResponseBufferSize, this.Request.KeepResponse, this.Request.ContinueContextParcel, this.Request.GetOAuthTokensParcel());

                // send the request message to Teradata
                SendRequestMessage(continueMessage);
            }

            if ((step & ManagerActions.Receive) == ManagerActions.Receive)
            {
                // Expect one response parcel in reply
                if (_asynchronous)
                {
                    // A new result object is created for every receive. A redrive retry from the
                    // callback therefore replaces the one held from the previous receive.
                    _asyncResult = new TdAsyncResult(_callback, null, LogComponent.Session);

                    BeginReceive(new AsyncCallback(OnContinueReceiveComplete), null);
                }
                else
                {
                    this.Receive();
                    // Stores the received context in the Request so that the next Continue
                    // message, built from Request.ContinueContextParcel, carries it back.
                    this.Request.ContinueContextParcel = ContinueContextParcel;
                    bool dummy;
                    // The out flag matters only in asynchronous mode; with a null callback the
                    // overflow check cannot restart an asynchronous receive.
                    this.ProcessContinueResponse(out dummy);
                }
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpContinueRequestManager", "private void Action(step)", ObjectId, "void");
        }

        private void ProcessContinueResponse(out bool retryingContinueMsgAsync)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpContinueRequestManager", "private void ProcessContinueResponse()", ObjectId);
            // Check for a BufferOverflow parcel
            if (_asynchronous)
            {
                // Passing the completion callback means a true result has already restarted the
                // receive, which will re-enter OnContinueReceiveComplete.
                retryingContinueMsgAsync = CheckForBufferOverflow(new AsyncCallback(OnContinueReceiveComplete), null);
            }
            else
            {
                retryingContinueMsgAsync = CheckForBufferOverflow(null, null);
            }

            // Returning here leaves the parcel unprocessed and, in OnContinueReceiveComplete,
            // skips completion until the restarted receive finishes.
            if (retryingContinueMsgAsync)
                return;

            // Process the response parcel
            ParcelFlavor flavor = this.ParcelFactory.GetFlavor();
            Logger.Instance?.LogTraceMessage(LogComponent.Session, "WpContinueRequestManager", ObjectId, flavor.ToString() + " parcel received");

            // Error maps to Errored and Failure to Failed, both handled by HandleRequestError;
            // every other flavor counts as Succeeded.
            switch (flavor)
            {
                case ParcelFlavor.Error:
                    this.Request.State = RequestState.Errored;
                    HandleRequestError();
                    break;

                case ParcelFlavor.Failure:
                    this.Request.State = RequestState.Failed;
                    HandleRequestError();
                    break;

                default:
                    this.Request.State = RequestState.Succeeded;
                    break;
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpContinueRequestManager", "private void ProcessContinueResponse()", ObjectId, "void");
        }

        #region Asynchronous Handling

        private void OnContinueReceiveComplete(IAsyncResult asyncResult)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpContinueRequestManager", "private void OnContinueReceiveComplete(IAsyncResult asyncResult)", ObjectId, "asyncResult={0}", asyncResult == null ? -1 : asyncResult.GetHashCode());
            TdAsyncResult result = (TdAsyncResult)asyncResult;
            bool retryingContinueMsgAsync = false;
            try
            {
                // Tells the caller whether the underlying receive finished on the calling thread.
                _asyncResult.CompletedSynchronously = result.CompletedSynchronously;

                if (result.Exception == null)
                {
                    this.EndReceive(asyncResult);
                    this.Request.ContinueContextParcel = ContinueContextParcel;
                    this.ProcessContinueResponse(out retryingContinueMsgAsync);
                }
                else
                {
                    // A failed receive is recorded on the caller's result; the finally block then
                    // decides between redrive and completion.
                    this.Request.State = RequestState.Errored;
                    _asyncResult.Exception = result.Exception;
                }
            }
            catch (System.Exception e)
            {
                // Exceptions from EndReceive or from response processing are reported through the
                // result rather than thrown from the callback.
                this.Request.State = RequestState.Errored;
                _asyncResult.Exception = e;
            }
            finally
            {
                // When a buffer overflow restarted the receive, completion is deferred to the next
                // callback.
                if (!retryingContinueMsgAsync)
                {
                    int errorNumber = 99999;
                    // Only a TdException supplies an error number; a null or other exception keeps
                    // the default.
                    if (_asyncResult.Exception is TdException exception)
                    {
                        errorNumber = exception.Errors[0].Number;
                    }

                    if (errorNumber == ProviderErrors.RedriveResubmit)
                    {
                        // Redrove cancel and catch response so resubmit
                        this.Request.State = RequestState.Active;
                        // Calling Action with both steps resends the message and builds a new
                        // _asyncResult for the new receive, which then reports the outcome.
                        Action(ManagerActions.Send | ManagerActions.Receive);
                    }
                    else if (errorNumber == ProviderErrors.RedriveAndElicitResponse)
                    {
                        _asyncResult.Exception = null;
                        // Redrove continue message, Advance to next parcel
                        this.Request.State = RequestState.Active;
                        // Reads the next reply without resending; the state is first reset to
                        // Active because the failed receive had set it to Errored.
                        Action(ManagerActions.Receive);
                    }
                    else
                    {
                        // Close the transaction
                        DisposeExeContext();
                        // invoke the calling method's callback routine
                        _asyncResult.InvokeCallback();
                    }
                }
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpContinueRequestManager", "private void OnContinueReceiveComplete(IAsyncResult asyncResult)", ObjectId, "void");
        }

        #endregion

        /// <summary>
        /// True only when a callback was supplied.
        /// </summary>
        private bool _asynchronous;
        /// <summary>
        /// Result handed to the caller's callback; it is replaced on each asynchronous receive.
        /// </summary>
        private TdAsyncResult _asyncResult;
        private AsyncCallback _callback;
    }
}
