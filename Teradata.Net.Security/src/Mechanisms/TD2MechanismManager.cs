namespace Teradata.Net.Security.Mechanisms
{
    using Teradata.Net.Security;

    /// <summary>
    /// Manager of the TD2 mechanism and base of the managers whose sessions build on the TD2 key
    /// agreement (ldap, JWT). Same counting as the base GetSession, but it hands out TD2 sessions.
    /// </summary>
    internal class TD2MechanismManager : TdatMechanismManager
    {
        public TD2MechanismManager(ElementToObjectMap mechanismElement)
            : base(mechanismElement)
        {
            this.TokenDefinition = new Td2TokenDefinition();
        }

        public override PridevikSession GetSession()
        {
            // Every session gets its own definition, because parsing a token copies the reserved
            // bytes into the definition it reads with.
            PridevikSession pcSession = new TD2Session(this, new Td2TokenDefinition());
            lock (this)
            {
                ++this.TotalActiveSessions;
            }

            return pcSession;
        }

        protected override Mechanism InstantiateMechanismDefaults(ElementToObjectMap mechanismElement)
        {
            return new TD2Mechanism(mechanismElement);
        }
    }
}
