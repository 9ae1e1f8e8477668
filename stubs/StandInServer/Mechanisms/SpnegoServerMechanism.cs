// Stand-in for the database server, for tests and the example: the server side of the SPNEGO logon
// mechanism (Kerberos through NegotiateStream). The acceptor is the security library's own SPNEGO
// session: its server half runs NegotiateStream.AuthenticateAsServer with the process's default
// credentials, that is the service key of the keytab KRB5_KTNAME names (stubs/Kerberos/setup-realm.sh).
// That handshake blocks, pulling each client token through an exchange delegate, so it runs on a
// thread of its own and the library's SpnegoTokenExchanger carries the tokens between it and Step.
// The user is the client principal the ticket names, without its realm.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Teradata.Net.Security;
using Teradata.Net.Security.DerEncoding;
using Teradata.Net.Security.Mechanisms;

namespace StandIn
{
    internal sealed class SpnegoServerMechanism : IServerMechanism
    {
        private const int TokenTimeout = 30000;
        // negState of a SPNEGO negTokenResp (RFC 4178): accept-completed, reject.
        private const long AcceptCompleted = 0;
        private const long Reject = 2;

        // The acceptor half of a session is not public: Session.AuthenticateAsServerImplementation.
        private static readonly MethodInfo s_accept =
            typeof(Session).GetMethod("AuthenticateAsServerImplementation", BindingFlags.Instance | BindingFlags.NonPublic);

        private PridevikSession _session;
        private readonly SpnegoTokenExchanger _exchanger = new SpnegoTokenExchanger();
        private Thread _handshake;
        private byte[] _lastToken;
        private Exception _failure;

        public SpnegoServerMechanism()
        {
            _session = PridevikManager.GetSession(PridevikManager.GetMechanism("SPNEGO").Oid);
        }

        public bool Complete => _session != null && _session.IsAuthenticated;

        public string User => Complete ? _session.UserProperties?.UserName : null;

        public byte[] Step(byte[] clientToken)
        {
            if (clientToken == null)
            {
                throw new InvalidDataException("SPNEGO: no token.");
            }
            byte[] serverToken;
            bool answered;
            if (_handshake == null)
            {
                _handshake = new Thread(() => Handshake(clientToken)) { IsBackground = true, Name = "StandInServer SPNEGO" };
                _handshake.Start();
                answered = _exchanger.GenerateToken(out serverToken, TokenTimeout);
            }
            else
            {
                if (_exchanger.Done)
                {
                    throw new InvalidDataException("SPNEGO: the handshake is over.");
                }
                answered = _exchanger.GenerateToken(clientToken, out serverToken, TokenTimeout);
            }
            if (!answered)
            {
                throw new TimeoutException("SPNEGO: the handshake did not answer.");
            }
            if (serverToken == null)
            {
                // The handshake has ended: its last token, or why it failed.
                if (_failure != null)
                {
                    throw new InvalidDataException("SPNEGO: " + _failure.Message, _failure);
                }
                return _lastToken;
            }
            return serverToken;
        }

        private void Handshake(byte[] firstToken)
        {
            try
            {
                s_accept.Invoke(_session, new object[] { (PridevikAuthenticationTokenExchange)Exchange, firstToken });
            }
            catch (TargetInvocationException e)
            {
                _failure = e.InnerException;
            }
            catch (Exception e)
            {
                _failure = e;
            }
            finally
            {
                // Wakes Step with a null token.
                _exchanger.Done = true;
            }
        }

        /// <summary>
        /// Sends a server token and returns the client's next one. The token that completes (or
        /// rejects) the negotiation gets no answer: it is kept for Step, and the handshake goes on
        /// with nothing.
        /// </summary>
        private byte[] Exchange(byte[] serverToken)
        {
            if (IsLast(serverToken))
            {
                _lastToken = serverToken;
                return Array.Empty<byte>();
            }
            return _exchanger.TokenDelegate(serverToken);
        }

        /// <summary>
        /// The token's header (16 bytes) carries a SPNEGO negTokenResp [1] whose first field [0] is
        /// the negotiation state.
        /// </summary>
        private static bool IsLast(byte[] serverToken)
        {
            TdatToken header = new TdatToken(new SPNEGOTokenDefinition(), serverToken, 0);
            int offset = header.GetToken().Length;
            byte[] body = new byte[serverToken.Length - offset];
            System.Buffer.BlockCopy(serverToken, offset, body, 0, body.Length);
            DerElement negTokenResp = new DerElement(body);
            DerElements fields = negTokenResp.Members[0].Members;
            for (int i = 0; i < fields.Count; i++)
            {
                DerElement field = fields[i];
                if (field.Tag == 0)
                {
                    long state = new DerEnumerated(field.Members[0].Data).Value;
                    return state == AcceptCompleted || state == Reject;
                }
            }
            return false;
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
            if (_session == null)
            {
                return;
            }
            if (!_exchanger.Done)
            {
                // Releases a handshake waiting for a client token that will not come.
                _exchanger.Done = true;
            }
            _handshake?.Join(TokenTimeout);
            _session?.Dispose();
            _session = null;
            _exchanger.Dispose();
        }
    }
}
