/*
 * Reasons a mechanism is or isn't usable, named 1 to 8 and lying between Invalid 0 and InvalidLast
 * 9.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum MechReason
    {
        Invalid = 0,
        Available,
        GssapiError,
        NotAvailAtClient,
        NotAvailAtServer,
        DueToPolicy,
        DueToRank,
        SsoRequired,
        AuthIdNotAvail,
        InvalidLast
    }
}
