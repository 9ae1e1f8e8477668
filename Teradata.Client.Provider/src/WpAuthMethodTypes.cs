namespace Teradata.Client.Provider
{
    /// <summary>
    /// Logon method codes of the TD 5.1 gateway: the server lists the ones it accepts in its
    /// SsoAuthResp parcel, and the client puts the chosen one in the SsoReq parcel. With the
    /// Pridevik mechanisms of later gateways the code is AuthNotSpecified.
    /// </summary>
    internal enum WpAuthMethodTypes : byte
    {
        AuthNotSpecified = 0,
        AuthTeradata = 1,
        AuthWinNtlm = 2,
        AuthWinKerberos = 3,
        AuthWinNegotiate = 4,
    }
}
