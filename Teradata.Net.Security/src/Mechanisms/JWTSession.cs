/*
 * Runs the client side of a JWT login on top of TD2Session. The string overload turns the
 * credential into the first token. Each call to the byte overload reads a server token and either
 * answers it or closes the exchange. The credential bytes wait in _Token between calls and are
 * cleared once the server takes the clear copy or once they are wrapped under the Diffie-Hellman
 * key. ClientTokenNumber orders the calls: string overload first, byte overload second for the key
 * exchange and third for the optional confirmation.
 */
namespace Teradata.Net.Security.Mechanisms
{
    using System;
    using System.Text;
    using Teradata.Net.Security;
    using Teradata.Net.Security.Cryptography;
    using Teradata.Net.Security.DerEncoding;

    /// <summary>
    /// JWT session: the TD2 key agreement carried in private-class DER tokens, then the JSON web
    /// token (the credential, optionally written "token=...") sent encrypted with the agreed key.
    ///
    ///   client 1  JWTClientInfoToken [0]: header [0] (InitCtxMsg, client, capabilities) and the
    ///             DER cipher suites [1]; then the init message trailer. When the confidentiality
    ///             bypass is asked for (TLS), a JWTClientInfoTlsToken [0] instead: header [0] and
    ///             the token in the clear [2].
    ///   server 1  server info [1]: header [0] (AcceptCtxMsg, server, granted capabilities), key
    ///             exchange [1] (type 0, DH params [1]: P [0], G [1], server public key [2]) and
    ///             the DER QOP set [2] when EnhanceQOP is granted. Without key exchange it is the
    ///             final answer to the bypass token.
    ///   client 2  JWTEncryptedToken [2]: header [0], key exchange [1] with the client public key
    ///             [2] only, and the payload [2]: Wrap of the sequence [0] holding the token [0].
    ///   server 2  server info [1] with the header only (optional; no further client token).
    /// </summary>
    internal class JWTSession : TD2Session
    {
        /// <summary>
        /// UTF-8 bytes of the credential with any "token=" prefix removed; set by the first call
        /// and nulled once the server accepts the clear copy or once the bytes are wrapped.
        /// </summary>
        private byte[] _Token;
        /// <summary>
        /// True only when the first token carried the credential unencrypted; a server reply
        /// without key exchange is accepted only in that case.
        /// </summary>
        private bool _TokenSentInClear;

        public JWTSession(TD2MechanismManager mechanismManager)
            : base(mechanismManager, new Td2TokenDefinition())
        {
        }

        protected override byte[] GenerateTokenImplementation(string credential, string targetName)
        {
            if (this.IsAuthenticated)
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticatedContext"), "PridevikAuthenticatedContextNumber");
            // Pre-increment: the first call moves the counter to 1, and a repeat call moves it to
            // 2 and throws; the counter stays advanced even when a later check throws.
            if (++this.ClientTokenNumber != 1)
                throw new InvalidOperationException("Authentication token exchange is already in progress");
            // Checked after the counter moves, so a rejected credential still uses up the
            // first-call slot.
            if (string.IsNullOrEmpty(credential))
                throw this.InvalidToken();

            const string tokenPrefix = "token=";
            // The prefix test ignores case, so "Token=abc" yields "abc" and a plain "abc" is used
            // unchanged.
            string token = credential.StartsWith(tokenPrefix, StringComparison.OrdinalIgnoreCase)
                           ? credential.Substring(tokenPrefix.Length) : credential;
            this._Token = Encoding.UTF8.GetBytes(token);

            this.TokenSource = TdatTokenSource.Client;
            // Both flags are requested on every first token; exactly one of CIBypass or EnhanceQOP
            // is added below, depending on RequestCIBypass.
            this.Capabilities = TdatTokenCapabilities.UniqueIVKeyedMic | TdatTokenCapabilities.Asn1WrapToken;
            DerElement clientInfo;
            if (this.RequestCIBypass)
            {
                // TLS protects the token, so it goes in the clear.
                this.Capabilities |= TdatTokenCapabilities.CIBypass;
                clientInfo = new JWTClientInfoTlsToken(DerElement.DerClass.Private, (int)JWTTokenTags.JWT_CLIENTINFO_TOKEN_TAG,
                                                       this.BuildHeader(TdatTokenMessageType.InitCtxMsg, this.Capabilities),
                                                       this._Token, null);
                this._TokenSentInClear = true;
            }
            else
            {
                // Asking for EnhanceQOP lets the server add its QOP parcel to the key exchange
                // reply, which the second call decodes only if the flag is granted.
                this.Capabilities |= TdatTokenCapabilities.EnhanceQOP;
                clientInfo = new JWTClientInfoToken(DerElement.DerClass.Private, (int)JWTTokenTags.JWT_CLIENTINFO_TOKEN_TAG,
                                                    this.BuildHeader(TdatTokenMessageType.InitCtxMsg, this.Capabilities),
                                                    CipherSuites.Instance.DerEncodedCipherSuites);
            }

            // The trailer follows the DER encoding rather than sitting inside it.
            return MechanismManager.AppendInitMessageTrailer(clientInfo.GetEncoding(), this.InitMessageTrailer);
        }

        protected override byte[] GenerateTokenImplementation(byte[] serverToken)
        {
            if (serverToken == null)
                throw new ArgumentNullException("serverToken");
            // The first server reply makes the counter 2 and the next makes it 3; if the string
            // overload never ran, the counter reaches only 1 and the token is rejected.
            if (++this.ClientTokenNumber < 2)
                throw this.InvalidToken();

            JWTTokenHeader header = null;
            JWTKeyExchangeParam keyExchange = null;
            byte[] qopParcel = null;
            try
            {
                DerSequence serverInfo = new DerSequence(serverToken, 0);
                if (serverInfo.Class != DerElement.DerClass.Private || serverInfo.Tag != (int)JWTTokenTags.JWT_SERVERINFO_TOKEN_TAG)
                    throw this.InvalidToken();
                // Members are told apart by tag only, not class; a repeated tag overwrites the
                // earlier value, and an unknown tag throws, which the handler below turns into an
                // invalid-token error.
                for (int i = 0; i < serverInfo.Count; i++)
                {
                    DerElement element = serverInfo.Members[i];
                    switch (element.Tag)
                    {
                        case (int)JWTServerInfoTokenTags.JWTSERVERINFO_TOKENHEADER_TAG:
                            header = new JWTTokenHeader(element.Class, element.Tag, element.Members);
                            break;
                        case (int)JWTServerInfoTokenTags.JWTSERVERINFO_KEYEXCHANGEPARAM_TAG:
                            keyExchange = new JWTKeyExchangeParam(element.Class, element.Tag, element.Members);
                            break;
                        case (int)JWTServerInfoTokenTags.JWTSERVERINFO_QOPPARCEL_TAG:
                            qopParcel = GetBytes(new DerString(element.Class, element.Tag, element.Data));
                            break;
                        default:
                            throw new InvalidOperationException("Bad encoding in JWT server info token");
                    }
                }
            }
            catch (PridevikException)
            {
                // Errors already raised as PridevikException (such as from InvalidToken) pass
                // unchanged; any other parse failure is rewrapped with the original as inner
                // exception.
                throw;
            }
            catch (Exception exception)
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikAuthenticationTokenInvalid"),
                                            "PridevikAuthenticationTokenInvalidNumber", exception);
            }

            // Every server token must carry a header marked as server-sourced with message type
            // AcceptCtxMsg, on both the second and third calls.
            if (header == null || header.ClientorServer == null || !header.ClientorServer.Value ||
                header.MessageType == null || (TdatTokenMessageType)header.MessageType.Value != TdatTokenMessageType.AcceptCtxMsg)
                throw this.InvalidToken();

            if (this.ClientTokenNumber == 2)
            {
                // The unchecked cast keeps all 32 bits, so a header value read as negative still
                // maps to the same flag bits; a missing field means no capabilities.
                this.PeerCapabilities = header.Capabilities == null
                                        ? TdatTokenCapabilities.None
                                        : (TdatTokenCapabilities)unchecked((uint)header.Capabilities.Value);

                if (keyExchange == null)
                {
                    // The server took the token sent in the clear.
                    if (!this._TokenSentInClear)
                        throw this.InvalidToken();
                    // The exchange counts as authenticated even if the server did not grant
                    // CIBypass; IsCIBypass records only whether it did.
                    this.IsCIBypass = this.IsNegotiated(TdatTokenCapabilities.CIBypass);
                    this.IsAuthenticated = true;
                    this._Token = null;
                    return null;
                }

                JWTDHParams dhParams = keyExchange.JWTDHParams;
                // All four DH values must be present before any key is computed.
                if (dhParams == null || dhParams.P == null || dhParams.G == null || dhParams.PeerPublicKey == null)
                    throw this.InvalidToken();

                // The client's key pair is built from the server's P and G, and the shared secret
                // comes from the server's public key.
                DHKeyAgreement keyAgreement = new DHKeyAgreement(GetBytes(dhParams.P), GetBytes(dhParams.G));
                byte[] clientPublicKey = keyAgreement.GeneratePublicKey();
                byte[] sharedSecret = keyAgreement.ComputeSharedSecretKey(GetBytes(dhParams.PeerPublicKey));

                QualityOfProtection[] qops = null;
                // QOPs are decoded only when EnhanceQOP was granted and the parcel is non-empty;
                // otherwise EstablishContext gets null.
                if (this.IsNegotiated(TdatTokenCapabilities.EnhanceQOP) && qopParcel != null && qopParcel.Length > 0)
                    qops = this.DecodeQops(qopParcel);
                this.EstablishContext(sharedSecret, qops);

                // The token goes encrypted at the default QOP.
                DerSequence payload = new DerSequence(DerElement.DerClass.Private, (int)JWTTokenTags.PAYLOAD_TAG,
                                                      new DerElement[] { new DerString(DerElement.DerClass.Private, (int)JWTPayloadTags.ENCRYPTEDPAYLOAD_PARAMS_JWTTOKEN_TAG, this._Token) });
                byte[] plainPayload = payload.GetEncoding();
                // The whole encoded sequence, from offset 0 to its full length, is wrapped after
                // EstablishContext has run with the shared secret.
                byte[] wrappedPayload = this.WrapImplementation(plainPayload, 0, plainPayload.Length, new PridevikMessageProperty(true), 0);
                this._Token = null;

                // The client's key exchange carries only its public key; P and G are left null
                // because the server chose them.
                JWTKeyExchangeParam clientKeyExchange = new JWTKeyExchangeParam(DerElement.DerClass.Private,
                    (int)JWTEncryptedTokenTags.ENCRYPTED_JWT_KEYEXCHANGE_PARAMS_TAG,
                    new JWTDHParams(DerElement.DerClass.Private, (int)JWTKeyExchangeParamTags.DH_KEYEXCHANGE_PARAMS_TAG, null, null, clientPublicKey));
                // The header again says InitCtxMsg but asks for no capabilities, since those were
                // settled in the first round.
                JWTEncryptedToken encryptedToken = new JWTEncryptedToken(DerElement.DerClass.Private, (int)JWTTokenTags.JWT_ENCRYPTEDPAYLOAD_TOKEN_TAG,
                                                                         this.BuildHeader(TdatTokenMessageType.InitCtxMsg, TdatTokenCapabilities.None),
                                                                         clientKeyExchange, wrappedPayload);
                return encryptedToken.GetEncoding();
            }

            // The server confirms the context the encrypted token completed.
            if (this.QopCtx == null)
                throw this.InvalidToken();
            // A third call succeeds only if the encrypted-token path set up QopCtx; returning null
            // means no further client token is sent.
            return null;
        }

        private JWTTokenHeader BuildHeader(TdatTokenMessageType messageType, TdatTokenCapabilities capabilities)
        {
            // The source flag is true only for a server token source; this session sets
            // TokenSource to Client in the first call, so its headers carry false.
            return new JWTTokenHeader(DerElement.DerClass.Private, (int)JWTClientInfoTokenTags.JWTCLIENTINFO_TOKENHEADER_TAG,
                                      TdatTokenVersion.Version1, messageType, this.TokenSource == TdatTokenSource.Server,
                                      capabilities, this.TokenAttributes, TdatTokenCapabilities.None);
        }
    }
}
