/*
 * A byte naming a token's source side: client is 0 and server is 1.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum TdatTokenSource : byte
    {
        Client = 0x00,
        Server = 0x01
    }
}
