using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Which tokens are sent with each request (the OAuthLevel keyword). The value is a set of
    /// flags: 0 sends none, 1 the OpenID Connect token, 2 one token per OAuthScopes entry, 3 both.
    /// </summary>
    [Flags]
    internal enum OAuthConfigLevel
    {
        None = 0,
        OpenidConnect = 0x1,
        Scopes = 0x2,
    }
}
