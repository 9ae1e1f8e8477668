/*
 * Sends a Cancel message for one request number and waits for a single reply, whose header kind
 * must be Continue. Action loops until both steps succeed. RedriveAndElicitResponse retries only
 * the receive, RedriveResubmit sends the cancel again, and any other provider error propagates.
 * Unlike the abort manager, this manager never changes the request's state. The request number and
 * encryption flag are copied at construction, so later changes to the Request do not affect the
 * message.
 */
using System;

namespace Teradata.Client.Provider
{
    sealed internal class WpCancelRequestManager : WpMessageManager
    {
        /// <summary>
        /// The base class receives the request's RNPStrategy; only the request number is kept from
        /// the Request itself.
        /// </summary>
        public WpCancelRequestManager(WpSession session, bool requestEncryption, Request request)
            : base(session, request.RNPStrategy)
        {
            _requestId = request.RequestNumber;
            _requestEncryption = requestEncryption;
        }

        #region WpMessageProcessor

        public override void Action()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpCancelRequestManager", "public override void Action()", ObjectId);

            // build the Cancel request message
            WpCancelMessage message = new WpCancelMessage(this.ParcelHeaderType, _requestId);
            // Copies the flag into the base class's UnicodeEncoding, so UnicodeEncodingEnabled
            // must be set before Action runs to take effect.
            this.UnicodeEncoding = this.UnicodeEncodingEnabled;

            ManagerActions managerActions = ManagerActions.Send | ManagerActions.Receive;
            bool success = false;
            do
            {
                try
                {
                    if (ActionIsSet(managerActions, ManagerActions.Send))
                    {
                        // send the request message to Teradata
                        Send(message, _requestEncryption);
                    }
                    if (ActionIsSet(managerActions, ManagerActions.Receive))
                    {
                        // Expect an ABORTED response
                        this.Receive();
                    }
                    success = true;
                }
                catch (TdException e)
                {
                    int errorNumber = e.Errors[0].Number;
                    if (errorNumber == ProviderErrors.RedriveAndElicitResponse)
                    {
                        managerActions = ManagerActions.Receive;
                    }
                    else if (errorNumber == ProviderErrors.RedriveResubmit)
                    {
                        // Both steps run again on a resubmit, so the cancel can reach the server
                        // more than once.
                        managerActions = ManagerActions.Send | ManagerActions.Receive;
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            while (!success);
            
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpCancelRequestManager", "public override void Action()", ObjectId, "void");
        }

        /// <summary>
        /// Any reply whose header kind is not Continue is reported as an invalid message kind.
        /// </summary>
        override protected void ValidateResponseMessage(WpLanHeader header)
        {
            if (header.CopKind != WpMessageKind.Continue)
                this.InvalidMessageKind(header.CopKind);
        }

        #endregion

        public bool UnicodeEncodingEnabled
        {
            set { _unicodeEncoding = value; }
            get { return _unicodeEncoding; }
        }

        /// <summary>
        /// Captured from the Request at construction.
        /// </summary>
        private uint _requestId;
        private bool _requestEncryption;
        private bool _unicodeEncoding;
    }
}
