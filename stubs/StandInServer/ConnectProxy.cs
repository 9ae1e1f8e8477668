// Stand-in for an HTTP proxy, for tests and the example: a small HTTP CONNECT proxy on 127.0.0.1. It
// answers "CONNECT host:port" with 200 and then relays bytes both ways between the client and that
// destination. With a user and password set it asks for Basic proxy credentials (407 otherwise).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace StandIn
{
    /// <summary>
    /// Listens on the loopback address through LoopbackListener and serves each accepted connection
    /// on its own background thread. Each connection is answered 405 unless it is CONNECT, 407 when
    /// User is set and the Basic credentials do not match, and 502 if the target can't be reached.
    /// Otherwise it answers 200 and copies bytes both ways until both directions end. Open sockets
    /// are kept in _clients so that Stop can close them after the listener.
    /// </summary>
    public sealed class ConnectProxy : IDisposable
    {
        private readonly ConcurrentDictionary<TcpClient, bool> _clients = new ConcurrentDictionary<TcpClient, bool>();
        private LoopbackListener _listener;
        private int _tunnels;

        /// <summary>The user the proxy asks for; null asks for none.</summary>
        public string User { get; set; }

        public string Password { get; set; }

        public int Port { get; private set; }

        /// <summary>How many tunnels the proxy opened.</summary>
        public int Tunnels => Volatile.Read(ref _tunnels);

        /// <summary>The destination of the last tunnel, as "host:port".</summary>
        public string LastDestination { get; private set; }

        /// <summary>Starts listening on 127.0.0.1 (port 0: any free port) and returns the port.</summary>
        public int Start(int port = 0)
        {
            _listener = new LoopbackListener(port, "ConnectProxy accept", Accepted);
            Port = _listener.Port;
            return Port;
        }

        private void Accepted(TcpClient client)
        {
            _clients[client] = true;
            Thread thread = new Thread(() => Serve(client)) { IsBackground = true, Name = "ConnectProxy tunnel" };
            thread.Start();
        }

        private void Serve(TcpClient client)
        {
            TcpClient destination = null;
            try
            {
                NetworkStream clientStream = client.GetStream();
                string[] lines = WebSocketStream.ReadHeaderBlock(clientStream).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                string[] requestLine = lines.Length > 0 ? lines[0].Split(' ') : new string[0];
                // Every request but CONNECT gets 405, whereas an ordinary HTTP proxy would also
                // forward a plain request such as GET with an absolute URI.
                if (requestLine.Length < 3 || requestLine[0] != "CONNECT")
                {
                    Answer(clientStream, "405 Method Not Allowed");
                    return;
                }
                if (User != null && !Authorized(lines))
                {
                    Answer(clientStream, "407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"stand-in\"");
                    return;
                }

                string target = requestLine[1];
                int colon = target.LastIndexOf(':');
                string host = target.Substring(0, colon).Trim('[', ']');
                int port = int.Parse(target.Substring(colon + 1), System.Globalization.CultureInfo.InvariantCulture);
                destination = new TcpClient();
                try
                {
                    destination.Connect(host, port);
                }
                catch (SocketException)
                {
                    Answer(clientStream, "502 Bad Gateway");
                    return;
                }
                _clients[destination] = true;
                LastDestination = host + ":" + port;
                Interlocked.Increment(ref _tunnels);
                Answer(clientStream, "200 Connection established");

                NetworkStream destinationStream = destination.GetStream();
                Task up = clientStream.CopyToAsync(destinationStream).ContinueWith(t => destination.Client.Shutdown(SocketShutdown.Send));
                Task down = destinationStream.CopyToAsync(clientStream).ContinueWith(t => client.Client.Shutdown(SocketShutdown.Send));
                Task.WaitAll(up, down);
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is AggregateException || e is FormatException)
            {
            }
            finally
            {
                _clients.TryRemove(client, out _);
                client.Dispose();
                if (destination != null)
                {
                    _clients.TryRemove(destination, out _);
                    destination.Dispose();
                }
            }
        }

        private bool Authorized(string[] lines)
        {
            string expected = Convert.ToBase64String(Encoding.UTF8.GetBytes(User + ":" + Password));
            foreach (string line in lines)
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && string.Equals(line.Substring(0, colon).Trim(), "Proxy-Authorization", StringComparison.OrdinalIgnoreCase))
                {
                    string[] value = line.Substring(colon + 1).Trim().Split(' ');
                    return value.Length == 2 && string.Equals(value[0], "Basic", StringComparison.OrdinalIgnoreCase) && value[1] == expected;
                }
            }
            return false;
        }

        private static void Answer(Stream stream, string status)
        {
            byte[] bytes = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\n\r\n");
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        public void Stop()
        {
            if (_listener == null)
            {
                return;
            }
            _listener.Dispose();
            foreach (TcpClient client in _clients.Keys)
            {
                client.Dispose();
            }
            _listener = null;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
