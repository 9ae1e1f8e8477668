using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents additional error information about the cause of an error.
    /// </summary>
    internal class PclErrorInfo
    {
        private uint _responseBufferSize;

        /// <summary>
        /// Create an instance of the parcel.
        /// </summary>
        protected PclErrorInfo()
        {
        }

        /// <summary>
        /// Creates an instance of this class from a PclError.
        /// </summary>
        /// <param name="reader">A parcel reader to use to create the parcel.</param>
        public PclErrorInfo(ParcelReader reader)
        {
            ushort errorInfoSupported = reader.ReadUInt16();    // Always 1
            ushort parcelLength = reader.ReadUInt16();          // ErrorInfoParcel Length -> should be 4

            // The request fails only when both fields are off; one wrong field alone is accepted.
            if (errorInfoSupported != 1 && parcelLength != 4)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("reader", StringTable.Instance.GetString("WpParcelErrorInfoInvalidId")));
            }

            _responseBufferSize = reader.ReadUInt32();

        }

        /// <summary>
        /// Used when the size comes from a StatementStatus extension instead of an ErrorInfo
        /// parcel.
        /// </summary>
        public PclErrorInfo(uint responseBufferSize)
        {
            _responseBufferSize = responseBufferSize;
        }

        /// <summary>
        /// The amount of space you would need to assemble your response.
        /// </summary>
        public uint ResponseBufferSize => _responseBufferSize;

        /// <summary>
        /// This is the external API used by the ParcelFactory to create an instance of this parcel.
        /// </summary>
        /// <param name="reader">The ParcelReader to use to read the parcel's contents from the database.</param>
        /// <param name="sessionContext">Session parameters used for creating the parcel</param>
        /// <returns>A new instance of the PclErrorInfo parcel.</returns>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclErrorInfo(reader);
        }
    }
}
