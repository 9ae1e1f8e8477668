/*
 * Mechanism states Available 1 to Rejected 3, lying between Invalid 0 and InvalidLast 4.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum MechState
    {
        Invalid = 0,
        Available,
        Selected,
        Rejected,
        InvalidLast
    }
}
