/*
 * A token definition filled only with the base default definitions.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public sealed class Td2TokenDefinition : TdatTokenDefinition
    {
        public Td2TokenDefinition()
        {
           AddDefaultlBaseDefinitions(); 
        }
    }
}
