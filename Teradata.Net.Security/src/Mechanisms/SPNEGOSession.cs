/*
 * Runs a SPNEGO security session by driving System.Net.Security.NegotiateStream over an
 * SPNEGOStream, which hands each handshake token to a caller-supplied exchange delegate. After a
 * client or server handshake, the session records identity and protection flags.
 * WrapImplementation and UnwrapImplementation then pass data through the NegotiateStream in framed
 * chunks, or through a QopContext with TD2 tokens once an MPRAS GSS peer has confirmed a random
 * key. The GenerateToken overloads run the client handshake on a background task and trade tokens
 * with it through an SpnegoTokenExchanger. The first-token overload must be called before the
 * server-token overload, and a failure on the task comes back as a token starting with a 16-byte
 * marker and is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using Teradata.Net.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;

namespace Teradata.Net.Security.Mechanisms
{
    class SPNEGOSession : Session
    {
        /// <summary>
        /// Set only after a successful handshake; while it is null, wrap and unwrap throw the
        /// unauthenticated-context error.
        /// </summary>
        private System.Net.Security.NegotiateStream negotiator;
        /// <summary>
        /// Non-null once a handshake has succeeded, which makes a second AuthenticateAs... call on
        /// the same session throw.
        /// </summary>
        private SPNEGOStream backEnd;
        private byte[] initMessageTrailer;
        /// <summary>
        /// Starts as the SPNEGO layout and is replaced by Td2TokenDefinition when TD2-style
        /// wrapping is switched on, so later headers use the TD2 layout.
        /// </summary>
        private TdatTokenDefinition tokenDefinition = new SPNEGOTokenDefinition();
        private bool isDisposed;
        /// <summary>
        /// Becomes true only on the client, after an MPRAS GSS peer confirms the key message; from
        /// then on wrap and unwrap go through qopCtx.
        /// </summary>
        private bool useTD2StyleWrapping;
        /// <summary>
        /// Most plaintext bytes written to NegotiateStream per chunk. For 130000 bytes: 130000 /
        /// 64512 = 2 with 976 left, so the chunks are 64512, 64512 and 976.
        /// </summary>
        private const int chunkSize = 64512;
        private TdatMechanismManager mechMgr;
        private QopContext qopCtx;
        /// <summary>
        /// Scratch list reused by UnwrapImplementation; it is cleared before and after each call.
        /// </summary>
        private List<byte[]> chunkList = new List<byte[]>();

        /// <summary>
        /// Client or Server, set at the start of authentication and stamped into every token this
        /// session builds.
        /// </summary>
        private TdatTokenSource TokenSource
        {
            get;
            set;
        }
        
        internal SPNEGOSession (TdatMechanismManager mechanismManager)
            : base(mechanismManager)
        {
            mechMgr = mechanismManager;
            initMessageTrailer = mechanismManager.GetFirstMessageTrailer();
        }

        /// <summary>
        /// The finalizer path releases no streams; it only drops references and marks the session
        /// disposed.
        /// </summary>
        ~SPNEGOSession()
        {
            Dispose(false);
        }

        /// <summary>
        /// Runs the client handshake through NegotiateStream, with each outgoing token handed to
        /// tokenAuthenticationExchange. It then records the identity and protection that were
        /// agreed, sends log data if the credential has some, and for an MPRAS GSS peer sends a
        /// random key and switches to TD2 wrapping.
        /// </summary>
        public override void AuthenticateAsClientImplementation(PridevikAuthenticationTokenExchange tokenAuthenticationExchange, string credential, string targetName)
        {
            if (isDisposed)
                throw new ObjectDisposedException("SPNEGOSession");
            if (tokenAuthenticationExchange == null)
                throw new ArgumentNullException("tokenAuthenticationExchange");
            if (backEnd != null)
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticatedContext"), "PridevikAuthenticatedContextNumber");
            TokenSource = TdatTokenSource.Client;
            TdatCredential tdatCredential = new TdatCredential(credential);
            string targetname = SPNEGONameCanonicalization.Canonicalize(targetName);
            SPNEGOStream net = new SPNEGOStream(tokenAuthenticationExchange, "client", initMessageTrailer);
            NegotiateStream negotiateStream = new NegotiateStream(net);
            // Without a request for encryption, signing is still required.
            ProtectionLevel required = this.RequestEncryption ? ProtectionLevel.EncryptAndSign : ProtectionLevel.Sign;
            TokenImpersonationLevel impersonationLevel = TokenImpersonationLevel.Impersonation;
            // Delegation wins over anonymity; when neither is requested, identification is used
            // except on Windows.
            if (this.RequestDelegation)
            {
                impersonationLevel = TokenImpersonationLevel.Delegation;
            }
            else if (this.RequestAnonymity)
            {
                impersonationLevel = TokenImpersonationLevel.Anonymous;
            }
            else
            {
                impersonationLevel = TokenImpersonationLevel.Identification;
                // On Windows, impersonation is requested instead of identification.
                if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform
                    (System.Runtime.InteropServices.OSPlatform.Windows))
                {
                    impersonationLevel = TokenImpersonationLevel.Impersonation;
                }
            }
            
            // Set before the handshake starts, so the stream has it while tokens are exchanged.
            net.DelegationRequested = RequestDelegation;
            try
            {
                negotiateStream.AuthenticateAsClient(tdatCredential.NetworkCred, targetname, required, impersonationLevel);
            }
            catch
            {
                // An exception captured inside the stream, for example one thrown by the exchange
                // delegate, is rethrown in place of the one from NegotiateStream.
                if (net.ActualException != null)
                    throw net.ActualException;
                negotiateStream.Close();
                negotiateStream.Dispose();
                net.Close();
                net.Dispose();
                throw;
            }
            // Stored only on success, so a failed handshake leaves backEnd null and the session
            // can try again.
            this.backEnd = net;
            this.negotiator = negotiateStream;
            string userName;
            // When the credential carries no user name or domain, the current process user and
            // domain are reported instead.
            if (tdatCredential.NetworkCred.UserName != null && tdatCredential.NetworkCred.UserName.Length != 0)
                userName = tdatCredential.NetworkCred.UserName;
            else
                userName = Environment.UserName;
            string userDomain;
            if (tdatCredential.NetworkCred.Domain != null && tdatCredential.NetworkCred.Domain.Length != 0)
                userDomain = tdatCredential.NetworkCred.Domain;
            else
                userDomain = Environment.UserDomainName;
            this.UserProperties = new PridevikUserProperties(userName, userDomain);
            this.IsEncrypted = this.negotiator.IsEncrypted;
            // Encryption implies signing, so IsSigned is true if NegotiateStream reports either.
            this.IsSigned = this.negotiator.IsSigned | this.negotiator.IsEncrypted;
            this.IsMutuallyAuthenticated = this.negotiator.IsMutuallyAuthenticated;
            this.IsDelegated = this.negotiator.ImpersonationLevel == TokenImpersonationLevel.Delegation;
            this.IsAnonymous = false;  
            this.IsReplayDetectionEnabled = true;
            this.IsSequenceDetectionEnabled = true;
            net.IsEncrypted = this.negotiator.IsEncrypted;
            // A peer without the LogData capability cannot take log data, so a credential that
            // carries some is rejected. Otherwise the data is sent as its own token.
            if ((this.backEnd.PeerCapabilities & TdatTokenCapabilities.LogData) == 0)
            {
                if (tdatCredential.IsPropertyDataPresent)
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikSpnegoLogDataCapabilityNotSupported"), "PridevikSpnegoLogDataCapabilityNotSupportedNumber");
            }
            else if (tdatCredential.IsPropertyDataPresent)
            {
                // Only log data there is: NegotiateStream wraps nothing for an empty write.
                // Wrap the log data and send it behind a LogData token header
                PridevikMessageProperty messageProperty = new PridevikMessageProperty(true);
                byte[] logData = Encoding.UTF8.GetBytes(tdatCredential.PropertyData);
                // TD2 wrapping is not yet on here, so this wrap goes through NegotiateStream. The
                // log-data token is the header bytes followed at once by the wrapped bytes, and
                // the reply from the exchange is not used.
                byte[] logDataVt = WrapImplementation(logData, 0, logData.Length, messageProperty, 0);
                TdatToken token = new TdatToken(tokenDefinition, TdatTokenVersion.Version2, TdatTokenMessageType.Pdt, TdatTokenMessageSubType.LogDataMsg, TokenSource, TdatTokenAttributes.Bit3, TdatTokenCapabilities.None)
                {
                    MessageLength = (uint)logDataVt.Length
                };
                byte[] derByte = token.GetToken();
                byte[] logDataToken = new byte[derByte.Length + logDataVt.Length];
                Buffer.BlockCopy(derByte, 0, logDataToken, 0, derByte.Length);
                Buffer.BlockCopy(logDataVt, 0, logDataToken, derByte.Length, logDataVt.Length);
                tokenAuthenticationExchange(logDataToken);
            }
            // An MPRAS peer is only accepted when the handshake agreed on encryption.
            if (this.backEnd.PeerIsMpras && !negotiator.IsEncrypted)
                throw new PridevikException(PridevikError.Instance.GetString("PridevikSpnegoAuthenticationInappropriate"), "PridevikSpnegoAuthenticationInappropriateNumber");
            if (this.backEnd.PeerIsMpras && this.backEnd.PeerIsGss)
            {
                PridevikMessageProperty messageProperty = new PridevikMessageProperty(true);
                // 16 random bytes become the key for the later QopContext, and they are sent
                // wrapped to the peer.
                byte[] keyMessageData = new byte[MprasMaxKeySizeInBytes];
                Gen.GetBytes(keyMessageData);
                byte[] keyMessageVt = WrapImplementation(keyMessageData, 0, keyMessageData.Length, messageProperty, 0);
                TdatToken token = new TdatToken(tokenDefinition, TdatTokenVersion.Version2, TdatTokenMessageType.Pdt, TdatTokenMessageSubType.KeyMsg, TokenSource, TdatTokenAttributes.Bit3, TdatTokenCapabilities.None)
                {
                    MessageLength = (uint)(keyMessageVt.Length - MprasMaxKeySizeInBytes)
                };
                byte[] derByte = token.GetToken();
                Buffer.BlockCopy(derByte, 0, keyMessageVt, 0, derByte.Length);
                byte[] confirmationVt = tokenAuthenticationExchange(keyMessageVt);
                // The peer's reply must parse as an AcceptCtxMsg token with subtype
                // ConfirmationMsg, or authentication fails.
                TdatToken asnToken = new TdatToken(tokenDefinition, confirmationVt, 0);
                if (asnToken.MessageType != TdatTokenMessageType.AcceptCtxMsg || asnToken.MessageSubType != TdatTokenMessageSubType.ConfirmationMsg)
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"), "PridevikAuthenticationTokenInvalidNumber");
                this.useTD2StyleWrapping = true;
                QualityOfProtection qop = mechMgr.GetQualityOfProtectionByValue(0);
                this.SessionSeqNum = new TdatSequenceNumber();
                // The same key bytes that were sent to the peer seed the QopContext, together with
                // the replay and sequence choices and a new sequence number.
                qopCtx = new QopContext(qop, keyMessageData, RequestReplayDetection, RequestSequenceDetection, SessionSeqNum);
                this.tokenDefinition = new Td2TokenDefinition();
            }
        }

        /// <summary>
        /// Server side: splits the client's first request into a token header and a trailer of
        /// MessageLength bytes, gives the trailer to a server-mode SPNEGOStream, and runs the
        /// NegotiateStream server handshake with the process's default network credentials.
        /// </summary>
        protected override void AuthenticateAsServerImplementation(PridevikAuthenticationTokenExchange tokenAuthenticationExchange, byte[] clientInitialRequest)
        {
            if (isDisposed)
                throw new ObjectDisposedException("SPNEGOSession");
            if (tokenAuthenticationExchange == null)
                throw new ArgumentNullException("tokenAuthenticationExchange");
            if (backEnd != null)
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticatedContext"), "PridevikAuthenticatedContextNumber");
            TokenSource = TdatTokenSource.Server;
            ProtectionLevel required = this.RequestEncryption ? ProtectionLevel.EncryptAndSign : ProtectionLevel.Sign;
            // Requires what a client of the same defaults asks for: off Windows that is
            // identification (see AuthenticateAsClientImplementation).
            TokenImpersonationLevel impersonationLevel = this.RequestDelegation ? TokenImpersonationLevel.Delegation : (this.RequestAnonymity ? TokenImpersonationLevel.Anonymous :
                System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows) ? TokenImpersonationLevel.Impersonation : TokenImpersonationLevel.Identification);
            TdatToken token = new TdatToken(tokenDefinition, clientInitialRequest, 0);
            byte[] messageTrailer = new byte[token.MessageLength];
            // The trailer starts right after the header. With a 10-byte header and MessageLength
            // 40, bytes 10 through 49 are copied.
            Buffer.BlockCopy(clientInitialRequest, token.GetToken().Length, messageTrailer, 0, (int)token.MessageLength);
            SPNEGOStream net = new SPNEGOStream(tokenAuthenticationExchange, "server", messageTrailer);
            // With leaveInnerStreamOpen false, closing the NegotiateStream also closes the
            // SPNEGOStream beneath it.
            System.Net.Security.NegotiateStream negotiateStream = new System.Net.Security.NegotiateStream(net, false);
            try
            {
                negotiateStream.AuthenticateAsServer(CredentialCache.DefaultNetworkCredentials, required, impersonationLevel);
            }
            catch
            {
                if (net.ActualException != null)
                    throw net.ActualException;
                negotiateStream.Close();
                negotiateStream.Dispose();
                net.Close();
                net.Dispose();
                throw;
            }
            this.backEnd = net;
            this.negotiator = negotiateStream;
            // As on the client side: the peer's identity (user@REALM or DOMAIN\user) and the
            // protection the handshake agreed; wrap and unwrap need the context marked authenticated.
            string remoteName = negotiateStream.RemoteIdentity.Name;
            int separator = remoteName.IndexOfAny(new char[] { '@', '\\' });
            this.UserProperties = separator < 0 ? new PridevikUserProperties(remoteName, string.Empty) :
                remoteName[separator] == '@' ? new PridevikUserProperties(remoteName.Substring(0, separator), remoteName.Substring(separator + 1)) :
                new PridevikUserProperties(remoteName.Substring(separator + 1), remoteName.Substring(0, separator));
            this.IsEncrypted = negotiateStream.IsEncrypted;
            this.IsSigned = negotiateStream.IsSigned | negotiateStream.IsEncrypted;
            this.IsMutuallyAuthenticated = negotiateStream.IsMutuallyAuthenticated;
            net.IsEncrypted = negotiateStream.IsEncrypted;
            // The client method does not set this; AuthenticateAsClientWrapper sets it after that
            // method returns.
            this.IsAuthenticated = true;
        }

        /// <summary>
        /// With TD2 wrapping, qopCtx unwraps the whole input. Otherwise the input must be a run of
        /// chunks, each one a token header whose MessageLength plus 16 gives its full size. Each
        /// chunk is fed into the stream and read back as plaintext through NegotiateStream. The
        /// result keeps outputOffset leading bytes zero before the joined plaintext.
        /// </summary>
        protected override byte[] UnwrapImplementation(byte[] input, int offset, int count, PridevikMessageProperty messageProperty, int outputOffset)
        {
            if (isDisposed)
                throw new ObjectDisposedException("SPNEGOSession");
            if (negotiator == null)
                throw new PridevikException(PridevikError.Instance.GetString("PridevikUnauthenticatedContext"), "PridevikUnauthenticatedContextNumber");
            if (useTD2StyleWrapping)
            {
                return qopCtx.Unwrap(input, offset, count, messageProperty, outputOffset, tokenDefinition, TdatTokenVersion.Version1);
            }

            chunkList.Clear();
            int i = offset;
            int unwrappedLength = 0;
            int end = offset + count;
            while (i < end)
            {
                int bytesRemaining = end - i;
                // Fewer than 16 bytes cannot hold a chunk, so the loop stops and the check after
                // it rejects the leftover.
                if (bytesRemaining < MprasMaxKeySizeInBytes)
                    break;
                TdatToken token = new TdatToken(tokenDefinition, input, i);
                // For example, MessageLength 100 gives a 116-byte chunk to hand to the stream.
                int totChunkSize = (int)token.MessageLength + MprasMaxKeySizeInBytes;
                if (bytesRemaining < totChunkSize)
                    break;
                this.backEnd.SetWrappedData(input, i, totChunkSize);
                byte[] chunk = new byte[totChunkSize];
                // Read returns at most totChunkSize bytes, and only the bytes it returns are kept.
                int DecMessageLen = negotiator.Read(chunk, 0, totChunkSize);
                byte[] decmessage = new byte[DecMessageLen];
                Buffer.BlockCopy(chunk, 0, decmessage, 0, DecMessageLen);
                chunkList.Add(decmessage);
                unwrappedLength += decmessage.Length;
                i += totChunkSize;
            }
            // A trailing partial chunk, or a header claiming more bytes than remain, leaves i
            // short of end and is reported as an invalid token.
            if (i != end)
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"), "PridevikAuthenticationTokenInvalidNumber");
            byte[] buffer = new byte[unwrappedLength + outputOffset];
            i = outputOffset;
            foreach (byte[] chunk in chunkList)
            {
                Buffer.BlockCopy(chunk, 0, buffer, i, chunk.Length);
                i += chunk.Length;
            }
            chunkList.Clear();
            // Privacy reflects the session's negotiated encryption, not anything read from the
            // message.
            messageProperty.Privacy = IsEncrypted;
            return buffer;
        }

        /// <summary>
        /// With TD2 wrapping, builds a header token and lets qopCtx wrap the data. The header is
        /// version 3 carrying the QoP if the peer has UniqueIVKeyedMic, else version 1. Otherwise
        /// the input is written through NegotiateStream in chunks of at most chunkSize bytes, and
        /// the wrapped bytes captured by the stream are joined after outputOffset leading bytes.
        /// </summary>
        protected override byte[] WrapImplementation(byte[] input, int offset, int count, PridevikMessageProperty messageProperty, int outputOffset)
        {
            if (isDisposed)
                throw new ObjectDisposedException("SPNEGOSession");
            if (negotiator == null)
                throw new PridevikException(PridevikError.Instance.GetString("PridevikUnauthenticatedContext"), "PridevikUnauthenticatedContextNumber");
            if (useTD2StyleWrapping)
            {
                TdatTokenAttributes attributes = TdatTokenAttributes.None;
                if (messageProperty.Privacy)
                    attributes |= TdatTokenAttributes.Bit2;
                TdatToken token;
                if ((this.backEnd.PeerCapabilities & TdatTokenCapabilities.UniqueIVKeyedMic) != 0)
                    token = new TdatToken(tokenDefinition, TdatTokenVersion.Version3, TdatTokenMessageType.EncryptedData, TokenSource, attributes, unchecked((uint)messageProperty.QualityOfProtection));
                else
                    token = new TdatToken(tokenDefinition, TdatTokenVersion.Version1, TdatTokenMessageType.Pdt, TdatTokenMessageSubType.EncryptedData, TokenSource, attributes, TdatTokenCapabilities.None);
                return qopCtx.Wrap (input, offset, count, messageProperty, token, outputOffset);
            }
            int numChunksToWrap = count / chunkSize;
            int remainder = count % chunkSize;
            // A count of 0 still makes one pass with a zero-length write; 64512 bytes give exactly
            // one chunk with no remainder.
            if (remainder != 0 || numChunksToWrap == 0)
                numChunksToWrap++;
            byte[][] chunks = new byte[numChunksToWrap][];
            int totalWrapLength = 0; 
            for (int i = 0; i < numChunksToWrap; i++)
            {
                int currentIndex = i * chunkSize;
                int remainingUserBytes = count - currentIndex;
                int sizeToWrap;
                if (remainingUserBytes > chunkSize)
                    sizeToWrap = chunkSize;
                else
                    sizeToWrap = remainingUserBytes;
                // Reset to 0 before every chunk. After Write and Flush, GetWrappedData returns
                // what the stream captured, and it is stored as that chunk's output.
                this.backEnd.OutputOffset = 0;
                // Chunk i reads from offset + i * chunkSize in the caller's buffer.
                negotiator.Write(input, currentIndex + offset, sizeToWrap);
                negotiator.Flush();
                chunks[i] = this.backEnd.GetWrappedData();
                totalWrapLength += chunks[i].Length;
            }
            byte[] encMessage = new byte[totalWrapLength + outputOffset];
            int index = outputOffset;
            for (int i = 0; i < numChunksToWrap; i++)
            {
                Buffer.BlockCopy(chunks[i], 0, encMessage, index, chunks[i].Length);
                index += chunks[i].Length;
            }
            messageProperty.Privacy = IsEncrypted;
            return encMessage;
        }

        /// <summary>
        /// An explicit dispose closes the negotiator, the back-end stream, the QoP context and the
        /// token exchanger. The finally block still clears references, sets the flag and calls the
        /// base even if one of those throws. The finalizer path only clears references, and any
        /// later call does nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    try
                    {
                        if (negotiator != null)
                        {
                            negotiator.Close();
                            negotiator.Dispose();
                        }
                        if (backEnd != null)
                        {
                            backEnd.Close();
                            backEnd.Dispose();
                        }
                        if (qopCtx != null)
                            qopCtx.Dispose();
                        if (tokenExchanger != null)
                            tokenExchanger.Dispose();
                    }
                    finally
                    {
                        negotiator = null;
                        backEnd = null;
                        isDisposed = true;
                        base.Dispose(disposing);
                    }
                }
                negotiator = null;
                backEnd = null;
                qopCtx = null;
                isDisposed = true;
            }
        }

        public override void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// One shared random generator supplies the key bytes for every session.
        /// </summary>
        private static readonly RNGCryptoServiceProvider Gen = new RNGCryptoServiceProvider();
        /// <summary>
        /// Created by the first-token GenerateTokenImplementation together with spnegoTask; having
        /// either one already set makes a second first-token call throw.
        /// </summary>
        private SpnegoTokenExchanger tokenExchanger;
        private Task spnegoTask;
        /// <summary>
        /// How long each dequeue waits before the loop checks whether the background task has died.
        /// </summary>
        private const int millisecondsWait = 1000;
        /// <summary>
        /// Used both as the key length and as the 16-byte framing prefix counted outside
        /// MessageLength when chunks are unwrapped.
        /// </summary>
        private const int MprasMaxKeySizeInBytes = 16;
        /// <summary>
        /// Marker that starts an error token; the exception message follows as UTF-16 bytes.
        /// </summary>
        private byte[] ErrorTokenHeader = new byte[]
        {
            0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
            0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF
        };

        /// <summary>
        /// Starts the client handshake on a background task, using tokenExchanger.TokenDelegate as
        /// the exchange, so the first token NegotiateStream produces arrives on the client queue.
        /// The loop polls every second. A faulted task rethrows its flattened exceptions, and a
        /// task that ended without a token raises InvalidOperationException.
        /// </summary>
        protected override byte[] GenerateTokenImplementation(string credential, string targetName)
        {
            if (spnegoTask != null || tokenExchanger != null)
                throw new InvalidOperationException();
            tokenExchanger = new SpnegoTokenExchanger();
            if (tokenExchanger.Done)
                throw new InvalidOperationException();
            spnegoTask = Task.Factory.StartNew(() =>
            {
                AuthenticateAsClientWrapper(tokenExchanger.TokenDelegate, credential,
                    targetName);
            });
            byte[] generatedToken = null;
            while (!tokenExchanger.GenerateToken(out generatedToken, millisecondsWait))
            {
                if (spnegoTask.IsFaulted)
                {
                    var aggregateException = new AggregateException(spnegoTask.Exception);
                    throw aggregateException.Flatten();
                }
                if (spnegoTask.IsCompleted || spnegoTask.IsCanceled)
                    throw new InvalidOperationException("SPNEGO thread stopped unexpectedly");
            }
            // A null token, put on the queue when the exchanger is marked done, passes through and
            // is returned as null.
            HandleErrorToken(generatedToken, true);
            return generatedToken;
        }

        /// <summary>
        /// Hands the server's token to the waiting background handshake and returns its next token,
        /// or null once the handshake has finished. It needs a prior first-token call.
        /// </summary>
        protected override byte[] GenerateTokenImplementation(byte[] serverToken)
        {
            if (tokenExchanger == null || tokenExchanger.Done || spnegoTask == null)
                throw new InvalidOperationException();
            if (serverToken == null)
                throw new ArgumentNullException("serverToken");
            byte[] generatedToken = null;
            while (!tokenExchanger.GenerateToken(serverToken, out generatedToken, millisecondsWait))
            {
                if (spnegoTask.IsFaulted)
                {
                    var aggregateException = new AggregateException(spnegoTask.Exception);
                    throw aggregateException.Flatten();
                }
                if (spnegoTask.IsCompleted || spnegoTask.IsCanceled)
                    throw new InvalidOperationException("SPNEGO thread stopped unexpectedly");
            }
            HandleErrorToken(generatedToken, false);
            return generatedToken;
        }

        /// <summary>
        /// Runs on the background task. On success it marks the session authenticated and sets
        /// Done, which queues null to release the waiting caller. Any exception becomes an error
        /// token on the client queue instead of faulting the task. A message "x" gives 16 marker
        /// bytes plus 2 UTF-16 bytes, 18 in all.
        /// </summary>
        private void AuthenticateAsClientWrapper(PridevikAuthenticationTokenExchange spnegoTokenExchange, string credential, string targetName)
        {
            try
            {
                if (isDisposed)
                    throw new ObjectDisposedException("SPNEGOSession");
                if (spnegoTokenExchange == null)
                    throw new ArgumentNullException("spnegoTokenExchange");
                AuthenticateAsClientImplementation(spnegoTokenExchange, credential, targetName);
                IsAuthenticated = true;
                tokenExchanger.Done = true;
            }
            catch (Exception e)
            {
                byte[] errorMessageBytes = System.Text.Encoding.Unicode.GetBytes(e.Message);
                byte[] errorToken = new byte[ErrorTokenHeader.Length + errorMessageBytes.Length];
                Buffer.BlockCopy(ErrorTokenHeader, 0, errorToken, 0, ErrorTokenHeader.Length);
                Buffer.BlockCopy(errorMessageBytes, 0, errorToken, ErrorTokenHeader.Length, errorMessageBytes.Length);
                tokenExchanger.TokenDelegateHandleError(errorToken);
            }
        }

        /// <summary>
        /// Null and tokens shorter than 16 bytes pass through. A token whose first 16 bytes match
        /// the marker has its remaining bytes decoded as UTF-16 and thrown as
        /// InvalidOperationException, worded for the first or a later token.
        /// </summary>
        private void HandleErrorToken(byte[] generatedClientToken, bool firstToken)
        {
            if (generatedClientToken == null)
                return;
            uint i = 0;
            if (generatedClientToken.Length >= ErrorTokenHeader.Length)
            {
                for (i = 0; i < ErrorTokenHeader.Length; i++)
                {
                    if (generatedClientToken[i] != ErrorTokenHeader[i])
                        break;
                }
                if (i == ErrorTokenHeader.Length)
                {
                    byte[] errorMessageBytes = new byte[generatedClientToken.Length - ErrorTokenHeader.Length];
                    Buffer.BlockCopy(generatedClientToken, ErrorTokenHeader.Length, errorMessageBytes, 0, generatedClientToken.Length - ErrorTokenHeader.Length);
                    string errorMessageString = System.Text.Encoding.Unicode.GetString(errorMessageBytes);
                    if (firstToken)
                        throw new InvalidOperationException("SPNEGO thread reports failure getting first token: " + errorMessageString);
                    throw new InvalidOperationException("SPNEGO thread reports failure getting next token: " + errorMessageString);
                }
            }
        }
    }
}
