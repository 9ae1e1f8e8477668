/*
 * Tag numbers for key exchange parameters: a type field at 0, followed by DH and ECDH parameter
 * tags.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum JWTKeyExchangeParamTags
    {
        KEYEXCHANGE_PARAMS_TYPE_TAG = 0,
        DH_KEYEXCHANGE_PARAMS_TAG = 1,
        ECDH_KEYEXCHANGE_PARAMS_TAG = 2
    }
}
