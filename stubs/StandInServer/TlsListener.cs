// Stand-in for the database server, for tests and the example: its TLS port. At start it makes a
// self-signed certificate for localhost / 127.0.0.1; each client connection runs the TLS handshake,
// then the WebSocket upgrade the client asks for, and then the same conversation as the plain port,
// carried in WebSocket frames.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace StandIn
{
    internal sealed class TlsListener : IDisposable
    {
        private readonly StandInServer _server;
        private readonly LoopbackListener _listener;

        public TlsListener(StandInServer server, int port)
        {
            _server = server;
            Certificate = CreateCertificate();
            _listener = new LoopbackListener(port, "StandInServer TLS accept", Accepted);
        }

        public int Port => _listener.Port;

        public X509Certificate2 Certificate { get; }

        /// <summary>A self-signed RSA certificate for localhost and 127.0.0.1, valid for a day.</summary>
        private static X509Certificate2 CreateCertificate()
        {
            using (RSA rsa = RSA.Create(2048))
            {
                CertificateRequest request = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
                names.AddDnsName("localhost");
                names.AddIpAddress(IPAddress.Loopback);
                request.CertificateExtensions.Add(names.Build());
                request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                using (X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddDays(1)))
                {
                    // Through PKCS#12 so the private key is usable by the TLS stack on every platform.
                    return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pkcs12), null);
                }
            }
        }

        private void Accepted(TcpClient client)
        {
            _server.Serve(client, () =>
            {
                SslStream ssl = new SslStream(client.GetStream(), false);
                ssl.AuthenticateAsServer(new SslServerAuthenticationOptions { ServerCertificate = Certificate });
                return WebSocketStream.Accept(ssl);
            });
        }

        public void Dispose()
        {
            _listener.Dispose();
            Certificate.Dispose();
        }
    }
}
