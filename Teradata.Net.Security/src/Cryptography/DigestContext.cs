/*
 * Wraps one .NET hash or HMAC object, chosen by a QOP's IntegrityAlgorithm name, to compute and
 * check digests over a whole buffer or a slice. The one-argument constructor sets only Hash, for
 * SHA256, SHA384 or SHA512. The keyed constructor sets only Hmac, for SHA1, SHA256 or SHA512. The
 * GetHash and VerifyHash members and HashSizeInBytes use Hash, and the Hmac members use Hmac.
 * Calling the family the constructor did not set reaches a null field and throws
 * NullReferenceException. The offset and count overloads share one range rule, checked before
 * hashing.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Teradata.Net.Security.Cryptography
{
    public sealed class DigestContext : IDisposable
    {
        private HashAlgorithm Hash;
        private KeyedHashAlgorithm Hmac;

        #region public
        public DigestContext(QualityOfProtection qop)

        {
            //Create a hashing Object
            switch (qop.IntegrityAlgorithm)
            {
                // Names are matched case-sensitively; SHA384 is accepted only by this constructor
                // and SHA1 only by the keyed one.
                case "SHA256":
                    this.Hash = new SHA256Managed();
                    break;
                case "SHA384":
                    this.Hash = new SHA384Managed();
                    break;
                case "SHA512":
                    this.Hash = new SHA512Managed();
                    break;

                // DIFFIE_HELLMAN and NONE are rejected the same way as unknown names, with the
                // name as the exception detail.
                case "DIFFIE_HELLMAN":
                case "NONE":
                default:
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikUnknownHash"), 
                        "PridevikUnknownHashNumber", qop.IntegrityAlgorithm);
            }
        }

        public DigestContext(QualityOfProtection qop, byte[] secretKey)
        {
            switch (qop.IntegrityAlgorithm)
            {
                case "SHA1":
                    this.Hmac = new HMACSHA1(secretKey);
                    break;
                case "SHA256":
                    this.Hmac = new HMACSHA256(secretKey);
                    break;
                case "SHA512":
                    this.Hmac = new HMACSHA512(secretKey);
                    break;
                default:
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikUnknownHmac"),
                        "PridevikUnknownHmacNumber", qop.IntegrityAlgorithm);
            }
        }
        /// <summary>
        /// The finalizer and Dispose both go through Dispose(bool), which does not use its flag.
        /// </summary>
        ~DigestContext()
        {
            this.Dispose(false);
        }

        public int HashSizeInBytes
        {
            get
            {
                // Bits are rounded up to whole bytes: SHA256 reports 256 bits, giving 32.
                return (this.Hash.HashSize + 7) / 8;
            }
        }

        public byte[] GetHash(byte[] buffer)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            return Hash.ComputeHash(buffer);
        }

        public byte[] GetHash(byte[] buffer, int offset)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            // Offset 0 is always accepted, even on an empty buffer, where the hash of empty input
            // is returned. A positive offset must point inside the buffer, so offset 10 on a
            // 10-byte buffer throws.
            if (offset < 0 || (offset > 0 && offset >= buffer.Length))
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            return Hash.ComputeHash(buffer, offset, buffer.Length - offset);
        }

        public byte[] GetHash(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset < 0 || (offset > 0 && offset >= buffer.Length))
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            // count may be zero, and offset plus count may reach the end but not pass it: offset 4
            // with count 6 fits a 10-byte buffer, count 7 does not.
            if (count < 0 || (offset + count) > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            return Hash.ComputeHash(buffer, offset, count);
        }

        public bool VerifyHash(byte[] buffer, byte[] hashToVerify)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            return this.VerifyHashCommon(buffer, 0, buffer.Length, hashToVerify);
        }

        public bool VerifyHash(byte[] buffer, int offset, byte[] hashToVerify)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            // The derived count is used only after VerifyHashCommon has checked offset, so a bad
            // offset is reported as an offset error.
            int count = buffer.Length - offset;
            return this.VerifyHashCommon(buffer, offset, count, hashToVerify);
        }

        public bool VerifyHash(byte[] buffer, int offset, int count, byte[] hashToVerify)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            return this.VerifyHashCommon(buffer, offset, count, hashToVerify);
        }

        public byte[] GetHmac(byte[] buffer)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            return this.Hmac.ComputeHash(buffer);
        }

        public byte[] GetHmac(byte[] buffer, int offset)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset < 0 || (offset > 0 && offset >= buffer.Length))
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            return this.Hmac.ComputeHash(buffer, offset, buffer.Length - offset);
        }

        public byte[] GetHmac(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset < 0 || (offset > 0 && offset >= buffer.Length))
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if (count < 0 || (offset + count) > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            return this.Hmac.ComputeHash(buffer, offset, count);
        }

        public bool VerifyHmac(byte[] buffer, byte[] hmacToVerify)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            return this.VerifyHmacCommon(buffer, 0, buffer.Length, hmacToVerify);
        }

        public bool VerifyHmac(byte[] buffer, int offset, byte[] hmacToVerify)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            // Same derived count as the matching VerifyHash overload, checked in VerifyHmacCommon.
            int count = buffer.Length - offset;
            return this.VerifyHmacCommon(buffer, offset, count, hmacToVerify);
        }

        public bool VerifyHmac(byte[] buffer, int offset, int count, byte[] hmacToVerify)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            return this.VerifyHmacCommon(buffer, offset, count, hmacToVerify);
        }

        public int HmacSizeinBytes
        {
            get
            {
                return (this.Hmac.HashSize + 7) / 8;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion
        #region private
        /// <summary>
        /// Only Hash is cleared and released; Hmac is left as it is. GC.SuppressFinalize runs on
        /// every path, so the finalizer does not run after an explicit Dispose.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (this.Hash != null)
            {
                this.Hash.Clear();
                this.Hash = null;
            }

            GC.SuppressFinalize(this);
        }

        private bool VerifyHashCommon(byte[] buffer, int offset, int count, byte[] hashToVerify)
        {
            if (offset < 0 || (offset > 0 && offset >= buffer.Length))
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if (count < 0 || (offset + count) > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (hashToVerify == null)
            {
                throw new ArgumentNullException("hashToVerify");
            }
            byte[] computedHash = Hash.ComputeHash(buffer, offset, count);
            // A length difference returns false before any byte is compared; otherwise the loop
            // returns false at the first differing byte.
            if (computedHash.Length != hashToVerify.Length)
            {
                return false;
            }

            for (int i = 0; i < computedHash.Length; i++)
            {
                if (computedHash[i] != hashToVerify[i])
                {
                    return false;
                }
            }
            return true;
        }

        private bool VerifyHmacCommon(byte[] buffer, int offset, int count, byte[] hmacToVerify)
        {
            if (offset < 0 || (offset > 0 && offset >= buffer.Length))
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if (count < 0 || (offset + count) > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (hmacToVerify == null)
            {
                throw new ArgumentNullException("hmacToVerify");
            }
            byte[] computedHmac = Hmac.ComputeHash(buffer, offset, count);
            if (computedHmac.Length != hmacToVerify.Length)
            {
                return false;
            }

            // FixedTimeEquals compares every byte whatever the position of the first difference;
            // the length check above has already handled arrays of different lengths.
            return CryptographicOperations.FixedTimeEquals(computedHmac, hmacToVerify);
        }
        #endregion
    }
}
