namespace Teradata.Client.Provider
{ 
    /// <summary>
    /// Class for handling async logoff.
    /// </summary>
    internal sealed class WpLogoffManager : WpMessageManager
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">The WpSessionManager that owns this instance.</param>
        public WpLogoffManager(WpSession session)
            : base(session, ExeContextType.Off)
        {
        }

        /// <summary>
        /// A Pcl.LogoffMessage is sent to the DBS.  Received response is the iff's header message kind.
        /// </summary>
        public override void Action()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpLogoffManager", "public override void Action()", this.ObjectId);

            // Send, Receive and ProcessResponse run strictly in this order; ProcessResponse works
            // on the reply just received, so no other traffic may come between them.
            WpLogoffMessage logoffMessage = new WpLogoffMessage(this.ParcelHeaderType);
            this.Send(logoffMessage);

            this.Receive();
            this.ProcessResponse();

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpLogoffManager", "public override void Action()", this.ObjectId, "void");
        }

        /// <summary>
        /// Validates the header of a response message.
        /// </summary>
        /// <param name="header">The header section of a WpLanMessage.</param>
        protected override void ValidateResponseMessage(WpLanHeader header)
        {
            // Any reply kind other than Logoff is rejected, so a reply of another kind is never
            // taken as the logoff confirmation.
            if (header.CopKind != WpMessageKind.Logoff)
            {
                this.InvalidMessageKind(header.CopKind);
            }
        }
    }
}
