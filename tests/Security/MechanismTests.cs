/*
 * Tests the security layer beneath the connection provider: the first TD2 logon token, a full
 * client-server TD2 exchange with messages wrapped both ways, DER encoding round trips, how
 * TdatCredential splits an authentication string into user, password and profile, and
 * Diffie-Hellman key agreement. The server half of the exchange runs in-process. Accept invokes a
 * session's non-public server-token method by reflection, so two sessions from PridevikManager can
 * complete a handshake without a network. Each test builds its own sessions and objects, and the
 * tests share no state.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Text;
using Teradata.Net.Security;
using Teradata.Net.Security.Cryptography;
using Teradata.Net.Security.DerEncoding;
using Teradata.Net.Security.Mechanisms;
using Xunit;

namespace Security.Tests.Security
{
    public class MechanismTests
    {
        // The acceptor side of a mechanism, as a server runs it.
        private static byte[] Accept(PridevikSession server, byte[] clientToken)
        {
            // The method is looked up on the base Session type and invoked on the given session.
            // Invoke wraps anything the method throws in TargetInvocationException. Rethrowing the
            // inner exception lets callers and assertions see the mechanism's own exception type.
            MethodInfo m = typeof(Session).GetMethod("GenerateServerTokenImplementation", BindingFlags.Instance | BindingFlags.NonPublic);
            try { return (byte[])m.Invoke(server, new object[] { clientToken }); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        [Fact]
        public void Td2FirstLogonTokenCarriesHeaderCipherSuitesAndMechanismTrailer()
        {
            PridevikMechanism td2 = PridevikManager.GetMechanism("TD2");
            Assert.Equal("TD2", PridevikManager.DefaultMechanism.Name);
            PridevikSession session = PridevikManager.GetSession(td2.Oid);

            // With a null first argument and target "host", GenerateToken yields the first logon
            // token. It is laid out as a header, the cipher suite list, then a trailer.
            byte[] token = session.GenerateToken(null, "host");

            TdatToken header = new TdatToken(new Td2TokenDefinition(), token, 0);
            Assert.Equal(TdatTokenVersion.Version1, header.Version);
            Assert.Equal(TdatTokenMessageType.InitCtxMsg, header.MessageType);
            Assert.Equal(TdatTokenMessageSubType.InitMsg, header.MessageSubType);
            Assert.Equal(TdatTokenSource.Client, header.Source);
            Assert.Equal(TdatTokenCapabilities.UniqueIVKeyedMic | TdatTokenCapabilities.EnhanceQOP | TdatTokenCapabilities.Asn1WrapToken, header.Capabilities);

            // The header occupies the first 16 bytes, and its MessageLength bounds the body. The
            // body must equal the DER encoding of CipherSuites: a private-class element with five
            // members.
            byte[] body = token.Skip(16).Take((int)header.MessageLength).ToArray();
            Assert.Equal(CipherSuites.Instance.DerEncodedCipherSuites, body);
            DerElement suites = new DerElement(body);
            Assert.Equal(DerElement.DerClass.Private, suites.Class);
            Assert.Equal(5, suites.Members.Count);

            // Header, body and trailer account for the whole token, with nothing after them, and
            // the trailer begins with TD2's encoded OID. No reply has been processed yet, so the
            // session is not authenticated.
            byte[] trailer = MechanismManager.ExtractInitMessageTrailer(token);
            Assert.Equal(token.Length, 16 + body.Length + trailer.Length);
            byte[] oid = td2.Oid.GetEncoding();
            Assert.Equal(oid, trailer.Take(oid.Length).ToArray());
            Assert.False(session.IsAuthenticated);
        }

        [Fact]
        public void Td2ExchangeAgreesOnKeysAndWrapsMessagesBothWays()
        {
            PridevikOid oid = PridevikManager.GetMechanism("TD2").Oid;
            PridevikSession client = PridevikManager.GetSession(oid);
            PridevikSession server = PridevikManager.GetSession(oid);

            // AuthenticateAsClient passes each client token to the callback and uses its return
            // value as the server's reply. Routing tokens through Accept drives both sessions
            // through the whole exchange, after which each side reports itself authenticated.
            client.AuthenticateAsClient(token => Accept(server, token), null, "host");
            Assert.True(client.IsAuthenticated);
            Assert.True(server.IsAuthenticated);

            byte[] logon = Encoding.UTF8.GetBytes("user,password");
            // Both quality-of-protection values, 0 and 1, are tried. The wrapped bytes must not
            // start with the plain text. The server must recover the message and report the qop
            // the client chose, and a reply wrapped by the server must unwrap at the client.
            for (int qop = 0; qop < 2; qop++)
            {
                byte[] wrapped = client.Wrap(logon, 0, logon.Length, new PridevikMessageProperty(qop, true));
                Assert.NotEqual(logon, wrapped.Take(logon.Length).ToArray());
                // A fresh property object goes to Unwrap, so the QualityOfProtection read back
                // afterwards can only be the value that Unwrap set.
                PridevikMessageProperty property = new PridevikMessageProperty(true);
                Assert.Equal(logon, server.Unwrap(wrapped, 0, wrapped.Length, property));
                Assert.Equal(qop, property.QualityOfProtection);

                byte[] reply = server.Wrap(logon, 0, logon.Length, new PridevikMessageProperty(qop, true));
                Assert.Equal(logon, client.Unwrap(reply, 0, reply.Length, new PridevikMessageProperty(true)));
            }

            // A message changed in transit fails its integrity check.
            byte[] tampered = client.Wrap(logon, 0, logon.Length, new PridevikMessageProperty(0, true));
            // For a wrapped message of length n, every bit of byte n/2 is flipped, which changes
            // data inside the message rather than at either end. The exception type is not pinned,
            // hence ThrowsAny.
            tampered[tampered.Length / 2] ^= 0xFF;
            Assert.ThrowsAny<Exception>(() => server.Unwrap(tampered, 0, tampered.Length, new PridevikMessageProperty(true)));
        }

        [Fact]
        public void DerSequenceEncodesAndDecodesItsMembers()
        {
            // Decoding the sequence gives -300 and "logon" back. Re-encoding the decoded element
            // must reproduce the original bytes exactly.
            DerSequence sequence = new DerSequence(new DerElement[] { new DerInteger(-300), new DerString("logon") });
            byte[] encoding = sequence.GetEncoding();

            DerElement decoded = new DerElement(encoding);
            Assert.Equal(2, decoded.Members.Count);
            // DerInteger is built from the member's content bytes (Data), while DerString takes
            // the member's full encoding read from offset 0.
            Assert.Equal(-300, new DerInteger(decoded.Members[0].Data).Value);
            Assert.Equal("logon", new DerString(decoded.Members[1].GetEncoding(), 0).GetContentAsString());
            Assert.Equal(encoding, decoded.GetEncoding());

            // Dropping the last byte leaves a length field that claims more content than remains,
            // so reading Members must throw.
            byte[] truncated = encoding.Take(encoding.Length - 1).ToArray();
            Assert.ThrowsAny<Exception>(() => new DerElement(truncated).Members.Count);
        }

        [Fact]
        public void CredentialPasswordKeepsAnEscapeAtTheEndAsInTheMiddle()
        {
            // The text after @@ is the password. The escapes \n, \t and \@ become a newline, a tab
            // and @, whether they end the password or are followed by more characters.
            Assert.Equal("pw\n", new TdatCredential(@"bob@@pw\n").NetworkCred.Password);
            Assert.Equal("pw\t", new TdatCredential(@"bob@@pw\t").NetworkCred.Password);
            Assert.Equal("p@", new TdatCredential(@"bob@@p\@").NetworkCred.Password);
            Assert.Equal("pw\nx", new TdatCredential(@"bob@@pw\nx").NetworkCred.Password);
            Assert.Equal("p@x", new TdatCredential(@"bob@@p\@x").NetworkCred.Password);
            // A bare trailing @ is dropped.
            TdatCredential bare = new TdatCredential("bob@@pw@");
            // The user name is the part before @@, and the unescaped trailing @ is not kept in the
            // password.
            Assert.Equal("bob", bare.NetworkCred.UserName);
            Assert.Equal("pw", bare.NetworkCred.Password);
        }

        [Fact]
        public void CredentialUpnStaysBesideUserAndProfileFields()
        {
            // A quote further on does not stretch an unquoted user= field over the upn.
            Assert.Equal("alice", new TdatCredential("user=bob alice@@'pw'").NetworkCred.UserName);
            // The fields are found whatever the case of their keys, as they are taken out of the upn.
            TdatCredential upper = new TdatCredential("alice@@pw USER=bob PROFILE=p");
            // Once USER= and PROFILE= are taken out, the password is just pw. Their values land on
            // UserName and ProfileName, separate from NetworkCred.
            Assert.Equal("pw", upper.NetworkCred.Password);
            Assert.Equal(("bob", "p"), (upper.UserName, upper.ProfileName));
        }

        [Fact]
        public void DhKeyAgreementGivesBothPartiesTheSameSecret()
        {
            // RFC 3526 group 14 (2048-bit MODP), generator 2.
            byte[] p = Convert.FromHexString(
                "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DD" +
                "EF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7ED" +
                "EE386BFB5A899FA5AE9F24117C4B1FE649286651ECE45B3DC2007CB8A163BF0598DA48361C55D39A69163FA8FD24CF5F" +
                "83655D23DCA3AD961C62F356208552BB9ED529077096966D670C354E4ABC9804F1746C08CA18217C32905E462E36CE3B" +
                "E39E772C180E86039B2783A2EC07A28FB5C55DF06F4C52C9DE2BCBF6955817183995497CEA956AE515D2261898FA0510" +
                "15728E5A8AACAA68FFFFFFFFFFFFFFFF");
            // The generator 2 is written big-endian at the full width of P: an array as long as P,
            // zero except for its last byte.
            byte[] g = new byte[p.Length];
            g[g.Length - 1] = 2;

            DHKeyAgreement initiator = new DHKeyAgreement(p, g);
            DHKeyAgreement acceptor = new DHKeyAgreement(p, g);
            // Each side makes its own key pair. Computing the secret from the other side's public
            // key must give equal bytes on both sides. The two public keys must differ, and the
            // secret must not be all zero.
            byte[] initiatorKey = initiator.GeneratePublicKey();
            byte[] acceptorKey = acceptor.GeneratePublicKey();

            byte[] secret = initiator.ComputeSharedSecretKey(acceptorKey);
            Assert.Equal(secret, acceptor.ComputeSharedSecretKey(initiatorKey));
            Assert.NotEqual(initiatorKey, acceptorKey);
            Assert.Contains(secret, b => b != 0);

            // RFC 2409 group 2 (1024-bit) with private keys 1147 and 9066: the secret has a leading
            // zero byte and must stay right-aligned, as its value.
            byte[] p2 = Convert.FromHexString(
                "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DD" +
                "EF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7ED" +
                "EE386BFB5A899FA5AE9F24117C4B1FE649286651ECE65381FFFFFFFFFFFFFFFF");
            byte[] g2 = new byte[p2.Length];
            g2[g2.Length - 1] = 2;
            // Here the private key is the first constructor argument: 0x04 0x7B is 4·256 + 123 =
            // 1147, and 0x23 0x6A is 35·256 + 106 = 9066. The expected secret is 2^(1147·9066) =
            // 2^10398702 mod P2. BigInteger with isUnsigned and isBigEndian reads the secret bytes
            // as their value, so the comparison fails if the leading zero byte shifts the result.
            byte[] shortSecret = new DHKeyAgreement(new byte[] { 0x04, 0x7B }, p2, g2)
                .ComputeSharedSecretKey(new DHKeyAgreement(new byte[] { 0x23, 0x6A }, p2, g2).GeneratePublicKey());
            Assert.Equal(BigInteger.ModPow(2, 1147 * 9066, new BigInteger(p2, true, true)), new BigInteger(shortSecret, true, true));

            // A peer key outside 1 < y < P-1, and a P of a size the mechanism doesn't use, are refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => initiator.ComputeSharedSecretKey(new byte[] { 1 }));
            // A peer key of 1 fails the range check with ArgumentOutOfRangeException. Dropping the
            // first byte of both P and g gives a P one byte short, which the constructor refuses
            // with PridevikException.
            Assert.Throws<PridevikException>(() => new DHKeyAgreement(p.Skip(1).ToArray(), g.Skip(1).ToArray()));
        }
    }
}
