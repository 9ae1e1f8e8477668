// Stand-in for an OpenID identity provider, for tests and the example: the console program.
//   dotnet run --project stubs/IdentityProvider -- [--port 8080] [--user name=password] [--client id]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace StandIn
{
    /// <summary>
    /// Reads --port, --user name=password and --client id pairs from the command line, starts the
    /// provider on that port (0 when none is given) and serves until Ctrl+C or process exit.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            Dictionary<string, string> users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            List<string> clients = new List<string>();
            for (int i = 0; i + 1 < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port":
                        port = int.Parse(args[++i], CultureInfo.InvariantCulture);
                        break;
                    case "--user":
                        string[] pair = args[++i].Split('=', 2);
                        users[pair[0]] = pair.Length > 1 ? pair[1] : string.Empty;
                        break;
                    case "--client":
                        clients.Add(args[++i]);
                        break;
                }
            }

            using (IdentityProvider provider = new IdentityProvider(users.Count > 0 ? users : null, clients.ToArray()))
            {
                provider.Logger = line => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + " " + line);
                provider.Start(port);
                Console.WriteLine("Stand-in identity provider at " + provider.Url + " (clients: " + string.Join(", ", provider.ClientIds) + "). Ctrl+C stops it.");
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
