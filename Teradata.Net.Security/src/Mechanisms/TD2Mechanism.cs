/*
 * A mechanism that adds nothing to its base; the constructor only forwards the element map.
 */
using Teradata.Net.Security;

namespace Teradata.Net.Security.Mechanisms
{
    internal class TD2Mechanism : Mechanism
    {
        public TD2Mechanism(ElementToObjectMap elementMechanism)
            : base(elementMechanism)
        {
        }
    }
}
