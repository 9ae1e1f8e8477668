/*
 * Internal AlgorithmKeyLengthElement adds no members to base ElementToObjectMap.
 */
using Teradata.Net.Security.Mechanisms;
namespace Teradata.Net.Security.Mechanisms
{
    internal class AlgorithmKeyLengthElement : ElementToObjectMap
    {
    }
}
