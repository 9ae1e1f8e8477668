using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using StandIn;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Negotiation
{
    /// <summary>A stand-in database server that offers TD2, TDNEGO and SPNEGO.</summary>
    public sealed class NegotiationServer : IDisposable
    {
        public NegotiationServer()
        {
            // Port 0 is passed and ConnectionString reads Server.Port afterwards, so the strings
            // name the port of the started server rather than a fixed number.
            Server = new StandInServer(new ServerSettings
            {
                Port = 0,
                Mechanism = "TD2,TDNEGO,SPNEGO",
                Users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "dbc", "dbc" } },
            });
            Server.Start();
        }

        public StandInServer Server { get; }

        public string ConnectionString(string rest)
        {
            // Pooling is off so each TdConnection runs its own logon; a reused session would not
            // exercise the mechanism under test. No user or password is in the base string: each
            // test adds its own, and leaving them out is what sends the client to single sign-on.
            return "Data Source=127.0.0.1;Port Number=" + Server.Port + ";SslMode=Disable;Connection Pooling=false;Connection Timeout=60;" + rest;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>
    /// Runs only where the realm of stubs/Kerberos/setup-realm.sh is set up (its variables are in
    /// the environment); CI sets it up.
    /// </summary>
    public sealed class KerberosFactAttribute : FactAttribute
    {
        public KerberosFactAttribute()
        {
            // An unset and an empty variable are treated alike; setting Skip makes xUnit report
            // the test as skipped instead of failing it.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STANDIN_KRB5_DIR")))
            {
                Skip = "No Kerberos realm: run `eval \"$(bash stubs/Kerberos/setup-realm.sh)\"` first.";
            }
        }
    }

    /// <summary>
    /// Every test in the class uses the same server instance, so WrappedMessages keeps counting
    /// across tests and only its increase within one test means anything.
    /// </summary>
    public class NegotiatedLogonTests : IClassFixture<NegotiationServer>
    {
        // WpSessionPridevikError: "The authentication mechanism reported an error."
        private const int MechanismError = 100159;

        private readonly NegotiationServer _server;

        public NegotiatedLogonTests(NegotiationServer server)
        {
            _server = server;
        }

        private static object Scalar(TdConnection connection, string sql)
        {
            using (TdCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        [Fact]
        public void TdnegoNegotiatesAMechanismThenLogsOnAndRunsAQuery()
        {
            // With data encryption the request travels wrapped by the mechanism the negotiation
            // selected.
            int wrapped = _server.Server.WrappedMessages;
            // Data Encryption=true makes the request after the logon travel wrapped too, which the
            // counter check after the using block relies on.
            using (TdConnection connection = new TdConnection(_server.ConnectionString("Authentication Mechanism=TDNEGO;User Id=dbc;Password=dbc;Data Encryption=true")))
            {
                connection.Open();
                using (TdCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT CAST(USER AS VARCHAR(30)), ? + 1";
                    // The single ? takes 41, so the second column must read 42.
                    command.Parameters.Add(new TdParameter { DbType = System.Data.DbType.Int32, Value = 41 });
                    using (TdDataReader reader = command.ExecuteReader())
                    {
                        Assert.True(reader.Read());
                        // Trim and ignoreCase let the check pass whatever padding or case the
                        // server gives the user name.
                        Assert.Equal("dbc", reader.GetString(0).Trim(), ignoreCase: true);
                        Assert.Equal(42, Convert.ToInt32(reader.GetValue(1)));
                    }
                }
            }
            Assert.True(_server.Server.WrappedMessages > wrapped);

            // The negotiated mechanism agrees on keys only: the password is still checked.
            TdException refused = Assert.Throws<TdException>(() =>
            {
                using (TdConnection connection = new TdConnection(_server.ConnectionString("Authentication Mechanism=TDNEGO;User Id=dbc;Password=wrong")))
                {
                    connection.Open();
                }
            });
            // The wrong password gives 8017, showing that the agreed keys do not stand in for the
            // password check.
            Assert.Equal(8017, refused.Number);

            // Without a user to name, the client asks for single sign-on, which none of the
            // mechanisms TDNEGO negotiates offers: the client rejects them all.
            TdException noUser = Assert.Throws<TdException>(() =>
            {
                using (TdConnection connection = new TdConnection(_server.ConnectionString("Authentication Mechanism=TDNEGO")))
                {
                    connection.Open();
                }
            });
            // The failure is reported as a mechanism error, and the specific text is searched for
            // across the exception chain below.
            Assert.Equal(MechanismError, noUser.Number);
            Assert.Contains("No mechanisms are available", AllMessages(noUser));
        }

        /// <summary>
        /// Joins the message of the exception and of each inner exception, one per line, ending
        /// with an empty string at the null inner; the expected text may be on an inner exception
        /// only.
        /// </summary>
        private static string AllMessages(Exception e)
        {
            return e == null ? string.Empty : e.Message + "\n" + AllMessages(e.InnerException);
        }

        /// <summary>kinit/kdestroy on the realm's ticket cache (KRB5CCNAME).</summary>
        private static void Tickets(string tool, params string[] arguments)
        {
            // Standard error is captured so that a failing kinit or kdestroy puts its own message
            // into the assertion.
            ProcessStartInfo start = new ProcessStartInfo(tool) { RedirectStandardError = true, RedirectStandardOutput = true };
            foreach (string argument in arguments)
            {
                // ArgumentList hands each argument over as it stands, so a keytab path with spaces
                // needs no quoting.
                start.ArgumentList.Add(argument);
            }
            using (Process process = Process.Start(start))
            {
                // Reading standard error to the end before WaitForExit keeps the tool from
                // blocking on a full pipe while the test waits for it to exit.
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, tool + ": " + errors);
            }
        }

        private static void GetTicket()
        {
            // -k -t takes the key from the user's keytab, so no password prompt appears; principal
            // and keytab both come from the realm's environment variables.
            Tickets("kinit", "-k", "-t", Environment.GetEnvironmentVariable("STANDIN_KRB5_USER_KEYTAB"), Environment.GetEnvironmentVariable("STANDIN_KRB5_USER"));
        }

        [KerberosFact]
        public void KerberosTicketLogsOnAsItsPrincipalAndRunsAQuery()
        {
            // The test gets its own ticket first rather than relying on what an earlier test left
            // in the cache.
            GetTicket();
            // No user id or password: integrated security picks the single sign-on mechanism
            // (SPNEGO), whose Kerberos ticket names the user.
            int wrapped = _server.Server.WrappedMessages;
            using (TdConnection connection = new TdConnection(_server.ConnectionString("Integrated Security=true")))
            {
                connection.Open();
                // The logon went wrapped by the Kerberos context.
                Assert.True(_server.Server.WrappedMessages > wrapped);
                Assert.Equal("dbc", ((string)Scalar(connection, "SELECT CAST(USER AS VARCHAR(30))")).Trim(), ignoreCase: true);
                Assert.Equal(7, Convert.ToInt32(Scalar(connection, "SELECT 3 + 4")));
            }
        }

        [KerberosFact]
        public void KerberosLogonWithoutTicketOrWithWrongPasswordIsRefused()
        {
            // kdestroy -q empties the cache quietly, so the Integrated Security logon below has no
            // ticket to present.
            Tickets("kdestroy", "-q");
            try
            {
                TdException noTicket = Assert.Throws<TdException>(() =>
                {
                    using (TdConnection connection = new TdConnection(_server.ConnectionString("Integrated Security=true")))
                    {
                        connection.Open();
                    }
                });
                Assert.Equal(MechanismError, noTicket.Number);
            }
            finally
            {
                // Runs even when the assertion fails, so the cache is left holding a ticket either
                // way.
                GetTicket();
            }

            // A principal and a wrong password in the authentication string: the realm refuses it.
            string principal = Environment.GetEnvironmentVariable("STANDIN_KRB5_USER");
            string kdcLog = Path.Combine(Environment.GetEnvironmentVariable("STANDIN_KRB5_DIR"), "kdc.log");
            // Counted before the attempt; only an increase is checked, since the log keeps lines
            // from earlier runs and tests.
            int refusals = PreauthFailures(kdcLog);
            TdException wrongPassword = Assert.Throws<TdException>(() =>
            {
                // The authentication string joins the principal and the wrong password with @@, so
                // the client asks the realm for a ticket with that password.
                using (TdConnection connection = new TdConnection(_server.ConnectionString("Integrated Security=true;Authentication String=" + principal + "@@wrong")))
                {
                    connection.Open();
                }
            });
            Assert.Equal(MechanismError, wrongPassword.Number);
            // The extra PREAUTH_FAILED line shows the KDC itself saw and refused the password, not
            // just that the client failed with the same error number.
            Assert.True(PreauthFailures(kdcLog) > refusals);
        }

        private static int PreauthFailures(string kdcLog)
        {
            // Rereads the whole log on each call and counts every matching line.
            return File.ReadAllLines(kdcLog).Count(line => line.Contains("PREAUTH_FAILED"));
        }
    }
}
