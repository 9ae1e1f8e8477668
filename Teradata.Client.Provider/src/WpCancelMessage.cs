/*
 * Builds a RequestResponse message that carries a single PclCancel parcel, stamped with the
 * caller's parcel header and request number.
 */
namespace Teradata.Client.Provider {
    internal sealed class WpCancelMessage : WpMessage {
        public WpCancelMessage(ParcelHeader headerType, uint requestNumber)
            : base(WpMessageClass.RequestResponse, WpMessageKind.Continue, headerType, requestNumber) {
        }

        public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx) {
            AddParcel(new PclCancel(ParcelHeader));
        }
    }
}
