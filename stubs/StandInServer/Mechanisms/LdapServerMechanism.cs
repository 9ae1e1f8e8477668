// Stand-in for the database server, for tests and the example: the server side of the ldap logon
// mechanism. The key agreement is the security library's own ldap session answering as server (its
// TD2 server half, through Td2ServerMechanism); the client then sends its credential (authcid and
// password) wrapped with the agreed key, which is checked against the users of the settings in place
// of a directory, and the answer is a login message holding the user's properties.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Teradata.Net.Security;
using Teradata.Net.Security.Mechanisms;

namespace StandIn
{
    internal sealed class LdapServerMechanism : IServerMechanism
    {
        private readonly StandInServer _server;
        private readonly TdatTokenDefinition _tokenDefinition = new ldapTokenDefinition();
        private Td2ServerMechanism _keys = new Td2ServerMechanism("ldap");

        public LdapServerMechanism(StandInServer server)
        {
            _server = server;
        }

        public bool Complete => User != null;

        /// <summary>The authcid of the credential, once its password is checked.</summary>
        public string User { get; private set; }

        public byte[] Step(byte[] clientToken)
        {
            if (!_keys.Complete)
            {
                return _keys.Step(clientToken);
            }
            if (Complete)
            {
                throw new InvalidDataException("ldap logon: no further token expected.");
            }

            // The wrapped credential: a login message header, the credential and a terminating zero.
            byte[] login = _keys.Unwrap(clientToken);
            TdatToken header = new TdatToken(_tokenDefinition, login, 0);
            int headerLength = header.GetToken().Length;
            if (header.MessageType != TdatTokenMessageType.LoginMsg || header.MessageLength < 1 || headerLength + header.MessageLength > login.Length)
            {
                throw new InvalidDataException("ldap logon: the credential token is not valid.");
            }
            string text = Encoding.UTF8.GetString(login, headerLength, (int)header.MessageLength - 1);
            // The credential's values, read as the security library reads them (its GetProperty is not public).
            TdatCredential credential = new TdatCredential(text);
            string password = (string)typeof(TdatCredential).GetMethod("GetProperty", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(credential, new object[] { text, "password=" });
            if (!_server.CheckPassword(credential.Authcid, password ?? string.Empty))
            {
                throw new InvalidDataException("ldap logon: the credential of '" + credential.Authcid + "' is refused.");
            }
            User = credential.Authcid;

            // The user properties: the user name (UTF-8), as tag, total size, data size and data.
            byte[] name = Encoding.UTF8.GetBytes(User);
            byte[] properties = new byte[6 + name.Length];
            Put(properties, 0, (int)PridevikUserProperties.UserPropertyIdentifiers.PRIDEVIK_DATA_USERNAME_UTF8);
            Put(properties, 2, properties.Length);
            Put(properties, 4, name.Length);
            Buffer.BlockCopy(name, 0, properties, 6, name.Length);
            byte[] answer = new TdatToken(_tokenDefinition, TdatTokenVersion.Version1, TdatTokenMessageType.LoginMsg, TdatTokenMessageSubType.ContMsg,
                                          TdatTokenSource.Server, TdatTokenAttributes.None, TdatTokenCapabilities.None)
                            {
                                MessageLength = (uint)properties.Length
                            }.GetToken();
            Array.Resize(ref answer, answer.Length + properties.Length);
            Buffer.BlockCopy(properties, 0, answer, answer.Length - properties.Length, properties.Length);
            return answer;
        }

        /// <summary>A big-endian 2-byte value.</summary>
        private static void Put(byte[] target, int offset, int value)
        {
            target[offset] = (byte)(value >> 8);
            target[offset + 1] = (byte)value;
        }

        public byte[] Unwrap(byte[] wrapped)
        {
            return _keys.Unwrap(wrapped);
        }

        public byte[] Wrap(byte[] clear)
        {
            return _keys.Wrap(clear);
        }

        public void Dispose()
        {
            _keys?.Dispose();
            _keys = null;
        }
    }
}
