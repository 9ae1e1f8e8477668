namespace Teradata.Client.Provider
{
    /// <summary>
    /// Multi-segment request parcel: marks a message as one segment of a request text too long
    /// for one message (stored procedure text). The body is the segment number, from 1, as a
    /// 16-bit value, then 'Y' for the last segment or 'N'.
    /// </summary>
    internal sealed class PclMultiTsr : IParcelWrite
    {
        private const uint PARCEL_BODY_SIZE = 3u;

        private readonly ushort _segmentNumber;
        private readonly byte _lastSegment;

        public PclMultiTsr(ushort segmentNumber, bool lastSegment)
        {
            _segmentNumber = segmentNumber;
            _lastSegment = lastSegment ? (byte)'Y' : (byte)'N';
        }

        public uint Write(ParcelWriter writer)
        {
            uint bytesWritten = Parcel.Write(writer, ParcelHeader.Standard, ParcelFlavor.MultiTsr, PARCEL_BODY_SIZE);
            bytesWritten += writer.WriteUInt16(_segmentNumber);
            bytesWritten += writer.WriteByte(_lastSegment);
            return bytesWritten;
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(ParcelHeader.Standard, PARCEL_BODY_SIZE);
        }
    }
}
