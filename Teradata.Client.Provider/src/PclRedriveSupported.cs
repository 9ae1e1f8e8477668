#if MONO
using System.Data.TeraClient;
using TD = Teradata.Client.Provider;
#endif

namespace Teradata.Client.Provider
{
    /// <summary>
    /// This non-Fault Tolerance class is a protocol class that represents the RedriveSupport parcel of the GDS document. 
    /// </summary>
    internal class PclRedriveSupported
    {
        bool _redriveStatus;

        /// <summary>
        /// Constructor that reads the incoming byte into the _redriveStatus variable.
        /// </summary>
        /// <param name="reader">Parcel reader.</param>
        public PclRedriveSupported(ParcelReader reader)
        {
            _redriveStatus = (reader.ReadByte() != 0);
        }

        /// <summary>
        /// Generates an instance of the PclRedriveSupported parcel.
        /// </summary>
        /// <param name="reader">The ParcelReader.</param>
        /// <param name="sessionContext">The WpSession Context.</param>
        /// <returns>The RedriveSupport parcel.</returns>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclRedriveSupported(reader);
        }

        /// <summary>
        /// This a 1-byte value where zero = false and any other value is a true.
        /// </summary>
        public bool RedriveStatus
        {
            get { return _redriveStatus; }
        }
    }
}
