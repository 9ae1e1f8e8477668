/*
 * Sends an Abort message for the request this manager was built with, but only while that request
 * is still Active, and optionally reads and processes the server's reply. Action loops over a send
 * step and a receive step until both finish. A RedriveAndElicitResponse error narrows the loop to
 * receiving only, so the abort is not sent twice. Every other error marks the request Errored or
 * Failed and propagates. SentMessageKind falls back to the kind of the abort last attempted
 * whenever the base class still reports None, so response checks see an Abort.
 */
using System;

namespace Teradata.Client.Provider
{
    sealed internal class WpAbortRequestManager : WpStartRequestManager
    {
        /// <summary>
        /// When readResponse is false, Action only sends the abort and never waits for or processes
        /// a reply.
        /// </summary>
        public WpAbortRequestManager(WpSession session, Buffer buffer, ParcelFactory parcelFactory, Request request, bool readResponse)
            : base(session, buffer, parcelFactory, request)
        {
            _readResponse = readResponse;
        }

        #region WpMessageProcessor

        public override void Action()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpAbortRequestManager", "public override void Action()", ObjectId);

            // An abort is sent only for an Active request; in any other state the method just logs
            // and returns without any network traffic.
            if (this.Request.State == RequestState.Active)
            {
                Logger.Instance?.LogDebug(LogComponent.Session, "Sending Abort for requestNumber={0}", this.Request.RequestNumber);
                WpAbortMessage message = new WpAbortMessage(this.ParcelHeaderType, this.Request.RequestNumber, false);

                // Starts with both steps; the catch block below can narrow this to Receive so that
                // a retry does not resend the abort.
                ManagerActions managerActions = ManagerActions.Send | ManagerActions.Receive;
                bool success = false;
                do
                {
                    try
                    {
                        if (ActionIsSet(managerActions, ManagerActions.Send))
                        {
                            // Recorded before Send so the SentMessageKind override can report
                            // Abort even if the base class has not yet recorded a sent kind.
                            _attemptedMessageKind = message.MessageKind;
                            Send(message, this.Request.DataEncryption);
                        }
                        if (_readResponse && ActionIsSet(managerActions, ManagerActions.Receive))
                        {
                            Receive(-1);
                            this.ProcessRequestResponse();
                        }
                        // Reached only after both enabled steps complete; the loop repeats only
                        // after a RedriveAndElicitResponse.
                        success = true;
                    }
                    catch (TdException e)
                    {
                        // Only the first error in the exception decides how the loop reacts.
                        int errorNumber = e.Errors[0].Number;
                        if (errorNumber == ProviderErrors.RedriveAndElicitResponse)
                        {
                            managerActions = ManagerActions.Receive;
                        }
                        else if (errorNumber == ProviderErrors.RedriveResubmit)
                        {
                            // A resubmit is not retried for an abort: the request becomes Errored
                            // unless it is already Errored or Failed, and a new exception replaces
                            // the original one.
                            if (this.Request.State != RequestState.Errored &&
                                this.Request.State != RequestState.Failed)
                            {
                                this.Request.State = RequestState.Errored;
                            }
                            throw UtlTrace.TraceException(new TdException("WpSessionRedriveNotRedriveable"));
                        }
                        else if (errorNumber == ProviderErrors.PridevikError)
                        {
                            // Check if this is out of order data, which indicates a badly formed message
                            if (e.InnerException is TdException innerEx && innerEx.Errors[0].Number == ProviderErrors.OutOfOrder)
                            {
                                // Mark request as failed to prevent further processing of this invalid session
                                this.Request.State = RequestState.Failed;
                            }
                            else
                            {
                                // A PridevikError with any other inner cause, or with none, marks
                                // the request Errored before rethrowing.
                                this.Request.State = RequestState.Errored;
                            }
                            throw;
                        }
                        else if (errorNumber == ProviderErrors.ReceiveTimeout)
                        {
                            // A receive timeout is rethrown without touching the request state.
                            throw;
                        }
                        else
                        {
                            // Any other provider error keeps an existing Errored or Failed state
                            // and otherwise sets Errored.
                            if (this.Request.State != RequestState.Errored && this.Request.State != RequestState.Failed)
                            {
                                this.Request.State = RequestState.Errored;
                            }
                            throw;
                        }
                    }
                    catch
                    {
                        // Only overwrite if no error state has already been recorded
                        if (this.Request.State != RequestState.Errored && this.Request.State != RequestState.Failed)
                        {
                            // Non-provider exceptions follow the same rule: an Errored or Failed
                            // state already recorded is left as is.
                            this.Request.State = RequestState.Errored;
                        }
                        throw;
                    }
                }
                while (!success);
            }
            else
            {
                Logger.Instance?.LogDebug(LogComponent.Session, "Request was not active, Abort not sent for requestNumber={0}", this.Request.RequestNumber);
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpAbortRequestManager", "public override void Action()", ObjectId, "void");
        }

        /// <summary>
        /// Base response validation reads this property; the fallback keeps it from reporting None
        /// once an abort has been attempted.
        /// </summary>
        protected override WpMessageKind SentMessageKind
        {
            get
            {
                if (base.SentMessageKind == WpMessageKind.None)
                    return _attemptedMessageKind;
                else
                    return base.SentMessageKind;
            }
        }

        #endregion

        /// <summary>
        /// Set once in the constructor; it gates the receive step in Action.
        /// </summary>
        private bool _readResponse;
        private WpMessageKind _attemptedMessageKind;
    }
}
