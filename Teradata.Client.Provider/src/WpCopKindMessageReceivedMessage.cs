/*
 * Builds a Data-class message of kind CopKindMessageReceived that carries no parcels; its length
 * is set to 52 in the constructor and BuildMessage adds nothing.
 */
using Teradata.Client.Provider;

namespace Teradata.Client.Provider {
    internal sealed class WpCopKindMessageReceivedMessage : WpMessage {
        public WpCopKindMessageReceivedMessage(ParcelHeader headerType, uint requestNumber)
            : base(WpMessageClass.Data, WpMessageKind.CopKindMessageReceived,
                    headerType, requestNumber) {
            MessageLength = 52;
        }

        public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx) {
            // No parcels
        }
    }
}
