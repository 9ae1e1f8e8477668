#if MONO
using System.Data.TeraClient;
#endif

namespace Teradata.Client.Provider
{
    /// <summary>
    /// This is an AcknowledgementRequested Write-only Parcel which was introduced for Fault Tolerance. 
    /// The Body contains no bytes.
    /// </summary>
    internal class PclAcknowledgementRequested : IParcelWrite
    {
        const uint PARCEL_BODY_SIZE = 0;
        readonly ParcelHeader _headerType;

        public PclAcknowledgementRequested(ParcelHeader headerType)
        {
            _headerType = headerType;
        }

        /// <summary>
        /// This method will write one parcel to the writer.  The header is the AckResponse, and the body of the parcel is zero bytes.
        /// </summary>
        /// <param name="writer">The writer that has the buffer to write parcel to.</param>
        /// <returns>Returns the number of bytes written</returns>
        public uint Write( ParcelWriter writer)
        {
            return Parcel.Write(writer, _headerType, ParcelFlavor.AckResponse, PARCEL_BODY_SIZE);
        }

        /// <summary>
        /// This method will calculate the required size for the AckResponse parcel.
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, PARCEL_BODY_SIZE);
        }
    }
}
