using System;
using System.Data.Common;
using System.IO;
using Xunit;

namespace Security.Tests.Configuration
{
    /// <summary>
    /// Tracing: TeradataLogging.config in the application's folder turns components on at a level,
    /// and the trace goes to the file the .NETTeragss_Log variable names.
    /// </summary>
    [Collection(IsolatedProviderCollection.Name)]
    public class LoggingTests
    {
        [Theory]
        // Level 4 (TraceExt) traces the calls into TdConnection and the informational lines.
        [InlineData("<Connection>true</Connection><Level>4</Level>", true, true)]
        // Level 3 (Info) leaves the call traces out.
        [InlineData("<Connection>true</Connection><Level>3</Level>", false, true)]
        // A level without a component switched on traces nothing (no file is made).
        [InlineData("<Level>4</Level>", false, false)]
        public void TraceSettings_OpenOnTheStandIn_WritesTheNamedFile(string settings, bool callTraces, bool anyTrace)
        {
            string traceFile = Path.Combine(Path.GetTempPath(), "cfgtest-trace-" + Guid.NewGuid().ToString("N") + ".log");
            try
            {
                using (var server = new StandIn.StandInServer())
                using (var provider = new IsolatedProvider(null, "<LogSettings>" + settings + "</LogSettings>", traceFile))
                {
                    int port = server.Start();
                    using (DbConnection connection = provider.Connection($"Data Source=127.0.0.1;Port Number={port};User Id=dbc;Password=dbc;SslMode=Disable"))
                    {
                        connection.Open();
                    }
                }

                Assert.Equal(anyTrace, File.Exists(traceFile));
                if (anyTrace)
                {
                    string trace = File.ReadAllText(traceFile);
                    Assert.Contains("INFO: ", trace);
                    Assert.Equal(callTraces, trace.Contains("EXTERNAL TRACE IN: "));
                    Assert.Equal(callTraces, trace.Contains("[Connection] [Class:TdConnection] [Signature:void Open()]"));
                    // The connection string is traced with its password hidden.
                    Assert.Contains("Password=********", trace);
                    Assert.DoesNotContain("Password=dbc", trace);
                }
            }
            finally
            {
                File.Delete(traceFile);
            }
        }
    }
}
