using System;
using System.Data.Common;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// A parsed connection string. Setting ConnectionString checks every keyword against the
    /// keyword table (KeyValuePairs) and then fills the keywords the string leaves out from the
    /// configuration profile it names with ProfileName, or from the profile named "default".
    /// A keyword set by neither takes the table's default.
    /// </summary>
    internal sealed class UtlConnectionString
    {
        #region Fields

        private string _connectionString = string.Empty;

        // The keywords the connection string sets.
        private KeyValuePairs _explicitValues = new KeyValuePairs();

        // The keywords in effect: the connection string's, then the profile's.
        private KeyValuePairs _values = new KeyValuePairs();

        private TdQueryBand _queryBand = new TdQueryBand();

        // Set when the mechanism was changed after parsing (see OriginalAuthenticationMechanism).
        private string _authenticationMechanism;
        private bool _authenticationMechanismSet;

        #endregion

        #region Constructors

        public UtlConnectionString()
        {
        }

        public UtlConnectionString(string connectionString)
        {
            ConnectionString = connectionString;
        }

        #endregion

        #region Parsing

        /// <summary>
        /// The connection string as given. Setting it parses it; a malformed string, an unknown
        /// keyword or a bad value raises an ArgumentException and leaves the previous values.
        /// </summary>
        public string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                string text = value ?? string.Empty;

                KeyValuePairs explicitValues = new KeyValuePairs();
                DbConnectionStringBuilder parser = new DbConnectionStringBuilder();
                try
                {
                    parser.ConnectionString = text;
                }
                catch (ArgumentException ex)
                {
                    throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("InvalidConnectionString"), ex));
                }

                foreach (string key in parser.Keys)
                {
                    explicitValues.SetValue(key, Convert.ToString(parser[key], System.Globalization.CultureInfo.InvariantCulture));
                }

                KeyValuePairs values = new KeyValuePairs();
                values.AddMissing(explicitValues);
                values.AddMissing(GetProfileValues(explicitValues));

                object band;
                TdQueryBand queryBand = values.TryGetValue(KeyValuePairs.Lookup(KeyValuePairs.QueryBand), out band)
                    ? new TdQueryBand((string)band)
                    : new TdQueryBand();

                _connectionString = text;
                _explicitValues = explicitValues;
                _values = values;
                _queryBand = queryBand;
                _authenticationMechanism = null;
                _authenticationMechanismSet = false;
            }
        }

        /// <summary>
        /// The values of the profile that applies: the one ProfileName names, else the one named
        /// "default". Null when the configuration has no provider section or no such profile.
        /// Naming a profile the configuration lacks raises an ArgumentException.
        /// </summary>
        private static KeyValuePairs GetProfileValues(KeyValuePairs explicitValues)
        {
            KeyValuePairs.Keyword profileKeyword = KeyValuePairs.Lookup(KeyValuePairs.ProfileName);
            object name;
            bool named = explicitValues.TryGetValue(profileKeyword, out name) && !string.IsNullOrEmpty((string)name);
            string profileName = named ? (string)name : KeyValuePairs.DefaultProfileName;

            TeraClientProviderProfileElement profile = TeraAppConfig.Instance.ProviderProfile(profileName);
            if (profile == null)
            {
                if (named)
                {
                    throw UtlTrace.TraceException(new ArgumentException(
                        StringTable.Instance.GetString("InvalidConnectionStringAttribute", KeyValuePairs.ProfileName, profileName), KeyValuePairs.ProfileName));
                }
                return null;
            }

            Logger.Instance?.LogInfo(LogComponent.Connection, "Applying connection profile {0}", profileName);
            return profile.ProfileKeyValues;
        }

        /// <summary>
        /// The connection string with every credential replaced by asterisks, for traces.
        /// </summary>
        public string SecureConnectionString
        {
            get
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                foreach (KeyValuePairs.Keyword keyword in _explicitValues.SetKeywords)
                {
                    builder[keyword.Name] = keyword.IsSecret ? "********" : _explicitValues.GetText(keyword);
                }
                return builder.ConnectionString;
            }
        }

        /// <summary>
        /// The value in effect for a keyword: the connection string's, the profile's or the default.
        /// </summary>
        private T Get<T>(string name)
        {
            KeyValuePairs.Keyword keyword = KeyValuePairs.Lookup(name);
            object value;
            if (!_values.TryGetValue(keyword, out value))
            {
                value = keyword.Default;
            }
            return value == null ? default(T) : (T)value;
        }

        /// <summary>True when the connection string or the profile sets the keyword.</summary>
        public bool IsSet(string name)
        {
            return _values.Contains(KeyValuePairs.Lookup(name));
        }

        #endregion

        #region Target and credentials

        public string DataSource => Get<string>(KeyValuePairs.DataSource);
        public int PortNumber => Get<int>(KeyValuePairs.PortNumber);
        public int HttpsPortNumber => Get<int>(KeyValuePairs.HttpsPortNumber);
        public int? DataSourceDnsEntries => Get<int?>(KeyValuePairs.DataSourceDnsEntries);
        public int NodeDownTimeout => Get<int>(KeyValuePairs.NodeDownTimeout);
        public string UserId => Get<string>(KeyValuePairs.UserId);
        public string Password => Get<string>(KeyValuePairs.Password);
        public string NewPassword => Get<string>(KeyValuePairs.NewPassword);
        public string AccountString => Get<string>(KeyValuePairs.AccountString);
        public string Database => Get<string>(KeyValuePairs.Database);
        public string ProfileName => Get<string>(KeyValuePairs.ProfileName);

        /// <summary>
        /// The logon mechanism. It starts as the connection string's value and may be changed
        /// afterwards (the logon may fall back to another mechanism); setting the connection string
        /// again resets it.
        /// </summary>
        public string AuthenticationMechanism
        {
            get { return _authenticationMechanismSet ? _authenticationMechanism : Get<string>(KeyValuePairs.AuthenticationMechanism); }
            set
            {
                _authenticationMechanism = value;
                _authenticationMechanismSet = true;
            }
        }

        /// <summary>
        /// The mechanism the user configured, kept before the logon changes AuthenticationMechanism.
        /// </summary>
        public string OriginalAuthenticationMechanism { get; set; }

        public string AuthenticationString => Get<string>(KeyValuePairs.AuthenticationString);
        public bool IntegratedSecurity => Get<bool>(KeyValuePairs.IntegratedSecurity);
        public bool PersistSecurityInfo => Get<bool>(KeyValuePairs.PersistSecurityInfo);
        public bool DataEncryption => Get<bool>(KeyValuePairs.DataEncryption);
        public bool DataIntegrity => Get<bool>(KeyValuePairs.DataIntegrity);

        #endregion

        #region Session

        /// <summary>Connection timeout in seconds; 0 means no limit.</summary>
        public uint ConnectionTimeout => Get<uint>(KeyValuePairs.ConnectionTimeout);

        public int ConnectionTimeoutMilliseconds => (int)ConnectionTimeout * 1000;

        /// <summary>Default command timeout in seconds.</summary>
        public int CommandTimeout => Get<int>(KeyValuePairs.CommandTimeout);

        public uint ResponseBufferSize => Get<uint>(KeyValuePairs.ResponseBufferSize);

        /// <summary>DEFAULT, ANSI or TERADATA.</summary>
        public string SessionMode => Get<string>(KeyValuePairs.SessionMode);

        /// <summary>Upper-case name of a character set UtlSessionCharacterSets supports.</summary>
        public string SessionCharacterSet => Get<string>(KeyValuePairs.SessionCharacterSet);

        public TdQueryBand QueryBand => _queryBand;

        public bool ConnectionPooling => Get<bool>(KeyValuePairs.ConnectionPooling);
        public int MinPoolSize => Get<int>(KeyValuePairs.MinPoolSize);
        public int MaxPoolSize => Get<int>(KeyValuePairs.MaxPoolSize);

        /// <summary>Seconds an idle pooled connection is kept; 0 means without limit.</summary>
        public int ConnectionPoolingTimeout => Get<int>(KeyValuePairs.ConnectionPoolingTimeout);

        #endregion

        #region Behaviour

        public bool RestrictToDefaultDatabase => Get<bool>(KeyValuePairs.RestrictToDefaultDatabase);
        public bool USEXViews => Get<bool>(KeyValuePairs.UseXViews);
        public bool UseEnhancedSchemaTable => Get<bool>(KeyValuePairs.UseEnhancedSchemaTable);
        public bool UseLocalCatalog => Get<bool>(KeyValuePairs.UseLocalCatalog);
        public bool EnableTdDecimal => Get<bool>(KeyValuePairs.EnableTdDecimal);
        public bool EnableTdDateTime => Get<bool>(KeyValuePairs.EnableTdDateTime);
        public bool EnableDateTimeOffset => Get<bool>(KeyValuePairs.EnableDateTimeOffset);
        public bool EnableTdIntervals => Get<bool>(KeyValuePairs.EnableTdIntervals);
        public int MaxDecimalPrecision => Get<int>(KeyValuePairs.MaxDecimalPrecision);
        public bool ReadAhead => Get<bool>(KeyValuePairs.ReadAhead);
        public bool EnableTdLobParameterValue => Get<bool>(KeyValuePairs.EnableTdLobParameterValue);
        public bool EnableUnicodeInternalCommands => Get<bool>(KeyValuePairs.EnableUnicodeInternalCommands);
        public bool ImmediatelyStopBatchProcessingAfterException => Get<bool>(KeyValuePairs.ImmediatelyStopBatchProcessingAfterException);

        #endregion

        #region Recovery

        /// <summary>A name of the Recovery enum: Off, Default, RNP or Redrive.</summary>
        public string Recovery => Get<string>(KeyValuePairs.Recovery);

        /// <summary>Recovery timeout in seconds; -1 disables the limit.</summary>
        public int RecoveryTimeout => Get<int>(KeyValuePairs.RecoveryTimeout);

        public int RecoveryTimeoutMilliseconds =>
            RecoveryTimeout == ReconnectConstants.RECOVERY_TIMEOUT_DISABLED ? ReconnectConstants.RECOVERY_TIMEOUT_DISABLED : RecoveryTimeout * 1000;

        public bool RecoveryCommandTimeoutOverride => Get<bool>(KeyValuePairs.RecoveryCommandTimeoutOverride);

        /// <summary>First retry interval in seconds.</summary>
        public int RecoveryStartInterval => Get<int>(KeyValuePairs.RecoveryStartInterval);

        public int RecoveryStartIntervalMilliseconds => RecoveryStartInterval * 1000;

        public int RecoveryIntervalFactor => Get<int>(KeyValuePairs.RecoveryIntervalFactor);

        /// <summary>Largest retry interval in seconds.</summary>
        public int RecoveryMaximumInterval => Get<int>(KeyValuePairs.RecoveryMaximumInterval);

        public int RecoveryMaximumIntervalMilliseconds => RecoveryMaximumInterval * 1000;

        public int ConnectMaxRetryCount => Get<int>(KeyValuePairs.ConnectMaxRetryCount);

        #endregion

        #region TLS

        /// <summary>A key of UtlConstants.SslModeValues (compared upper-cased).</summary>
        public string SslMode => Get<string>(KeyValuePairs.SslMode);
        public string SslCA => Get<string>(KeyValuePairs.SslCA);
        public string SslCAPath => Get<string>(KeyValuePairs.SslCAPath);
        public string SslProtocol => Get<string>(KeyValuePairs.SslProtocol);

        /// <summary>A name of the SslCRC enum: Allow or Require.</summary>
        public string SslCRC => Get<string>(KeyValuePairs.SslCRC);

        /// <summary>Seconds allowed to fetch a revocation list.</summary>
        public int SslCRCTimeout => Get<int>(KeyValuePairs.SslCRCTimeout);

        public bool EnableFips => Get<bool>(KeyValuePairs.EnableFips);

        #endregion

        #region Proxies

        public string HttpProxy => Get<string>(KeyValuePairs.HttpProxy);
        public string HttpProxyUser => Get<string>(KeyValuePairs.HttpProxyUser);
        public string HttpProxyPassword => Get<string>(KeyValuePairs.HttpProxyPassword);
        public string HttpsProxy => Get<string>(KeyValuePairs.HttpsProxy);
        public string HttpsProxyUser => Get<string>(KeyValuePairs.HttpsProxyUser);
        public string HttpsProxyPassword => Get<string>(KeyValuePairs.HttpsProxyPassword);
        public string AllProxy => Get<string>(KeyValuePairs.AllProxy);
        public string AllProxyUser => Get<string>(KeyValuePairs.AllProxyUser);
        public string AllProxyPassword => Get<string>(KeyValuePairs.AllProxyPassword);
        public string ProxyBypassHosts => Get<string>(KeyValuePairs.ProxyBypassHosts);

        #endregion

        #region OpenID Connect and OAuth

        public string OidcClientId => Get<string>(KeyValuePairs.OidcClientId);
        public string OidcScope => Get<string>(KeyValuePairs.OidcScope);

        /// <summary>ACCESS_TOKEN or ID_TOKEN: which token of a set is sent.</summary>
        public string OidcToken => Get<string>(KeyValuePairs.OidcToken);
        public string OidcPrompt => Get<string>(KeyValuePairs.OidcPrompt);
        public string OidcClaim => Get<string>(KeyValuePairs.OidcClaim);
        public bool OidcRefresh => Get<bool>(KeyValuePairs.OidcRefresh);
        public int OidcRefreshPercent => Get<int>(KeyValuePairs.OidcRefreshPercent);
        public string OidcRedirectPort => Get<string>(KeyValuePairs.OidcRedirectPort);

        /// <summary>Seconds the browser tab stays open after the sign-in; -1 leaves it open.</summary>
        public int BrowserTabTimeout => Get<int>(KeyValuePairs.BrowserTabTimeout);
        public string CodeAppendFile => Get<string>(KeyValuePairs.CodeAppendFile);
        public bool DisableTokenCache => Get<bool>(KeyValuePairs.DisableTokenCache);
        public string JwsAlgorithm => Get<string>(KeyValuePairs.JwsAlgorithm);
        public string JwsAudience => Get<string>(KeyValuePairs.JwsAudience);
        public string JwsCert => Get<string>(KeyValuePairs.JwsCert);
        public string JwsPrivateKey => Get<string>(KeyValuePairs.JwsPrivateKey);
        public OAuthConfigLevel OAuthLevel => Get<OAuthConfigLevel>(KeyValuePairs.OAuthLevel);
        public string OAuthScopes => Get<string>(KeyValuePairs.OAuthScopes);

        #endregion

        #region Validation

        /// <summary>
        /// Checks the keywords that depend on each other, before a connection is opened. Each value
        /// on its own was checked when the string was set.
        /// </summary>
        public void ValidateConnectionAttributes()
        {
            if (string.IsNullOrWhiteSpace(DataSource))
            {
                throw InvalidAttribute(KeyValuePairs.DataSource, DataSource);
            }

            if (MinPoolSize > MaxPoolSize)
            {
                throw InvalidAttribute(KeyValuePairs.MinPoolSize, MinPoolSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            // FIPS mode leaves confidentiality to TLS, so the connection must not go without it.
            Teradata.Client.Provider.SslMode sslMode;
            if (EnableFips && UtlConstants.SslModeValues.TryGetValue(SslMode.ToUpperInvariant(), out sslMode) &&
                sslMode != Teradata.Client.Provider.SslMode.Require &&
                sslMode != Teradata.Client.Provider.SslMode.VerifyCA &&
                sslMode != Teradata.Client.Provider.SslMode.VerifyFull)
            {
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("InvalidSslModeForFips", SslMode), KeyValuePairs.SslMode));
            }

            string mechanism = AuthenticationMechanism;
            if (string.Equals(mechanism, "BROWSER", StringComparison.OrdinalIgnoreCase))
            {
                // The browser sign-in takes no credential from the connection string.
                foreach (string name in new[] { KeyValuePairs.Password, KeyValuePairs.NewPassword, KeyValuePairs.AuthenticationString })
                {
                    if (!string.IsNullOrEmpty(Get<string>(name)))
                    {
                        throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("InvalidConnectionStringForExternalBrowser", name), name));
                    }
                }
            }
            else if (string.Equals(mechanism, "JWT", StringComparison.OrdinalIgnoreCase))
            {
                // The token is given in the authentication string; a password has no use.
                if (string.IsNullOrEmpty(AuthenticationString) || !string.IsNullOrEmpty(Password))
                {
                    throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("InvalidConnectionStringForJWT"), KeyValuePairs.AuthenticationString));
                }
            }
            else if (string.Equals(mechanism, "BEARER", StringComparison.OrdinalIgnoreCase))
            {
                // The client signs its own assertion, so it needs its id and private key.
                if (string.IsNullOrEmpty(OidcClientId) || string.IsNullOrEmpty(JwsPrivateKey) || !string.IsNullOrEmpty(Password))
                {
                    throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("InvalidConnectionStringForBearer"), KeyValuePairs.JwsPrivateKey));
                }
            }
        }

        private static Exception InvalidAttribute(string name, string value)
        {
            return UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("InvalidConnectionStringAttribute", name, value), name));
        }

        #endregion
    }
}
