namespace Teradata.Client.Provider
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class for handling the logon portion of session init.
    /// </summary>
    internal sealed class WpLogonManager : WpMessageManager
    {
        /// <summary>
        /// String to convert the SessionKind (int) into for debug tracing.
        /// </summary>
        public static readonly Dictionary<int, string> _sessionTypeDictionary = new Dictionary<int, string>(5)
        {
                { 0, "SS" },
                { 1, "FE" },
                { 2, "FL" },
                { 3, "ML" },
                { 4, "?" }
        };

        /// <summary>
        /// Logon string built from ConnectionStringBuilder.
        /// </summary>
        private string _logonStr;

        /// <summary>
        /// True if the password has expired.
        /// </summary>
        private Boolean _passwordExpired;

        /// <summary>
        /// Transaction mode of the new connection.  On reconnect, indicates if we were ANSI or Teradata.
        /// </summary>
        private WpLanHeader.WpTxMode _txMode;
        private Recovery _recovery;
        private ClientAttributeSource _clientAttributeSource;

        /// <summary>
        /// Flag that indicates that we should use async operations.
        /// </summary>
        private bool _asynchronous;

        /// <summary>
        /// TdDataReader source of connection.
        /// </summary>
        private TdAsyncResult _asyncResult;

        /// <summary>
        /// Should be non-null if _asynchronous is true, will be called when the async operation finishes.
        /// </summary>
        private AsyncCallback _callback;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">The WpSessionManager that owns this instance.</param>
        /// <param name="buffer">Buffer to be used for send/receive - create the maximum size.</param>
        /// <param name="pclFactory">Factory to be used for the receive - only created at connect.</param>
        /// <param name="logonStr">The string built from ConnectionStringBuilder.  Includes password.</param>
        /// <param name="txMode">Transaction mode of the new connection.</param>
        /// <param name="clientAttributeSource">The source of the client attributes.</param>
        /// <param name="enableUnicodeEncoding">If true, use UTF-8 to encode logon parameters.</param>
        /// <param name="recovery">Type of Redrive, Fallback or None.</param>
        /// <param name="callback">Callback called after async connect is complete.</param>
        public WpLogonManager(
            WpSession session,
            Buffer buffer,
            ParcelFactory pclFactory,
            string logonStr,
            WpLanHeader.WpTxMode txMode,
            ClientAttributeSource clientAttributeSource,
            Boolean enableUnicodeEncoding,
            Recovery recovery,
            AsyncCallback callback = null)
            : base(session, buffer, pclFactory, ExeContextType.Off)
        {
            this._logonStr = logonStr;
            this._txMode = txMode;

            this._clientAttributeSource = clientAttributeSource;
            this.UnicodeEncoding = enableUnicodeEncoding;
            this._recovery = recovery;

            this._callback = callback;
            if (this._callback != null)
            {
                this._asynchronous = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the password for the current account has expired.
        /// </summary>
        public Boolean HasPasswordExpired
        {
            get { return this._passwordExpired; }
        }

        /// <summary>
        /// A Pcl.ConnectMessage with the _logonStr is sent to the DBS.  Upon the first trip response
        /// from the DBS, processes the Pcl.Success response otherwise throws TdException.
        /// </summary>
        public override void Action()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpLogonManager", "public override void Action()", this.ObjectId);

            WpConnectMessage connectMessage = new WpConnectMessage(
                this.ParcelHeaderType,
                this._logonStr,
                this._txMode,
                this.SessionContext[WpSessionContext.DbsFeatures.ExtendedObjectNames],
                this._clientAttributeSource,
                this._recovery);

            this.Send(connectMessage);

            if (this._asynchronous)
            {
                this._asyncResult = new TdAsyncResult(this._callback, null, LogComponent.Session);
                this.BeginReceive(new AsyncCallback(this.OnConnectComplete), null);
            }
            else
            {
                this.Receive();
                this.ProcessConnectMessageResponse();
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpLogonManager", "public override void Action()", this.ObjectId, "void");
        }

        /// <summary>
        /// Validates the header of a response message.
        /// </summary>
        /// <param name="header">The header section of a WpLanMessage.</param>
        protected override void ValidateResponseMessage(WpLanHeader header)
        {
            if (header.CopKind != WpMessageKind.Connect)
            {
                this.InvalidMessageKind(header.CopKind);
            }
        }

        /// <summary>
        /// Processes our Pcl.Success response from the response parcel.
        /// </summary>
        private void ProcessConnectMessageResponse()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpMessageManager", "protected void ProcessConnectMessageResponse()", this.ObjectId);

            try
            {
                this.CheckForError();
            }
            catch (TdException e) when (e.Errors[0].Number == 8017)
            {
                throw;
            }

            PclSuccess successParcel = null;
            do
            {
                if (this.ParcelFactory.GetFlavor() == ParcelFlavor.Success)
                {
                    successParcel = (PclSuccess)this.ParcelFactory.GetParcel();
                    if (successParcel.WarningCode == 3032)
                    {
                        Logger.Instance?.LogDebug(LogComponent.Session, "WpLogonManager: password has expired");
                        this._passwordExpired = true;
                    }
                }
            }
            while (this.ParcelFactory.MoveNextParcel());

            if (successParcel == null)
            {
                // Assume a static string exists for each valid flavor.
                throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", ParcelFlavor.Success, this.ParcelFactory.GetFlavor()));
            }

            this.UpdateSessionRedrive(this.ControlDataRedriveEnabled);

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpMessageManager", "protected void ProcessConnectMessageResponse()", this.ObjectId, "void");
        }

        /// <summary>
        /// AsyncCallback called when EndReceive is complete.
        /// </summary>
        /// <param name="asyncResult">EndReceive async result.</param>
        private void OnConnectComplete(IAsyncResult asyncResult)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpLogonManager", "private void OnConnectComplete(IAsyncResult asyncResult)", this.ObjectId, "asyncResult={0}", asyncResult == null ? -1 : asyncResult.GetHashCode());

            TdAsyncResult myResult = (TdAsyncResult)asyncResult;
            this._asyncResult.CompletedSynchronously = myResult.CompletedSynchronously;
            try
            {
                this.EndReceive(asyncResult);
                this.ProcessConnectMessageResponse();
            }
            catch (Exception e)
            {
                this._asyncResult.Exception = e;
            }

            this._asyncResult.InvokeCallback();

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpLogonManager", "private void OnConnectComplete(IAsyncResult asyncResult)", this.ObjectId, "void");
        }
    }
}
