using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// The MultipartData parcels (0x8C) that send the data of a deferred LOB in answer to an
    /// ElicitData or ElicitFile parcel. Each WriteDeferred writes one parcel whose body is the next
    /// piece of the LOB, as large as the deferred value allows (MaxBytesCanBeWritten, the data
    /// parcel limit less the parcel header); an EndMultipartData parcel follows the last one.
    /// </summary>
    internal class PclMultipartData
    {
        ParcelHeader _headerType;
        TeraTypeLobWrapper _parameter;

        public PclMultipartData(ParcelHeader headerType, TeraTypeLobWrapper parameter)
        {
            _headerType = headerType;
            _parameter = parameter;
        }

        /// <summary>
        /// The deferred LOB parameter whose data is sent.
        /// </summary>
        public TeraTypeLobWrapper Parameter
        {
            get { return _parameter; }
        }

        /// <summary>
        /// Prepares the deferred value for writing its data (chunk sizes, read buffers).
        /// </summary>
        public void BindParameters(ParcelWriter writer)
        {
            TeraTypeDeferred deferred = _parameter.TeraTypeLobDeferred;
            if (deferred == null)
            {
                throw UtlTrace.TraceException(new TdException("DeferredParameterExpected"));
            }
            deferred.InitializeParameter(writer);
        }

        /// <summary>
        /// Writes one MultipartData parcel with the next piece of the LOB and returns the bytes
        /// written, header included.
        /// </summary>
        public UInt32 WriteDeferred(ParcelWriter writer)
        {
            Parcel parcel = new Parcel(_headerType, ParcelFlavor.MultipartData, 0);
            parcel.BeginWrite(writer);
            UInt32 length = _parameter.TeraTypeLobDeferred.WriteDeferred(writer);
            length += parcel.EndWrite(writer);
            return length;
        }
    }
}
