/*
 * Tag numbers for the fields of a JWT client-info TLS token; value 1 has no name.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum JWTClientInfoTlsTokenTags
    {
        JWT_TOKENHEADER_TAG = 0,
        JWT_JWTBUFFER_PARAMS_TAG = 2,
        JWT_EXTLOGDATA_TAG = 3
    }
}
