// Stand-in for the database server and the HTTP proxy, for tests and the example: a TCP listener on
// 127.0.0.1 whose thread accepts clients and hands each to a callback, until it is disposed. The plain
// and TLS ports of the server and the CONNECT proxy all accept this way.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace StandIn
{
    internal sealed class LoopbackListener : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly Thread _acceptThread;
        private readonly Action<TcpClient> _accepted;
        private volatile bool _stopping;

        /// <summary>Starts listening at port (0: any free port); accepted runs on the accept thread.</summary>
        public LoopbackListener(int port, string threadName, Action<TcpClient> accepted)
        {
            _accepted = accepted;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = threadName };
            _acceptThread.Start();
        }

        public int Port { get; }

        private void AcceptLoop()
        {
            while (!_stopping)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                _accepted(client);
            }
        }

        public void Dispose()
        {
            _stopping = true;
            _listener.Stop();
            _acceptThread.Join(2000);
        }
    }
}
