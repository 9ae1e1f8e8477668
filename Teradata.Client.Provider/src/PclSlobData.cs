using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// This class represents each slob data parcel sent by the client. When the prepared statemetn
    /// has a SLOB as a parameter this can be one of the multiple packets that as a group represent the actual
    /// input SLOB data.
    /// </summary>
    internal class PclSlobData : IParcelWrite
    {
        ParcelHeader _headerType;
        TeraTypeBase _data;

        public PclSlobData(ParcelHeader headerType, TeraTypeBase data)
        {
            _headerType = headerType;
            _data = data;
        }

        public uint Write(ParcelWriter writer)
        {
            // The cast gives null for any other type, and the Write call below would then throw.
            TeraTypeLobWrapper binString = _data as TeraTypeLobWrapper; // Yes, this will always succeed
            UInt32 length = 0;

            // Each call writes one parcel with as much data as the value emits, so repeated calls
            // send the value in pieces.
            Parcel parcel = new Parcel(_headerType, ParcelFlavor.SlobData, 0);
            parcel.BeginWrite(writer);
            length += binString.Write(writer);
            length += parcel.EndWrite(writer);

            return length;
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            // Based on the whole value's byte length, not on a single piece.
            return Parcel.GetLength(_headerType, (uint)_data.ActualByteLength);
        }
    }
}
