/*
 * Numbers the parts of a wrap token; the token tag and the message tag both equal 0, so the value
 * 0 alone cannot tell them apart.
 */
namespace Teradata.Net.Security.Crypto
{
    /// <summary>
    /// [Summary description for ASN1WrapTokenTags.
    /// ]
    /// </summary>
    public enum ASN1WrapTokenTags
    {
        WRAPUNWRAPTOKEN_TAG = 0,
        WRAPUNWRAPTOKEN_MESSAGE_TAG = 0,
        WRAPUNWRAPTOKEN_TOKENHEADER_TAG = 1,
        WRAPUNWRAPTOKEN_COMPUTEDMAC_TAG = 2,
        WRAPUNWRAPTOKEN_AUTH_TAG = 3
    }
}
