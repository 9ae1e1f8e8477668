namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents a failure that is NOT associated with a request.
    /// </summary>
    internal sealed class PclFailure : PclError
    {
        /// <summary>
        /// Shares Error's wire layout and fields; only the type tells a failure from an error.
        /// </summary>
        private PclFailure()
            : base()
        {
        }

        public PclFailure(ParcelReader reader)
            : base(reader)
        {
        }

        public PclFailure(uint statementNumber, uint info, ushort failureCode, uint failureMessageLength, string failureMessage)
            : base(statementNumber, info, failureCode, failureMessageLength, failureMessage)
        {
        }

        /// <summary>
        /// This is the external API used by the ParcelFactory to create an instance of this parcel.
        /// </summary>
        /// <param name="reader">The ParcelReader to use to read the parcel's contents from the database.</param>
        /// <param name="sessionContext">Session parameters used for creating the parcel</param>
        /// <returns>A new instance of the PclFailure parcel.</returns>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclFailure(reader);
        }
    }
}
