using System;

#if MONO
using System.Data.TeraClient;
#endif

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Non-FaultTolerance class: constructs control data specific parcels based on type.
    /// Reference GDS
    /// </summary>

    internal class PclControlDataParcel : IParcelWrite
    {
        const uint PCL_BODY_SIZE_REDRIVE = 1;
        const uint PCL_BODY_SIZE = 0;

        ParcelHeader _headerType;
        ParcelFlavor _parcelFlavor;
        uint _bodySize;

        internal PclControlDataParcel(ParcelFlavor parcelFlavor, ParcelHeader headerType)
        {
            _parcelFlavor = parcelFlavor;
            _headerType = headerType;
            if (parcelFlavor.Equals(ParcelFlavor.Redrive))
            {
                _bodySize = PCL_BODY_SIZE_REDRIVE;
            }
            else
            {
                _bodySize = PCL_BODY_SIZE;
            }
        }

        /// <summary>
        /// Returns the size of the parcel if it is written.  
        /// </summary>
        /// <param name="writer">The ParcelWriter that has the buffer size.</param>
        /// <returns>The maximum size of the control data parcel.</returns>
        public virtual uint GetMaxLength(ParcelWriter writer)
        {
            return GetLength();
        }

        /// <summary>
        /// Returns the size of a single control data parcel.
        /// </summary>
        /// <returns>The maximum size of the control data parcel.</returns>
        public uint GetLength()
        {
            return Parcel.GetLength(_headerType, _bodySize) ;
        }

        /// <summary>
        /// Writes any control data parcel requested by the end user.
        /// </summary>
        /// <param name="writer">Writes the parcel to the buffer</param>
        /// <returns>Number of bytes written</returns>
        public virtual uint Write(ParcelWriter writer)
        {
            uint bytesWritten;
            bytesWritten = Parcel.Write(writer, _headerType, _parcelFlavor, _bodySize);
            if(_bodySize == PCL_BODY_SIZE_REDRIVE)
            {
                bytesWritten += writer.WriteSByte(1);
            }
            
            return bytesWritten;
        }
    }
}
