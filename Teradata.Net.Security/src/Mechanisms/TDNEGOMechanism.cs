/*
 * Adds nothing of its own; construction goes straight to the base.
 */
namespace Teradata.Net.Security.Mechanisms
{
    class TDNEGOMechanism : Mechanism
	{
        public TDNEGOMechanism(ElementToObjectMap elementMechanism) : base(elementMechanism)
		{
		}
	}
}
