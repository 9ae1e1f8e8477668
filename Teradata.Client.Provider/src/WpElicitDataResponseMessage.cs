/*
 * Sends LOB data in answer to an elicit-data request. BuildMessage adds nothing; WriteParcels
 * instead binds the LOB through a PclMultipartData and writes deferred chunks straight to the
 * writer. It stops when the LOB has no more data, which also writes PclEndMultipartData, or when
 * the room left in the request is no larger than one data parcel. Finally it records the writer
 * position as the message length.
 */
namespace Teradata.Client.Provider {
    internal sealed class WpElicitDataResponseMessage : WpMessage {
        private uint _maxRequestMessageSize;
        private uint _maxDataParcelSize;
        private PclMultipartData _pclMultipartData;

        public WpElicitDataResponseMessage(ParcelHeader headerType, uint requestNumber, TeraTypeLobWrapper teraType, uint maxRequestMessageSize, uint maxDataParcelSize)
            : base(WpMessageClass.Data, WpMessageKind.ElicitDataResponse, headerType, requestNumber) {
            _maxRequestMessageSize = maxRequestMessageSize;
            _maxDataParcelSize = maxDataParcelSize;

            // to write the parcels
            _pclMultipartData = new PclMultipartData(headerType, teraType);
        }


        public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx) {
        }

        public override void WriteParcels(ParcelWriter writer) {
            _pclMultipartData.BindParameters(writer);
            TeraTypeDeferred deferred = (TeraTypeDeferred)_pclMultipartData.Parameter.Lob;
            uint dataBytesWritten = 0;
            // Example: with a 1000-byte request limit and a 300-byte parcel limit, writes of 300
            // each leave 700 and then 400 free, both above 300, so a third write runs; after it
            // only 100 remains and the loop stops.
            do {
                dataBytesWritten += _pclMultipartData.WriteDeferred(writer);
                if (TeraTypeDeferred.LOB_STATE.NO_MORE_DATA == deferred.State) {
                    // Done with multipart data finish.
                    PclEndMultipartData pclEndMultipartData = new PclEndMultipartData(ParcelHeader);
                    pclEndMultipartData.Write(writer);
                    break;
                }
            } while ((_maxRequestMessageSize - dataBytesWritten) > _maxDataParcelSize);

            // Record the actual length written by the lob
            MessageLength = writer.Position;
        }

    }
}
