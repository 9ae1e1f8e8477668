// Stand-in for the database server, for tests and the example: the OAuth tokens a client sends with a
// request in its control data (the OAuthTokens parcel: a 4-byte count, then for each token a 2-byte
// length and the scope name, a 2-byte length and the token). Each token is checked like a JWT logon
// token (the identity provider's keys and issuer, the settings' client id, its lifetime); the server
// records, per token, the session, the request, the scope name the client gave, and the subject and
// scope the token names (or why it was refused), for tests to read from StandInServer.OAuthTokens.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.IdentityModel.JsonWebTokens;
using Teradata.Client.Provider;

namespace StandIn
{
    /// <summary>One token of a request's OAuthTokens parcel, as the server understood it.</summary>
    public sealed class OAuthToken
    {
        public uint SessionNumber { get; internal set; }

        public uint RequestNumber { get; internal set; }

        /// <summary>The scope name (or OpenID Connect scope) the client sent with the token.</summary>
        public string Scope { get; internal set; }

        /// <summary>The sub claim of the validated token; null when refused.</summary>
        public string Subject { get; internal set; }

        /// <summary>The scope claim of the validated token; null when refused or absent.</summary>
        public string TokenScope { get; internal set; }

        /// <summary>Why the token was refused; null when valid.</summary>
        public string Error { get; internal set; }
    }

    public sealed partial class StandInServer
    {
        private readonly ConcurrentQueue<OAuthToken> _oauthTokens = new ConcurrentQueue<OAuthToken>();

        /// <summary>The OAuth tokens received with requests, oldest first.</summary>
        public IReadOnlyCollection<OAuthToken> OAuthTokens => _oauthTokens.ToArray();

        internal void Received(OAuthToken token)
        {
            _oauthTokens.Enqueue(token);
            Log("session " + token.SessionNumber + ": OAuth token for '" + token.Scope + "' " +
                (token.Error == null ? "of " + token.Subject : "refused: " + token.Error));
        }
    }

    internal sealed partial class ServerConnection
    {
        /// <summary>Reads and records the OAuthTokens parcel of a request's control data.</summary>
        private void ReadOAuthTokens(InMessage message, Encoding encoding)
        {
            foreach (InParcel parcel in ControlDataOf(message))
            {
                if (parcel.Flavor != ParcelFlavor.OAuthTokens || parcel.Body.Length < 4)
                {
                    continue;
                }
                int count = (int)parcel.UInt32(0);
                int position = 4;
                for (int i = 0; i < count && position + 2 <= parcel.Body.Length; i++)
                {
                    string scope = Text(parcel, ref position, encoding);
                    string token = position + 2 <= parcel.Body.Length ? Text(parcel, ref position, encoding) : null;
                    if (scope == null || token == null)
                    {
                        break;
                    }
                    OAuthToken received = new OAuthToken { SessionNumber = _sessionNumber, RequestNumber = message.Header.RequestNumber, Scope = scope };
                    try
                    {
                        JsonWebToken jwt = JwtServerMechanism.ValidateToken(_server.Settings, token);
                        string value;
                        received.Subject = jwt.TryGetPayloadValue("sub", out value) ? value : null;
                        received.TokenScope = jwt.TryGetPayloadValue("scope", out value) ? value : null;
                    }
                    catch (Exception e) when (e is InvalidDataException || e is ArgumentException)
                    {
                        received.Error = e.Message;
                    }
                    _server.Received(received);
                }
            }
        }

        /// <summary>A 2-byte length and that many bytes of text; null when the parcel ends first.</summary>
        private static string Text(InParcel parcel, ref int position, Encoding encoding)
        {
            int length = parcel.UInt16(position);
            position += 2;
            if (position + length > parcel.Body.Length)
            {
                return null;
            }
            string text = encoding.GetString(parcel.Body, position, length);
            position += length;
            return text;
        }
    }
}
