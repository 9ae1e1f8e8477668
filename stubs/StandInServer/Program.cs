// Stand-in for the database server, for tests and the example: the console program.
//   dotnet run --project stubs/StandInServer -- --port 1025 [--proxy-port N] [--settings file] [--user name=password]
using System;
using System.Threading;

namespace StandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            ServerSettings settings = ServerSettings.FromCommandLine(args);
            using (StandInServer server = new StandInServer(settings))
            using (ConnectProxy proxy = new ConnectProxy())
            {
                server.Logger = line => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + line);
                int port = server.Start();
                Console.WriteLine("Stand-in database server listening on 127.0.0.1:" + port + " (users: " + string.Join(", ", settings.Users.Keys) + "). Ctrl+C stops it.");
                if (settings.ProxyPort >= 0)
                {
                    Console.WriteLine("HTTP CONNECT proxy listening on 127.0.0.1:" + proxy.Start(settings.ProxyPort) + ".");
                }
                ManualResetEventSlim stop = new ManualResetEventSlim(false);
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
                stop.Wait();
            }
            return 0;
        }
    }
}
