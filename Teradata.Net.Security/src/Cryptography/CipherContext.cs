/*
 * Builds two matching BouncyCastle cipher pipelines from a QualityOfProtection and a raw secret
 * key: one for wrapping (encryption) and one for unwrapping (decryption). The constructor picks an
 * engine, then a block mode. Non-authenticated modes then get a buffered or padding cipher. GCM,
 * AEADGCM and CCM instead get AEAD ciphers over AES. Each direction keeps its own IV: SetIV folds
 * it to the block size through ComputeIV, and Init binds it with the key. Both must run before
 * ProcessBytes or DoFinal for the new IV to take effect. Every public operation takes a
 * wrapContext flag that selects the wrap side (true) or the unwrap side (false).
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Engines;
using System;
using System.Text;

namespace Teradata.Net.Security.Cryptography
{
    /// <summary>
    /// The CipherContext is used in the wrapping, unwrapping and cryptographic protection services.
    /// BOUNCYCASTLE CipherContext.
    /// Calculates lengths, sizes, etc.
    /// </summary>
    public class CipherContext
    {
        /// <summary>
        /// Maximum key size in bytes for AES key of 256 bits.
        /// </summary>
        public const int MaxKeySizeInBytes = 32;

        /// <summary>
        /// IBlockCipher engine.
        /// </summary>
        private IBlockCipher WrapCipher;
        /// <summary>
        /// The unwrap side gets its own engine instance, so encrypting and decrypting keep separate
        /// cipher state and can run interleaved on one context.
        /// </summary>
        private IBlockCipher UnWrapCipher;

        /// <summary>
        /// BlockSize of IBlockCipher engine.
        /// </summary>
		private int _BlockSizeInBytes;

        /// <summary>
        /// IBlockCipher mode.
        /// </summary>
        private IBlockCipher WrapCipherMode;
        private IBlockCipher UnWrapCipherMode;

        /// <summary>
        /// BufferedBlockCipher of Padding.
        /// </summary>
		private BufferedBlockCipher WrapCipherPadding;
        private BufferedBlockCipher UnWrapCipherPadding;

        /// <summary>
        /// KeyParameter of our SecretKey.
        /// </summary>
        private KeyParameter KeyParameter;

        /// <summary>
        /// Initialization vector.
        /// </summary>
        private byte[] WrapIV;
        private byte[] UnWrapIV;

        /// <summary>
        /// ccmMode makes Init drop the first four IV bytes. AuthenticatedMode sends every operation
        /// to the two AEAD ciphers below instead of the padding ciphers.
        /// </summary>
        private bool ccmMode;
        private bool aeadgcmMode;
        private bool AuthenticatedMode;
        private IAeadBlockCipher AuthenticatedWrapCipher;
        private IAeadBlockCipher AuthenticatedUnWrapCipher;


        /// <summary>
        /// CipherContext Constructor.
        /// </summary>
        /// <param name="qop">QualityOfProtection reference (must support IE specification).</param>
        public CipherContext(QualityOfProtection qop, byte[] secretKey)
        {
            if (qop == null)
            {
                throw new ArgumentNullException("qop");
            }

            if (secretKey == null)
            {
                throw new ArgumentNullException("secretKey");
            }

            switch (qop.ConfidentialityAlgorithm)
            {
                // AES and Blowfish are the only names accepted. The GCM, AEADGCM and CCM modes
                // below create their own AES engines, so the engine chosen here is used only by
                // CBC, CFB, OFB and CTR.
                case "AES":
                    {
                        WrapCipher = new AesFastEngine();
                        UnWrapCipher = new AesFastEngine();
                        break;
                    }

                case "Blowfish":
                    {
                        WrapCipher = new BlowfishEngine();
                        UnWrapCipher = new BlowfishEngine();
                        break;
                    }

                default:
                    {
                        throw new PridevikException(
                            PridevikError.Instance.GetString("PridevikUnknownCryptAlg"),
                            "PridevikUnknownCryptAlg",
                        qop.ConfidentialityAlgorithm);
                    }
            }

            //
            // Verify key length.

            if (qop.KeySize > (MaxKeySizeInBytes * 8))
            {
                // KeySize is in bits and is checked against 32 * 8 = 256. For example, a KeySize
                // of 384 throws here, while 256 passes.
                throw new PridevikException(
                    PridevikError.Instance.GetString("PridevikCryptExportKeysize"),
                    "PridevikCryptExportKeysizeNumber",
                    qop.KeySize.ToString());
            }

            //
            // Create our key parameter object.

            KeyParameter = new KeyParameter(secretKey);

            //
            // Get our block size.

            BlockSizeInBytes = WrapCipher.GetBlockSize();

            // An unrecognised mode string throws in the default case, so a constructed context
            // always has either a mode cipher pair or an AEAD cipher pair.
            switch (qop.Mode)
            {
                case "CBC":
                    {
                        WrapCipherMode = new CbcBlockCipher(WrapCipher);
                        UnWrapCipherMode = new CbcBlockCipher(UnWrapCipher);
                        break;
                    }

                case "CFB":
                    {
                        // The feedback size is a full block in bits, for example 16 * 8 = 128 for
                        // AES or 8 * 8 = 64 for Blowfish.
                        WrapCipherMode = new CfbBlockCipher(WrapCipher, BlockSizeInBytes * 8);
                        UnWrapCipherMode = new CfbBlockCipher(UnWrapCipher, BlockSizeInBytes * 8);
                        break;
                    }

                case "OFB":
                    {
                        WrapCipherMode = new OfbBlockCipher(WrapCipher, BlockSizeInBytes * 8);
                        UnWrapCipherMode = new OfbBlockCipher(UnWrapCipher, BlockSizeInBytes * 8);
                        break;
                    }
                case "CTR":
                    {
                        WrapCipherMode = new SicBlockCipher(WrapCipher);
                        UnWrapCipherMode = new SicBlockCipher(UnWrapCipher);
                        // CTR overrides the caller's padding choice by writing NoPadding back into
                        // qop. As a result, the padding switch below builds a plain
                        // BufferedBlockCipher and the caller's object is changed.
                        qop.Padding = "NoPadding";
                        break;
                    }

                case "GCM":
                    {
                        AuthenticatedWrapCipher = new GcmBlockCipher(new AesFastEngine());
                        AuthenticatedUnWrapCipher = new GcmBlockCipher(new AesFastEngine());

                        AuthenticatedMode = true;

                        // BlockSizeInBytes is reset from the AEAD cipher, which for AES is 16.
                        // ComputeIV uses this value, so IVs for this mode are folded to 16 bytes.
                        BlockSizeInBytes = AuthenticatedWrapCipher.GetBlockSize();
                        break;
                    }
                case "AEADGCM":
                    {
                        AuthenticatedWrapCipher = new GcmBlockCipher(new AesFastEngine());
                        AuthenticatedUnWrapCipher = new GcmBlockCipher(new AesFastEngine());

                        AuthenticatedMode = true;
                        // The cipher setup is the same as for GCM. The only difference is the
                        // aeadgcmMode flag, which callers read through AeadGcmMode.
                        aeadgcmMode = true;

                        BlockSizeInBytes = AuthenticatedWrapCipher.GetBlockSize();
                        break;
                    }

                case "CCM":
                    {
                        AuthenticatedWrapCipher = new CcmBlockCipher(new AesFastEngine());
                        AuthenticatedUnWrapCipher = new CcmBlockCipher(new AesFastEngine());

                        AuthenticatedMode = true;
                        // In CCM mode Init passes the cipher the IV minus its first four bytes.
                        ccmMode = true;

                        BlockSizeInBytes = AuthenticatedWrapCipher.GetBlockSize();
                        break;
                    }

                default:
                    {
                        throw new PridevikException(
                            PridevikError.Instance.GetString("PridevikUnknownMode"),
                            "PridevikUnknownModeNumber",
                            qop.Mode);
                    }
            }

            //
            // Set our BufferedBlockCipher.

            if (AuthenticatedMode == false)
            {
                // PKCS5Padding is built with Pkcs7Padding, which pads to the engine's block size.
                // Any padding name other than the two listed throws.
                switch (qop.Padding)
                {
                    case "PKCS5Padding":
                        {
                            WrapCipherPadding = new PaddedBufferedBlockCipher(WrapCipherMode, new Pkcs7Padding());
                            UnWrapCipherPadding = new PaddedBufferedBlockCipher(UnWrapCipherMode, new Pkcs7Padding());
                            break;
                        }

                    case "NoPadding":
                        {
                            WrapCipherPadding = new BufferedBlockCipher(WrapCipherMode);
                            UnWrapCipherPadding = new BufferedBlockCipher(UnWrapCipherMode);
                            break;
                        }

                    default:
                        {
                            throw new PridevikException(
                                PridevikError.Instance.GetString("PridevikUnknownPadding"),
                                "PridevikUnknownPaddingNumber",
                                qop.Padding);
                        }
                }

                // A one-byte IV is zero-extended by ComputeIV to a full block, so both sides start
                // initialized with an all-zero block IV. In authenticated modes this step is
                // skipped, so WrapIV and UnWrapIV stay null until SetIV is called.
                byte[] DummyIV = new byte[1];

                SetIV(false, DummyIV);
                Init(false);

                SetIV(true, DummyIV);
                Init(true);
            }
        }

        /// <summary>
        /// Gets and sets BlockSize.
        /// </summary>
        public int BlockSizeInBytes
        {
            get
            {
                return _BlockSizeInBytes;
            }
            protected set
            {
                _BlockSizeInBytes = value;
            }
        }

        /// <summary>
        /// Gets IV.
        /// </summary>
        public byte[] GetIV(bool wrapContext)
        {
            // The copy holds the derived IV produced by ComputeIV, not the bytes last passed to
            // SetIV. Changing the copy does not affect the context.
            if (wrapContext)
            {
                // Make a copy in case the caller wants to modify it.

                byte[] tempIV = new byte[WrapIV.Length];
                Buffer.BlockCopy(WrapIV, 0, tempIV, 0, tempIV.Length);
                return (tempIV);
            }
            else
            {
                // Make a copy in case the caller wants to modify it.

                byte[] tempIV = new byte[UnWrapIV.Length];
                Buffer.BlockCopy(UnWrapIV, 0, tempIV, 0, tempIV.Length);
                return (tempIV);
            } // end if-then-else
        } // end GetIV()

        /// <summary>
        /// Sets IV.
        /// </summary>
        public void SetIV(bool wrapContext, byte[] iv)
        {
            if (iv == null)
            {
                throw new ArgumentNullException("iv");
            }

            if (wrapContext)
            {
                // Storing the IV does not reinitialize the cipher. Init(wrapContext) must follow
                // for the new IV to be used.
                WrapIV = ComputeIV(iv);
            }
            else
            {
                UnWrapIV = ComputeIV(iv);
            } // end if-then-else
        } // end SetIV()

        /// <summary>
        /// Init state.
        /// </summary>
        public void Init(bool wrapContext)
        {
            ParametersWithIV Params;

            if (wrapContext)
            {
                // The AEAD path passes a tag size of 128 bits, so each wrapped message carries a
                // 16-byte authentication tag.
                if (AuthenticatedMode)
                {
                    //
                    // Initialize our cipher.

                    if (ccmMode)
                    {
                        // CCM mode needs the first 4 bytes copied out of the iv

                        byte[] newIV = new byte[WrapIV.Length - 4];

                        // With a 16-byte derived IV, this leaves a 12-byte CCM nonce. An IV
                        // shorter than four bytes would make the length negative. BouncyCastle's
                        // CCM also limits nonce length, so the derived length must suit it.
                        Buffer.BlockCopy(WrapIV, 4, newIV, 0, WrapIV.Length - 4);

                        AeadParameters ccmparams = new AeadParameters(KeyParameter, 128, newIV);

                        AuthenticatedWrapCipher.Init(true, ccmparams);
                    }
                    else
                    {
                        // GCM takes the whole derived IV, 16 bytes for AES, as its nonce.
                        AeadParameters Parameters = new AeadParameters(KeyParameter, 128, WrapIV);
                        AuthenticatedWrapCipher.Init(true, Parameters);
                    }
                }
                else
                {
                    //
                    // Create our parameters.

                    Params = new ParametersWithIV(KeyParameter, WrapIV, 0, WrapIV.Length);

                    //
                    // Initialize our cipher.

                    WrapCipherPadding.Init(true, Params);
                }
            }
            else
            {
                // The unwrap side mirrors the wrap side with forEncryption set to false. The CCM
                // and GCM nonces are derived the same way, so they match only when both sides set
                // the same IV.
                if (AuthenticatedMode)
                {
                    //
                    // Initialize our cipher.

                    if (ccmMode)
                    {
                        // CCM mode needs the first 4 bytes copied out of the iv

                        byte[] newIV = new byte[UnWrapIV.Length - 4];

                        Buffer.BlockCopy(UnWrapIV, 4, newIV, 0, UnWrapIV.Length - 4);

                        AeadParameters ccmparams = new AeadParameters(KeyParameter, 128, newIV);

                        AuthenticatedUnWrapCipher.Init(false, ccmparams);
                    }
                    else
                    {
                        AeadParameters Parameters = new AeadParameters(KeyParameter, 128, UnWrapIV);
                        AuthenticatedUnWrapCipher.Init(false, Parameters);
                    }
                }
                else
                {
                    //
                    // Create our parameters.

                    Params = new ParametersWithIV(KeyParameter, UnWrapIV, 0, UnWrapIV.Length);

                    //
                    // Initialize our cipher.

                    UnWrapCipherPadding.Init(false, Params);
                }
            } // end if-then-else
        } // end Init()

        /// <summary>
        /// Get output size.
        /// </summary>
        public int GetOutputSize(bool wrapContext, int bufferSize)
        {
            // The size depends on direction and mode. For example, wrapping 20 bytes in GCM
            // reports 20 + 16 = 36, because the tag is added. Unwrapping in an AEAD mode subtracts
            // the tag instead. In padded CBC with AES, wrapping 20 bytes reports 32.
            if (wrapContext)
            {
                if (AuthenticatedMode)
                {
                    return AuthenticatedWrapCipher.GetOutputSize(bufferSize);
                }
                return (WrapCipherPadding.GetOutputSize(bufferSize));
            }
            else
            {
                if (AuthenticatedMode)
                {
                    return AuthenticatedUnWrapCipher.GetOutputSize(bufferSize);
                }
                return (UnWrapCipherPadding.GetOutputSize(bufferSize));
            }
        }

        /// <summary>
        /// Process bytes.
        /// </summary>
        public int ProcessBytes(bool wrapContext, byte[] input, int inOff, int length, byte[] output, int outOff)
        {
            // The return value is the number of bytes written to output. It can be smaller than
            // length because the ciphers hold incomplete blocks until more input or DoFinal
            // arrives.
            if (wrapContext)
            {
                if (AuthenticatedMode)
                {
                    return AuthenticatedWrapCipher.ProcessBytes(input, inOff, length, output, outOff);
                }
                return (WrapCipherPadding.ProcessBytes(input, inOff, length, output, outOff));
            }
            else
            {
                if (AuthenticatedMode)
                {
                    return AuthenticatedUnWrapCipher.ProcessBytes(input, inOff, length, output, outOff);
                }
                return (UnWrapCipherPadding.ProcessBytes(input, inOff, length, output, outOff));
            }
        }

        /// <summary>
        /// Do final with buffer.
        /// </summary>
        public int DoFinal(bool wrapContext, byte[] input, int inOff, int length, byte[] output, int outOff)
        {
            if (wrapContext)
            {
                if (AuthenticatedMode)
                {
                    // The AEAD DoFinal takes no input, so the input is first pushed through
                    // ProcessBytes. The final block and tag are then written right after the bytes
                    // already produced. For example, 20 plaintext bytes in GCM give a total of 36.
                    int len = ProcessBytes(wrapContext,  input, inOff, length, output, outOff);
                    return len + AuthenticatedWrapCipher.DoFinal(output, outOff + len);
                }
                // The buffered cipher takes the remaining input and finishes in one call. For
                // PKCS5Padding this adds padding on wrap and strips it on unwrap.
                return (WrapCipherPadding.DoFinal(input, inOff, length, output, outOff));
            }
            else
            {
                if (AuthenticatedMode)
                {
                    // On unwrap, DoFinal checks the authentication tag. A mismatch throws from
                    // BouncyCastle, and no total is returned.
                    int len =  ProcessBytes(wrapContext, input, inOff, length, output, outOff);
                    return  len + AuthenticatedUnWrapCipher.DoFinal(output, outOff + len);
                }
                return (UnWrapCipherPadding.DoFinal(input, inOff, length, output, outOff));
            }
        }


        /// <summary>
        /// Do final without buffer.
        /// </summary>
        public int DoFinal(bool wrapContext, byte[] output, int outOff)
        {
            if (wrapContext)
            {
                if (AuthenticatedMode)
                {
                    // Flushes only data already buffered by earlier ProcessBytes calls. In AEAD
                    // modes this is also where the tag is written on wrap or verified on unwrap.
                    return  AuthenticatedWrapCipher.DoFinal(output, outOff);
                }
                return (WrapCipherPadding.DoFinal(output, outOff));
            }
            else
            {
                if (AuthenticatedMode)
                {
                    return AuthenticatedUnWrapCipher.DoFinal(output, outOff);
                }
                return (UnWrapCipherPadding.DoFinal(output, outOff));
            }
        }

        /// <summary>
        ///  Gets and sets AuthenicatedMode flag.
        /// </summary>
        public bool AuthenicatedMode
        {
            get
            {
                return AuthenticatedMode;
            }
            // The setter only changes which cipher pair the operations use and builds no cipher.
            // Its value must therefore match the mode chosen in the constructor.
            set
            {
                AuthenticatedMode = value;
            }
        }

        /// <summary>
        ///  Gets and sets AeadGcmMode flag.
        /// </summary>
        public bool AeadGcmMode
        {
            get
            {
                return aeadgcmMode;
            }
            // Setting this flag changes no cipher state inside this class.
            set
            {
                aeadgcmMode = value;
            }
        }

        /// <summary>
        /// Computes IV.
        /// </summary>
        private byte[] ComputeIV(byte[] ivOriginal)
        {
			// The derived IV always has exactly BlockSizeInBytes bytes. A shorter input is copied
			// to the front and the rest stays zero; for example, a 12-byte IV with AES gets four
			// trailing zero bytes.
			byte[] ivDerived = new byte[BlockSizeInBytes];

            if (ivOriginal.Length <= ivDerived.Length)
            {
                //
                // Copy over.

                Buffer.BlockCopy(ivOriginal, 0, ivDerived, 0, ivOriginal.Length);
            }
            else
            {
                //
                // The fun begins - compress sum.

                Buffer.BlockCopy(ivOriginal, 0, ivDerived, 0, ivDerived.Length);

                int i = 0;

                // Input bytes past the first block are added byte by byte onto the derived IV,
                // wrapping modulo 256. For example, with a 16-byte block and a 20-byte IV, bytes
                // 16 to 19 are added onto positions 0 to 3.
                for (int j = ivDerived.Length; j < ivOriginal.Length; j++)
                {
                    ivDerived[i++] += (ivOriginal[j]);
                    // The index wraps so that longer inputs fold again from the start. For
                    // example, with a 40-byte IV, bytes 16 to 31 land on positions 0 to 15 and
                    // bytes 32 to 39 land on positions 0 to 7.
                    i %= ivDerived.Length;
                }
            } // end if - then - else

            return (ivDerived);
        } // end ComputeIV()
    } // end class
} // end namespace
