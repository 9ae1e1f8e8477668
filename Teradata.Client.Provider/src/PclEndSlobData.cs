using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// This class represents the terminal parcel that will close a group of Slob Data parcels that represent a input
    /// slob.
    /// </summary>
    internal class PclEndSlobData : IParcelWrite
    {
        ParcelHeader _headerType;

        public PclEndSlobData(ParcelHeader headerType)
        {
            _headerType = headerType;
        }

        private PclEndSlobData()
        {
        }

        public UInt32 GetMaxLength(ParcelWriter writer)
        {
            // With a zero body the parcel length is just the header.
            Parcel parcel = new Parcel(_headerType, ParcelFlavor.SlobDataEnd, 0);  // The 0 is the body length, this is everything the call needs
            return parcel.Length;
        }

        public UInt32 Write(ParcelWriter writer)
        {
            return Parcel.Write(writer, _headerType, ParcelFlavor.SlobDataEnd, 0);  // The 0 is the body length, this is everything this class must write
        }
    }
}
