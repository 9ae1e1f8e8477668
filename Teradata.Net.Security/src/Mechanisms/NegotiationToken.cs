/*
 * Choice tags for a negotiation token: the initial token is 0 and the response is 1.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum NegotiationToken
    {
        NEGOTIATIONTOKEN_TAG_NEGTOKENINIT = 0,
        NEGOTIATIONTOKEN_TAG_NEGTOKENRESP
    }
}
