// Stand-in for the database server, for tests and the example: the server side of the TD2 logon
// mechanism. The acceptor is the security library's own TD2 session (its server half answers each
// client token: key agreement parameters, then the confirmation), so both sides agree on the key and
// the QOP levels, and Wrap/Unwrap protect the messages that follow.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Teradata.Net.Security;
using Teradata.Net.Security.Mechanisms;

namespace StandIn
{
    internal sealed class Td2ServerMechanism : IServerMechanism
    {
        // The acceptor half of a session is not public: Session.GenerateServerTokenImplementation.
        private static readonly MethodInfo s_accept =
            typeof(Session).GetMethod("GenerateServerTokenImplementation", BindingFlags.Instance | BindingFlags.NonPublic);

        private PridevikSession _session;

        /// <param name="mechanism">TD2, or a mechanism whose session answers with TD2's server half (ldap).</param>
        public Td2ServerMechanism(string mechanism = "TD2")
        {
            _session = PridevikManager.GetSession(PridevikManager.GetMechanism(mechanism).Oid);
        }

        public bool Complete => _session != null && _session.IsAuthenticated;

        /// <summary>TD2 agrees on keys only; the logon string names the user.</summary>
        public string User => null;

        public byte[] Step(byte[] clientToken)
        {
            try
            {
                return (byte[])s_accept.Invoke(_session, new object[] { clientToken });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public byte[] Unwrap(byte[] wrapped)
        {
            return _session.Unwrap(wrapped, 0, wrapped.Length, new PridevikMessageProperty(true));
        }

        public byte[] Wrap(byte[] clear)
        {
            return _session.Wrap(clear, 0, clear.Length, new PridevikMessageProperty(true));
        }

        public void Dispose()
        {
            _session?.Dispose();
            _session = null;
        }
    }
}
