/*
 * Tag numbers inside the encrypted payload: the JWT token at 0 and log data at 1.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum JWTPayloadTags
    {
        ENCRYPTEDPAYLOAD_PARAMS_JWTTOKEN_TAG = 0,
        ENCRYPTEDPAYLOAD_PARAMS_EXTLOGDATA_TAG = 1
    }
}
