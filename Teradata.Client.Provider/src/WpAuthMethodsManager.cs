/*
 * Asks the other end which authentication methods it offers. Action sends an auth-methods message
 * and waits in the base Receive, which rejects replies whose kind is not AuthMethods, and then
 * reads the parcels. CheckForError throws on an error or failure parcel. Otherwise the first
 * parcel has to be an SSO auth response, whose method bytes become AuthMethods, and any other
 * first parcel throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Teradata.Client.Provider
{
    [ExcludeFromCodeCoverage]
    internal sealed class WpAuthMethodsManager : WpMessageManager
    {
        /// <summary>
        /// Null until Action completes; it holds the array that the response parcel's AuthMethods
        /// returns.
        /// </summary>
        private byte[] _authMethods;
        #region ctor

        public WpAuthMethodsManager(WpSession session, Buffer buffer, ParcelFactory pclFactory)
            : base(session, buffer, pclFactory, ExeContextType.Off)
        {
        }

        #endregion ctor
        #region Public Properties

        public byte[] AuthMethods
        {
            get { return _authMethods; }
        }

        #endregion Public Properties
        #region Public Methods

        public override void Action()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpAuthMethodsManager), "public override void Action()", ObjectId);
            WpAuthMethodsMessage message = new WpAuthMethodsMessage(ParcelHeaderType);
            Send(message);
            // The returned header is not needed here. Receive is called for its side effects: it
            // validates the reply kind and prepares ParcelFactory for ProcessAuthMethodsResponse.
            Receive();
            ProcessAuthMethodsResponse();
            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpAuthMethodsManager), "public override void Action()", ObjectId, "void");
        }

        #endregion Public Methods
        #region Protected Methods

        protected override void ValidateResponseMessage(WpLanHeader header)
        {
            if (header.CopKind != WpMessageKind.AuthMethods)
            {
                InvalidMessageKind(header.CopKind);
            }
        }

        #endregion Protected Methods
        #region Private Methods

        private void ProcessAuthMethodsResponse()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(WpAuthMethodsManager), "private void ProcessAuthMethodsResponse()", ObjectId);

            CheckForError();

            // Only the first parcel after the error check is read; any further parcels in the
            // reply are not examined.
            if (ParcelFactory.GetFlavor() == ParcelFlavor.SsoAuthResp)
            {
                PclSsoAuthResponse pclSsoAuthResponse = (PclSsoAuthResponse)ParcelFactory.GetParcel();
                _authMethods = pclSsoAuthResponse.AuthMethods;
            }
            else
            {
                throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", ParcelFlavor.SsoAuthResp, ParcelFactory.GetFlavor()));
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(WpAuthMethodsManager), "private void ProcessAuthMethodsResponse()", ObjectId, "void");
        }

        #endregion Private Methods
    }
}
