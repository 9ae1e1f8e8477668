/*
 * Tag numbers for Diffie-Hellman key exchange parameters: p at 0, g at 1 and the peer public key
 * at 2.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum JWTDHParamsTags
    {
        DH_KEYEXCHANGE_PARAMS_P_TAG = 0,
        DH_KEYEXCHANGE_PARAMS_G_TAG = 1,
        DH_KEYEXCHANGE_PARAMS_PEERPUBLICKEY_TAG = 2
    }
}
