// Stand-in for the database server, for tests and the example: its settings (port, users and passwords,
// logon mechanism), read from a small JSON file (standin.json beside the program) and the command line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace StandIn
{
    public sealed class ServerSettings
    {
        public const int DefaultPort = 1025;

        /// <summary>TCP port on 127.0.0.1; 0 takes any free port.</summary>
        public int Port { get; set; } = DefaultPort;

        /// <summary>TLS (WebSocket) port on 127.0.0.1; 0 takes any free port, -1 opens none.</summary>
        public int HttpsPort { get; set; } = -1;

        /// <summary>Port on 127.0.0.1 of the HTTP CONNECT proxy the program starts beside the server; -1 starts none.</summary>
        public int ProxyPort { get; set; } = -1;

        /// <summary>
        /// The users who may log on, with their passwords. Each user also has a database of the same
        /// name, their default database.
        /// </summary>
        public Dictionary<string, string> Users { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The logon mechanisms the server offers, comma-separated, the default first: "TD2" (key
        /// agreement and an encrypted logon), "TDNEGO" (negotiates one of the others; a client that
        /// names no mechanism takes it), or "none" (the user in the assign and the password in the
        /// logon string, in clear).
        /// </summary>
        public string Mechanism { get; set; } = "TD2,TDNEGO";

        /// <summary>The database version the server reports.</summary>
        public string Version { get; set; } = "17.20.03.01";

        /// <summary>
        /// The OpenID identity provider (its issuer URL) that signs the tokens of the JWT mechanism;
        /// the gateway config names it to the client with OidcClientId.
        /// </summary>
        public string IdentityProvider { get; set; }

        /// <summary>The client id registered at the identity provider (the tokens' audience).</summary>
        public string OidcClientId { get; set; }

        /// <summary>
        /// Act as the older (TD 5.1) gateway: the gateway config offers single sign-on without the
        /// PRIDEVIK field, and the client learns the logon methods from an AuthMethods exchange
        /// (AuthMethods.cs).
        /// </summary>
        public bool LegacyAuthMethods { get; set; }

        /// <summary>
        /// Reads a settings file: { "port": 1025, "httpsPort": 1443, "mechanism": "TD2", "users": { "dbc": "dbc" } }.
        /// </summary>
        public static ServerSettings Load(string path)
        {
            ServerSettings settings = new ServerSettings();
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    switch (property.Name.ToLowerInvariant())
                    {
                        case "port":
                            settings.Port = property.Value.GetInt32();
                            break;
                        case "httpsport":
                            settings.HttpsPort = property.Value.GetInt32();
                            break;
                        case "mechanism":
                            settings.Mechanism = property.Value.GetString();
                            break;
                        case "identityprovider":
                            settings.IdentityProvider = property.Value.GetString();
                            break;
                        case "oidcclientid":
                            settings.OidcClientId = property.Value.GetString();
                            break;
                        case "legacyauthmethods":
                            settings.LegacyAuthMethods = property.Value.GetBoolean();
                            break;
                        case "version":
                            settings.Version = property.Value.GetString();
                            break;
                        case "users":
                            foreach (JsonProperty user in property.Value.EnumerateObject())
                            {
                                settings.Users[user.Name] = user.Value.GetString();
                            }
                            break;
                    }
                }
            }
            return settings;
        }

        /// <summary>
        /// The settings of the program: standin.json beside it (or the file of --settings), then
        /// --port n / --https-port n / --proxy-port n / --mechanism m / --user name=password from the command line.
        /// </summary>
        public static ServerSettings FromCommandLine(string[] args)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "standin.json");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--settings")
                {
                    file = args[i + 1];
                }
            }
            ServerSettings settings = File.Exists(file) ? Load(file) : new ServerSettings();
            for (int i = 0; i + 1 < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port":
                        settings.Port = int.Parse(args[++i], CultureInfo.InvariantCulture);
                        break;
                    case "--https-port":
                        settings.HttpsPort = int.Parse(args[++i], CultureInfo.InvariantCulture);
                        break;
                    case "--proxy-port":
                        settings.ProxyPort = int.Parse(args[++i], CultureInfo.InvariantCulture);
                        break;
                    case "--mechanism":
                        settings.Mechanism = args[++i];
                        break;
                    case "--user":
                        string[] pair = args[++i].Split('=', 2);
                        settings.Users[pair[0]] = pair.Length > 1 ? pair[1] : string.Empty;
                        break;
                }
            }
            return settings;
        }
    }
}
