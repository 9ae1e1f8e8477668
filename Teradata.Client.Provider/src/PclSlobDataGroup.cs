using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Sends one large object parameter as a start parcel, data parcels until the value is used up,
    /// and an end parcel.
    /// </summary>
    internal class PclSlobDataGroup
    {
        PclSlobDataStart _slobStart;
        PclSlobData _slobData;
        PclEndSlobData _slobEnd;
        /// <summary>
        /// The remaining length of this value controls how many data parcels are sent.
        /// </summary>
        TeraTypeBase _parameterValue;  /// We need to manipulate the current position, so we need to track this as well.

        public PclSlobDataGroup(ParcelHeader headerType, int parameterOrdinal, TeraTypeBase value)
        {
            _slobStart = new PclSlobDataStart(headerType, parameterOrdinal);
            _slobData = new PclSlobData(headerType, value);
            _parameterValue = value;
            _slobEnd = new PclEndSlobData(headerType);
        }

        private PclSlobDataGroup()
        {
        }

        public uint Write(ParcelWriter writer)
        {
            uint length = _slobStart.Write(writer);
            // Each data parcel write must reduce CurrentLength, or this loop never ends; a value
            // already empty sends no data parcels.
            while (_parameterValue.CurrentLength > 0)
            {
                length += _slobData.Write(writer);
            }
            length += _slobEnd.Write(writer);
            return length;
        }

        /// <summary>
        /// Calculate the approximate length of the group of slob data parcels sent for one slob parameter,
        /// rounded up to whole packets including the parcel header of each packet.
        /// </summary>
        public static ulong SlobGroupApproximateLength(ParcelHeader headerType, UInt64 slobDataByteLength)
        {
            UInt32 headerLength = Parcel.GetLength(headerType, 0);

            ulong length = headerLength + 4;                                 // SlobDataStart body size is 4
            UInt32 maxDataSize = 262125;   //Usable packet size

            // Round up: 600000 bytes / 262125 gives 2 full packets plus 1 partial, so 3 data
            // headers.
            ulong numberOfPacket = slobDataByteLength / maxDataSize;
            numberOfPacket += (uint)(((slobDataByteLength % maxDataSize) != 0) ? 1 : 0);
            // Start parcel + one header per data packet + the data + the end parcel header.
            return length + (numberOfPacket * headerLength) + slobDataByteLength + headerLength;
        }
    }
}
