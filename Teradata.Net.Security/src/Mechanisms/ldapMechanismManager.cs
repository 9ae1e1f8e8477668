/*
 * Mechanism manager that hands out ldapSession objects. At construction it reads a server name
 * from the mechanism element's MechProperties child and exposes it through ServerName. GetSession
 * creates a session bound to this manager and raises the inherited TotalActiveSessions count under
 * a lock on the manager.
 */
namespace Teradata.Net.Security.Mechanisms
{
    using Teradata.Net.Security.DerEncoding;
    using Teradata.Net.Security;
    using Teradata.Net.Security.Cryptography;

    internal class ldapMechanismManager : TD2MechanismManager
    {
        private string _serverName = null;
        public string ServerName
        {
            get
            {
                return (this._serverName);
            }
            set
            {
                this._serverName = value;
            }
        }

        public ldapMechanismManager(ElementToObjectMap mechanismElement)
            : base(mechanismElement)
        {
            this.TokenDefinition = new ldapTokenDefinition();
            // The LdapServerName attribute value is stored as it is and later read by the session
            // constructor through ServerName.
            this._serverName = mechanismElement.ContainedElements["MechProperties"].GetAttributeValue("LdapServerName");
        }

        public override PridevikSession GetSession()
        {
            // Create an ldap session.
            PridevikSession pcSession = new ldapSession(this);
            // The session is built before the lock, so only the counter increment is serialized,
            // and concurrent GetSession calls on this manager do not race on it.
            lock (this)
            {
                // Increment the total active session count.
                ++this.TotalActiveSessions;
            }

            // Return the session.
            return pcSession;
        }
    }
}
