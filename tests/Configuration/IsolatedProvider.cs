using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Configuration
{
    /// <summary>
    /// The provider reads the application configuration (TeraAppConfig.Instance, through
    /// ConfigurationManager) and the trace settings (LogDiag.Instance, from TeradataLogging.config in
    /// the application's folder and the .NETTeragss_Log variable) once per process. To give a test
    /// its own settings, this loads a fresh copy of the provider and of ConfigurationManager in a
    /// load context of their own, lets them read the files the test wrote, and hands out the
    /// provider's factory the way DbProviderFactories finds it (its Instance field).
    /// </summary>
    internal sealed class IsolatedProvider : AssemblyLoadContext, IDisposable
    {
        private const string TraceVariable = ".NETTeragss_Log";
        private static readonly string[] FreshAssemblies = { "Teradata.Client.Provider", "System.Configuration.ConfigurationManager" };
        private static readonly object Gate = new object();

        private readonly List<TraceListener> _listeners;

        static IsolatedProvider()
        {
            // The copy loaded with the tests reads its settings now, before any test writes its own.
            GC.KeepAlive(TeraAppConfig.Instance);
            GC.KeepAlive(Logger.Instance);
        }

        /// <param name="appConfig">Content of the application configuration file; null for none.</param>
        /// <param name="logSettings">Content of TeradataLogging.config; null for none.</param>
        /// <param name="traceFile">Value of the .NETTeragss_Log variable; null to leave it unset.</param>
        public IsolatedProvider(string appConfig, string logSettings = null, string traceFile = null)
            : base("isolated provider", isCollectible: true)
        {
            string configFile = null;
            if (appConfig != null)
            {
                configFile = Path.Combine(Path.GetTempPath(), "cfgtest-" + Guid.NewGuid().ToString("N") + ".config");
                File.WriteAllText(configFile, appConfig);
            }
            string logSettingsFile = Path.Combine(AppContext.BaseDirectory, "TeradataLogging.config");

            lock (Gate)
            {
                List<TraceListener> before = Trace.Listeners.Cast<TraceListener>().ToList();
                try
                {
                    AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", configFile);
                    Environment.SetEnvironmentVariable(TraceVariable, traceFile);
                    if (logSettings != null)
                    {
                        File.WriteAllText(logSettingsFile, logSettings);
                    }

                    Assembly provider = LoadFromAssemblyName(new AssemblyName(FreshAssemblies[0]));
                    RuntimeHelpers.RunClassConstructor(provider.GetType("Teradata.Client.Provider.TeraAppConfig", true).TypeHandle);
                    RuntimeHelpers.RunClassConstructor(provider.GetType("Teradata.Client.Provider.LogDiag", true).TypeHandle);
                    Factory = (DbProviderFactory)provider.GetType("Teradata.Client.Provider.TdFactory", true).GetField("Instance").GetValue(null);
                }
                finally
                {
                    File.Delete(logSettingsFile);
                    Environment.SetEnvironmentVariable(TraceVariable, null);
                    AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", null);
                    if (configFile != null)
                    {
                        File.Delete(configFile);
                    }
                    _listeners = Trace.Listeners.Cast<TraceListener>().Except(before).ToList();
                }
            }
        }

        public DbProviderFactory Factory { get; }

        public DbConnection Connection(string connectionString)
        {
            DbConnection connection = Factory.CreateConnection();
            connection.ConnectionString = connectionString;
            return connection;
        }

        protected override Assembly Load(AssemblyName name)
        {
            return FreshAssemblies.Contains(name.Name)
                ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"))
                : null;
        }

        /// <summary>
        /// Closes the trace file this copy opened and lets the copy go.
        /// </summary>
        public void Dispose()
        {
            foreach (TraceListener listener in _listeners)
            {
                Trace.Listeners.Remove(listener);
                listener.Dispose();
            }
            Unload();
        }

        /// <summary>
        /// An application configuration file declaring the provider's sections, with the given
        /// profile elements (the "add" lines).
        /// </summary>
        public static string AppConfig(params string[] profiles)
        {
            return @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <sectionGroup name=""teradata.client"">
      <section name=""provider"" type=""Teradata.Client.Provider.TdClientProviderSection, Teradata.Client.Provider"" />
      <section name=""entity"" type=""Teradata.Client.Provider.TdClientEntitySection, Teradata.Client.Provider"" />
    </sectionGroup>
  </configSections>
  <teradata.client>
    <provider>
      <profiles>
        " + string.Join("\n        ", profiles) + @"
      </profiles>
    </provider>
  </teradata.client>
</configuration>";
        }
    }

    /// <summary>
    /// The tests that change the process-wide settings IsolatedProvider sets run one at a time.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public sealed class IsolatedProviderCollection
    {
        public const string Name = "Isolated provider";
    }
}
