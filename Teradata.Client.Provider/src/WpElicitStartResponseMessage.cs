/*
 * Builds a RequestResponse message of kind ElicitStartResponse whose only parcel is
 * PclRecoverableProtocol.
 */
namespace Teradata.Client.Provider {
    internal sealed class WpElicitStartResponseMessage : WpMessage {
        public WpElicitStartResponseMessage(ParcelHeader headerType, uint requestNumber)
            : base(WpMessageClass.RequestResponse, WpMessageKind.ElicitStartResponse, headerType, requestNumber) {
        }

        public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx) {
            AddParcel(new PclRecoverableProtocol(ParcelHeader));
        }
    }
}
