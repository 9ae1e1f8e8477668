using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// The EndMultipartData parcel (0x8D): it has no body and closes the MultipartData parcels
    /// that carry the data of one deferred LOB.
    /// </summary>
    internal class PclEndMultipartData : IParcelWrite
    {
        ParcelHeader _headerType;

        public PclEndMultipartData(ParcelHeader headerType)
        {
            _headerType = headerType;
        }

        public UInt32 GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, 0);
        }

        public UInt32 Write(ParcelWriter writer)
        {
            return Parcel.Write(writer, _headerType, ParcelFlavor.EndMultipartData, 0);
        }
    }
}
