// Stand-in for the database server, for tests and the example: the server side of the JWT logon
// mechanism, mirroring the client's token layout (003 JWTSession): it answers the client info token
// with the Diffie-Hellman parameters and the QOP set, then takes the JSON web token out of the
// encrypted token (or, over TLS with the confidentiality bypass, out of the first token in clear).
// The token must be signed with a key the identity provider of the settings publishes (its JWKS),
// be issued by it for the settings' client id and not be expired; its subject is the user.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Parameters;
using Teradata.Net.Security;
using Teradata.Net.Security.Cryptography;
using Teradata.Net.Security.DerEncoding;
using Teradata.Net.Security.Mechanisms;

namespace StandIn
{
    internal sealed class JwtServerMechanism : IServerMechanism
    {
        /// <summary>The claim that names the database user.</summary>
        private const string UserClaim = "sub";

        private static readonly HttpClient s_http = new HttpClient();

        private readonly ServerSettings _settings;
        private ServerSession _session;
        private int _step;

        public JwtServerMechanism(ServerSettings settings)
        {
            _settings = settings;
            _session = new ServerSession();
        }

        public bool Complete => User != null;

        /// <summary>The subject of the validated token.</summary>
        public string User { get; private set; }

        public byte[] Step(byte[] clientToken)
        {
            switch (++_step)
            {
                case 1:
                    byte[] clearToken;
                    byte[] serverInfo = _session.AcceptClientInfo(clientToken, out clearToken);
                    if (clearToken != null)
                    {
                        User = Validate(clearToken);
                    }
                    return serverInfo;
                case 2:
                    byte[] token = _session.AcceptEncryptedToken(clientToken);
                    User = Validate(token);
                    return _session.Confirmation();
                default:
                    throw new InvalidDataException("JWT logon: no further token expected.");
            }
        }

        public byte[] Unwrap(byte[] wrapped)
        {
            return _session.Unwrap(wrapped, 0, wrapped.Length, new PridevikMessageProperty(true));
        }

        public byte[] Wrap(byte[] clear)
        {
            return _session.Wrap(clear, 0, clear.Length, new PridevikMessageProperty(true));
        }

        public void Dispose()
        {
            _session?.Dispose();
            _session = null;
        }

        /// <summary>
        /// Checks the token against the identity provider's published keys, issuer, the client id as
        /// audience and its lifetime (no clock skew), and returns its subject. A refusal throws.
        /// </summary>
        private string Validate(byte[] tokenBytes)
        {
            JsonWebToken token = ValidateToken(_settings, Encoding.UTF8.GetString(tokenBytes));
            string user;
            if (!token.TryGetPayloadValue(UserClaim, out user) || string.IsNullOrEmpty(user))
            {
                throw new InvalidDataException("JWT logon: the token has no " + UserClaim + " claim.");
            }
            return user;
        }

        /// <summary>
        /// The checks of Validate, for any token of the settings' identity provider (also the OAuth
        /// tokens of a request); returns the validated token. A refusal throws.
        /// </summary>
        internal static JsonWebToken ValidateToken(ServerSettings settings, string token)
        {
            if (string.IsNullOrEmpty(settings.IdentityProvider))
            {
                throw new InvalidDataException("JWT logon: no identity provider is configured.");
            }
            string issuer;
            JsonWebKeySet keys = FetchKeys(settings.IdentityProvider.TrimEnd('/'), out issuer);

            TokenValidationParameters parameters = new TokenValidationParameters
            {
                ValidIssuer = issuer,
                ValidateAudience = !string.IsNullOrEmpty(settings.OidcClientId),
                ValidAudience = settings.OidcClientId,
                IssuerSigningKeys = keys.GetSigningKeys(),
                RequireSignedTokens = true,
                RequireExpirationTime = true,
                ValidateLifetime = true,
                ClockSkew = TimeSpan.Zero,
            };
            TokenValidationResult result = new JsonWebTokenHandler().ValidateTokenAsync(token, parameters).GetAwaiter().GetResult();
            if (!result.IsValid)
            {
                throw new InvalidDataException("JWT logon: token refused: " + result.Exception?.Message);
            }
            return (JsonWebToken)result.SecurityToken;
        }

        /// <summary>The issuer and signing keys from the provider's discovery document and JWKS.</summary>
        private static JsonWebKeySet FetchKeys(string identityProvider, out string issuer)
        {
            string discovery = s_http.GetStringAsync(identityProvider + "/.well-known/openid-configuration").GetAwaiter().GetResult();
            string jwksUri;
            using (JsonDocument document = JsonDocument.Parse(discovery))
            {
                issuer = document.RootElement.GetProperty("issuer").GetString();
                jwksUri = document.RootElement.GetProperty("jwks_uri").GetString();
            }
            return new JsonWebKeySet(s_http.GetStringAsync(jwksUri).GetAwaiter().GetResult());
        }

        /// <summary>
        /// The acceptor half of a JWT session. It is a JWTSession so that the key agreement, the QOP
        /// contexts and Wrap/Unwrap are the client's own (TD2Session's); only the server's token
        /// handling is added here.
        /// </summary>
        private sealed class ServerSession : JWTSession
        {
            private const TdatTokenCapabilities SupportedCapabilities =
                TdatTokenCapabilities.UniqueIVKeyedMic | TdatTokenCapabilities.EnhanceQOP |
                TdatTokenCapabilities.Asn1WrapToken | TdatTokenCapabilities.CIBypass;

            private static readonly Lazy<TD2MechanismManager> s_manager = new Lazy<TD2MechanismManager>(JwtMechanismManager);

            private DHKeyAgreement _keyAgreement;
            private QualityOfProtection[] _grantedQops;

            public ServerSession()
                : base(s_manager.Value)
            {
                TokenSource = TdatTokenSource.Server;
            }

            /// <summary>The JWT mechanism's manager, as the security library made it from its configuration.</summary>
            private static TD2MechanismManager JwtMechanismManager()
            {
                using (TD2Session probe = (TD2Session)PridevikManager.GetSession(PridevikManager.GetMechanism("JWT").Oid))
                {
                    return (TD2MechanismManager)probe.MechManager;
                }
            }

            /// <summary>
            /// The answer to the client info token: header, DH parameters (RFC 3526 group 14) with the
            /// server's public key and the granted QOP set. For the token sent in clear (TLS), the
            /// header alone, and clearToken returns the token.
            /// </summary>
            public byte[] AcceptClientInfo(byte[] clientTokenWithTrailer, out byte[] clearToken)
            {
                clearToken = null;
                byte[] token = MechanismManager.ExtractClientToken(clientTokenWithTrailer);
                DerSequence clientInfo = new DerSequence(token, 0);
                if (clientInfo.Class != DerElement.DerClass.Private || clientInfo.Tag != (int)JWTTokenTags.JWT_CLIENTINFO_TOKEN_TAG)
                {
                    throw InvalidToken();
                }
                bool inClear = false;
                for (int i = 0; i < clientInfo.Count; i++)
                {
                    inClear |= clientInfo.Members[i].Tag == (int)JWTClientInfoTlsTokenTags.JWT_JWTBUFFER_PARAMS_TAG;
                }

                JWTTokenHeader header;
                byte[] cipherSuites = null;
                if (inClear)
                {
                    JWTClientInfoTlsToken tlsToken = new JWTClientInfoTlsToken(token, 0);
                    header = tlsToken.TokenHeader;
                    clearToken = GetBytes(tlsToken.JWTBuffer);
                }
                else
                {
                    JWTClientInfoToken infoToken = new JWTClientInfoToken(token, 0);
                    header = infoToken.TokenHeader;
                    cipherSuites = GetBytes(infoToken.CipherSuite);
                }
                CheckClientHeader(header, TdatTokenMessageType.InitCtxMsg);
                PeerCapabilities = header.Capabilities == null ? TdatTokenCapabilities.None : (TdatTokenCapabilities)unchecked((uint)header.Capabilities.Value);
                Capabilities = PeerCapabilities & SupportedCapabilities;

                if (inClear)
                {
                    if (!IsNegotiated(TdatTokenCapabilities.CIBypass) || clearToken == null)
                    {
                        throw InvalidToken();
                    }
                    return ServerInfo(Header(Capabilities));
                }

                Capabilities &= ~TdatTokenCapabilities.CIBypass;
                byte[] qopParcel = null;
                if (IsNegotiated(TdatTokenCapabilities.EnhanceQOP) && cipherSuites != null && cipherSuites.Length > 0 &&
                    MechManager.SupportedQops.Count > 0)
                {
                    DerQOPs derQops = new DerQOPs();
                    derQops.ParseAndEncodeQops(cipherSuites, MechManager.SupportedQops, MechManager.MyMechanismEelement);
                    qopParcel = derQops.EncodedQopSet;
                    // Read back from the encoding, as the client reads it.
                    _grantedQops = DecodeQops(qopParcel);
                }
                else
                {
                    Capabilities &= ~TdatTokenCapabilities.EnhanceQOP;
                }

                DHParameters group = DHStandardGroups.rfc3526_2048;
                byte[] p = group.P.ToByteArrayUnsigned();
                // G goes at the size of P, as the key agreement expects.
                byte[] generator = group.G.ToByteArrayUnsigned();
                byte[] g = new byte[p.Length];
                Buffer.BlockCopy(generator, 0, g, g.Length - generator.Length, generator.Length);
                _keyAgreement = new DHKeyAgreement(p, g);
                byte[] serverPublicKey = _keyAgreement.GeneratePublicKey();

                JWTKeyExchangeParam keyExchange = new JWTKeyExchangeParam(DerElement.DerClass.Private, (int)JWTServerInfoTokenTags.JWTSERVERINFO_KEYEXCHANGEPARAM_TAG,
                    new JWTDHParams(DerElement.DerClass.Private, (int)JWTKeyExchangeParamTags.DH_KEYEXCHANGE_PARAMS_TAG, p, g, serverPublicKey));
                return qopParcel == null
                    ? ServerInfo(Header(Capabilities), keyExchange)
                    : ServerInfo(Header(Capabilities), keyExchange, new DerString(DerElement.DerClass.Private, (int)JWTServerInfoTokenTags.JWTSERVERINFO_QOPPARCEL_TAG, qopParcel));
            }

            /// <summary>
            /// Agrees on the key with the client's public key, sets up the QOP contexts and returns the
            /// token unwrapped from the payload.
            /// </summary>
            public byte[] AcceptEncryptedToken(byte[] clientToken)
            {
                JWTEncryptedToken encrypted = new JWTEncryptedToken(clientToken, 0);
                if (encrypted.Class != DerElement.DerClass.Private || encrypted.Tag != (int)JWTTokenTags.JWT_ENCRYPTEDPAYLOAD_TOKEN_TAG ||
                    _keyAgreement == null)
                {
                    throw InvalidToken();
                }
                CheckClientHeader(encrypted.TokenHeader, TdatTokenMessageType.InitCtxMsg);
                byte[] clientPublicKey = GetBytes(encrypted.KeyExchangeParam?.JWTDHParams?.PeerPublicKey);
                byte[] wrappedPayload = GetBytes(encrypted.Payload);
                if (clientPublicKey == null || wrappedPayload == null)
                {
                    throw InvalidToken();
                }

                EstablishContext(_keyAgreement.ComputeSharedSecretKey(clientPublicKey), _grantedQops);
                _keyAgreement = null;

                byte[] plainPayload = Unwrap(wrappedPayload, 0, wrappedPayload.Length, new PridevikMessageProperty(true));
                DerSequence payload = new DerSequence(plainPayload, 0);
                if (payload.Class != DerElement.DerClass.Private || payload.Tag != (int)JWTTokenTags.PAYLOAD_TAG)
                {
                    throw InvalidToken();
                }
                for (int i = 0; i < payload.Count; i++)
                {
                    DerElement element = payload.Members[i];
                    if (element.Tag == (int)JWTPayloadTags.ENCRYPTEDPAYLOAD_PARAMS_JWTTOKEN_TAG)
                    {
                        return GetBytes(new DerString(element.Class, element.Tag, element.Data));
                    }
                }
                throw InvalidToken();
            }

            /// <summary>The server's last token: the header alone, confirming the context.</summary>
            public byte[] Confirmation()
            {
                return ServerInfo(Header(TdatTokenCapabilities.None));
            }

            private void CheckClientHeader(JWTTokenHeader header, TdatTokenMessageType expected)
            {
                if (header == null || header.ClientorServer == null || header.ClientorServer.Value ||
                    header.MessageType == null || (TdatTokenMessageType)header.MessageType.Value != expected)
                {
                    throw InvalidToken();
                }
            }

            private JWTTokenHeader Header(TdatTokenCapabilities capabilities)
            {
                return new JWTTokenHeader(DerElement.DerClass.Private, (int)JWTServerInfoTokenTags.JWTSERVERINFO_TOKENHEADER_TAG,
                                          TdatTokenVersion.Version1, TdatTokenMessageType.AcceptCtxMsg, true,
                                          capabilities, TokenAttributes, TdatTokenCapabilities.None);
            }

            private static byte[] ServerInfo(params DerElement[] members)
            {
                return new DerSequence(DerElement.DerClass.Private, (int)JWTTokenTags.JWT_SERVERINFO_TOKEN_TAG, members).GetEncoding();
            }
        }
    }
}
