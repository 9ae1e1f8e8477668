/*
 * Key exchange type values: Diffie-Hellman is 0 and elliptic curve Diffie-Hellman is 1.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum JWTKeyExchangeParamTypes
    {
        DIFFIE_HELLMAN = 0,
        ELLIPTICAL_CURVE_DH = 1
    }
}
