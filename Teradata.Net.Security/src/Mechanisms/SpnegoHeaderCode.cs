/*
 * Byte values for SPNEGO header codes: authentication results 0x14 to 0x16, token markers, and
 * None 0.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum SpnegoHeaderCode : byte
    {
        Authenticated = 0x14,
        NotAuthenticated = 0x16,
        Reject = 0x15,
        GssHeader = 0x60,
        SpnegoResponse = 0xa1,
        NtlmToken = 0x4e,
        None = 0x00
    }
}
