/*
 * Holds the settings for an OpenID Connect sign-in: identity provider URL, client ID, scopes,
 * login hint, prompt mode and the claim type to read. Every value is fixed by the constructor
 * except ClaimValue, which code in the same assembly can set later.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Text.Json.Nodes;
using Duende.IdentityModel;
using Duende.IdentityModel.OidcClient;
using Duende.IdentityModel.OidcClient.Browser;
using Duende.IdentityModel.OidcClient.Results;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Teradata.Client.Provider {
    internal sealed class OidcParameters {
        public string IdpUrl { get; private set; }
        public string ClientId { get; private set; }
        public string OidcScope { get; private set; }
        public string OAuthScopes { get; private set; }
        public string PromptMode { get; private set; }
        public string ClaimType { get; private set; }
        public string LoginHint { get; private set; }
        /// <summary>
        /// The only property writable after construction; it stays null until it is set.
        /// </summary>
        public string ClaimValue { get; internal set; }

        public OidcParameters(
            string idpUrl,
            string clientId,
            string oidcScope,
            string oAuthScopes,
            string loginHint,
            string promptMode,
            string claimType) {
            IdpUrl = idpUrl;
            ClientId = clientId;
            OidcScope = oidcScope;
            OAuthScopes = oAuthScopes;
            LoginHint = loginHint;
            // Stored lowercased with the invariant culture, so "Login" becomes "login"; a null
            // mode stays null.
            PromptMode = promptMode?.ToLowerInvariant();
            ClaimType = claimType;
        }
    }
}
