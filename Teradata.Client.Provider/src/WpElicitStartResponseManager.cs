using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// This class handles an elicit start response request.
    /// </summary>
    sealed internal class WpElicitStartResponseManager : WpMessageManager
    {
        /// <summary>
        /// Sends a single ElicitStartResponse message for a request number and reads nothing back.
        /// </summary>
        public WpElicitStartResponseManager(WpSession session, uint requestNumber)
            : base(session, ExeContextType.Off)
        {
            _requestNumber = requestNumber;
        }

        #region WpMessageProcessor

        /// <summary>
        /// The method is send-only, so any response to this message has to be read by a later
        /// manager.
        /// </summary>
        public override void Action()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpElicitStartResponseManager", "public override void Action()", ObjectId);
            // build the ElicitStartResponse message
            WpElicitStartResponseMessage message = new WpElicitStartResponseMessage(this.ParcelHeaderType, _requestNumber);
            Send(message);
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpElicitStartResponseManager", "public override void Action()", ObjectId, null);
        }

        override protected void ValidateResponseMessage(WpLanHeader header)
        {
            // NOOP since no receive is done, so header will be garbage anyways.
        }

        #endregion

        private uint _requestNumber;
    }
}
