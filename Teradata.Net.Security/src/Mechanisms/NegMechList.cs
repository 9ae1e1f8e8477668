/*
 * The only tag of a mechanism list, 0, used for its negotiated mechanism entries.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum NegMechList
    {
        NEGMECHLIST_TAG_NEGMECH = 0
    }
}
