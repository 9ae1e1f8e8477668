/*
 * Runs the config exchange that tells the client what the gateway supports. Action sends a config
 * message carrying a four-byte Pridevik version, the recovery object and the negotiation flag; the
 * version and the flag are computed once, during type initialization. Without a callback, Action
 * receives and parses the reply at once. With a callback, it starts an asynchronous receive, and
 * OnConfigReceiveComplete parses the reply and reports success or the exception through a new
 * TdAsyncResult. Parsing requires a config response first and then accepts any number of gateway
 * config and auth mechanism parcels, which fill the Supports flags and AuthMechs.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Teradata.Net.Security;

namespace Teradata.Client.Provider
{
    internal sealed class WpConfigManager : WpMessageManager
    {
        private static readonly byte[] s_pridevikVersion = GetPridevikVersion();
        /// <summary>
        /// Because these are static initializers, an exception from IsPridevikNegotiationSupported
        /// or GetPridevikVersion surfaces as a type initialization exception the first time the
        /// class is used.
        /// </summary>
        private static readonly bool s_supportsNegotiatingMechanisms = IsPridevikNegotiationSupported();
        private PclConfigResponse _pclConfigResponse;
        /// <summary>
        /// Starts empty; ProcessConfigResponse appends one entry for each auth mechanism parcel, in
        /// the order the parcels arrive.
        /// </summary>
        private System.Collections.Generic.List<PclAuthMechanism> _authMechs;
        PclGatewayConfig _pclGatewayConfig;
        /// <summary>
        /// The three Supports flags stay false unless a gateway config parcel arrives; SSO counts
        /// as supported when that parcel reports SsoOn or SsoOnly.
        /// </summary>
        private bool _supportsSso = false;
        private bool _supportsGss = false;
        private bool _supportsUtfCredentials = false;
        private Recovery _recovery;
        /// <summary>
        /// True only when a callback was supplied; Action uses it to choose the asynchronous path.
        /// </summary>
        private bool _asynchronous;
        /// <summary>
        /// Created in Action just before BeginReceive; OnConfigReceiveComplete stores any exception
        /// on it and then triggers _callback through it.
        /// </summary>
        private TdAsyncResult _asyncResult;
        private AsyncCallback _callback;

        #region ctor

        public WpConfigManager(WpSession session, Buffer buffer, ParcelFactory pclFactory, Recovery recovery, AsyncCallback callback = null)
            : base(session, buffer, pclFactory, ExeContextType.Off)
        {
            _authMechs = new System.Collections.Generic.List<PclAuthMechanism>();
            _recovery = recovery;
            _callback = callback;
            if (_callback != null)
            {
                _asynchronous = true;
            }
        }

        #endregion ctor

        #region Public Properties

        public PclConfigResponse ConfigResponse
        {
            get { return _pclConfigResponse; }
        }

        public System.Collections.Generic.List<PclAuthMechanism> AuthMechs
        {
            get { return _authMechs; }
        }

        public PclGatewayConfig PclGatewayConfig
        {
            get { return _pclGatewayConfig; }
        }

        public bool SupportsSso
        {
            get { return _supportsSso; }
        }

        public bool SupportsGss
        {
            get { return _supportsGss; }
        }

        public bool SupportsUtfCredentials
        {
            get { return _supportsUtfCredentials; }
        }

        public static bool SupportsNegotiatingMechanisms
        {
            get { return s_supportsNegotiatingMechanisms; }
        }

        #endregion Public Properties
        #region Public Methods

        public override void Action()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpConfigManager), "public override void Action()", ObjectId);
            // The header type follows the session's AphRequest feature flag, as read by the base
            // ParcelHeaderType.
            WpConfigMessage message = new WpConfigMessage(ParcelHeaderType, s_pridevikVersion, _recovery, s_supportsNegotiatingMechanisms);
            Send(message);
            if (_asynchronous)
            {
                // Must be assigned before BeginReceive, because the completion can run
                // synchronously inside that call, and OnConfigReceiveComplete writes to this
                // field.
                _asyncResult = new TdAsyncResult(_callback, null, LogComponent.Session);
                // Passes timeout -1 instead of the ReceiveTimeout value. Action then returns with
                // the reply not yet parsed, so ConfigResponse, AuthMechs and the flags are
                // meaningful only after the callback has run.
                BeginReceive(OnConfigReceiveComplete, null);
            }
            else
            {
                Receive();
                ProcessConfigResponse();
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpConfigManager), "public override void Action()", ObjectId, "void");
        }

        #endregion Public Methods
        #region Protected Methods

        protected override void ValidateResponseMessage(WpLanHeader header)
        {
            if (header.CopKind != WpMessageKind.Config)
            {
                InvalidMessageKind(header.CopKind);
            }
        }

        #endregion Protected Methods
        #region Private Methods

        
        private static byte[] GetPridevikVersion()
        {
            byte[] version = new byte[4];
            System.Version v = PridevikVersion.Version;
            version[0] = (byte)v.Major;
            version[1] = (byte)v.Minor;
            version[2] = (byte)v.Build;
            version[3] = (byte)v.Revision;
            return version;
        }

        /// <summary>
        /// True if any installed mechanism supports negotiation. Any library error is wrapped as a
        /// Pridevik TdException.
        /// </summary>
        private static bool IsPridevikNegotiationSupported()
        {
            bool negotiationSupported = false;

            try
            {
                foreach (PridevikOid oid in PridevikManager.MechanismOids)
                {
                    PridevikMechanism mechanism = PridevikManager.GetMechanism(oid);
                    // A mechanism that the manager returns as null is skipped rather than treated
                    // as an error.
                    if (mechanism != null && mechanism.NegotiationSupported)
                    {
                        negotiationSupported = true;
                        break;
                    }
                }
            }
            catch(Exception except)
            {
                throw UtlTrace.TraceException(new TdException(ErrorSource.Pridevik, except, "WpSessionPridevikError"));
            }

            return negotiationSupported;
        }

        private void ProcessConfigResponse()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpConfigManager), "private void ProcessConfigResponse()", ObjectId);

            // Runs first, so a server error or failure parcel throws its own TdException instead
            // of the generic invalid-parcel exception.
            CheckForError();

            if (ParcelFactory.GetFlavor() != ParcelFlavor.ConfigResponse)
            {
                throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", ParcelFlavor.ConfigResponse, ParcelFactory.GetFlavor()));
            }
            // Kept for ConfigResponse; any parcels after it are reached through MoveNextParcel.
            _pclConfigResponse = (PclConfigResponse)ParcelFactory.GetParcel();
            // gateway config is optional

            while (ParcelFactory.MoveNextParcel())
            {
                // Any flavor other than gateway config or auth mechanism aborts parsing with an
                // exception; fields already set from earlier parcels keep their values.
                switch (ParcelFactory.GetFlavor())
                {
                    case ParcelFlavor.GatewayConfig:
                        // If several gateway config parcels arrive, the last one sets
                        // _pclGatewayConfig, SupportsGss and SupportsUtfCredentials, while
                        // _supportsSso stays true once any of them has set it.
                        _pclGatewayConfig = (PclGatewayConfig)ParcelFactory.GetParcel();

                        if (_pclGatewayConfig.SingleSignOn == PclGatewayConfig.SsoFeature.SsoOn ||
                            _pclGatewayConfig.SingleSignOn == PclGatewayConfig.SsoFeature.SsoOnly)
                        {
                            _supportsSso = true;
                        }

                        _supportsGss = _pclGatewayConfig.SupportsGss;
                        _supportsUtfCredentials = _pclGatewayConfig.SupportsUtfCredentials;
                        break;
                    case ParcelFlavor.AuthMechanism:
                        _authMechs.Add((PclAuthMechanism)ParcelFactory.GetParcel());
                        break;
                    default:
                        throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", "", ParcelFactory.GetFlavor()));
                }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpConfigManager), "private void ProcessConfigResponse()", ObjectId, "void");
        }

        private void OnConfigReceiveComplete(IAsyncResult asyncResult)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "WpConfigRequestManager", "private void OnConfigReceiveComplete(IAsyncResult asyncResult)",
                                        ObjectId, "asyncResult={0}", (asyncResult == null) ? -1 : asyncResult.GetHashCode());

            // The cast relies on the base completion passing on the TdAsyncResult it created in
            // BeginReceive. Copying CompletedSynchronously lets the caller see how this result
            // completed.
            TdAsyncResult result = (TdAsyncResult)asyncResult;
            _asyncResult.CompletedSynchronously = result.CompletedSynchronously;
            // Exceptions from EndReceive or from parsing are stored on _asyncResult instead of
            // propagating, because this method runs as a completion callback; the caller has to
            // check the result's Exception.
            try
            {
                EndReceive(asyncResult);
                ProcessConfigResponse();
            }
            catch (Exception except)
            {
                _asyncResult.Exception = except;
            }
            // Reached on both the success path and the failure path, after the fields have been
            // filled or the exception has been stored.
            _asyncResult.InvokeCallback();

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "WpConfigRequestManager", "private void OnConfigReceiveComplete(IAsyncResult asyncResult)",
                                        ObjectId, "void");
        }
        #endregion Private Methods
    }
}
