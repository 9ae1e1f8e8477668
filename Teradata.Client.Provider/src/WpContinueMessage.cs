/*
 * Builds the message that asks for more of a request's response. BuildMessage always adds a
 * response parcel sized by the stored buffer size, choosing its keep and big variants through
 * WpStartMessage.CreateResponseParcel. When the session reports the recoverable network protocol
 * feature, it then appends a control-data parcel holding the OAuth tokens and continue context
 * supplied by the caller.
 */
namespace Teradata.Client.Provider {
    internal sealed class WpContinueMessage : WpMessage {
        private uint _responseBufferSize;
        private bool _keepResponse;
        private PclContinueContext _pclContinueContextParcel;
        private PclOAuthTokens _pclOAuthTokens;

        public WpContinueMessage(ParcelHeader headerType, uint requestNumber,
                           uint responseBufferSize, bool keepResponse, PclContinueContext continueContextParcel, PclOAuthTokens pclOAuthTokens)
            : base(WpMessageClass.RequestResponse, WpMessageKind.Continue,
           headerType, requestNumber) {
            _responseBufferSize = responseBufferSize;
            _keepResponse = keepResponse;
            _pclContinueContextParcel = continueContextParcel;
            _pclOAuthTokens = pclOAuthTokens;
        }

        public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx) {
            // The big variant is used when the session reports ExtendedResponse, while the keep
            // variant comes from the constructor flag.
            AddParcel(WpStartMessage.CreateResponseParcel(sessionCtx[WpSessionContext.DbsFeatures.ExtendedResponse], _keepResponse, _responseBufferSize, ParcelHeader));
            //For redrive, we need to add Redrive ContinueContextParcel also with continue.
            if (sessionCtx[WpSessionContext.DbsFeatures.RecoverableNetworkProtocol]) {
                PclControlData controlData = new PclControlData(_pclOAuthTokens, _pclContinueContextParcel);
                controlData.AddControlData(ParcelFlavor.Redrive);
                AddParcel(controlData);
            }
        }
    }
}
