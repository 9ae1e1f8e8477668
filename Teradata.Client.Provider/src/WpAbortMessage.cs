/*
 * Builds an abort request: a RequestResponse message of kind Abort whose only parcel is either
 * PclUcAbort or PclAbort, chosen by the flag given at construction.
 */
namespace Teradata.Client.Provider {
    internal sealed class WpAbortMessage : WpMessage {
        private bool _ucAbort;

        public WpAbortMessage(ParcelHeader headerType, uint requestNumber, bool ucAbort)
            : base(WpMessageClass.RequestResponse, WpMessageKind.Abort, headerType, requestNumber) {
            _ucAbort = ucAbort;
        }

        public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx) {
            if (_ucAbort) {
                AddParcel(new PclUcAbort(ParcelHeader));
            }
            else {
                AddParcel(new PclAbort(ParcelHeader));
            }
        }
    }
}
