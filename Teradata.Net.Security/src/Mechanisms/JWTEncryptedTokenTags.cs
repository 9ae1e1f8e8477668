/*
 * Tag numbers for an encrypted JWT token's header, key exchange parameters and payload, in that
 * order.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum JWTEncryptedTokenTags
    {
        ENCRYPTED_JWT_TOKENHEADER_TAG = 0,
        ENCRYPTED_JWT_KEYEXCHANGE_PARAMS_TAG = 1,
        ENCRYPTED_PAYLOAD_TAG = 2
    }
}
