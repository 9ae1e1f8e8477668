/*
 * Serializes the stored user, profile and role names into one byte array of fixed-format records.
 * Each name becomes a record holding a two-byte type code (0x0009 for users, 0x000e for profiles,
 * 0x000d for roles), a two-byte record length, a two-byte UTF-8 byte count and the UTF-8 bytes,
 * zero-padded so the record length is a multiple of 8. GetUserProperties builds the records in
 * that order, users then profiles then roles, and concatenates them. Both storeIntoByteArray
 * overloads do the byte writing. The three arrays are exposed through copying getters, and only
 * this class can assign them.
 */
using Teradata.Net.Security.Mechanisms;
using System;
using System.Collections.Generic;
using System.Text;

namespace Teradata.Net.Security.Mechanisms
{
    class DirectoryAuthenticator
    {
        private UTF8Encoding utf8 = new UTF8Encoding();
        private string[] _TdUsers;
        private string[] _TdRoles;
        private string[] _TdProfiles;

        /// <summary>
        /// Returns a shallow clone so callers cannot replace entries in the stored array, and null
        /// stays null; TdProfiles and TdRoles follow the same pattern.
        /// </summary>
        public string[] TdUsers
        {
            get
            {
                if (_TdUsers == null)
                {
                    return null;
                }
                return (string[])_TdUsers.Clone();
            }
            private set
            {
                _TdUsers = value;
            }
        }
        public string[] TdProfiles
        {
            get
            {
                if (_TdProfiles == null)
                {
                    return null;
                }
                return (string[])_TdProfiles.Clone();
            }
            private set
            {
                _TdProfiles = value;
            }
        }
        public string[] TdRoles
        {
            get
            {
                if (_TdRoles == null)
                {
                    return null;
                }
                return (string[])_TdRoles.Clone();
            }
            private set
            {
                _TdRoles = value;
            }
        }

        /// <summary>
        /// Returns an empty array, not null, when all three lists are null or empty. A null name
        /// throws ArgumentNullException from the encoding call.
        /// </summary>
        public byte[] GetUserProperties()
        {
            List<byte[]> properties = new List<byte[]>();
            ushort trueLen = 0;
            byte[] propBuff = null;
            int cursor = 0;
            ushort type = 0;
            if (TdUsers != null && TdUsers.Length > 0)
            {
                type = 0x00_09;
                foreach (String username in TdUsers)
                {
                    // Record length is 6 header bytes plus the name bytes, rounded up to a
                    // multiple of 8. For "bob" (3 bytes), ceil(9 / 8) * 8 = 16, so seven padding
                    // bytes follow the name; a 2-byte name gives exactly 8. The length is stored
                    // in a 16-bit field.
                    trueLen =
                       (ushort)(Math.Ceiling((utf8.GetByteCount(username) + 6) / (double)8) * 8);
                    propBuff = new byte[trueLen];
                    cursor = 0;
                    storeIntoByteArray(propBuff, cursor, type);
                    cursor += 2;
                    storeIntoByteArray(propBuff, cursor, trueLen);
                    cursor += 2;
                    storeIntoByteArray(propBuff, cursor, (ushort)utf8.GetByteCount(username));
                    cursor += 2;
                    // Bytes after the name stay zero because a new array is zero-filled, and that
                    // supplies the padding.
                    storeIntoByteArray(propBuff, cursor, utf8.GetBytes(username));
                    properties.Add(propBuff);
                }
            }
            if (TdProfiles != null && TdProfiles.Length > 0)
            {
                type = 0x00_0e;
                foreach (String profile in TdProfiles)
                {
                    trueLen =
                       (ushort)(Math.Ceiling((utf8.GetByteCount(profile) + 6) / (double)8) * 8);
                    propBuff = new byte[trueLen];
                    cursor = 0;
                    storeIntoByteArray(propBuff, cursor, type);
                    cursor += 2;
                    storeIntoByteArray(propBuff, cursor, trueLen);
                    cursor += 2;
                    storeIntoByteArray(propBuff, cursor, (ushort)utf8.GetByteCount(profile));
                    cursor += 2;
                    storeIntoByteArray(propBuff, cursor, utf8.GetBytes(profile));
                    properties.Add(propBuff);
                }
            }
            if (TdRoles != null && TdRoles.Length > 0)
            {
                type = 0x00_0d;
                foreach (String role in TdRoles)
                {
                    trueLen =
                       (ushort)(Math.Ceiling((utf8.GetByteCount(role) + 6) / (double)8) * 8);
                    propBuff = new byte[trueLen];
                    cursor = 0;
                    storeIntoByteArray(propBuff, cursor, type);
                    cursor += 2;
                    storeIntoByteArray(propBuff, cursor, trueLen);
                    cursor += 2;
                    storeIntoByteArray(propBuff, cursor, (ushort)utf8.GetByteCount(role));
                    cursor += 2;
                    storeIntoByteArray(propBuff, cursor, utf8.GetBytes(role));
                    properties.Add(propBuff);
                }
            }
            // Sizes the result exactly in one pass, then copies each record in list order in a
            // second pass.
            int totalLength = 0;
            int copyCursor = 0;
            foreach (byte[] entry in properties)
            {
                totalLength += entry.Length;
            }
            byte[] propertyBlob = new byte[totalLength];
            foreach (byte[] entry in properties)
            {
                System.Buffer.BlockCopy(entry, 0, propertyBlob, copyCursor, entry.Length);
                copyCursor += entry.Length;
            }
            return propertyBlob;
        }

        /// <summary>
        /// Writes the value big-endian: the loop stores the low byte at offset + 1 first, then the
        /// high byte at offset, so 16 (0x0010) becomes 0x00, 0x10.
        /// </summary>
        private static void storeIntoByteArray(byte[] target, int offset, ushort value)
        {
            for (short i = 1; i >= 0; i--)
            {
                target[offset + i] = (byte)(value & 0xff);
                value >>= 8;
            }
        }

        /// <summary>
        /// Copies every source byte starting at targetOffset; the caller sizes target so that the
        /// name fits after the six header bytes.
        /// </summary>
        private static void storeIntoByteArray(byte[] target, int targetOffset, byte[] source)
        {
            for (int i = 0; i < source.Length; i++)
            {
                target[targetOffset++] = source[i];
            }

        }
    }
}
