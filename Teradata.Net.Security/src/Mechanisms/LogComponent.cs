/*
 * Identifiers 0 to 12 for logging components, covering interfaces, elements, mechanisms such as
 * LDAP, SPNEGO, KRB5 and NTLM, and test code.
 */
namespace Teradata.Net.Security.Mechanisms
{
    public enum LogComponent
    {
        PridevikInterface = 0,
        MechInterface = 1,
        TD1 = 2,
        TD2 = 3,
        Ldap = 4,
        Spnego = 5,
        KRB5 = 6,
        Ntlm = 7,
        PridevikElement = 8,
        PridevikToken = 9,
        CustomerMech = 10,
        TestFramework = 11,
        TDNEGO = 12
    }
}
