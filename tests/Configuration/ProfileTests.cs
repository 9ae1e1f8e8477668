using System;
using System.Data.Common;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Configuration
{
    /// <summary>
    /// Provider profiles of the application configuration file (section teradata.client/provider):
    /// the profile a connection string names with ProfileName, else the one named "default", fills
    /// the keywords the string leaves out.
    /// </summary>
    [Collection(IsolatedProviderCollection.Name)]
    public class ProfileTests
    {
        [Fact]
        public void Profile_FillsWhatTheConnectionStringLeavesOut()
        {
            using (var provider = new IsolatedProvider(IsolatedProvider.AppConfig(
                @"<add name=""default"" ConnectionTimeout=""25"" />",
                @"<add name=""batch"" CommandTimeout=""0"" />")))
            {
                // No ProfileName: the default profile applies; keywords no profile sets keep their defaults.
                DbConnection connection = provider.Connection("Data Source=host1");
                Assert.Equal(25, connection.ConnectionTimeout);
                Assert.Equal(30, connection.CreateCommand().CommandTimeout);

                // A named profile replaces the default one; the connection string wins over it.
                connection = provider.Connection("Data Source=host1;ProfileName=BATCH");
                Assert.Equal(20, connection.ConnectionTimeout);
                Assert.Equal(0, connection.CreateCommand().CommandTimeout);
                connection = provider.Connection("Data Source=host1;ProfileName=batch;Command Timeout=9");
                Assert.Equal(9, connection.CreateCommand().CommandTimeout);

                // A name the configuration lacks is rejected when the string is set.
                var error = Assert.Throws<ArgumentException>(() => provider.Connection("Data Source=host1;ProfileName=nosuch"));
                Assert.Equal(StringTable.Instance.GetString("InvalidConnectionStringAttribute", "ProfileName", "nosuch"), error.Message.Split(" (Parameter")[0]);
            }
        }

        [Fact]
        public void ProfileNamingTheStandInsTlsPort_LetsOpenSucceed()
        {
            using (var server = new StandIn.StandInServer())
            {
                server.Start();
                // The string names no port: only the profile's HttpsPortNumber leads to the stand-in.
                using (var provider = new IsolatedProvider(IsolatedProvider.AppConfig(
                    $@"<add name=""tls"" SslMode=""Require"" HttpsPortNumber=""{server.HttpsPort}"" />")))
                using (DbConnection connection = provider.Connection("Data Source=127.0.0.1;User Id=dbc;Password=dbc;ProfileName=tls"))
                {
                    connection.Open();
                    Assert.Equal(System.Data.ConnectionState.Open, connection.State);
                }
            }
        }
    }
}
