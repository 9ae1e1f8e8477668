namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Mechanism manager that hands out TDNEGO sessions and counts them.
    /// </summary>
    internal class TDNEGOMechanismManager : TdatMechanismManager
	{
        public TDNEGOMechanismManager(ElementToObjectMap mechanismElement)
            : base(mechanismElement)
        {
        }

        /// <summary>
        /// Creates a new library session object and keeps track of the number of sessions associated
        /// with this mechanism.  The number of sessions associated with this mechanism is used
        /// to determine if the mechanism can be destroyed (unloaded).
        /// </summary>
        /// <returns>Session object</returns>
        public override PridevikSession GetSession()
		{
            PridevikSession newPridevikSession = new TDNEGOSession(this);
            // Locks the manager itself so that concurrent GetSession calls do not lose counts. The
            // session is created before the lock is taken.
            lock (this)
            {
                TotalActiveSessions++;
            }
            return (newPridevikSession);
        }

        protected override Mechanism InstantiateMechanismDefaults(ElementToObjectMap mechanismElement)
        {
            return (new TDNEGOMechanism(mechanismElement));
        }
    }
}
