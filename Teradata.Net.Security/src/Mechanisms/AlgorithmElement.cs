/*
 * Public AlgorithmElement adds no members to its base NamedElementToObjectMap.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public class AlgorithmElement : NamedElementToObjectMap
    {
    }
}
