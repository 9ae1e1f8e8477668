/*
 * Reads and builds a fixed 64-byte preamble. The constructor unpacks a version and six big-endian
 * 32-bit fields from a caller's buffer and exposes them through read-only properties, so the
 * object does not change after it is built. GetPreamble produces an outgoing preamble that carries
 * only the local version.
 */
using System;


namespace Teradata.Net.Security.Mechanisms
{
    internal class TD2Preamble
    {
        const int PREAMBLE_LENGTH = 64;

        private Version _Version;

        private Int32 _PKeyLength;

        private Int32 _GKeyLength;

        private Int32 _KeyLength;

        private Boolean _VerifyDHKey;

        private Int32 _ParcelLength;

        private Int32 _EncryptedLogdataLength;

        public TD2Preamble(Byte[] buffer, Int32 offset)
        {
            // All 64 bytes from offset must be present, though only the first 28 are read; a short
            // buffer throws a PridevikException instead of an index error.
            if ((offset + PreambleLength) > buffer.Length)
            {
                throw new PridevikException(
                    PridevikError.Instance.GetString(PridevikError.Message.ID.PridevikAuthenticationTokenInvalid),
                    PridevikError.Message.Number.PridevikAuthenticationTokenInvalidNumber
                );
            }

            int index = offset;
            // C# evaluates arguments left to right, so bytes offset to offset+3 become major,
            // minor, build and revision in that order.
            this._Version = new Version((int)buffer[index++], (int)buffer[index++], (int)buffer[index++], (int)buffer[index++]);
            this._PKeyLength = GetInt32(buffer, index);
            index += 4;
            this._GKeyLength = GetInt32(buffer, index);
            index += 4;
            this._KeyLength = GetInt32(buffer, index);
            index += 4;
            int flags = GetInt32(buffer, index);
            // Only bit 0 of the flags word is checked; the other bits are ignored.
            if ((flags & 1) != 0)
                this._VerifyDHKey = true;
            index += 4;
            this._ParcelLength = GetInt32(buffer, index);
            index += 4;
            this._EncryptedLogdataLength = GetInt32(buffer, index);
        }

        public static Int32 PreambleLength
        {
            get
            {
                return PREAMBLE_LENGTH;
            }
        }

        public Version Version
        {
            get
            {
                return this._Version;
            }
        }

        public Int32 PKeyLength
        {
            get
            {
                return this._PKeyLength;
            }
        }


        public Int32 GKeyLength
        {
            get
            {
                return this._GKeyLength;
            }
        }


        public Int32 KeyLength
        {
            get
            {
                return this._KeyLength;
            }
        }

        public Boolean VerifyDHKey
        {
            get
            {
                return this._VerifyDHKey;
            }
        }

        public Int32 ParcelLength
        {
            get
            {
                return this._ParcelLength;
            }
        }

        public Int32 EncryptedLogdataLength
        {
            get
            {
                return this._EncryptedLogdataLength;
            }
        }

        internal static Byte[] GetPreamble()
        {
            Version version = PridevikVersion.Version;
            Byte[] preamble = new Byte[PreambleLength];
            // Only the first four bytes are set and the other 60 stay zero; masking keeps the low
            // byte, so a component of 300 is written as 44.
            preamble[0] = (Byte)(version.Major & 0xFF);
            preamble[1] = (Byte)(version.Minor & 0xFF);
            preamble[2] = (Byte)(version.Revision & 0xFF);
            preamble[3] = (Byte)(version.Build & 0xFF);
            return preamble;
        }

        /// <summary>
        /// Reads big-endian, so bytes 00 00 01 02 give 258; a first byte of 0x80 or more gives a
        /// negative value, since overflow is unchecked by default.
        /// </summary>
        private static int GetInt32(Byte[] buffer, Int32 offset)
        {
            Int32 value = 0;
            for (int index = offset; index < offset + 4; index++)
            {
                value <<= 8;
                value += buffer[index];
            }
            return value;
        }

    }
}
