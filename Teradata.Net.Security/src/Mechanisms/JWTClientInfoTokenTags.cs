/*
 * Tag numbers for the two fields of a JWT client-info token: header 0 and cipher suite 1.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum JWTClientInfoTokenTags
    {
        JWTCLIENTINFO_TOKENHEADER_TAG = 0,
        JWTCLIENTINFO_CIPHERSUITE_TAG = 1
    }
}
