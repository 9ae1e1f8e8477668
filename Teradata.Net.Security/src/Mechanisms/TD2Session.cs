namespace Teradata.Net.Security.Mechanisms
{
    using System;
    using System.Numerics;
    using Teradata.Net.Security;
    using Teradata.Net.Security.Crypto;
    using Teradata.Net.Security.Cryptography;
    using Teradata.Net.Security.DerEncoding;

    /// <summary>
    /// TD2 session: a Diffie-Hellman key agreement carried in Tdat tokens, after which Wrap and
    /// Unwrap protect messages with the agreed key (QopContext). Every token is a 16-byte Tdat
    /// header (version 1) followed by MessageLength bytes:
    ///
    ///   client 1  InitCtxMsg/InitMsg, capabilities; body: the DER cipher suites when EnhanceQOP
    ///             is asked for, else empty; then the mechanism's init message trailer.
    ///   server 1  AcceptCtxMsg/InitMsg, granted capabilities; body: the 64-byte TD2 preamble
    ///             (PKeyLength, GKeyLength, KeyLength, flags bit 0 VerifyDHKey, ParcelLength),
    ///             then P, G, the server public key and ParcelLength bytes of DER QOP set.
    ///   client 2  InitCtxMsg/ContMsg; body: the client public key. The context is established.
    ///   server 2  AcceptCtxMsg/ContMsg, empty body (optional confirmation; the client returns
    ///             no further token).
    ///
    /// Each QOP level gets a QopContext keyed with the first KeySize/8 bytes of the shared secret
    /// (the whole secret keys the hash). Levels come from the server's QOP set when EnhanceQOP is
    /// granted, else level 0 is the session's QOP or the mechanism's legacy QOP.
    /// </summary>
    internal class TD2Session : Session
    {
        /// <summary>
        /// Prime of the 2048-bit MODP group (RFC 3526, group 14), a safe prime with generator 2,
        /// used by the server side.
        /// </summary>
        private const string ServerPrimeHex =
            "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DD" +
            "EF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7ED" +
            "EE386BFB5A899FA5AE9F24117C4B1FE649286651ECE45B3DC2007CB8A163BF0598DA48361C55D39A69163FA8FD24CF5F" +
            "83655D23DCA3AD961C62F356208552BB9ED529077096966D670C354E4ABC9804F1746C08CA18217C32905E462E36CE3B" +
            "E39E772C180E86039B2783A2EC07A28FB5C55DF06F4C52C9DE2BCBF6955817183995497CEA956AE515D2261898FA0510" +
            "15728E5A8AACAA68FFFFFFFFFFFFFFFF";

        private const byte ServerGenerator = 2;

        /// <summary>
        /// Offsets of the big-endian fields of the 64-byte preamble (TD2Preamble reads them).
        /// </summary>
        private const int PreamblePKeyLengthOffset = 4;
        private const int PreambleGKeyLengthOffset = 8;
        private const int PreambleKeyLengthOffset = 12;
        private const int PreambleFlagsOffset = 16;
        private const int PreambleParcelLengthOffset = 20;

        /// <summary>
        /// Capabilities this implementation can use; a side asks for or grants no others.
        /// </summary>
        private const TdatTokenCapabilities SupportedCapabilities =
            TdatTokenCapabilities.UniqueIVKeyedMic | TdatTokenCapabilities.EnhanceQOP |
            TdatTokenCapabilities.Asn1WrapToken | TdatTokenCapabilities.CIBypass;

        private TdatMechanismManager _MechManager;
        private TdatTokenDefinition _TokenDefinition;
        private QualityOfProtection _QOP;
        private TdatTokenAttributes _TokenAttributes = TdatTokenAttributes.None;
        private TdatTokenSource _TokenSource = TdatTokenSource.Client;
        private TdatTokenCapabilities _Capabilities = TdatTokenCapabilities.None;
        private TdatTokenCapabilities _PeerCapabilities = TdatTokenCapabilities.None;
        private byte[] _InitMessageTrailer;
        private DHKeyAgreement _KeyAgreement;
        private QualityOfProtection[] _GrantedQops;
        private int _ClientTokenNumber;
        private int _ServerTokenNumber;
        private bool disposed;

        public TD2Session(TdatMechanismManager mechanismManager, TdatTokenDefinition tokenDefinition)
            : base(mechanismManager)
        {
            if (tokenDefinition == null)
                throw new ArgumentNullException("tokenDefinition");
            this._MechManager = mechanismManager;
            this._TokenDefinition = tokenDefinition;
            // Appended to the first client token only.
            this._InitMessageTrailer = mechanismManager.GetFirstMessageTrailer();
        }

        ~TD2Session()
        {
            this.Dispose(false);
        }

        #region Properties

        internal TdatMechanismManager MechManager
        {
            get { return this._MechManager; }
        }

        internal TdatTokenDefinition TokenDefinition
        {
            get { return this._TokenDefinition; }
        }

        /// <summary>
        /// The QOP of level 0 when the server grants no QOP set. A mechanism that fixes its QOP
        /// sets it before the first token; the session then does not ask for EnhanceQOP.
        /// </summary>
        internal QualityOfProtection QOP
        {
            get { return this._QOP; }
            set { this._QOP = value; }
        }

        /// <summary>
        /// Header flags of the tokens this side sends.
        /// </summary>
        internal TdatTokenAttributes TokenAttributes
        {
            get { return this._TokenAttributes; }
            set { this._TokenAttributes = value; }
        }

        internal TdatTokenSource TokenSource
        {
            get { return this._TokenSource; }
            set { this._TokenSource = value; }
        }

        /// <summary>
        /// Capabilities this side asked for (client) or granted (server).
        /// </summary>
        internal TdatTokenCapabilities Capabilities
        {
            get { return this._Capabilities; }
            set { this._Capabilities = value; }
        }

        /// <summary>
        /// Capabilities of the peer's first token.
        /// </summary>
        internal TdatTokenCapabilities PeerCapabilities
        {
            get { return this._PeerCapabilities; }
            set { this._PeerCapabilities = value; }
        }

        internal byte[] InitMessageTrailer
        {
            get { return this._InitMessageTrailer; }
        }

        protected int ClientTokenNumber
        {
            get { return this._ClientTokenNumber; }
            set { this._ClientTokenNumber = value; }
        }

        #endregion

        #region Client side

        public override void AuthenticateAsClientImplementation(PridevikAuthenticationTokenExchange tokenAuthenticationExchange,
                                                                string credential, string targetName)
        {
            byte[] serverToken = null;

            if (this.disposed)
                throw new ObjectDisposedException("TD2Session");
            if (tokenAuthenticationExchange == null)
                throw new ArgumentNullException("tokenAuthenticationExchange");

            byte[] token = this.GenerateTokenImplementation(credential, targetName);
            if (token == null)
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"), "PridevikAuthenticationTokenInvalidNumber");

            // Exchange until this side has nothing more to send or the peer sends no token.
            while (token != null)
            {
                try
                {
                    serverToken = tokenAuthenticationExchange(token);
                }
                catch (Exception exception)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenExchange"),
                                                "PridevikAuthenticationTokenExchangeNumber", exception);
                }

                if (serverToken == null)
                    break;

                token = this.GenerateTokenImplementation(serverToken);
            }

            if (!this.IsAuthenticated)
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"), "PridevikAuthenticationTokenInvalidNumber");
        }

        /// <summary>
        /// First client token: the InitCtx header with the asked-for capabilities, the cipher
        /// suites when EnhanceQOP is asked for, and the init message trailer. The credential is
        /// not used: user and password travel in the logon message, wrapped with the agreed key.
        /// </summary>
        protected override byte[] GenerateTokenImplementation(string credential, string targetName)
        {
            if (this.disposed)
                throw new ObjectDisposedException("TD2Session");
            if (this.IsAuthenticated)
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticatedContext"), "PridevikAuthenticatedContextNumber");
            if (++this.ClientTokenNumber != 1)
                throw new InvalidOperationException("Authentication token exchange is already in progress");

            this.TokenSource = TdatTokenSource.Client;
            this.Capabilities = TdatTokenCapabilities.UniqueIVKeyedMic | TdatTokenCapabilities.Asn1WrapToken;
            byte[] body = new byte[0];
            // A fixed QOP leaves nothing to negotiate.
            if (this.QOP == null && CipherSuites.Instance.DerEncodedCipherSuites != null)
            {
                this.Capabilities |= TdatTokenCapabilities.EnhanceQOP;
                body = CipherSuites.Instance.DerEncodedCipherSuites;
            }
            if (this.RequestCIBypass)
                this.Capabilities |= TdatTokenCapabilities.CIBypass;

            byte[] token = this.BuildToken(TdatTokenMessageType.InitCtxMsg, TdatTokenMessageSubType.InitMsg, this.Capabilities, body);
            return MechanismManager.AppendInitMessageTrailer(token, this.InitMessageTrailer);
        }

        /// <summary>
        /// Second client token from the server's key agreement parameters; afterwards only the
        /// server's confirmation is accepted, and no further token is returned.
        /// </summary>
        protected override byte[] GenerateTokenImplementation(byte[] serverToken)
        {
            if (this.disposed)
                throw new ObjectDisposedException("TD2Session");
            if (serverToken == null)
                throw new ArgumentNullException("serverToken");

            ++this.ClientTokenNumber;
            if (this.ClientTokenNumber < 2)
                throw this.InvalidToken();

            TdatToken header = this.ReadPeerToken(serverToken);

            if (this.ClientTokenNumber == 2)
            {
                int headerLength = header.GetToken().Length;
                if (header.MessageType != TdatTokenMessageType.AcceptCtxMsg || header.MessageSubType != TdatTokenMessageSubType.InitMsg ||
                    header.MessageLength != serverToken.Length - headerLength)
                    throw this.InvalidToken();

                this.PeerCapabilities = header.Capabilities;

                // Preamble, then P, G, the server public key and the QOP parcel, as its lengths say.
                TD2Preamble preamble = new TD2Preamble(serverToken, headerLength);
                int index = headerLength + TD2Preamble.PreambleLength;
                byte[] p = this.ReadField(serverToken, ref index, preamble.PKeyLength);
                byte[] g = this.ReadField(serverToken, ref index, preamble.GKeyLength);
                byte[] serverPublicKey = this.ReadField(serverToken, ref index, preamble.KeyLength);
                byte[] qopParcel = this.ReadField(serverToken, ref index, preamble.ParcelLength);
                if (index != serverToken.Length)
                    throw this.InvalidToken();

                if (preamble.VerifyDHKey)
                    VerifyPublicKey(p, serverPublicKey);

                this._KeyAgreement = new DHKeyAgreement(p, g);
                byte[] clientPublicKey = this._KeyAgreement.GeneratePublicKey();
                byte[] sharedSecret = this._KeyAgreement.ComputeSharedSecretKey(serverPublicKey);

                QualityOfProtection[] qops = null;
                if (this.IsNegotiated(TdatTokenCapabilities.EnhanceQOP) && qopParcel.Length > 0)
                    qops = this.DecodeQops(qopParcel);
                this.EstablishContext(sharedSecret, qops);

                return this.BuildToken(TdatTokenMessageType.InitCtxMsg, TdatTokenMessageSubType.ContMsg, TdatTokenCapabilities.None, clientPublicKey);
            }

            // The context exists; the server may still confirm it.
            if (this.QopCtx == null || header.MessageType != TdatTokenMessageType.AcceptCtxMsg)
                throw this.InvalidToken();
            return null;
        }

        #endregion

        #region Server side

        /// <summary>
        /// The server's answer to each client token (see the class summary). The context is
        /// established with the answer to the client's public key.
        /// </summary>
        protected override byte[] GenerateServerTokenImplementation(byte[] clientToken)
        {
            if (this.disposed)
                throw new ObjectDisposedException("TD2Session");
            if (clientToken == null)
                throw new ArgumentNullException("clientToken");

            this.TokenSource = TdatTokenSource.Server;
            ++this._ServerTokenNumber;
            TdatToken header = this.ReadPeerToken(clientToken);
            int headerLength = header.GetToken().Length;

            if (this._ServerTokenNumber == 1)
            {
                if (header.MessageType != TdatTokenMessageType.InitCtxMsg || header.MessageSubType != TdatTokenMessageSubType.InitMsg)
                    throw this.InvalidToken();
                // The init message trailer follows the body.
                if (header.MessageLength > clientToken.Length - headerLength)
                    throw this.InvalidToken();

                this.PeerCapabilities = header.Capabilities;
                this.Capabilities = this.PeerCapabilities & SupportedCapabilities;
                byte[] cipherSuites = new byte[header.MessageLength];
                Buffer.BlockCopy(clientToken, headerLength, cipherSuites, 0, cipherSuites.Length);

                // QOP levels are granted from the client's cipher suites and this mechanism's
                // MechQop levels; with none to offer, the legacy QOP stays.
                byte[] qopParcel = new byte[0];
                if (this.IsNegotiated(TdatTokenCapabilities.EnhanceQOP) && cipherSuites.Length > 0 && this.QOP == null &&
                    this.MechManager.SupportedQops.Count > 0)
                {
                    DerQOPs derQops = new DerQOPs();
                    derQops.ParseAndEncodeQops(cipherSuites, this.MechManager.SupportedQops, this.MechManager.MyMechanismEelement);
                    qopParcel = derQops.EncodedQopSet;
                    // Read back from the encoding, as the client reads it, so that the contexts
                    // get QOP objects of their own rather than the manager's.
                    this._GrantedQops = this.DecodeQops(qopParcel);
                }
                else
                {
                    this.Capabilities &= ~TdatTokenCapabilities.EnhanceQOP;
                }

                byte[] p = BigInteger.Parse("0" + ServerPrimeHex, System.Globalization.NumberStyles.HexNumber).ToByteArray(true, true);
                byte[] g = new byte[p.Length];
                g[g.Length - 1] = ServerGenerator;
                this._KeyAgreement = new DHKeyAgreement(p, g);
                byte[] serverPublicKey = this._KeyAgreement.GeneratePublicKey();

                byte[] preamble = TD2Preamble.GetPreamble();
                PutInt32(preamble, PreamblePKeyLengthOffset, p.Length);
                PutInt32(preamble, PreambleGKeyLengthOffset, g.Length);
                PutInt32(preamble, PreambleKeyLengthOffset, serverPublicKey.Length);
                // The prime is safe and 2 generates its prime-order subgroup, so the client can
                // check the key.
                PutInt32(preamble, PreambleFlagsOffset, 1);
                PutInt32(preamble, PreambleParcelLengthOffset, qopParcel.Length);

                byte[] body = Concat(preamble, p, g, serverPublicKey, qopParcel);
                return this.BuildToken(TdatTokenMessageType.AcceptCtxMsg, TdatTokenMessageSubType.InitMsg, this.Capabilities, body);
            }

            if (this._ServerTokenNumber == 2)
            {
                if (header.MessageType != TdatTokenMessageType.InitCtxMsg || header.MessageSubType != TdatTokenMessageSubType.ContMsg ||
                    header.MessageLength != clientToken.Length - headerLength)
                    throw this.InvalidToken();

                byte[] clientPublicKey = new byte[header.MessageLength];
                Buffer.BlockCopy(clientToken, headerLength, clientPublicKey, 0, clientPublicKey.Length);
                byte[] sharedSecret = this._KeyAgreement.ComputeSharedSecretKey(clientPublicKey);
                this.EstablishContext(sharedSecret, this._GrantedQops);
                this.IsAuthenticated = true;

                return this.BuildToken(TdatTokenMessageType.AcceptCtxMsg, TdatTokenMessageSubType.ContMsg, TdatTokenCapabilities.None, new byte[0]);
            }

            throw this.InvalidToken();
        }

        protected override void AuthenticateAsServerImplementation(PridevikAuthenticationTokenExchange tokenExchange,
                                                                    byte[] clientInitialRequest)
        {
            byte[] tokenReceived = clientInitialRequest;

            if (tokenExchange == null)
                throw new ArgumentNullException("tokenExchange");

            while (!this.IsAuthenticated)
            {
                byte[] serverToken = this.GenerateServerTokenImplementation(tokenReceived);
                try
                {
                    tokenReceived = tokenExchange(serverToken);
                }
                catch (Exception exception)
                {
                    throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenExchange"),
                                                "PridevikAuthenticationTokenExchangeNumber", exception);
                }
            }
        }

        #endregion

        #region Wrap and unwrap

        /// <summary>
        /// Protects a message with the QopContext of messageProperty.QualityOfProtection. With
        /// Asn1WrapToken the result is a DER wrap token (version 3 header, sequence number);
        /// otherwise the data is followed by a 16-byte header: version 3 EncryptMsg2 with
        /// UniqueIVKeyedMic, else version 1 EncryptMsg carrying the QOP index.
        /// </summary>
        protected override byte[] WrapImplementation(byte[] input, int offset, int count, PridevikMessageProperty messageProperty, int outputOffset)
        {
            if (this.disposed)
                throw new ObjectDisposedException("TD2Session");
            QopContext qopContext = this.GetQopContext(messageProperty.QualityOfProtection);

            TdatTokenAttributes attributes = this.TokenAttributes;
            if (messageProperty.Privacy)
                attributes |= TdatTokenAttributes.Confidentiality;

            TdatToken header;
            if (this.IsNegotiated(TdatTokenCapabilities.Asn1WrapToken) || this.IsNegotiated(TdatTokenCapabilities.UniqueIVKeyedMic))
            {
                header = new TdatToken(this.TokenDefinition, TdatTokenVersion.Version3, TdatTokenMessageType.EncryptMsg2,
                                       this.TokenSource, attributes, (uint)messageProperty.QualityOfProtection);
            }
            else
            {
                header = new TdatToken(this.TokenDefinition, TdatTokenVersion.Version1, TdatTokenMessageType.EncryptMsg,
                                       TdatTokenMessageSubType.EncryptedData, this.TokenSource, attributes, TdatTokenCapabilities.None);
                header.QopIndex = (uint)messageProperty.QualityOfProtection;
            }

            if (this.IsNegotiated(TdatTokenCapabilities.Asn1WrapToken))
                return qopContext.NewWrap(input, offset, count, messageProperty, header, outputOffset);
            return qopContext.Wrap(input, offset, count, messageProperty, header, outputOffset);
        }

        protected override byte[] UnwrapImplementation(byte[] input, int offset, int count, PridevikMessageProperty messageProperty, int outputOffset)
        {
            if (this.disposed)
                throw new ObjectDisposedException("TD2Session");
            if (this.QopCtx == null)
                throw new PridevikException(PridevikError.Instance.GetString("PridevikUnauthenticatedContext"), "PridevikUnauthenticatedContextNumber");

            if (!this.IsNegotiated(TdatTokenCapabilities.Asn1WrapToken))
            {
                // The header that picks the QOP level trails the data.
                TdatToken trailer = new TdatToken(this.TokenDefinition, input, offset + count - TdatTokenDefinition.TokenSize);
                QopContext context = this.GetQopContext((int)trailer.QopIndex);
                TdatTokenVersion expectedVersion = this.IsNegotiated(TdatTokenCapabilities.UniqueIVKeyedMic)
                                                   ? TdatTokenVersion.Version3 : TdatTokenVersion.Version1;
                return context.Unwrap(input, offset, count, messageProperty, outputOffset, this.TokenDefinition, expectedVersion);
            }

            ASN1WrapToken wrapToken = new ASN1WrapToken(input, offset);
            ASN1TokenHeader asnHeader = wrapToken.TokenHeader;
            if (asnHeader == null || wrapToken.WrapTokenMessage == null)
                throw this.InvalidToken();

            // The header is rebuilt as the peer built it, because it is the IV and is covered by
            // the integrity check.
            TdatToken header = new TdatToken(this.TokenDefinition, (TdatTokenVersion)asnHeader.VersionNumber.Value,
                                             (TdatTokenMessageType)asnHeader.MessageType.Value, this.PeerSource,
                                             (TdatTokenAttributes)asnHeader.Flags.Value, (uint)asnHeader.FQOP.Value);
            header.MessageLength = (uint)asnHeader.MessageLength.Value;
            header.SequenceNumber = (ulong)asnHeader.SequenceNumber.Value;

            QopContext qopContext = this.GetQopContext((int)header.QopIndex);
            byte[] plaintext = qopContext.NewUnwrap(GetBytes(wrapToken.WrapTokenMessage), header, GetBytes(wrapToken.WrapTokenHmac),
                                                    GetBytes(wrapToken.WrapTokenAuthTag), messageProperty);
            messageProperty.QualityOfProtection = (int)header.QopIndex;
            messageProperty.Privacy = (header.Flags & TdatTokenAttributes.Confidentiality) != 0;

            byte[] output = new byte[outputOffset + plaintext.Length];
            Buffer.BlockCopy(plaintext, 0, output, outputOffset, plaintext.Length);
            return output;
        }

        #endregion

        #region Helpers for this mechanism and the ones built on it

        /// <summary>
        /// True when this side asked for (or granted) the capability and the peer has it.
        /// </summary>
        protected bool IsNegotiated(TdatTokenCapabilities capability)
        {
            return (this.Capabilities & this.PeerCapabilities & capability) != 0;
        }

        /// <summary>
        /// Sets up one QopContext per QOP level, keyed from the shared secret, and marks the
        /// services the context gives.
        /// </summary>
        protected void EstablishContext(byte[] sharedSecret, QualityOfProtection[] qops)
        {
            if (qops == null || qops.Length == 0)
            {
                QualityOfProtection qop = this.QOP ?? this.MechManager.GetQualityOfProtectionByValue(0);
                qops = new QualityOfProtection[] { qop };
            }

            this.SessionSeqNum = new TdatSequenceNumber();
            this.QopCtx = new QopContext[qops.Length];
            for (int level = 0; level < qops.Length; level++)
            {
                // A level the peer left out of its QOP set gets no context.
                if (qops[level] == null)
                    continue;
                byte[] key = new byte[qops[level].KeySize / 8];
                Buffer.BlockCopy(sharedSecret, 0, key, 0, key.Length);
                if (this.IsNegotiated(TdatTokenCapabilities.Asn1WrapToken))
                {
                    this.QopCtx[level] = new QopContext(qops[level], key, this.RequestReplayDetection, this.RequestSequenceDetection,
                                                        this.SessionSeqNum, true);
                }
                else
                {
                    this.QopCtx[level] = new QopContext(qops[level], key, sharedSecret, this.RequestReplayDetection,
                                                        this.RequestSequenceDetection, this.SessionSeqNum);
                }
            }

            this.IsCIBypass = this.IsNegotiated(TdatTokenCapabilities.CIBypass);
            this.IsEncrypted = true;
            this.IsSigned = true;
            this.IsReplayDetectionEnabled = this.RequestReplayDetection;
            this.IsSequenceDetectionEnabled = this.RequestSequenceDetection;
            this.IsAuthenticated = true;
        }

        /// <summary>
        /// The QOP levels of a DER QOP set the server granted, indexed by level.
        /// </summary>
        protected QualityOfProtection[] DecodeQops(byte[] encodedQopSet)
        {
            DerQOPs derQops = new DerQOPs(encodedQopSet);
            derQops.DecodeQopSet(this.MechManager.MyMechanismEelement);
            return derQops.GetQOPs();
        }

        /// <summary>
        /// Checks that the peer's public key lies in the subgroup of prime order (P - 1) / 2.
        /// </summary>
        protected static void VerifyPublicKey(byte[] p, byte[] publicKey)
        {
            BigInteger prime = ToBigInteger(p);
            BigInteger key = ToBigInteger(publicKey);
            if (key <= BigInteger.One || key >= prime - BigInteger.One ||
                !BigInteger.ModPow(key, (prime - BigInteger.One) / 2, prime).IsOne)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"),
                                            "PridevikAuthenticationTokenInvalidNumber");
            }
        }

        protected PridevikException InvalidToken()
        {
            return new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"),
                                         "PridevikAuthenticationTokenInvalidNumber");
        }

        private TdatTokenSource PeerSource
        {
            get { return this.TokenSource == TdatTokenSource.Client ? TdatTokenSource.Server : TdatTokenSource.Client; }
        }

        private QopContext GetQopContext(int qualityOfProtection)
        {
            if (this.QopCtx == null)
                throw new PridevikException(PridevikError.Instance.GetString("PridevikUnauthenticatedContext"), "PridevikUnauthenticatedContextNumber");
            if (qualityOfProtection < 0 || qualityOfProtection >= this.QopCtx.Length || this.QopCtx[qualityOfProtection] == null)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikUnSupportedQop"), "PridevikUnSupportedQopNumber",
                                            qualityOfProtection.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            return this.QopCtx[qualityOfProtection];
        }

        /// <summary>
        /// Parses the header of a token from the peer; its body must fit in the token.
        /// </summary>
        private TdatToken ReadPeerToken(byte[] token)
        {
            TdatToken header;
            try
            {
                header = new TdatToken(this.TokenDefinition, token, 0);
            }
            catch (Exception exception)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"),
                                            "PridevikAuthenticationTokenInvalidNumber", exception);
            }
            if (header.Source != this.PeerSource || header.MessageLength > token.Length - TdatTokenDefinition.TokenSize)
                throw this.InvalidToken();
            return header;
        }

        private byte[] BuildToken(TdatTokenMessageType messageType, TdatTokenMessageSubType messageSubType,
                                  TdatTokenCapabilities capabilities, byte[] body)
        {
            TdatToken header = new TdatToken(this.TokenDefinition, TdatTokenVersion.Version1, messageType, messageSubType,
                                             this.TokenSource, this.TokenAttributes, capabilities)
                               {
                                   MessageLength = (uint)body.Length
                               };
            return Concat(header.GetToken(), body);
        }

        private byte[] ReadField(byte[] buffer, ref int index, int length)
        {
            if (length < 0 || length > buffer.Length - index)
                throw this.InvalidToken();
            byte[] field = new byte[length];
            Buffer.BlockCopy(buffer, index, field, 0, length);
            index += length;
            return field;
        }

        protected static byte[] GetBytes(DerString derString)
        {
            if (derString == null)
                return null;
            byte[] bytes = new byte[derString.Data.Length];
            derString.Data.CopyTo(bytes, 0);
            return bytes;
        }

        private static void PutInt32(byte[] target, int offset, int value)
        {
            Buffer.BlockCopy(NetworkBitConverter.GetNetworkBytes(value), 0, target, offset, 4);
        }

        private static BigInteger ToBigInteger(byte[] bigEndian)
        {
            byte[] littleEndian = new byte[bigEndian.Length + 1];
            for (int i = 0; i < bigEndian.Length; i++)
                littleEndian[i] = bigEndian[bigEndian.Length - 1 - i];
            return new BigInteger(littleEndian);
        }

        protected static byte[] Concat(params byte[][] parts)
        {
            int length = 0;
            foreach (byte[] part in parts)
                length += part.Length;
            byte[] result = new byte[length];
            int offset = 0;
            foreach (byte[] part in parts)
            {
                Buffer.BlockCopy(part, 0, result, offset, part.Length);
                offset += part.Length;
            }
            return result;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing && this.QopCtx != null)
                {
                    foreach (QopContext qopContext in this.QopCtx)
                    {
                        if (qopContext != null)
                            qopContext.Dispose();
                    }
                }
                this.QopCtx = null;
                this._KeyAgreement = null;
                this.disposed = true;
            }
            base.Dispose(disposing);
        }

        public override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
