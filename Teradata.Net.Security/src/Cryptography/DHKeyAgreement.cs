/*
 * Performs a Diffie-Hellman key agreement over a caller-supplied prime P and generator G, both
 * passed as unsigned big-endian byte arrays. Each constructor first checks and stores P, G and the
 * key size through DhKeyAgreementCommon. It then either draws a random private exponent or takes
 * one from the caller. GeneratePublicKey and ComputeSharedSecretKey raise G, or the peer's value,
 * to that exponent modulo P. Every number is reversed between big-endian and the little-endian
 * form BigInteger uses, and both outputs are fitted to exactly DHKeySize bytes, the length of P.
 */
using System;
using System.Linq;
using System.Text;
using Teradata.Net.Security.DerEncoding;
using System.Security.Cryptography;
using System.Numerics;

namespace Teradata.Net.Security.Cryptography
{
    public class DHKeyAgreement
    {
        private BigInteger PKey;
        private BigInteger GKey;
        private BigInteger PrivateKey;
        private BigInteger SharedSecretKey;
        private BigInteger PublicKey;

        /// <summary>
        /// Byte length of P, set by DhKeyAgreementCommon to 64, 80, 128 or 256; every array
        /// returned by this class has this length.
        /// </summary>
        private int _DhKeySize;

        /// <summary>
        /// Constructor for Initiator and Acceptors
        /// Initiator Uses this Constructor
        /// </summary>
        /// <param name="paraP"></param>
        /// <param name="paraG"></param>
        public DHKeyAgreement(byte[] paraP, byte[] paraG)
        {
            // P and G are checked before the private key is drawn, so an unsupported size throws
            // without using the random generator.
            this.DhKeyAgreementCommon(paraP, paraG);

            // 64 nonzero random bytes give a private exponent of at most 512 bits whatever the
            // size of P. Because no byte is zero, the top byte is at least 1, so the exponent has
            // between 505 and 512 bits.
            byte[] PrivateKeyBytes = new byte[64];
            RNGCryptoServiceProvider Rng = new RNGCryptoServiceProvider();
            try
            {
                Rng.GetNonZeroBytes(PrivateKeyBytes);

                // a trailing 0 byte keeps the little-endian value from being read as negative
                PrivateKey = new BigInteger((PrivateKeyBytes.Reverse().Concat(new byte[] { 0 })).ToArray());
            }
            catch (Exception e)
            {
                // Any failure while drawing the key is reported as a PridevikException carrying
                // the inner exception text.
                throw new PridevikException(PridevikError.Instance.GetString("PridevikDHGeneratePrivateKey"),
                      "PridevikDHGeneratePrivateKeyNumber", e.ToString());
            }
        }

        /// <summary>
        /// Comstructor for Acceptors
        /// Acceptor Uses this constructor
        /// </summary>
        /// <param name="privateKey"></param>
        /// <param name="paraP"></param>
        /// <param name="paraG"></param>
        public DHKeyAgreement(byte[] privateKey, byte[] paraP, byte[] paraG)
        {
            // P and G are validated before the null check on privateKey, so a bad P or G is
            // reported even when privateKey is also null.
            this.DhKeyAgreementCommon(paraP, paraG);
            if (privateKey == null)
            {
                throw new ArgumentNullException("privateKey");
            }

            // The caller's key is read as an unsigned big-endian number; leading zero bytes are
            // allowed and only make it smaller.
            PrivateKey = new BigInteger((privateKey.Reverse().Concat(new byte[] { 0 })).ToArray());
        }


        /// <summary>
        /// Gets and Sets the DH Key Size
        /// </summary>
        public int DHKeySize
        {
            get
            {
                return this._DhKeySize;
            }
            private set
            {
                this._DhKeySize = value;
            }
        }
        /// <summary>
        /// Generate Public Key
        /// </summary>
        /// <returns></returns>
        public byte[] GeneratePublicKey()
        {
            byte[] PublicKeyBytes = null;
            try
            {
                //big.Endian
                PublicKey = BigInteger.ModPow(GKey, PrivateKey, PKey);
                // ToByteArray gives little-endian two's complement, so a value whose top bit is
                // set gets an extra 0x00 sign byte; reversing moves that byte to the front, where
                // the check below strips it.
                PublicKeyBytes = PublicKey.ToByteArray();
                Array.Reverse(PublicKeyBytes);

            }
            catch (Exception e)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikDHGeneratePublicKey"),
                      "PridevikDHGeneratePublicKeyNumber", e.ToString());
            }
            byte[] Retbytes = new byte[this.DHKeySize];
            // Only one leading zero is removed, which is the most ToByteArray adds. Example: with
            // a 128-byte P, a 1024-bit result with its top bit set comes out as 129 bytes, loses
            // the 0x00 and fills Retbytes exactly.
            if (PublicKeyBytes != null && PublicKeyBytes[0] == 0)
            {
                //remove the first 0
                PublicKeyBytes = PublicKeyBytes.Skip(1).ToArray();
            }
            //Fit the result to the key size: either do a block copy (discarding the MSBs)
            //or right shift (pad with 0s at the MSBs)

            if (PublicKeyBytes != null && PublicKeyBytes.Length > DHKeySize)
            {
                Buffer.BlockCopy(PublicKeyBytes, 0, Retbytes, 0, DHKeySize);
            }
            else if (PublicKeyBytes != null && PublicKeyBytes.Length < DHKeySize)
            {
                // Shorter results are right-aligned and padded with leading zeros: a 126-byte
                // value lands at offset 2 of a 128-byte array, so the big-endian value is
                // unchanged.
                Buffer.BlockCopy(PublicKeyBytes, 0, Retbytes, DHKeySize - PublicKeyBytes.Length, PublicKeyBytes.Length);
            }
            else if (PublicKeyBytes != null)
            {
                Buffer.BlockCopy(PublicKeyBytes, 0, Retbytes, 0, DHKeySize);
            }

            return Retbytes;
        }

        /// <summary>
        /// Computes the Shared Secret Key
        /// </summary>
        /// <param name="peerPublicKey"></param>
        /// <returns></returns>
        public byte[] ComputeSharedSecretKey(byte[] peerPublicKey)
        {
            byte[] SharedSecretKeyBytes = null;

            if (peerPublicKey == null)
            {
                throw new ArgumentNullException("peerPublicKey");
            }

            // The peer value is read as unsigned big-endian, with the same appended zero byte as P
            // and G so it is never negative.
            BigInteger PeerPublicKeyBigInreger = new BigInteger((peerPublicKey.Reverse().Concat(new byte[] { 0 })).ToArray());
            // the peer's public value must lie strictly between 1 and P-1
            if (PeerPublicKeyBigInreger <= BigInteger.One || PeerPublicKeyBigInreger >= PKey - BigInteger.One)
            {
                // This range check runs before any exponentiation and throws
                // ArgumentOutOfRangeException, not a PridevikException.
                throw new ArgumentOutOfRangeException("peerPublicKey");
            }
            try
            {
                SharedSecretKey = BigInteger.ModPow(PeerPublicKeyBigInreger, PrivateKey, PKey);
                SharedSecretKeyBytes = SharedSecretKey.ToByteArray();
                Array.Reverse(SharedSecretKeyBytes);

            }
            catch (Exception e)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikDHComputeSharedSecretKey"),
                      "PridevikDHComputeSharedSecretKeyNumber", e.ToString());
            }
            byte[] Retbytes = new byte[this.DHKeySize];

            // As in GeneratePublicKey, the sign byte is dropped and a shorter result is
            // right-aligned into DHKeySize bytes.
            if (SharedSecretKeyBytes != null && SharedSecretKeyBytes[0] == 0)
            {
                //remove the first 0
                SharedSecretKeyBytes = SharedSecretKeyBytes.Skip(1).ToArray();
            }

            if (SharedSecretKeyBytes != null && SharedSecretKeyBytes.Length > DHKeySize)
            {
                Buffer.BlockCopy(SharedSecretKeyBytes, 0, Retbytes, 0, SharedSecretKeyBytes.Length);
            }
            else if (SharedSecretKeyBytes != null && SharedSecretKeyBytes.Length < DHKeySize)
            {
                Buffer.BlockCopy(SharedSecretKeyBytes, 0, Retbytes, DHKeySize - SharedSecretKeyBytes.Length, SharedSecretKeyBytes.Length);
            }
            else if (SharedSecretKeyBytes != null)
            {
                Buffer.BlockCopy(SharedSecretKeyBytes, 0, Retbytes, 0, DHKeySize);
            }
            return Retbytes;
        }

        private void DhKeyAgreementCommon(byte[] paraP, byte[] paraG)
        {
            if (paraP == null)
            {
                throw new ArgumentNullException("paraP");
            }
            if (paraP.Length == 0)
            {
                throw new ArgumentOutOfRangeException("paraP");
            }
            if (paraG == null)
            {
                throw new ArgumentNullException("paraG");
            }
            if (paraG.Length == 0)
            {
                throw new ArgumentOutOfRangeException("paraG");
            }
            // Sizes are checked in bits: 512, 640, 1024 and 2048 correspond to P arrays of 64, 80,
            // 128 and 256 bytes, and any other length throws with "P" as the detail.
            switch ((paraP.Length * 8))
            {
                case 512:
                case 640:
                case 1024:
                case 2048:
                    this.DHKeySize = paraP.Length;
                    break;
                default:
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikDHInvalidKeySize"),
                      "PridevikDHInvalidKeySizeNumber", "P");
            }
            // G must be exactly as long as P, so a small generator such as 2 has to be passed
            // left-padded with zeros to the full width.
            if (paraP.Length != paraG.Length)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikDHInvalidKeySize"),
                      "PridevikDHInvalidKeySizeNumber", "G");
            }

            //reverse the array to reconstruct the number to endian suitable form
            PKey = new BigInteger((paraP.Reverse().Concat(new byte[] { 0 })).ToArray());
            GKey = new BigInteger((paraG.Reverse().Concat(new byte[] { 0 })).ToArray());
        }
    }
}
