using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Request text parcel of the indicator protocol: the body is the SQL text of the request in
    /// the writer's encoding, or bytes the caller has already encoded (a segment of stored
    /// procedure text). Parameter rows follow in IndicData parcels, each with a null indicator.
    /// </summary>
    internal class PclIndicRequest : IParcelWrite
    {
        private readonly ParcelFlavor _flavor;
        private readonly ParcelHeader _headerType;
        private readonly string _requestText;
        private readonly byte[] _requestBytes;
        private readonly int _index;
        private readonly int _count;

        public PclIndicRequest(string requestText, ParcelHeader headerType)
            : this(ParcelFlavor.IndicatorRequest, requestText, headerType)
        {
        }

        /// <summary>
        /// Sends count bytes of an encoded request, starting at index, as they are.
        /// </summary>
        public PclIndicRequest(byte[] request, int index, int count, ParcelHeader headerType)
        {
            _flavor = ParcelFlavor.IndicatorRequest;
            _requestBytes = request ?? throw UtlTrace.TraceException(new ArgumentNullException(nameof(request)));
            _index = index;
            _count = count;
            _headerType = headerType;
        }

        protected PclIndicRequest(ParcelFlavor flavor, string requestText, ParcelHeader headerType)
        {
            _flavor = flavor;
            _requestText = requestText ?? throw UtlTrace.TraceException(new ArgumentNullException(nameof(requestText)));
            _headerType = headerType;
        }

        public uint Write(ParcelWriter writer)
        {
            uint bytesWritten = Parcel.Write(writer, _headerType, _flavor, GetBodyLength(writer));

            if (_requestBytes != null)
            {
                bytesWritten += writer.WriteBytes(_requestBytes, _index, _count);
            }
            else
            {
                bytesWritten += writer.WriteString(_requestText);
            }

            return bytesWritten;
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, GetBodyLength(writer));
        }

        private uint GetBodyLength(ParcelWriter writer)
        {
            return _requestBytes != null ? (uint)_count : writer.GetByteLength(_requestText);
        }
    }
}
