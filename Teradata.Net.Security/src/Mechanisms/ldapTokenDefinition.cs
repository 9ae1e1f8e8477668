/*
 * Token rules for LDAP: the default base rules plus LoginMsg as a legal message type.
 */
namespace Teradata.Net.Security.Mechanisms;
public sealed class ldapTokenDefinition : TdatTokenDefinition
{
    public ldapTokenDefinition()
    {
        AddDefaultlBaseDefinitions();

        AddLegalMessageType(TdatTokenMessageType.LoginMsg);
    }
}
