using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Response parcel, the last parcel of a start or continue request: it gives the response
    /// buffer size, the most bytes of parcels the client takes in one reply message. The body is
    /// the size as a 16-bit value; a size above 65535 is sent as 65535. PclBigResponse sends it as
    /// 32 bits, for databases with the extended response feature.
    /// </summary>
    internal class PclResponse : IParcelWrite
    {
        private readonly ParcelFlavor _flavor;
        private readonly uint _responseBufferSize;
        private readonly ParcelHeader _headerType;

        public PclResponse(uint responseBufferSize, ParcelHeader headerType)
            : this(ParcelFlavor.Response, responseBufferSize, headerType)
        {
        }

        protected PclResponse(ParcelFlavor flavor, uint responseBufferSize, ParcelHeader headerType)
        {
            _flavor = flavor;
            _responseBufferSize = responseBufferSize;
            _headerType = headerType;
        }

        public uint ResponseBufferSize => _responseBufferSize;

        protected virtual uint BodySize => sizeof(ushort);

        public uint Write(ParcelWriter writer)
        {
            uint bytesWritten = Parcel.Write(writer, _headerType, _flavor, BodySize);
            bytesWritten += WriteBufferSize(writer, _responseBufferSize);
            return bytesWritten;
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, BodySize);
        }

        protected virtual uint WriteBufferSize(ParcelWriter writer, uint responseBufferSize)
        {
            return writer.WriteUInt16((ushort)Math.Min(responseBufferSize, ushort.MaxValue));
        }
    }

    /// <summary>
    /// Response parcel that also asks the database to keep the response after it is sent, so it
    /// can be read again. Same body as PclResponse.
    /// </summary>
    internal sealed class PclKeepResponse : PclResponse
    {
        public PclKeepResponse(uint responseBufferSize, ParcelHeader headerType)
            : base(ParcelFlavor.KeepResponse, responseBufferSize, headerType)
        {
        }
    }

    /// <summary>
    /// Response parcel with a 32-bit buffer size, for databases with the extended response
    /// feature.
    /// </summary>
    internal class PclBigResponse : PclResponse
    {
        public PclBigResponse(uint responseBufferSize, ParcelHeader headerType)
            : this(ParcelFlavor.BigResp, responseBufferSize, headerType)
        {
        }

        protected PclBigResponse(ParcelFlavor flavor, uint responseBufferSize, ParcelHeader headerType)
            : base(flavor, responseBufferSize, headerType)
        {
        }

        protected override uint BodySize => sizeof(uint);

        protected override uint WriteBufferSize(ParcelWriter writer, uint responseBufferSize)
        {
            return writer.WriteUInt32(responseBufferSize);
        }
    }

    /// <summary>
    /// The keep form of PclBigResponse.
    /// </summary>
    internal sealed class PclBigKeepResponse : PclBigResponse
    {
        public PclBigKeepResponse(uint responseBufferSize, ParcelHeader headerType)
            : base(ParcelFlavor.BigKeepResp, responseBufferSize, headerType)
        {
        }
    }
}
