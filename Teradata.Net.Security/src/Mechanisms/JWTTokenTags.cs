/*
 * Top-level JWT token choices 0 to 2; PAYLOAD_TAG shares value 0 with the client-info tag.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum JWTTokenTags
    {
        JWT_CLIENTINFO_TOKEN_TAG = 0,
        JWT_SERVERINFO_TOKEN_TAG = 1,
        JWT_ENCRYPTEDPAYLOAD_TOKEN_TAG = 2,
        PAYLOAD_TAG = 0
    }
}
