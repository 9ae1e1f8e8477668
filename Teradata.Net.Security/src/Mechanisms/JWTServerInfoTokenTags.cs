/*
 * Tag numbers for a JWT server-info token: header, key exchange parameters, then the QOP parcel.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum JWTServerInfoTokenTags
    {
        JWTSERVERINFO_TOKENHEADER_TAG = 0,
        JWTSERVERINFO_KEYEXCHANGEPARAM_TAG = 1,
        JWTSERVERINFO_QOPPARCEL_TAG = 2
    }
}
