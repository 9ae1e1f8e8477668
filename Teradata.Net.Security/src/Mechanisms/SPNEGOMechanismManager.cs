/*
 * Manager that sets the SPNEGO token definition at construction and creates SPNEGO sessions,
 * counting each one in TotalActiveSessions.
 */
namespace Teradata.Net.Security.Mechanisms
{
    class SPNEGOMechanismManager : TdatMechanismManager
    {
        public SPNEGOMechanismManager(ElementToObjectMap mechanismElement)
            : base(mechanismElement)
        {
            TokenDefinition = new SPNEGOTokenDefinition();
        }

        public override PridevikSession GetSession()
        {
            PridevikSession session = new SPNEGOSession(this);
            // Locks on this instance so that concurrent calls do not lose increments.
            lock (this)
            {
                TotalActiveSessions++;
            }
            return session;
        }
    }
}
