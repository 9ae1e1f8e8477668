/*
 * Builds a parcel-less RequestResponse test message with request number 0 and a fixed length of
 * 52; its LanHeaderByteVar override returns the byte supplied at construction.
 */
using Teradata.Client.Provider;

namespace Teradata.Client.Provider {
    internal sealed class WpTestMessage : WpMessage {
        private byte _byteVar;

        public WpTestMessage(ParcelHeader parcelHeaderType, byte byteVar)
            : base(WpMessageClass.RequestResponse, WpMessageKind.TestMessage,
            parcelHeaderType, 0) {
            MessageLength = 52;
            _byteVar = byteVar;
        }

        public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx) {
            // No parcels
        }

        public override byte LanHeaderByteVar {
            get {
                return _byteVar;
            }
        }
    }
}
