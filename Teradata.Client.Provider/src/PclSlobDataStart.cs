using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// This class represents the start to the group of Slob Data parcels that represent a input
    /// slob.
    /// </summary>
    internal class PclSlobDataStart : IParcelWrite
    {
        /// <summary>
        /// The body is only the parameter ordinal as an unsigned 32-bit value.
        /// </summary>
        readonly uint  PARCEL_BODY_SIZE = 4;   //UINT32 of param number

        int _parameterOrdinal;
        ParcelHeader _headerType;

        public PclSlobDataStart(ParcelHeader headerType, int parameterOrdinal)
        {
            _headerType = headerType;
            _parameterOrdinal = parameterOrdinal;
        }

        private PclSlobDataStart()
        {
        }

        public UInt32 GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, PARCEL_BODY_SIZE);
        }

        public UInt32 Write(ParcelWriter writer)
        {
            // The header declares a 4-byte body and the ordinal follows right after it; a negative
            // ordinal wraps when cast.
            return Parcel.Write(writer, _headerType, ParcelFlavor.SlobDataStart, PARCEL_BODY_SIZE) +
                writer.WriteUInt32((uint)_parameterOrdinal);
        }
    }
}
