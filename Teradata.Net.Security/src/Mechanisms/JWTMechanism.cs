/*
 * Declares a JWT mechanism type and a manager whose GetSession returns a new JWTSession and
 * increments the active-session count under a lock.
 */
namespace Teradata.Net.Security.Mechanisms
{
	internal class JWTMechanism : Mechanism
	{
		public JWTMechanism()
		{
		}
	}

	internal class JWTMechanismManager : TD2MechanismManager
	{
		public JWTMechanismManager(ElementToObjectMap mechanismElement)
			: base(mechanismElement)
		{
		}

		public override PridevikSession GetSession()
		{
			PridevikSession mechSession = new JWTSession(this);
			lock (this)
			{
				TotalActiveSessions++;
			}

			return mechSession;
		}
	}
}
