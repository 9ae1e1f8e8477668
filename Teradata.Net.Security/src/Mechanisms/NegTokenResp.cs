/*
 * Tag numbers 0 to 3 for the negotiation response: mechanism list, state, selected mechanism and
 * applied policy.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum NegTokenResp
    {
        NEGTOKENRESP_TAG_NEGMECHLIST = 0,
        NEGTOKENRESP_TAG_NEGSTATE,
        NEGTOKENRESP_TAG_MECHTYPESELECTED,
        NEGTOKENRESP_TAG_NEGPOLICYAPPLIED
    }
}
