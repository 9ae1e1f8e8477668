using System;
using System.Reflection;
using Teradata.Net.Security.Mechanisms;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Layout of the fixed 64-byte initial message: version at 0, three 4-byte key lengths at 4, 8
    /// and 12, a one-byte DH verification flag at 16, and 47 reserved bytes from 17. 17 + 47 = 64.
    /// </summary>
    public sealed class TdatInitialMessage
    {
        /// <summary>
        /// Length of the initialMessage message
        /// </summary>
        private const uint InitialMessageLength = 64;

        /// <summary>
        /// Reserved field for future expansion.
        /// </summary>
        private byte[] ReservedForExpansion = new byte[47];

        /// <summary>
        /// Library version.
        /// </summary>
        private readonly Version Version = (Assembly.GetExecutingAssembly().GetName()).Version;

        /// <summary>
        /// PKey length
        /// </summary>
        private uint PKeyLength;

        /// <summary>
        /// GKey length
        /// </summary>
        private uint GKeyLength;

        /// <summary>
        /// Public key length
        /// </summary>
        private uint PublicKeyLength;

        /// <summary>
        /// Indicates if the DH key needs to be verified.
        /// </summary>
        private bool VerifyDHKey;

        /// <summary>
        /// Offset in the inittalMessage token at which the version number identifier starts.
        /// </summary>
        private const int VersionOffset = 0; 

        /// <summary>
        /// Offset in the PKey at which the PKey length value starts.
        /// </summary>
        private const int PKeyLengthOffset = 4; 

        /// <summary>
        /// Offset in  the GKey at which the GKey length value starts.
        /// </summary>
        private const int GKeyLengthOffset = 8;

        /// <summary>
        /// Offset in the PublicKey at which the PublicKey length value starts.
        /// </summary>
        private const int PublicKeyLengthOffset = 12;

        /// <summary>
        /// Offset in the inittalMessage message at which the DH key verification flag starts.
        /// </summary>
        private const int VerifyDHKeyOffset = 16;

        /// <summary>
        /// Offset in the inittalMessage message at which the reserved fields starts.
        /// </summary>
        private const int ReservedForExpansionOffset = 17;

        #region "INITIALMESSAGE MESSAGE public and non-public methods"

        /// <summary>
        /// Construct a properly formed initialMessage object.
        /// </summary>
        /// <param name="objMechManager">mechanism manager that this inittalMessage is using</param>
        public TdatInitialMessage(MechanismManager objMechManager)
        {
            // For future use. Not currently used and not needed.
            PKeyLength = 640;
            // For future use. Not currently used and not needed.
            GKeyLength = 640;
            // For future use. Not currently used and not needed.
            PublicKeyLength = 640;
            // With the default constructor, every field keeps its zero value, so the flag is also
            // false there.
            VerifyDHKey = false;
        }

        /// <summary>
        /// For future expansion.
        /// </summary>
        public TdatInitialMessage()
        {
        }
        #endregion "INITIALMESSAGE MESSAGE public and non-public methods"
    }
}
