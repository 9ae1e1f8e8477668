/*
 * Tag numbers 0 to 5 for the initial negotiation token: mechanism list, state, authentication id,
 * SSO flag, user name and profile name.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum NegTokenInit
    {
        NEGTOKENINIT_TAG_NEGMECHLIST = 0,
        NEGTOKENINIT_TAG_NEGSTATE,
        NEGTOKENINIT_TAG_AUTHENTICATIONID,
        NEGTOKENINIT_TAG_ISSSO,
        NEGTOKENINIT_TAG_USERNAME,
        NEGTOKENINIT_TAG_PROFILENAME
    }
}
