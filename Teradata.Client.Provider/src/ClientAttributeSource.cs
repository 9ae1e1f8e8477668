using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Authentication;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// The values a session reports about its client when it logs on: the logon source string of
    /// the LogonData parcel and the attributes of the ClientAttribute parcel. The session fills it
    /// from its connection string and from the connected transport; the process values are read
    /// once here, so every message built from one instance reports the same values.
    /// </summary>
    internal class ClientAttributeSource
    {
        /// <summary>
        /// Bits of ConfidentialityType: the logon mechanism encrypts the messages, and the
        /// transport is a TLS stream. Zero means neither.
        /// </summary>
        internal const byte CONFIDENTIALITY_DATA_ENCRYPTION = 0x01;
        internal const byte CONFIDENTIALITY_TLS = 0x02;

        private readonly string _teradataDataSourceInfo;
        private readonly string _clientTdHostName;
        private readonly string _processId;
        private readonly string _userName;
        private readonly string _programName;
        private readonly string _operatingSystem;
        private readonly string _clientInterfaceKind;
        private readonly string _clientInterfaceVersion;
        private readonly string _clientAttributesExtended;
        private readonly string _clientIPAddress;
        private readonly int _clientPortNumber;
        private readonly string _serverIPAddress;
        private readonly int _serverPortNumber;
        private readonly string _clientSuffixedCopName;
        private readonly byte _confidentialityType;
        private readonly string _machineName;

        /// <param name="connectionString">The connection string of the session.</param>
        /// <param name="transportInfo">Addresses and names of the connected transport.</param>
        public ClientAttributeSource(UtlConnectionString connectionString, IPTransportInfo transportInfo)
        {
            if (connectionString == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(connectionString)));
            }

            // The data source as the user gave it; the host name is the name the transport
            // connected to, falling back to the data source when the transport has none.
            _teradataDataSourceInfo = connectionString.DataSource ?? string.Empty;
            _clientTdHostName = transportInfo.PrimaryHostNameOrIpAddress ?? _teradataDataSourceInfo;
            _clientSuffixedCopName = transportInfo.CopSuffixedHostName ?? _clientTdHostName;

            _clientIPAddress = transportInfo.LocalIPAddress ?? string.Empty;
            _clientPortNumber = transportInfo.LocalPortNumber;
            _serverIPAddress = transportInfo.RemoteIPAddress ?? string.Empty;
            _serverPortNumber = transportInfo.RemotePortNumber;

            byte confidentiality = 0;
            if (connectionString.DataEncryption)
            {
                confidentiality |= CONFIDENTIALITY_DATA_ENCRYPTION;
            }
            if (transportInfo.SslProtocol != SslProtocols.None)
            {
                confidentiality |= CONFIDENTIALITY_TLS;
            }
            _confidentialityType = confidentiality;

            _machineName = Environment.MachineName;
            _processId = Environment.ProcessId.ToString(CultureInfo.InvariantCulture);
            _userName = Environment.UserName;
            _programName = GetProgramName();
            _operatingSystem = RuntimeInformation.OSDescription;

            // The interface is this library: its assembly name and version.
            _clientInterfaceKind = typeof(ClientAttributeSource).Assembly.GetName().Name;
            _clientInterfaceVersion = UtlVersion.Version;
            _clientAttributesExtended = string.Format(CultureInfo.InvariantCulture, "RUNTIME={0};ARCH={1};",
                RuntimeInformation.FrameworkDescription, RuntimeInformation.ProcessArchitecture);
        }

        /// <summary>
        /// The data source named by the connection string.
        /// </summary>
        public string TeradataDataSourceInfo => _teradataDataSourceInfo;

        /// <summary>
        /// The database host name the transport connected to.
        /// </summary>
        public string ClientTdHostName => _clientTdHostName;

        /// <summary>
        /// The host name with its COP suffix, as the transport resolved it.
        /// </summary>
        public string ClientSuffixedCopName => _clientSuffixedCopName;

        public string ProcessId => _processId;

        /// <summary>
        /// The operating system user that runs the process.
        /// </summary>
        public string UserName => _userName;

        public string ProgramName => _programName;

        public string OperatingSystem => _operatingSystem;

        public string ClientInterfaceKind => _clientInterfaceKind;

        public string ClientInterfaceVersion => _clientInterfaceVersion;

        /// <summary>
        /// Further client facts as "NAME=value;" pairs.
        /// </summary>
        public string ClientAttributesExtended => _clientAttributesExtended;

        public string ClientIPAddress => _clientIPAddress;

        public int ClientPortNumber => _clientPortNumber;

        public string ServerIPAddress => _serverIPAddress;

        public int ServerPortNumber => _serverPortNumber;

        /// <summary>
        /// A combination of the CONFIDENTIALITY_ bits.
        /// </summary>
        public byte ConfidentialityType => _confidentialityType;

        /// <summary>
        /// The logon source: the client machine, process id, operating system user and program,
        /// separated by single spaces.
        /// </summary>
        public string LogonSourceString()
        {
            return string.Join(" ", _machineName, _processId, _userName, _programName);
        }

        /// <summary>
        /// The name of the entry assembly, or of the process when there is none (for example
        /// when the host is native code).
        /// </summary>
        private static string GetProgramName()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null)
            {
                return entry.GetName().Name;
            }

            using (Process process = Process.GetCurrentProcess())
            {
                return process.ProcessName;
            }
        }
    }
}
