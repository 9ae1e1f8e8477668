/*
 * Parses a 16-byte security policy body into read-only flags and values. The fields are read in a
 * fixed order: two 1-byte flags, a 2-byte extension, a 4-byte level, 4 reserved bytes and a 4-byte
 * extension value.
 */
using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
    class PclSecurityPolicy
    {
        bool _securityRequired;
        bool _confidentialityRequired;
        uint _securityLevel;
        uint _securityPolicyExtension;

        public bool SecurityRequired
        {
            get { return _securityRequired; }
        }

        public bool ConfidentialityRequired
        {
            get { return _confidentialityRequired; }
        }

        public uint SecurityLevel
        {
            get { return _securityLevel; }
        }

        public uint SecurityPolicyExtension
        {
            get { return _securityPolicyExtension; }
        }

        /// <summary>
        /// Any nonzero byte counts as true. The 2-byte field and the reserved 4-byte field are read
        /// only to advance the reader, because every field must be consumed in order.
        /// </summary>
        public PclSecurityPolicy(ParcelReader reader)
        {
            // read Security Mode 1 byte
            _securityRequired = (reader.ReadByte() == 0) ? false : true;

            // read Encryption incoming 1 byte
            _confidentialityRequired = (reader.ReadByte() == 0) ? false : true;

            // read Extension bytes 2 bytes
            reader.ReadUInt16();

            // read Encryption Level 4 bytes
            _securityLevel = reader.ReadUInt32();

            // read reserved 4 bytes
            reader.ReadUInt32();

            // read Encryption Extension 4 bytes
            _securityPolicyExtension = reader.ReadUInt32();
        }

        /// <summary>
        /// Factory form of the constructor; the session context is not used.
        /// </summary>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclSecurityPolicy(reader);
        }
    }
}
