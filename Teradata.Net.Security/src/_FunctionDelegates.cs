namespace Teradata.Net.Security
{
    /// <summary>
    /// Handles callback method for Mechanism.AuthenticationTokenExchanged.
    /// </summary>
    /// <param name="athenticationToken">
    /// byte array representing the authentication token.
    /// </param>
    /// <returns>
    /// Returns a byte array.
    /// </returns>
    public delegate byte[] PridevikAuthenticationTokenExchange(byte[] athenticationToken);
}
