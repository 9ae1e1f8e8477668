using System;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Configuration
{
    /// <summary>
    /// Connection strings: the keyword table (KeyValuePairs) that TdConnection parses with and
    /// TdConnectionStringBuilder builds with.
    /// </summary>
    public class ConnectionStringTests
    {
        [Fact]
        public void ConnectionString_ParsesIntoTypedValues()
        {
            // Aliases, any case and blanks name the canonical keyword; values take their types.
            var parsed = new UtlConnectionString("DATASOURCE=host1; port=1026; UID=user1; pwd=secret; Initial Catalog=db1; " +
                                                 "session mode=ansi; Timeout=7; Pooling=no; Query Band=app=t1;;");
            Assert.Equal("host1", parsed.DataSource);
            Assert.Equal(1026, parsed.PortNumber);
            Assert.Equal("user1", parsed.UserId);
            Assert.Equal("secret", parsed.Password);
            Assert.Equal("db1", parsed.Database);
            Assert.Equal("ANSI", parsed.SessionMode);
            Assert.Equal(7u, parsed.ConnectionTimeout);
            Assert.False(parsed.ConnectionPooling);
            Assert.Equal("t1", parsed.QueryBand["app"]);
            // Keywords the string leaves out take the table's defaults.
            Assert.Equal(30, parsed.CommandTimeout);
            Assert.Equal("Prefer", parsed.SslMode);
            // Traces see the string with its credentials hidden.
            Assert.Contains("Password=********", parsed.SecureConnectionString);
            Assert.DoesNotContain("secret", parsed.SecureConnectionString);

            // TdConnection shows the same values.
            var connection = new TdConnection(parsed.ConnectionString);
            Assert.Equal("host1", connection.DataSource);
            Assert.Equal("db1", connection.Database);
            Assert.Equal(7, connection.ConnectionTimeout);
        }

        [Fact]
        public void Builder_RoundTripsThroughItsString()
        {
            var built = new TdConnectionStringBuilder
            {
                DataSource = "host1",
                PortNumber = 1026,
                UserId = "user1",
                Password = "p;w=d",
                SessionMode = "ANSI",
                ConnectionTimeout = 7,
                ConnectionPooling = false,
                SslMode = "Disable",
            };
            built["Command Timeout"] = 45;

            var read = new TdConnectionStringBuilder(built.ConnectionString);
            Assert.True(read.EquivalentTo(built));
            Assert.Equal("p;w=d", read.Password);
            Assert.Equal(45, read.CommandTimeout);
            Assert.Equal(1026, read["Port"]);
            // A keyword not set reads as its default and stays out of the string.
            Assert.Equal(1025, new TdConnectionStringBuilder().PortNumber);
            Assert.DoesNotContain("Response Buffer Size", read.ConnectionString);

            // The connection parses the builder's string into the same values.
            var parsed = new UtlConnectionString(built.ConnectionString);
            Assert.Equal("p;w=d", parsed.Password);
            Assert.Equal(45, parsed.CommandTimeout);
            Assert.Equal(7u, parsed.ConnectionTimeout);
            Assert.False(parsed.ConnectionPooling);
        }

        [Theory]
        [InlineData("Data Source=host1;colour=blue", "TdConnectionStringBuilder_KeyNotSupported", "colour")]
        [InlineData("Data Source=host1;Port Number=70000", "InvalidConnectionStringAttribute", "Port Number", "70000")]
        [InlineData("Data Source=host1;Session Mode=odd", "InvalidSessionMode", "odd")]
        [InlineData("Data Source=host1;Timeout", "InvalidConnectionString")]
        public void BadConnectionString_RaisesTheKeywordsError(string connectionString, string key, params object[] args)
        {
            string expected = StringTable.Instance.GetString(key, args);
            var error = Assert.Throws<ArgumentException>(() => new TdConnection(connectionString));
            Assert.StartsWith(expected, error.Message);

            if (key != "InvalidConnectionString")
            {
                // The builder checks each keyword and value the same way.
                error = Assert.Throws<ArgumentException>(() => new TdConnectionStringBuilder(connectionString));
                Assert.StartsWith(expected, error.Message);
            }
        }
    }
}
