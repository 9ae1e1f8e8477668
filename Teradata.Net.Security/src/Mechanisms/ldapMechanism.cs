/*
 * Mechanism subclass whose only member is an empty public constructor.
 */
namespace Teradata.Net.Security.Mechanisms
{
    internal class ldapMechanism : Mechanism
    {
        public ldapMechanism()
        {
        }
    }
}
