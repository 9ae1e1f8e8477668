/*
 * Declares the SPNEGO mechanism, adding only a public parameterless constructor to Mechanism.
 */
namespace Teradata.Net.Security.Mechanisms
{
    class SPNEGOMechanism : Mechanism
    {
        public SPNEGOMechanism() { }
    }
}
