/*
 * Names six token header fields, numbered implicitly by position from 0 for the version tag to 5
 * for the sequence number tag.
 */
namespace Teradata.Net.Security.Crypto
{
    /// <summary>
    /// [Summary description for ASN1TokenHeaderTags.
    /// ]
    /// </summary>
    public enum ASN1TokenHeaderTags
    {
        TOKENHEADER_VERSION_TAG,
        TOKENHEADER_MSGTYPE_TAG,
        TOKENHEADER_FLAGS_TAG,
        TOKENHEADER_FQOP_TAG,
        TOKENHEADER_ULMSGLENGTH_TAG,
        TOKENHEADER_SEQNUMBER_TAG
    }
}
