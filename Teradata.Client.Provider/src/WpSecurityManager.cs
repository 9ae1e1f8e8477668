namespace Teradata.Client.Provider
{
    using System;
    using System.Globalization;
    using System.Runtime.ExceptionServices;
    using Teradata.Net.Security;

    /// <summary>
    /// Class for handling the security exchange.  Sends back and forth Pcl.Assign messages
    /// with SignonSecurityPlugIn*.Parcels until login is successful.
    /// </summary>
    internal sealed class WpSecurityManager : WpMessageManager
    {
        /// <summary>
        /// Value to be used in the Pcl.Assign[Ex] message.
        /// </summary>
        private string _userId;

        /// <summary>
        /// From the DBSVERSION field of the Pcl.Assign.  Logen in build.majorvermin format.
        /// </summary>
        private string _version;
        private PridevikSession _pridevikSession;
        private WpMech _mech;
        private string _authMechData;

        /// <summary>
        /// Optional override for dbc.SetTargetName hdp service principle name.
        /// </summary>
        private string _targetName;

        /// <summary>
        /// Callback to Session Manager to set the session number.
        /// </summary>
        private WpSession.SessionNumberCallback _setSessionNumberCallback;

        /// <summary>
        /// Number of round trips seen so far within HandshakeTokens method.
        /// </summary>
        private UInt16 _tripCount;
        private Boolean _sendAssignMessage;
        private Byte _mechCode;
        private Boolean _reconnecting;
        private Boolean _requestDHCIbypass;
        private Boolean _enableFips;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">The WpSessionManager that owns this instance.</param>
        /// <param name="buffer">Buffer to be used for send/receive - create the maximum size.</param>
        /// <param name="pclFactory">Factory to be used for the receive - only created at connect.</param>
        /// <param name="mech">Mechanism to authenticate user with.</param>
        /// <param name="mechCode">LogonXMods code associated with the mechanism.</param>
        /// <param name="authMechData">Optional data required by the mechanism for authentication.</param>
        /// <param name="targetName">Optional override for dbc.SetTargetName HDP service principle name</param>
        /// <param name="userId">
        /// Should be null or empty if the mechanism supports authentication, otherwise ignored.
        /// Value contained in the SECURITY_TAG DD/TD object that VERIFY_xxx satisfied.
        /// </param>
        /// <param name="setSessionNumberCallback">Callback to session manager created by caller.</param>
        /// <param name="enableUnicodeEncoding">If true, use UTF-8 to encode logon parameters.</param>
        /// <param name="reconnecting">If true, send Pcl.Reassign message instead of Pcl.Assign.</param>
        /// <param name="requestDHCIBypass">If true, request that the DBS bypass DHC encryption.</param>
        /// <param name="enableFips">If FIPS mode is enabled.</param>
        public WpSecurityManager(
            WpSession session,
            Buffer buffer,
            ParcelFactory pclFactory,
            WpMech mech,
            Byte mechCode,
            string authMechData,
            string targetName,
            string userId,
            WpSession.SessionNumberCallback setSessionNumberCallback,
            Boolean enableUnicodeEncoding,
            Boolean reconnecting,
            Boolean requestDHCIBypass,
            Boolean enableFips)
            : base(session, buffer, pclFactory, ExeContextType.Off)
        {
            // The first ExchangeToken call sends Assign or Reassign; every later call sends Sso.
            this._sendAssignMessage = true;
            this.UnicodeEncoding = enableUnicodeEncoding;
            this._mech = mech;
            this._mechCode = mechCode;
            this._authMechData = authMechData;
            this._targetName = targetName;
            this._setSessionNumberCallback = setSessionNumberCallback;
            this._reconnecting = reconnecting;
            this._requestDHCIbypass = requestDHCIBypass;
            this._enableFips = enableFips;

            // When the mechanism supports authentication, the caller's userId is ignored and an
            // empty string is sent.
            if (this._mech.AuthenticationSupported)
            {
                this._userId = string.Empty;
            }
            else
            {
                this._userId = userId;
            }
        }

        /// <summary>
        /// Gets the version of the Preparse II software in use by the DBS.
        /// </summary>
        public string DbsVersion
        {
            get { return this._version; }
        }

        /// <summary>
        /// Gets the Teradata GSS session used for exchange.
        /// </summary>
        public PridevikSession PridevikSession
        {
            get { return this._pridevikSession; }
        }

        /// <summary>
        /// ISessionManager implementation of the exchange.  After getting the tokens from the
        /// PridevikSession implementation, sends it to the DBS in Pcl.Assign[Ex], followed by
        /// Pcl.Sso and receives the response tokens, and processes the returned version.
        /// </summary>
        public override void Action()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpSecurityManager", "public override void Action()", this.ObjectId);

            try
            {
                this._pridevikSession = PridevikManager.GetSession(this._mech.Oid);
                Logger.Instance?.LogInfo(LogComponent.Session, "WpSecurityManager {0}: Target Name: {1}", this.ObjectId, this._targetName);

                // The bypass request is set before AuthenticateAsClient so that it takes part in
                // the negotiation; IsCIBypass is read only afterward.
                this._pridevikSession.RequestCIBypass = this._requestDHCIbypass;
                // AuthenticateAsClient calls ExchangeToken once for each round trip until the
                // handshake completes.
                this._pridevikSession.AuthenticateAsClient(new PridevikAuthenticationTokenExchange(this.ExchangeToken), this._authMechData, this._targetName);
                // The FIPS check applies only when bypass was requested; with FIPS enabled and no
                // bypass requested, no check is made.
                if (this._enableFips && this._requestDHCIbypass && !this._pridevikSession.IsCIBypass)
                {
                    // In FIPS mode, we require DHC bypass to be negotiated. If not, we fail the connection.
                    throw UtlTrace.TraceException(new TdException("WpSessionNotFipsCompliant", this._mech.Name));
                }
            }
            catch (Exception e)
            {
                // A TdException raised inside the exchange callback arrives wrapped;
                // ExceptionDispatchInfo rethrows it with its stack trace kept. Any exception
                // without a TdException inner becomes a Pridevik error.
                if (e.InnerException is TdException te)
                {
                    ExceptionDispatchInfo.Capture(UtlTrace.TraceException(te)).Throw();
                }
                else
                {
                    throw UtlTrace.TraceException(new TdException(ErrorSource.Pridevik, e, "WpSessionPridevikError"));
                }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpSecurityManager", "public override void Action()", this.ObjectId, "void");
        }

        /// <summary>
        /// Validates the header of a response message (always throws - Assign is exceptional).
        /// </summary>
        /// <param name="header">The header section of a WpLanMessage.</param>
        protected override void ValidateResponseMessage(WpLanHeader header)
        {
            // The reply kind must match the message just sent, whether Assign, Reassign or Sso.
            if (header.CopKind != this.SentMessageKind)
            {
                this.InvalidMessageKind(header.CopKind);
            }
        }

        /// <summary>
        /// Exchanges tokens between the DBS and the client for password-less authentication.
        /// This method is a delegate to the PridevikInitiator.HandshakeSecurityTokens method.
        /// </summary>
        /// <param name="inToken">Incoming token for client authentication.</param>
        /// <returns>Response token.</returns>
        private Byte[] ExchangeToken(Byte[] inToken)
        {
            if (this._sendAssignMessage)
            {
                WpAssignMessage assignMessage;

                if (!this._reconnecting)
                {
                    assignMessage = new WpAssignMessage(
                        this.ParcelHeaderType,
                        this._userId,
                        inToken,
                        this._mechCode,
                        this.SessionContext[WpSessionContext.DbsFeatures.ExtendedObjectNames]);
                }
                else
                {
                    assignMessage = new WpReassignMessage(
                        this.ParcelHeaderType,
                        this._userId,
                        inToken,
                        this._mechCode,
                        this.SessionContext[WpSessionContext.DbsFeatures.ExtendedObjectNames]);
                }

                this.Send(assignMessage);
                WpLanHeader wpLanHeader = this.Receive();

                // The session number is taken from the reply header before parsing, so it is set
                // even if ProcessAssignResponse throws.
                this._setSessionNumberCallback(wpLanHeader.SessionNumber);
                this.ProcessAssignResponse();
                // The flag is cleared only after a successful assign response; if the response
                // throws, the exception ends the exchange.
                this._sendAssignMessage = false;
            }
            else
            {
                WpSsoMessage ssoMessage = new WpSsoMessage(this.ParcelHeaderType, this._tripCount, inToken, this._mechCode);
                this.Send(ssoMessage);
                this.Receive();
            }

            // The count rises by 2 per round trip, so the first Sso message carries 2, the next 4,
            // and so on.
            this._tripCount += 2;

            // Both the Assign reply and the Sso reply must carry an SsoResp parcel holding the
            // next token.
            return this.GetSsoResponseToken();
        }

        /// <summary>
        /// Processes our version response from the response (should be only) Pcl.AssignResp.
        /// </summary>
        private void ProcessAssignResponse()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpSecurityManager", "private void ProcessAssignResponse()", this.ObjectId);
            // CheckForError runs ahead of the flavor test.
            this.CheckForError();

            if (this.ParcelFactory.GetFlavor() != ParcelFlavor.AssignResp)
            {
                // Assume a static string exists for each valid flavor.
                throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", ParcelFlavor.AssignResp, this.ParcelFactory.GetFlavor()));
            }

            PclAssignResponse assignResp = (PclAssignResponse)this.ParcelFactory.GetParcel();
            this._version = assignResp.Version;

            // This moves past AssignResp so that GetSsoResponseToken finds the SsoResp parcel that
            // follows it.
            this.ParcelFactory.MoveNextParcel();

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpSecurityManager", "private void ProcessAssignResponse()", this.ObjectId, "void");
        }

        /// <summary>
        /// Gets the SsoResp.AuthData.
        /// </summary>
        /// <returns>SsoResp.AuthData</returns>
        private byte[] GetSsoResponseToken()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpSecurityManager", "private Byte[] GetSsoResponseToken()", this.ObjectId);
            this.CheckForError();

            if (this.ParcelFactory.GetFlavor() != ParcelFlavor.SsoResp)
            {
                // Assume a static string exists for each valid flavor.
                throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", ParcelFlavor.SsoResp, this.ParcelFactory.GetFlavor()));
            }

            PclSsoResponse ssoResp = (PclSsoResponse)this.ParcelFactory.GetParcel();
            // Only the token's hash code is logged, never its bytes; a null token is logged as
            // "null".
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpSecurityManager", "private Byte[] GetSsoResponseToken()", this.ObjectId, ssoResp.AuthData == null ? "null" : ssoResp.AuthData.GetHashCode().ToString(CultureInfo.InvariantCulture));

            // This may be null; the value goes back to the PridevikSession as the response token.
            return ssoResp.AuthData;
        }
    }
}
