/*
 * Holds the identity facts reported for an authenticated user: name, domain, roles, profile, audit
 * and mechanism strings, and an authorized flag. The main constructor decodes them from a byte
 * buffer of tag-length records. Strings come in an ASCII or a UTF-8 variant, and the last record
 * of a kind wins, except roles, which accumulate. The other constructors build an instance from a
 * name and domain, or empty. Every property has a private setter, so values are fixed once
 * construction ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Resources;
namespace Teradata.Net.Security
{
    public sealed class PridevikUserProperties
    {
        /// <summary>
        /// These are the tag values read from each record's first two bytes, numbered from 1; the
        /// parser skips tags not listed here.
        /// </summary>
        public enum UserPropertyIdentifiers
        {
            PRIDEVIK_DATA_USERNAME = 1,
            PRIDEVIK_DATA_DOMAIN,
            PRIDEVIK_DATA_AUTHUSERSTRING,
            PRIDEVIK_DATA_AUDITTRAILID,
            PRIDEVIK_DATA_MECHDATA,
            PRIDEVIK_DATA_ROLE,
            PRIDEVIK_DATA_PROFILE,
            PRIDEVIK_DATA_ATTRIBUTES,
            PRIDEVIK_DATA_USERNAME_UTF8,
            PRIDEVIK_DATA_DOMAIN_UTF8,
            PRIDEVIK_DATA_AUTHUSERSTRING_UTF8,
            PRIDEVIK_DATA_AUDITTRAILID_UTF8,
            PRIDEVIK_DATA_ROLE_UTF8,
            PRIDEVIK_DATA_PROFILE_UTF8
        };
        private string _UserName;
        private string _Domain;
        private List<string> _roles = new List<string>();
        private string _Profile;
        private bool _Authorized;
        private string _AuthUserString;
        private string _AuditTrailId;
        private string _MechData;
        /// <summary>
        /// The decoders are created on first use and reused for the remaining records.
        /// </summary>
        private ASCIIEncoding asciiEncoder;
        private UTF8Encoding utf8Encoder;

        /// <summary>
        /// Record layout, with every integer big-endian: a 2-byte tag, a 2-byte total record size
        /// that includes this 6-byte header, a 2-byte data size, the data, then padding up to the
        /// total size.
        /// </summary>
        public PridevikUserProperties(byte[] propBuffer, int offset, int totalLength)
        {
            if (propBuffer == null)
            {
                throw new ArgumentNullException("token");
            }
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if (totalLength < 0)
            {
                throw new ArgumentOutOfRangeException("totalLength");
            }
            // Checked even when totalLength is 0, so an empty buffer or an offset at the very end
            // is rejected.
            if (offset >= propBuffer.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if (offset + totalLength > propBuffer.Length)
            {
                throw new ArgumentOutOfRangeException("totalLength");
            }
            int idx = offset;
            // A tail of 1 to 5 bytes cannot hold a header, so the loop stops and the totalLength
            // check after it rejects the tail.
            while (totalLength >= 6)
            {
                // Example record 00 01 00 0A 00 04 61 62 63 64: tag 1 is PRIDEVIK_DATA_USERNAME,
                // the total is 10 and the data size is 4, so UserName becomes "abcd" and idx moves
                // 10 bytes on.
                int tagDataStart = idx;
                UserPropertyIdentifiers tag = (UserPropertyIdentifiers)((int)GetUInt16(propBuffer, idx));
                idx += 2;
                UInt16 dataSizeTotal = GetUInt16(propBuffer, idx);
                idx += 2;
                UInt16 dataSizeSizeActual = GetUInt16(propBuffer, idx);
                idx += 2;
                // A record may not claim more bytes than remain in the range.
                if (dataSizeTotal > totalLength)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"), "PridevikAuthenticationTokenInvalidNumber");
                }
                // This also rejects any total below 6, because the right side turns negative. Each
                // record therefore advances at least 6 bytes, the loop ends, and idx plus the data
                // size stays inside the range checked on entry.
                if (dataSizeSizeActual > dataSizeTotal - 6)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"), "PridevikAuthenticationTokenInvalidNumber");
                }
                // With no default branch, an unknown tag is skipped by way of its total size.
                switch (tag)
                {
                    case UserPropertyIdentifiers.PRIDEVIK_DATA_USERNAME:
                        UserName = GetStringFromLatin1(propBuffer, idx, dataSizeSizeActual);
                        break;
                    case UserPropertyIdentifiers.PRIDEVIK_DATA_DOMAIN:
                        Domain = GetStringFromLatin1(propBuffer, idx, dataSizeSizeActual);
                        break;
                    case UserPropertyIdentifiers.PRIDEVIK_DATA_AUTHUSERSTRING:
                        AuthUserString = GetStringFromLatin1(propBuffer, idx, dataSizeSizeActual);
                        break;
                    case UserPropertyIdentifiers.PRIDEVIK_DATA_AUDITTRAILID:
                        AuditTrailId = GetStringFromLatin1(propBuffer, idx, dataSizeSizeActual);
                        break;
                    case UserPropertyIdentifiers.PRIDEVIK_DATA_MECHDATA:
                        MechData = GetStringFromLatin1(propBuffer, idx, dataSizeSizeActual);
                        break;
                    case UserPropertyIdentifiers.PRIDEVIK_DATA_ROLE:
                        _roles.Add(GetStringFromLatin1(propBuffer, idx, dataSizeSizeActual));
                        break;
                    case UserPropertyIdentifiers.PRIDEVIK_DATA_PROFILE:
                        Profile = GetStringFromLatin1(propBuffer, idx, dataSizeSizeActual);
                        break;
                    case UserPropertyIdentifiers.PRIDEVIK_DATA_ATTRIBUTES:
                        {
                            // Folds the data bytes big-endian into 64 bits, so past 8 bytes the
                            // earliest bytes shift out. Only bit 0 is tested: data 00 01 gives 1
                            // and sets Authorized, while 01 00 gives 256 and leaves it unchanged.
                            // A clear bit never resets an earlier true.
                            UInt64 attributeVal = 0;
                            for (int i = 0; i < dataSizeSizeActual; i++)
                            {
                                attributeVal <<= 8;
                                attributeVal |= propBuffer[(idx + i)];
                            }
                            if ((1UL & attributeVal) != 0)
                            {
                                Authorized = true;
                            }
                            break;
                        }
                    case UserPropertyIdentifiers.PRIDEVIK_DATA_USERNAME_UTF8:
                        UserName = GetStringFromUTF8(propBuffer, idx, dataSizeSizeActual);
                        break;
                    case UserPropertyIdentifiers.PRIDEVIK_DATA_DOMAIN_UTF8:
                        Domain = GetStringFromUTF8(propBuffer, idx, dataSizeSizeActual);
                        break;
                    case UserPropertyIdentifiers.PRIDEVIK_DATA_AUTHUSERSTRING_UTF8:
                        AuthUserString = GetStringFromUTF8(propBuffer, idx, dataSizeSizeActual);
                        break;
                    case UserPropertyIdentifiers.PRIDEVIK_DATA_AUDITTRAILID_UTF8:
                        AuditTrailId = GetStringFromUTF8(propBuffer, idx, dataSizeSizeActual);
                        break;
                    case UserPropertyIdentifiers.PRIDEVIK_DATA_ROLE_UTF8:
                        _roles.Add(GetStringFromUTF8(propBuffer, idx, dataSizeSizeActual));
                        break;
                    case UserPropertyIdentifiers.PRIDEVIK_DATA_PROFILE_UTF8:
                        Profile = GetStringFromUTF8(propBuffer, idx, dataSizeSizeActual);
                        break;
                }
                // Moves by the total size from the record start, which skips any padding after the
                // data.
                idx = tagDataStart + dataSizeTotal;
                totalLength -= dataSizeTotal;
            }
            // Non-zero here only when 1 to 5 bytes are left over.
            if (totalLength != 0)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"), "PridevikAuthenticationTokenInvalidNumber");
            }
        }

        /// <summary>
        /// userName must not be null; domain may be.
        /// </summary>
        public PridevikUserProperties(String userName, String domain)
        {
            if (userName == null)
            {
                throw new ArgumentNullException("userName");
            }
            UserName = userName;
            Domain = domain;
            _roles = new List<string>();
        }

        public PridevikUserProperties()
        {
            _roles = new List<string>();
        }

        public string UserName
        {
            get { return _UserName; }
            private set { _UserName = value; }
        }

        /// <summary>
        /// Example: an Authorized user named "abcd" maps to "EXTUSER"; otherwise UserName is
        /// returned, which may be null.
        /// </summary>
        public string DatabaseUser => Authorized ? "EXTUSER" : UserName;

        public string Domain
        {
            get { return _Domain; }
            private set { _Domain = value; }
        }

        public string AuthUserString
        {
            get { return _AuthUserString; }
            private set { _AuthUserString = value; }
        }

        public string AuditTrailId
        {
            get { return _AuditTrailId; }
            private set { _AuditTrailId = value; }
        }

        public string MechData
        {
            get { return _MechData; }
            private set { _MechData = value; }
        }

        public string Profile
        {
            get { return _Profile; }
            private set { _Profile = value; }
        }

        /// <summary>
        /// Each read wraps the live role list in a new read-only view; the list itself is not
        /// copied.
        /// </summary>
        public ReadOnlyCollection<string> Roles => new ReadOnlyCollection<string>(_roles);

        public bool Authorized
        {
            get { return _Authorized; }
            private set { _Authorized = value; }
        }

        /// <summary>
        /// Reads two bytes big-endian, so 01 02 gives 258.
        /// </summary>
        private static UInt16 GetUInt16(byte[] buffer, int offset)
        {
            UInt16 rv = 0;
            for (int i = 0; i < 2; i++)
            {
                rv <<= 8;
                rv |= buffer[(i + offset)];
            }
            return rv;
        }

        /// <summary>
        /// Decodes the slice with ASCIIEncoding; the non-UTF8 tag variants are routed here.
        /// </summary>
        private String GetStringFromLatin1(byte[] buffer, int offset, int size)
        {
            if (asciiEncoder == null)
            {
                asciiEncoder = new System.Text.ASCIIEncoding();
            }
            return asciiEncoder.GetString(GetBytes(buffer, offset, size));
        }

        private String GetStringFromUTF8(byte[] buffer, int offset, int size)
        {
            if (utf8Encoder == null)
            {
                utf8Encoder = new System.Text.UTF8Encoding();
            }
            return utf8Encoder.GetString(GetBytes(buffer, offset, size));
        }

        /// <summary>
        /// Copies the slice into a new array; the record header checks keep offset plus size inside
        /// the buffer.
        /// </summary>
        private static byte[] GetBytes(byte[] buffer, int offset, int size)
        {
            byte[] tempBytes = new byte[size];
            Buffer.BlockCopy(buffer, offset, tempBytes, 0, size);
            return tempBytes;
        }
    }
}
