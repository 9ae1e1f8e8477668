using System;
using System.Collections.Generic;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// The token sets obtained for one request, by scope (the OpenID Connect scope and each
    /// OAuthScopes entry).
    /// </summary>
    internal sealed class ScopedTokenSets
    {
        private readonly Dictionary<string, OidcTokenSet> _tokenSets = new Dictionary<string, OidcTokenSet>(StringComparer.Ordinal);

        /// <summary>
        /// The token set of a scope; a scope not obtained raises KeyNotFoundException.
        /// </summary>
        public OidcTokenSet this[string scope]
        {
            get { return _tokenSets[scope]; }
        }

        public int Count
        {
            get { return _tokenSets.Count; }
        }

        public IEnumerable<string> Scopes
        {
            get { return _tokenSets.Keys; }
        }

        internal void Add(string scope, OidcTokenSet tokenSet)
        {
            _tokenSets[scope] = tokenSet;
        }
    }
}
