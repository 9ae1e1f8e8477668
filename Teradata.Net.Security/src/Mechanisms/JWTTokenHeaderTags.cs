/*
 * Tag numbers 0 to 5 for the fields of the token header, which the client-info, server-info and
 * encrypted token enums all place at tag 0.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum JWTTokenHeaderTags
    {
        JWTTOKENHEADER_VERSION_TAG = 0,
        JWTTOKENHEADER_MSGTYPE_TAG = 1,
        JWTTOKENHEADER_CLIENTORSERVER_TAG = 2,
        JWTTOKENHEADER_CAPABILITIES_TAG = 3, 
        JWTTOKENHEADER_REQUESTFLAGS_TAG = 4,
        JWTTOKENHEADER_NEWCAPABILITIES_TAG = 5
    }
}
