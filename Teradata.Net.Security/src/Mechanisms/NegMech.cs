/*
 * Tag numbers 0 to 7 for a negotiated mechanism's fields: type, state, reason, GSS status codes
 * and text, mechanism token and SSO authentication id.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum NegMech
    {
        NEGMECH_TAG_MECHTYPE = 0,
        NEGMECH_TAG_MECHSTATE,
        NEGMECH_TAG_MECHREASON,
        NEGMECH_TAG_GSSMAJORSTATUS,
        NEGMECH_TAG_GSSMINORSTATUS,
        NEGMECH_TAG_GSSMINORSTATUSTEXT,
        NEGMECH_TAG_MECHTOKEN,
        NEGMECH_TAG_SSOAUTHENTICATIONID
    }
}
