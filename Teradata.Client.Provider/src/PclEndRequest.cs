namespace Teradata.Client.Provider
{
    // NOTE: This parcel has no content, so the ParcelReader class will not be used to read anything in this parcel.
    internal sealed class PclEndRequest
    {
        /// <summary>
        /// Create an instance of the parcel.
        /// </summary>
        private PclEndRequest()
        {
        }

        /// <summary>
        /// Create an instance of the parcel from the parcel stream.
        /// </summary>
        /// <param name="reader">The ParcelReader positioned on the parcel.</param>
        public PclEndRequest(ParcelReader reader)
        {
        }

        /// <summary>
        /// This is the external API used by the ParcelFactory to create an instance of this parcel.
        /// </summary>
        /// <param name="reader">The ParcelReader to use to read the parcel's contents from the database.</param>
        /// <param name="sessionContext">Session parameters used for creating the parcel</param>
        /// <returns>A new instance of the PclEndRequest parcel.</returns>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            // Nothing is read, so the reader's position does not matter here; the parcel only
            // marks the end of the request.
            return new PclEndRequest(reader);
        }
    }
}
