/*
 * Negotiation states Completed 1 to RequestMic 4, lying between Invalid 0 and InvalidLast 5.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum NegState
    {
        Invalid = 0,
        Completed,
        Incomplete,
        Reject,
        RequestMic,
        InvalidLast
    }
}
