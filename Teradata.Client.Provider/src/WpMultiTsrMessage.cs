/*
 * Builds one segment of a multi-segment request whose text comes as a slice of a byte array. Every
 * segment gets a PclMultiTsr parcel with its segment number and last-segment flag, a request
 * parcel over its slice of bytes, and a response parcel. Segment 1 also carries the options parcel
 * before the request and the SP options parcel after it.
 */
namespace Teradata.Client.Provider {
    internal sealed class WpMultiTsrMessage : WpMessage {
        private uint _responseBufferSize;
        private byte[] _requestBytes;
        private int _index;
        private int _size;
        private ushort _tsrSegment;
        private bool _lastSegment;
        private bool _printOption;
        private bool _saveOption;

        public WpMultiTsrMessage(ParcelHeader headerType, uint requestNumber, uint responseBufferSize,
                               byte[] request, int index, int size,
                               ushort tsrSegment, bool lastSegment, bool printOption, bool saveOption)
            : base(WpMessageClass.RequestResponse, WpMessageKind.Start,
                    headerType, requestNumber) {
            _responseBufferSize = responseBufferSize;
            _requestBytes = request;
            _index = index;
            _size = size;
            _tsrSegment = tsrSegment;
            _lastSegment = lastSegment;
            _printOption = printOption;
            _saveOption = saveOption;
        }

        public override void BuildMessage(ParcelWriter writer, WpSessionContext sessionCtx) {
            AddMultiTsrParcel();

            // Only segment 1 carries the options, so later segments, such as 2 and 3, go straight
            // from the PclMultiTsr parcel to the request text.
            if (_tsrSegment == 1) {
                AddOptionsParcel(sessionCtx);
            }

            AddIndicRequestParcel();

            if (_tsrSegment == 1) {
                AddSPOptionsParcel();
            }

            AddResponseParcel();
        }

        private void AddMultiTsrParcel() {
            PclMultiTsr multiTsr = new PclMultiTsr(_tsrSegment, _lastSegment);
            AddParcel(multiTsr);
        }

        /// <summary>
        /// Every option is fixed except the flag mask: indicator responses, multistatement
        /// execution, no LOB response mode, decimal precision 0 and transaction-mode generated
        /// data. APH responses and extended object names are flagged only when the session reports
        /// those features.
        /// </summary>
        private void AddOptionsParcel(WpSessionContext sessionCtx) {
            PclOptions.PclOptionFlags optionMask = PclOptions.PclOptionFlags.None;

            if (sessionCtx[WpSessionContext.DbsFeatures.AphResponse]) {
                optionMask |= PclOptions.PclOptionFlags.APHResponse;
            }
            if (sessionCtx[WpSessionContext.DbsFeatures.ExtendedObjectNames]) {
                optionMask |= PclOptions.PclOptionFlags.ExtendedObjectNames;
            }

            AddParcel(new PclOptions(
                PclOptions.ResponseMode.Indicator,          // responseMode
                PclOptions.ExecutionMode.Multistatement,    // executionMode
                PclOptions.LobResponseMode.NotSupported,    // lobResponseMode
                ParcelHeader,            // header
                0,                          // decimalPrecision
                GeneratedDataBehavior.TransactionMode, // Generated Data Behavior
                optionMask
                ));
        }

        private void AddIndicRequestParcel() {
            // Sends _size bytes starting at _index; for example, index 4000 and size 2000 put
            // bytes 4000 through 5999 of the request buffer into this segment.
            PclIndicRequest pclIndicRequest = new PclIndicRequest(_requestBytes, _index, _size, ParcelHeader);

            AddParcel(pclIndicRequest);
        }

        /// <summary>
        /// Maps the two booleans one to one onto the Yes or No print and save options.
        /// </summary>
        private void AddSPOptionsParcel() {
            PclSPOptions.SplPrintOption printOption;
            if (_printOption) {
                printOption = PclSPOptions.SplPrintOption.Yes;
            }
            else {
                printOption = PclSPOptions.SplPrintOption.No;
            }
            PclSPOptions.SplSaveOption saveOption;
            if (_saveOption) {
                saveOption = PclSPOptions.SplSaveOption.Yes;
            }
            else {
                saveOption = PclSPOptions.SplSaveOption.No;
            }
            PclSPOptions pclOptions = new PclSPOptions(printOption, saveOption);
            AddParcel(pclOptions);
        }

        private void AddResponseParcel() {
            PclResponse pclResponse = new PclResponse(_responseBufferSize, ParcelHeader);

            AddParcel(pclResponse);
        }
    }
}
