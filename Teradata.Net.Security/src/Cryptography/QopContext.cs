/*
 * Protects the messages of one session, sealing outgoing data and checking incoming data with the
 * cipher and digest contexts built from the QualityOfProtection given at construction. Wrap and
 * Unwrap write and read a flat layout of payload, digest and a 16-byte token header. That layout
 * has a basic form, which uses a zero IV, and an extended form, which binds the digest to a hash
 * of the secret key and uses the header as the IV. NewWrap and NewUnwrap use the same contexts but
 * pack the result into an ASN1WrapToken with a separate HMAC and authentication tag. The shared
 * TdatSequenceNumber stamps the extended and ASN.1 outgoing tokens and is advanced by each
 * extended Unwrap and each NewUnwrap, after CheckTokenSequence has set replay flags on the message
 * property.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Teradata.Net.Security.Mechanisms;
using Teradata.Net.Security.Crypto;
namespace Teradata.Net.Security.Cryptography
{
     
    public class QopContext : IDisposable
    {
        /// <summary>
        /// Digest of the session key. The extended formats put it in the digest slot while hashing
        /// and then replace it with the result.
        /// </summary>
        private byte[] HashSecretKey;
        /// <summary>
        /// Byte length of the token header that trails Wrap output and that Unwrap parses from the
        /// end of its input, and of the tag NewWrap splits off in authenticated mode.
        /// </summary>
        private int AuthTagLen = 16;
        private CipherContext CipherCtx;
        private DigestContext DigestCtx;
        /// <summary>
        /// Caller-supplied counters held by reference, so increments made here are seen by every
        /// other holder of the same object.
        /// </summary>
        private TdatSequenceNumber MySessionSeqNum;
        /// <summary>
        /// These two flags are passed to CheckTokenSequence on each extended or ASN.1 unwrap; they
        /// only choose which flags get set and never make an unwrap throw.
        /// </summary>
        private bool _RequestReplayDetection;
        private bool _RequestSequenceDetection;

        /// <summary>
        /// Initialises the cipher in both directions at once and derives HashSecretKey from the
        /// same key the cipher uses.
        /// </summary>
        public QopContext(QualityOfProtection qop, byte[] secretKey, bool RequestReplayDetection, bool RequestSequenceDetection, TdatSequenceNumber SessionSeqNum)
        {
            CipherCtx = new CipherContext(qop, secretKey);
            CipherCtx.Init(true); // Encryption
            CipherCtx.Init(false);  // Decryption

            DigestCtx = new DigestContext(qop);
            HashSecretKey = DigestCtx.GetHash(secretKey, 0, secretKey.Length);
            _RequestReplayDetection = RequestReplayDetection;
            _RequestSequenceDetection = RequestSequenceDetection;
            this.MySessionSeqNum = SessionSeqNum;
        }
        /// <summary>
        /// Same as the first constructor, except that HashSecretKey comes from secretKeyForHash, so
        /// the digest key can differ from the cipher key.
        /// </summary>
        public QopContext(QualityOfProtection qop, byte[] secretKey, byte[] secretKeyForHash, bool RequestReplayDetection, bool RequestSequenceDetection, TdatSequenceNumber SessionSeqNum)
        {
            CipherCtx = new CipherContext(qop, secretKey);
            CipherCtx.Init(true); // Encryption
            CipherCtx.Init(false);  // Decryption
            DigestCtx = new DigestContext(qop);
            HashSecretKey = DigestCtx.GetHash(secretKeyForHash, 0, secretKeyForHash.Length);

            _RequestReplayDetection = RequestReplayDetection;
            _RequestSequenceDetection = RequestSequenceDetection;
            this.MySessionSeqNum = SessionSeqNum;

        }
        /// <summary>
        /// New constructor to allow ASN1 encoding of EIField
        /// </summary>
        public QopContext(QualityOfProtection qop, byte[] secretKey, bool RequestReplayDetection, bool RequestSequenceDetection, TdatSequenceNumber SessionSeqNum, bool ASN1Flag)
        {
            // In this branch the digest context gets the key itself, neither cipher direction is
            // initialised and HashSecretKey stays unset. NewWrap and NewUnwrap set the IV and call
            // Init before each use and never read HashSecretKey, while the extended branches of
            // Wrap and Unwrap do read it.
            if (ASN1Flag == true)
            {
                CipherCtx = new CipherContext(qop, secretKey);
                DigestCtx = new DigestContext(qop, secretKey);

                _RequestReplayDetection = RequestReplayDetection;
                _RequestSequenceDetection = RequestSequenceDetection;
                MySessionSeqNum = SessionSeqNum;
            }
            else // old constructor
            {
                // Same steps as the first constructor.
                CipherCtx = new CipherContext(qop, secretKey);
                CipherCtx.Init(true); // Encryption
                CipherCtx.Init(false);  // Decryption
                DigestCtx = new DigestContext(qop);
                HashSecretKey = DigestCtx.GetHash(secretKey, 0, secretKey.Length);
                _RequestReplayDetection = RequestReplayDetection;
                _RequestSequenceDetection = RequestSequenceDetection;
                MySessionSeqNum = SessionSeqNum;
            }
        }
        /// <summary>
        /// [Finalizer for the QopContext class.
        /// ]
        /// </summary>
        ~QopContext()
        {
            // Runs only if Dispose was never called, because Dispose suppresses finalisation.
            Dispose(false);
        }
        /// <summary>
        /// [Unwrap outputs decrypted plaintext (TDAT_TOKENDEF_INITIATORCONTEXTTOKEN) and message properties of a CIPHER_CONTEXT_HANDLE blob from the associated mechanism-specific Cipher Suite.
        /// ]
        /// </summary>
        /// <param name="buffer">[The buffer.
        /// ]</param>
        /// <param name="offset">[The offset.
        /// ]</param>
        /// <param name="count">[The number of.
        /// ]</param>
        /// <param name="messageProperty">[The message property.
        /// ]</param>
        /// <param name="outputOffset">[The output offset.
        /// ]</param>
        /// <param name="tokenDefinition">[The token definition.
        /// ]</param>
        /// <param name="expectedVersion">[The version.
        /// ]</param>
        /// <returns>[The PridevikBuffer.
        /// ]</returns>
        public virtual byte[] Unwrap(byte[] buffer, int offset, int count, PridevikMessageProperty messageProperty, int outputOffset,
            TdatTokenDefinition tokenDefinition, TdatTokenVersion expectedVersion)
        {
            byte[] output = null;

            #region Parameter Checks

            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            if (messageProperty == null)
            {
                throw new ArgumentNullException("messageProperty");
            }

            if (tokenDefinition == null)
            {
                throw new ArgumentNullException("tokenDefinition");
            }

            // At least AuthTagLen + 1 bytes are needed, because the last AuthTagLen bytes of the
            // span are always parsed as the token header below.
            if (count <= AuthTagLen)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            // Rejects a span that runs past the end of buffer; the second test applies the same
            // length floor to the space left after offset.
            if (((buffer.Length - offset) < count) ||
                ((buffer.Length - offset) <= AuthTagLen))
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            #endregion

            byte[] plaintextHash = null;
            int bytesUpdated;
            int bytesFinalized;

            // The header is parsed starting AuthTagLen bytes before the end of the span. For
            // offset 0 and count 100 it starts at byte 84, and bytes 0 to 83 hold the protected
            // payload.
            TdatToken tokenHeader = new TdatToken(tokenDefinition, buffer, (offset + count) - AuthTagLen);

            // Version and message type are checked before any decryption, so a wrong header fails
            // without touching the cipher.
            if (tokenHeader.Version != expectedVersion)
            {
                throw new PridevikException(PridevikError.Instance.GetString("TdatTokenUnexpectedVersion"),
                    "TdatTokenUnexpectedVersionNumber", tokenHeader.Version + " / " + expectedVersion);
            }

            if (!tokenDefinition.IsLegalWrapMessageType(tokenHeader.MessageType))
            {
                throw new PridevikException(PridevikError.Instance.GetString("TdatTokenUnexpectedMessageType"),
                    "TdatTokenUnexpectedMessageType", tokenHeader.MessageType.ToString());
            }
            messageProperty.QualityOfProtection = (int)tokenHeader.QopIndex;

            // Confidentiality
            if ((tokenHeader.Flags & TdatTokenAttributes.Bit2) == TdatTokenAttributes.Bit2)
            {
                // Bit2 in the header flags selects the decrypting path; Privacy tells the caller
                // which protection the sender applied.
                messageProperty.Privacy = true;
                if (!tokenHeader.IsExtendedFormat)
                {
                    // Use zero IV so that all messages with the same data are encrypted to the same Cipher Text and
                    // can thus be check for duplication.
                    CipherCtx.SetIV(false, new byte[CipherCtx.BlockSizeInBytes]);
                    // Init follows SetIV so that the decryptor restarts with the zero IV instead
                    // of carrying earlier state.
                    CipherCtx.Init(false);

                    // create buffer
                    byte[] tempDecryptedData = new byte[count - AuthTagLen];

                    /*
                     * decrypt data buffer:
                     */
                    bytesUpdated = CipherCtx.ProcessBytes(false, buffer, offset, count - AuthTagLen, tempDecryptedData, 0);

                    // DoFinal writes after the bytesUpdated already produced, and the two counts
                    // together give the decrypted length used for the hash split below.
                    bytesFinalized = CipherCtx.DoFinal(false, tempDecryptedData, bytesUpdated);

                    // The decrypted data is the plaintext followed by its digest, as written by
                    // the basic privacy branch of Wrap. If 68 bytes decrypt and HashSizeInBytes is
                    // 32, the plaintext is the first 36 bytes.
                    int plaintextLength = bytesUpdated + bytesFinalized - DigestCtx.HashSizeInBytes; /* length of decrypted message */

                    /*
                     * extract the hash
                     */
                    plaintextHash = new byte[DigestCtx.HashSizeInBytes];
                    Buffer.BlockCopy(tempDecryptedData, plaintextLength, plaintextHash, 0, plaintextHash.Length);

                    /*
                     * verify plaintext:
                     */
                    if (!DigestCtx.VerifyHash(tempDecryptedData, 0, plaintextLength, plaintextHash))
                    {
                        throw new PridevikException(PridevikError.Instance.GetString("PridevikUnwrapIntegrityError"),
                            "PridevikUnwrapIntegrityErrorNumber");
                    }

                    /*
                     * copy only the desired output
                     */
                    output = new byte[outputOffset + plaintextLength];
                    // The result starts with outputOffset zero bytes, which leaves the caller room
                    // to put its own data in front; only the plaintext follows.
                    Buffer.BlockCopy(tempDecryptedData, 0, output, outputOffset, plaintextLength);
                }
                else if (tokenHeader.IsExtendedFormat == true)
                {
                    // The extended format takes its IV from the serialized header received at the
                    // end of the span, the same bytes Wrap used as the IV when it encrypted.
                    CipherCtx.SetIV(false, tokenHeader.GetToken());
                    CipherCtx.Init(false);

                    // create buffer
                    byte[] tempDecryptedData = new byte[(count - AuthTagLen)];

                    /*
                     * decrypt data buffer:
                     */
                    // call DoFinal directly, because we don't need to update the buffer with ProcessBytes
                    bytesFinalized = CipherCtx.DoFinal(false, buffer, offset, (count - AuthTagLen), tempDecryptedData, 0);
                    // The decrypted layout is message, digest, then a copy of the header. If 100
                    // bytes decrypt and the digest is 32 bytes, the message is the first 52 bytes,
                    // the digest the next 32 and the header copy the last 16.
                    int responseMessageLength = bytesFinalized - DigestCtx.HashSizeInBytes - AuthTagLen;

                    /*
                     * extract the hash
                     */
                    plaintextHash = new byte[DigestCtx.HashSizeInBytes];
                    Buffer.BlockCopy(tempDecryptedData, responseMessageLength, plaintextHash, 0, plaintextHash.Length);

                    /*
                     * verify plaintext:
                     */
                    Buffer.BlockCopy(HashSecretKey, 0, tempDecryptedData, responseMessageLength, HashSecretKey.Length);
                    // Just before this check the received digest is overwritten in place by
                    // HashSecretKey. This rebuilds the message, key hash and header sequence that
                    // Wrap hashed, so the digest is recomputed over the whole decrypted block.
                    if (!DigestCtx.VerifyHash(tempDecryptedData, 0, bytesFinalized, plaintextHash))
                    {
                        throw new PridevikException(PridevikError.Instance.GetString("PridevikUnwrapIntegrityError"),
                            "PridevikUnwrapIntegrityErrorNumber");
                    }

                    /* Now offset into buffer by hashlength and check auth tag */
                    if (!tokenHeader.VerifyToken(tempDecryptedData, bytesFinalized - AuthTagLen))
                    {
                        // Reached when the header copy decrypted from inside the ciphertext
                        // differs from the clear header at the end of the span; this check ties
                        // the visible header to the encrypted content.
                        throw new PridevikException(PridevikError.Instance.GetString("PridevikUnwrapIntegrityError"),
                            "PridevikUnwrapIntegrityErrorNumber");
                    }

                    /*
                     * examine token attributes:
                     */
                    this.CheckTokenSequence(messageProperty, tokenHeader, _RequestReplayDetection, _RequestSequenceDetection);
                    // The expected peer number goes up by one for each accepted token, whatever
                    // number the token carried and whatever flags were set above.
                    MySessionSeqNum.PeerSequenceNumber++;

                    /*
                     * copy only the desired output
                     */
                    output = new byte[outputOffset + responseMessageLength];
                    Buffer.BlockCopy(tempDecryptedData, 0, output, outputOffset, responseMessageLength);
                }

            }
            else // Integrity-only
            {
                // Without Bit2 the payload arrives in the clear and only its digest is checked.
                messageProperty.Privacy = false;
                /*
                 * examine token attributes:
                 */
                int hashSize = DigestCtx.HashSizeInBytes;
                // The input is laid out as plaintext, digest, header. With count 100 and a 32-byte
                // digest, the plaintext is 52 bytes, the digest 32 and the header 16.
                int plaintextLength = count - hashSize - AuthTagLen;

                output = new byte[plaintextLength + outputOffset]; /* initialize the output */
                // The plaintext is copied out before any check, but output is returned only if the
                // check for this format passes.
                Buffer.BlockCopy(buffer, offset, output, outputOffset, plaintextLength); /* copy the plaintext into the output */

                /* verify hashed plaintext */
                byte[] hash = new byte[hashSize];
                Buffer.BlockCopy(buffer, offset + plaintextLength, hash, 0, hashSize);

                if (!tokenHeader.IsExtendedFormat)
                {
                    // The basic format hashes the plaintext alone, as the non-extended integrity
                    // branch of Wrap does.
                    if (!DigestCtx.VerifyHash(buffer, offset, plaintextLength, hash))
                    {
                        throw new PridevikException(PridevikError.Instance.GetString("PridevikUnwrapIntegrityError"),
                            "PridevikUnwrapIntegrityErrorNumber");
                    }
                }
                else if (tokenHeader.IsExtendedFormat == true)
                {
                    Buffer.BlockCopy(buffer, offset, output, outputOffset, 0);

                    // Sequence flags and the peer counter are updated here, before the digest
                    // check below.
                    this.CheckTokenSequence(messageProperty, tokenHeader, _RequestReplayDetection, _RequestSequenceDetection);
                    MySessionSeqNum.PeerSequenceNumber++;

                    byte[] tmphash = new byte[DigestCtx.HashSizeInBytes];
                    // The received digest is saved, and then HashSecretKey is written over it
                    // inside the caller's buffer, so on return those bytes of buffer no longer
                    // hold the received digest.
                    Buffer.BlockCopy(buffer, offset + count - AuthTagLen - DigestCtx.HashSizeInBytes, tmphash, 0, tmphash.Length);
                    Buffer.BlockCopy(HashSecretKey, 0, buffer, offset + count - AuthTagLen - DigestCtx.HashSizeInBytes, DigestCtx.HashSizeInBytes);

                    // Checked over the whole span including the header, matching the extended
                    // integrity branch of Wrap, which hashes payload, key hash and header
                    // together.
                    if (!DigestCtx.VerifyHash(buffer, offset, count, tmphash))
                    {
                        throw new PridevikException(PridevikError.Instance.GetString("PridevikUnwrapIntegrityError"),
                            "PridevikUnwrapIntegrityErrorNumber");
                    }

                }

            }

            return output;
        }
        /// <summary>
        /// [Wrap takes serialized context data and returns encrypted and "MAC'ed"
        /// data and message properties.
        /// ]
        /// </summary>
        /// <param name="input">[The input message.
        /// ]</param>
        /// <param name="offset">[The input offset.
        /// ]</param>
        /// <param name="count">[The size of the message.
        /// ]</param>
        /// <param name="messageProperty">[The message property.
        /// ]</param>
        /// <param name="tokenHeader">[The token header.
        /// ]</param>
        /// <param name="outputOffset">[The output offset.
        /// ]</param>
        /// <returns>[The PridevikBuffer.
        /// ]</returns>
        public virtual byte[] Wrap(byte[] input, int offset, int count, PridevikMessageProperty messageProperty,
            TdatToken tokenHeader, int outputOffset)
        {
            byte[] output = null;

            #region Parameter Checks
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (messageProperty == null)
            {
                throw new ArgumentNullException("messageProperty");
            }

            if (tokenHeader == null)
            {
                throw new ArgumentNullException("tokenHeader");
            }

            // Only the upper bound is checked; unlike Unwrap, no minimum count is required.
            if ((input.Length - offset) < count)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            #endregion

            if (messageProperty.Privacy)
            {
                #region BaseROEsque
                // Basic format: the plaintext's digest is encrypted together with it under a zero
                // IV, and the clear header is appended after the ciphertext, which is the layout
                // Unwrap's basic privacy branch reads. The basic branches keep the SequenceNumber
                // the caller set and leave MySequenceNumber unchanged.
                if (!tokenHeader.IsExtendedFormat)
                    {
                        /*
                         * generate the hash
                         */
                        byte[] hash = DigestCtx.GetHash(input, offset, count);

                        /*
                         * encrypt with a zero IV
                         */
                        CipherCtx.SetIV(true, new byte[CipherCtx.BlockSizeInBytes]);
                        CipherCtx.Init(true);

                        /*
                         * allocate output
                         */
                        int outLen = CipherCtx.GetOutputSize(true, count + hash.Length);

                        // Space for the leading outputOffset bytes, the ciphertext of plaintext
                        // plus digest as sized by the cipher, and the trailing header.
                        output = new byte[outputOffset + outLen + AuthTagLen];

                        /*
                         * encrypt plaintext and hash
                         */
                        int bytesInput = CipherCtx.ProcessBytes(true, input, offset, count, output, outputOffset);
                        // Each ProcessBytes call writes directly after the output of the previous
                        // call, so plaintext and digest form one continuous encrypted stream.
                        int bytesHash = CipherCtx.ProcessBytes(true, hash, 0, hash.Length, output, outputOffset + bytesInput);
                        // MessageLength is then set from the real ciphertext size before GetToken
                        // serializes the header, so here it excludes the header; the basic
                        // integrity branch counts the header as well.
                        int bytesFinalized = CipherCtx.DoFinal(true, output, outputOffset + bytesInput + bytesHash);

                        /*
                         * update the token attributes before we add it
                         */
                        tokenHeader.MessageLength = (uint)(bytesInput + bytesHash + bytesFinalized);

                        /*
                         * add the token attributes
                         */
                        Buffer.BlockCopy(tokenHeader.GetToken(), 0, output, outputOffset + bytesInput + bytesHash + bytesFinalized, AuthTagLen);

                        /*
                         * done
                         */
                    }
                    else if (tokenHeader.IsExtendedFormat == true)
                    {
                        // Before encryption the layout is message, HashSecretKey, header. With
                        // count 20 and a 32-byte digest, dataLen is 68, and tempBuffer is whatever
                        // size the cipher reports for 68 bytes.
                        int dataLen = count + DigestCtx.HashSizeInBytes + AuthTagLen;
                        byte[] tempBuffer = new byte[CipherCtx.GetOutputSize(true, dataLen)];
                        Buffer.BlockCopy(input, offset, tempBuffer, 0, count);

                        // The key hash fills the digest slot while hashing, which binds the digest
                        // to the session key; Unwrap builds the same arrangement to verify it.
                        Buffer.BlockCopy(HashSecretKey, 0, tempBuffer, count, HashSecretKey.Length);

                        // MessageLength and SequenceNumber must be set before the first GetToken.
                        // The same serialized header is hashed, used as the IV and appended, and
                        // Unwrap compares these copies.
                        tokenHeader.MessageLength = (uint)tempBuffer.Length;

                        // The current counter value is used without being advanced; the increment
                        // at the end happens only if encryption succeeds.
                        tokenHeader.SequenceNumber = MySessionSeqNum.MySequenceNumber;

                        // add the token
                        Buffer.BlockCopy(tokenHeader.GetToken(), 0, tempBuffer, count + HashSecretKey.Length, AuthTagLen);

                        /*
                         * generate the hash
                         */
                        byte[] hash = DigestCtx.GetHash(tempBuffer, 0, dataLen);

                        /*
                         *  replace the secret key hash with the generated hash
                         */
                        Buffer.BlockCopy(hash, 0, tempBuffer, count, HashSecretKey.Length);

                        // Room for the leading offset, the encrypted block and the clear header
                        // appended after it.
                        output = new byte[outputOffset + tempBuffer.Length + AuthTagLen];

                        /*
                         * encrypt the buffer with the token as IV
                         */
                        CipherCtx.SetIV(true, tokenHeader.GetToken());

                        CipherCtx.Init(true); // reset with new IV.

                        // The encrypted length must equal tempBuffer.Length, the size already
                        // written into MessageLength, or the call throws before returning
                        // anything.
                        int bytesFinalized = CipherCtx.DoFinal(true, tempBuffer, 0, dataLen, output, outputOffset);
                        if (bytesFinalized != tempBuffer.Length)
                        {
                            throw new PridevikException(PridevikError.Instance.GetString("PridevikProgramError"), "PridevikProgramError",
                                "BufferSize of " + tempBuffer.Length + "not equal to FinalBytesProcessed of " + bytesFinalized);
                        }

                        /*
                         * add the TdatToken
                         */
                        Buffer.BlockCopy(tokenHeader.GetToken(), 0, output, outputOffset + tempBuffer.Length, AuthTagLen);

                        // Advanced only after a successful encryption, so a throw above leaves the
                        // counter unchanged.
                        MySessionSeqNum.MySequenceNumber++;

                        /*
                         * done
                         */
                    }
                    #endregion BaseROEsque
            }
            else // Integrity-only
            {
                // Basic integrity format: the output is plaintext, its digest and then the header,
                // all in the clear.
                if (tokenHeader.IsExtendedFormat == false)
                {
                    /*
                     * generate the hash
                     */
                    byte[] hash = DigestCtx.GetHash(input, offset, count);

                    /*
                     * allocate output
                     */
                    int outLen = outputOffset + count + DigestCtx.HashSizeInBytes + AuthTagLen;

                    output = new byte[outLen];

                    /*
                     * copy plaintext
                     */
                    Buffer.BlockCopy(input, offset, output, outputOffset, count);

                    /*
                     * copy hash
                     */
                    Buffer.BlockCopy(hash, 0, output, outputOffset + count, hash.Length);

                    /*
                     * update the token attributes before we add it
                     */
                    tokenHeader.MessageLength = (uint)(output.Length - outputOffset);
                    // Here MessageLength counts plaintext, digest and header; for count 10 and a
                    // 32-byte digest it is 58.
                    byte[] tempToken = tokenHeader.GetToken();

                    /*
                     * copy attributes
                     */
                    Buffer.BlockCopy(tempToken, 0, output, outputOffset + count + DigestCtx.HashSizeInBytes, tempToken.Length);

                    /*
                     * done
                     */
                }
                else if (tokenHeader.IsExtendedFormat == true)
                {
                    // After outputOffset the layout is message, digest slot, header, the same as
                    // the extended privacy case but without encryption.
                    int tempLen = outputOffset + count + DigestCtx.HashSizeInBytes + AuthTagLen;

                    byte[] grossOutBuff = new byte[tempLen];

                    /* Copy in the data */
                    Buffer.BlockCopy(input, offset, grossOutBuff, outputOffset, count);

                    // The key hash fills the digest slot while the digest is computed, and the
                    // result overwrites it before return.
                    Buffer.BlockCopy(HashSecretKey, 0, grossOutBuff, outputOffset + count, HashSecretKey.Length);

                    /* manipulate the token attributes */
                    tokenHeader.MessageLength = (uint)(grossOutBuff.Length - outputOffset);

                    /* Add the token into the megabuffer */
                    tokenHeader.SequenceNumber = MySessionSeqNum.MySequenceNumber++;
                    // The header was stamped with the counter's current value, and the same
                    // statement advanced the counter, before the digest is computed.
                    byte[] tempOutputBuff = tokenHeader.GetToken();

                    /*
                     * copy attributes
                     */
                    Buffer.BlockCopy(tempOutputBuff, 0, grossOutBuff, outputOffset + count + DigestCtx.HashSizeInBytes, tempOutputBuff.Length);

                    /* generate the hash */
                    byte[] newHash = DigestCtx.GetHash(grossOutBuff, outputOffset, grossOutBuff.Length - outputOffset);

                    /* Move the the data back over the input prior to return */
                    Buffer.BlockCopy(newHash, 0, grossOutBuff, outputOffset + count, newHash.Length);

                    output = grossOutBuff;

                }
            }

            return output;
        }
        /// <summary>
        /// New Wrap method to encode using ASN
        /// </summary>
        /// <param name="input">[The input message.
        /// ]</param>
        /// <param name="offset">[The input offset.
        /// ]</param>
        /// <param name="count">[The size of the message.
        /// ]</param>
        /// <param name="messageProperty">[The message property.
        /// ]</param>
        /// <param name="tokenHeader">[The token header.
        /// ]</param>
        /// <param name="outputOffset">[The output offset.
        /// ]</param>
        /// <returns>[The PridevikBuffer.
        /// ]</returns>
        public virtual byte[] NewWrap(byte[] input, int offset, int count, PridevikMessageProperty messageProperty,
            TdatToken tokenHeader, int outputOffset)
        {
            byte[] TempToken = null;
            int TempBufferSize;
            byte[] tempBuffer = null;
            byte[] output = null;
            byte[] Authtag = null;
            int encryptedTempBufferLen = 0;
            byte[] tempBuffer2 = null;

            #region Parameter Checks
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (messageProperty == null)
            {
                throw new ArgumentNullException("messageProperty");
            }

            if (tokenHeader == null)
            {
                throw new ArgumentNullException("tokenHeader");
            }

            if ((input.Length - offset) < count)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            #endregion

            if (messageProperty.Privacy)
            {
                // The header is appended to the message before encryption, so a copy of it travels
                // inside the ciphertext.
                TempBufferSize = count + AuthTagLen;
                tempBuffer = new byte[TempBufferSize];
                /*******************
                 * Key guesstimate
                 */
                encryptedTempBufferLen = CipherCtx.GetOutputSize(true, TempBufferSize);
                /**/

                tokenHeader.MessageLength = (uint)(encryptedTempBufferLen + DigestCtx.HmacSizeinBytes + 16);
                // MessageLength is set from the predicted ciphertext size plus the HMAC size and
                // 16 before the header is serialized, and the sequence counter is stamped and
                // advanced in one step.
                tokenHeader.SequenceNumber = MySessionSeqNum.MySequenceNumber++;
                Buffer.BlockCopy(input, offset, tempBuffer, 0, count);
                // The same header bytes end the plaintext and are then used as the IV; NewUnwrap
                // takes its IV from the received header in the same way.
                Buffer.BlockCopy(tokenHeader.GetToken(), 0, tempBuffer, count, AuthTagLen);

                CipherCtx.SetIV(true, tokenHeader.GetToken());
                CipherCtx.Init(true);

                byte[] outBuff = new byte[CipherCtx.GetOutputSize(true, TempBufferSize)];
                // The return value is not checked, so outBuff keeps the length that GetOutputSize
                // predicted.
                CipherCtx.DoFinal(true, tempBuffer, 0, TempBufferSize, outBuff, 0);

                // Check for AuthMode 
                if (CipherCtx.AuthenicatedMode)
                {
                    byte[] tmpbuff = null;

                    // In authenticated mode the cipher output ends in a 16-byte tag; it is split
                    // off into Authtag and the ciphertext is shortened by that amount.
                    Authtag = new byte[AuthTagLen];
                    tmpbuff = new byte[outBuff.Length - AuthTagLen];
                    Buffer.BlockCopy(outBuff, 0, tmpbuff, 0, outBuff.Length - 16);
                    Buffer.BlockCopy(outBuff, outBuff.Length - AuthTagLen, Authtag, 0, AuthTagLen);
                    outBuff = new byte[tmpbuff.Length];
                    tmpbuff.CopyTo(outBuff, 0);
                }

                // Outside GCM the ciphertext, without any split-off tag, gets a separate HMAC; in
                // GCM tempBuffer2 stays null and no HMAC is passed.
                if (CipherCtx.AeadGcmMode == false) /* we need to generate a seperate Hmac here */
                {
                    tempBuffer2 = DigestCtx.GetHmac(outBuff);
                }
                ASN1WrapToken WrapToken;

                // The token is built with class Private and tag 0 from the header, the ciphertext,
                // the HMAC and the tag.
                WrapToken = new ASN1WrapToken(Teradata.Net.Security.DerEncoding.DerElement.DerClass.Private,
                   0, tokenHeader, outBuff, tempBuffer2, Authtag);

                // The first outputOffset bytes are left zero, ahead of the encoding.
                output = new byte[WrapToken.GetEncoding().Length + outputOffset];
                WrapToken.GetEncoding().CopyTo(output, outputOffset);

                return output;
            }
            else // Integrity-only
            {
                // Integrity only: the message stays in the clear, and the HMAC covers the message
                // followed by the serialized header, so the header fields must be final before
                // GetToken.
                tokenHeader.MessageLength = (uint)(count + DigestCtx.HmacSizeinBytes + 16);
                tokenHeader.SequenceNumber = MySessionSeqNum.MySequenceNumber++;

                /* Copy in the token name */
                TempToken = tokenHeader.GetToken();

                /*
                 * account for TOKEN size
                 */
                TempBufferSize = count + TempToken.Length;
                tempBuffer = new byte[TempBufferSize];
                Buffer.BlockCopy(input, offset, tempBuffer, 0, count);
                Buffer.BlockCopy(TempToken, 0, tempBuffer, count, TempToken.Length);

                tempBuffer2 = DigestCtx.GetHmac(tempBuffer);

                // The token carries a copy of the plaintext and the HMAC, with no authentication
                // tag.
                byte[] output2 = new byte[count];
                Buffer.BlockCopy(input, offset, output2, 0, count);

                Teradata.Net.Security.Crypto.ASN1WrapToken WrapToken = new ASN1WrapToken(Teradata.Net.Security.DerEncoding.DerElement.DerClass.Private, 0,
                    tokenHeader, output2, tempBuffer2, null);

                output = new byte[WrapToken.GetEncoding().Length + outputOffset];
                WrapToken.GetEncoding().CopyTo(output, outputOffset);
                return output;

            }
        }
        /// <summary>
        /// [NewUnwrap outputs decrypted plaintext (TDAT_TOKENDEF_INITIATORCONTEXTTOKEN) and message properties of a CIPHER_CONTEXT_HANDLE blob from the associated mechanism-specific Cipher Suite.
        /// ]
        /// </summary>
        /// <param name="InputMessage">[The input message.
        /// ]</param>
        /// <param name="TokenHeader">[The token header.
        /// ]</param>
        /// <param name="Hmac">[The Hmac.
        /// ]</param>
        /// <param name="AuthTag">[The Authentication Tag.
        /// ]</param>
        /// <param name="messageProperty">[The message property.
        /// ]</param>
        /// <returns>[The PridevikBuffer.
        /// ]</returns>
        public virtual byte[] NewUnwrap(byte[] InputMessage, TdatToken TokenHeader, byte[] Hmac, byte[] AuthTag,
            PridevikMessageProperty messageProperty)
        {
            byte[] buff = null;
            byte[] outBuff = null;
            byte[] output = null;
            int plaintextLength = 0;
            byte[] tempData = null;

            if (InputMessage == null)
            {
                throw new ArgumentNullException("InputMessage is null");
            }
            if (TokenHeader == null)
            {
                throw new ArgumentNullException("TokenHeader is null ");
            }
            if (messageProperty == null)
            {
                throw new ArgumentNullException("messageProperty is null");
            }

            // Confidentiality
            if ((TokenHeader.Flags & TdatTokenAttributes.Bit2) == TdatTokenAttributes.Bit2)
            {
                // Outside GCM, the HMAC over the received ciphertext is checked before decrypting,
                // matching NewWrap's MAC over the ciphertext.
                if (!CipherCtx.AeadGcmMode) /* We hit here when we are in basic mode - give it the once over */
                {
                    if (Hmac == null)
                    {
                        throw new ArgumentNullException("Hmac is null");
                    }

                    if (!DigestCtx.VerifyHmac(InputMessage, Hmac))
                    {

                        throw new PridevikException(PridevikError.Instance.GetString("PridevikUnwrapIntegrityError"),
                            "PridevikUnwrapIntegrityErrorNumber");
                    }
                }

                // The IV comes from the received header, just as NewWrap used the header it sent.
                CipherCtx.SetIV(false, TokenHeader.GetToken());
                CipherCtx.Init(false);

                /*
                * decrypt data buffer:
                */
                if (AuthTag != null)
                {
                    // A tag, when present, is joined back onto the end of the ciphertext,
                    // restoring the form the cipher produced in NewWrap.
                    buff = new byte[InputMessage.Length + AuthTag.Length];
                    Buffer.BlockCopy(InputMessage, 0, buff, 0, InputMessage.Length);
                    Buffer.BlockCopy(AuthTag, 0, buff, InputMessage.Length, AuthTag.Length);
                }
                else
                {
                    buff = new byte[InputMessage.Length];
                    Buffer.BlockCopy(InputMessage, 0, buff, 0, InputMessage.Length);
                }
                outBuff = new byte[CipherCtx.GetOutputSize(false, buff.Length)];

                plaintextLength = CipherCtx.DoFinal(false, buff, 0, buff.Length, outBuff, 0);
                // The last AuthTagLen bytes of the plaintext are the header copy that NewWrap
                // appended, and they are dropped here. If 52 bytes decrypt, 36 bytes of message
                // are returned.
                plaintextLength = plaintextLength - AuthTagLen;
                tempData = new byte[plaintextLength];
                Buffer.BlockCopy(outBuff, 0, tempData, 0, plaintextLength);

                /*
                 * examine token attributes:
                 */
                this.CheckTokenSequence(messageProperty, TokenHeader, _RequestReplayDetection, _RequestSequenceDetection);
                // Replay flags are set and the peer counter is advanced only after decryption has
                // returned.
                MySessionSeqNum.PeerSequenceNumber++;
                return tempData;

            }
            else // Integrity-only
            {
                if (Hmac == null)
                {
                    throw new ArgumentNullException("Hmac is null");
                }

                // Rebuilds the message followed by the first 16 header bytes, the same input
                // NewWrap gave to the HMAC.
                byte[] tempBuff = new byte[InputMessage.Length + 16];
                Buffer.BlockCopy(InputMessage, 0, tempBuff, 0, InputMessage.Length);
                Buffer.BlockCopy(TokenHeader.GetToken(), 0, tempBuff, InputMessage.Length, 16);
                buff = tempBuff;
                if (!DigestCtx.VerifyHmac(buff, Hmac))
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikUnwrapIntegrityError"),
                        "PridevikUnwrapIntegrityErrorNumber");
                }

                // Sequence flags and the peer counter change only after the HMAC matches.
                this.CheckTokenSequence(messageProperty, TokenHeader, _RequestReplayDetection, _RequestSequenceDetection);
                MySessionSeqNum.PeerSequenceNumber++;

                plaintextLength = InputMessage.Length;

                // Returns a new copy, so the caller's InputMessage is not changed.
                tempData = new byte[InputMessage.Length];
                Buffer.BlockCopy(InputMessage, 0, tempData, 0, InputMessage.Length); /* copy the plaintext into the output */

                return tempData;

            }

        }
        /// <summary>
        /// [For our own system or for disposal via using statement.
        /// ]
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// [Releases the digest and cipher contexts.
        /// ]
        /// </summary>
        /// <param name="disposing">[Flag to indicate disposal state.
        /// ]</param>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose managed resources.
            if (DigestCtx != null)
            {
                // Both fields are cleared, so the object cannot wrap or unwrap after disposal.
                // Because of the null checks, a second call does nothing except call
                // SuppressFinalize.
                this.DigestCtx.Dispose();
                this.DigestCtx = null;
            }

            if (CipherCtx != null)
            {
                CipherCtx = null;
            }

            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// [private helper method to determine whether a token's sequence number is contiguous with its preceding token.
        /// ]
        /// </summary>
        /// <param name="messageProperty">[The message property.
        /// ]</param>
        /// <param name="TokenHeader">[The token header.
        /// ]</param>
        /// <param name="RequestReplayDetection">[Request Replay Detection flag.
        /// ]</param>
        /// <param name="RequestSequenceDetection">[Request Seqeunce Detection flag.
        /// ]</param>
        private void CheckTokenSequence(PridevikMessageProperty messageProperty, TdatToken TokenHeader, bool RequestReplayDetection, bool RequestSequenceDetection)
        {
            // Nothing is flagged if neither detection is requested or the token carries exactly
            // the expected peer number. With an expected number of 5, a token numbered 4 is a
            // duplicate when replay detection is on. A token numbered 3 or lower is old, and also
            // unsequenced when sequence detection is on. A token numbered 6 or higher is a gap
            // when sequence detection is on.
            if ((RequestReplayDetection || RequestSequenceDetection) && (TokenHeader.SequenceNumber != MySessionSeqNum.PeerSequenceNumber))
            {
                if (RequestReplayDetection)
                {
                    if ((TokenHeader.SequenceNumber + 1) == MySessionSeqNum.PeerSequenceNumber)
                    {
                        messageProperty.IsDuplicateToken = true;
                    }
                }

                // Old is set whenever this line is reached, because getting here needs at least
                // one detection flag.
                if ((TokenHeader.SequenceNumber + 1) < MySessionSeqNum.PeerSequenceNumber)
                {
                    if (RequestSequenceDetection)
                    {
                        messageProperty.IsUnsequenceToken = true;
                    }
                    messageProperty.IsOldToken = true;
                }

                if (RequestSequenceDetection)
                {
                    if (TokenHeader.SequenceNumber > MySessionSeqNum.PeerSequenceNumber)
                    {
                        messageProperty.IsGapToken = true;
                    }
                }
            }
        }
    }
}
