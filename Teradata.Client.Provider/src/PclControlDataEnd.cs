#if MONO
using System.Data.TeraClient;
#endif

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Non-Fault Tolerance Class: Writes the Control Data End parcel to the specified buffer. 
    /// This parcel contains a 4-byte numeric value represetning the length of the Control Data.
    /// </summary>
    internal class PclControlDataEnd : IParcelWrite
    {
        ParcelHeader _headerType;
        uint _controlDataLength;
        const uint PARCEL_BODY_SIZE = 4;

        /// <summary>
        /// Control Data Request for Control Data without Fault Tolerance.
        /// </summary>
        /// <param name="controlDataLength">Indicates the total length of the Control Data Parcel Body.</param>
        /// <param name="headerType">Indicates whether the header is an Alternate Header.</param>
        public PclControlDataEnd(uint controlDataLength, ParcelHeader headerType)
        {
            _controlDataLength = controlDataLength;
            _headerType = headerType;
        }
        
        /// <summary>
        /// Writes the Control Data End parcel to the specified buffer.
        /// </summary>
        /// <param name="writer">The writer that has the buffer to write parcel to.</param>
        /// <returns>The number of bytes writen.</returns>
        public uint Write(ParcelWriter writer)
        {
            uint bytesWritten;

            bytesWritten = Parcel.Write(writer, _headerType, ParcelFlavor.ControlDataEnd, PARCEL_BODY_SIZE);
            bytesWritten += writer.WriteUInt32(_controlDataLength);
            
            return bytesWritten;
        }

        /// <summary>
        /// This method returns the size of the Control Data End parcel.
        /// </summary>
        /// <param name="writer">A ParcelWriter object that has the buffer size.</param>
        /// <returns>The parcel body's maxlength.</returns>
        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, PARCEL_BODY_SIZE);
        }
    }
}
