#if MONO
using System.Data.TeraClient;
using Teradata.Client.Provider;
using TD = Teradata.Client.Provider;
#endif

namespace Teradata.Client.Provider
{
    /// <summary>
    /// This parcel is used to represent the RecoverableNPSupported parcel sent by the server in the logon response.
    /// </summary>
    internal class PclRecoverableNPSupported
    {
        private bool _recoverableNPActive;

        /// <summary>
        /// This is a 1-byte value where zero = false and any other value is a true.
        /// </summary>
        public bool RecoverableNPProtocolActive
        {
            get { return _recoverableNPActive; }
        }

        /// <summary>
        /// Constructor that reads the incoming byte into the _recoverableNPActive variable.
        /// </summary>
        /// <param name="reader">Parcel reader.</param>
        public PclRecoverableNPSupported(ParcelReader reader)
        {
            _recoverableNPActive = reader.ReadByte() != 0;
        }

        /// <summary>
        /// Generates an instance of the PclRecoverableNPSupported parcel.
        /// </summary>
        /// <param name="reader">The ParcelReader.</param>
        /// <param name="sessionContext">The WpSession Context.</param>
        /// <returns>The RecoverableNPStatus parcel.</returns>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclRecoverableNPSupported(reader);
        }
    }
}
