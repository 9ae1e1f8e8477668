/*
 * Base manager holding the token definition that subclass constructors, such as the SPNEGO
 * manager, assign.
 */
namespace Teradata.Net.Security.Mechanisms
{
    class TdatMechanismManager : MechanismManager
    {
        protected TdatTokenDefinition TokenDefinition;
        public TdatMechanismManager(ElementToObjectMap mechanismElement)
            : base(mechanismElement) { }
    }
}
