using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// The connection-string keyword table and a set of keyword values read against it.
    /// The static part describes every keyword the provider knows (canonical name, aliases, value
    /// type, default and validation); UtlConnectionString, TdConnectionStringBuilder and the
    /// configuration profiles of TeraAppConfig all resolve and check their keywords here.
    /// An instance holds the values that were set explicitly, already converted to their type.
    /// </summary>
    internal sealed class KeyValuePairs
    {
        #region Keyword descriptions

        /// <summary>
        /// The kind of value a keyword takes.
        /// </summary>
        internal enum ValueKind
        {
            Text,
            Int32,
            UInt32,
            Boolean,
            Choice,
            OAuthLevel,
            CharacterSet,
            SslMode,
            SslProtocol,
            ProxyUri,
            QueryBand,
        }

        /// <summary>
        /// Describes one keyword.
        /// </summary>
        internal sealed class Keyword
        {
            internal Keyword(string name, ValueKind kind, object defaultValue, params string[] aliases)
            {
                Name = name;
                Kind = kind;
                Default = defaultValue;
                Aliases = aliases ?? Array.Empty<string>();
                Minimum = long.MinValue;
                Maximum = long.MaxValue;
            }

            /// <summary>Canonical name, the one written back into a connection string.</summary>
            internal string Name { get; }

            /// <summary>Other names accepted for this keyword.</summary>
            internal string[] Aliases { get; }

            internal ValueKind Kind { get; }

            /// <summary>The value in effect when neither the connection string nor a profile sets it.</summary>
            internal object Default { get; }

            /// <summary>Smallest allowed value of a numeric keyword.</summary>
            internal long Minimum { get; set; }

            /// <summary>Largest allowed value of a numeric keyword.</summary>
            internal long Maximum { get; set; }

            /// <summary>Allowed values of a Choice keyword, compared without regard to case.</summary>
            internal string[] Choices { get; set; }

            /// <summary>StringTable key (one parameter: the value) used when the value is rejected.</summary>
            internal string ErrorKey { get; set; }

            /// <summary>True for credentials, which are hidden from traces and from a non-persisted string.</summary>
            internal bool IsSecret { get; set; }
        }

        // Canonical keyword names. Every other class refers to a keyword by one of these names.
        internal const string DataSource = "Data Source";
        internal const string PortNumber = "Port Number";
        internal const string HttpsPortNumber = "HttpsPortNumber";
        internal const string UserId = "User Id";
        internal const string Password = "Password";
        internal const string NewPassword = "New Password";
        internal const string AccountString = "Account String";
        internal const string Database = "Database";
        internal const string AuthenticationMechanism = "Authentication Mechanism";
        internal const string AuthenticationString = "Authentication String";
        internal const string IntegratedSecurity = "Integrated Security";
        internal const string PersistSecurityInfo = "Persist Security Info";
        internal const string ConnectionTimeout = "Connection Timeout";
        internal const string CommandTimeout = "Command Timeout";
        internal const string ConnectionPooling = "Connection Pooling";
        internal const string MinPoolSize = "Min Pool Size";
        internal const string MaxPoolSize = "Max Pool Size";
        internal const string ConnectionPoolingTimeout = "Connection Pooling Timeout";
        internal const string SessionMode = "Session Mode";
        internal const string SessionCharacterSet = "Session Character Set";
        internal const string ResponseBufferSize = "Response Buffer Size";
        internal const string DataEncryption = "Data Encryption";
        internal const string DataIntegrity = "Data Integrity";
        internal const string QueryBand = "Query Band";
        internal const string RestrictToDefaultDatabase = "Restrict to Default Database";
        internal const string DataSourceDnsEntries = "DataSourceDnsEntries";
        internal const string NodeDownTimeout = "NodeDownTimeout";
        internal const string UseXViews = "Use X Views";
        internal const string UseEnhancedSchemaTable = "Use Enhanced Schema Table";
        internal const string UseLocalCatalog = "UseLocalCatalog";
        internal const string EnableTdDecimal = "Enable TdDecimal";
        internal const string EnableTdDateTime = "Enable TdDateTime";
        internal const string EnableDateTimeOffset = "Enable DateTimeOffset";
        internal const string EnableTdIntervals = "Enable TdIntervals";
        internal const string MaxDecimalPrecision = "Max Decimal Precision";
        internal const string ReadAhead = "Read Ahead";
        internal const string EnableTdLobParameterValue = "EnableTdLobParameterValue";
        internal const string EnableUnicodeInternalCommands = "EnableUnicodeInternalCommands";
        internal const string ImmediatelyStopBatchProcessingAfterException = "ImmediatelyStopBatchProcessingAfterException";
        internal const string Recovery = "Recovery";
        internal const string RecoveryTimeout = "RecoveryTimeout";
        internal const string RecoveryCommandTimeoutOverride = "RecoveryCommandTimeoutOverride";
        internal const string RecoveryStartInterval = "RecoveryStartInterval";
        internal const string RecoveryIntervalFactor = "RecoveryIntervalFactor";
        internal const string RecoveryMaximumInterval = "RecoveryMaximumInterval";
        internal const string ConnectMaxRetryCount = "ConnectMaxRetryCount";
        internal const string ProfileName = "ProfileName";
        internal const string SslMode = "SslMode";
        internal const string SslCA = "SslCA";
        internal const string SslCAPath = "SslCAPath";
        internal const string SslProtocol = "SslProtocol";
        internal const string SslCRC = "SslCRC";
        internal const string SslCRCTimeout = "SslCRCTimeout";
        internal const string EnableFips = "EnableFIPS";
        internal const string DisableTokenCache = "DisableTokenCache";
        internal const string BrowserTabTimeout = "BrowserTabTimeout";
        internal const string HttpProxy = "HttpProxy";
        internal const string HttpProxyUser = "HttpProxyUser";
        internal const string HttpProxyPassword = "HttpProxyPassword";
        internal const string HttpsProxy = "HttpsProxy";
        internal const string HttpsProxyUser = "HttpsProxyUser";
        internal const string HttpsProxyPassword = "HttpsProxyPassword";
        internal const string AllProxy = "AllProxy";
        internal const string AllProxyUser = "AllProxyUser";
        internal const string AllProxyPassword = "AllProxyPassword";
        internal const string ProxyBypassHosts = "ProxyBypassHosts";
        internal const string OidcClientId = "OidcClientId";
        internal const string OidcScope = "OidcScope";
        internal const string OidcToken = "OidcToken";
        internal const string OidcPrompt = "OidcPrompt";
        internal const string OidcClaim = "OidcClaim";
        internal const string OidcRefresh = "OidcRefresh";
        internal const string OidcRefreshPercent = "OidcRefreshPercent";
        internal const string OidcRedirectPort = "OidcRedirectPort";
        internal const string CodeAppendFile = "CodeAppendFile";
        internal const string JwsAlgorithm = "JwsAlgorithm";
        internal const string JwsAudience = "JwsAudience";
        internal const string JwsCert = "JwsCert";
        internal const string JwsPrivateKey = "JwsPrivateKey";
        internal const string OAuthLevel = "OAuthLevel";
        internal const string OAuthScopes = "OAuthScopes";

        /// <summary>Name of the profile applied when the connection string names none.</summary>
        internal const string DefaultProfileName = "default";

        /// <summary>Values of the Session Mode keyword.</summary>
        internal static readonly string[] SessionModes = { "DEFAULT", "ANSI", "TERADATA" };

        /// <summary>Values of the Recovery keyword (names of the Recovery enum).</summary>
        internal static readonly string[] RecoveryValues = Enum.GetNames(typeof(Teradata.Client.Provider.Recovery));

        /// <summary>Values of the SslCRC keyword (names of the SslCRC enum).</summary>
        internal static readonly string[] SslCrcValues = Enum.GetNames(typeof(Teradata.Client.Provider.SslCRC));

        /// <summary>Values of the OidcPrompt keyword (OpenID Connect prompt parameter).</summary>
        internal static readonly string[] OidcPromptValues = { "none", "login", "consent", "select_account" };

        /// <summary>Values of the OidcToken keyword: which token of the set is sent.</summary>
        internal static readonly string[] OidcTokenValues = { "ACCESS_TOKEN", "ID_TOKEN" };

        /// <summary>Values of the JwsAlgorithm keyword.</summary>
        internal static readonly string[] JwsAlgorithmValues = { "RS256", "RS384", "RS512", "PS256", "PS384", "PS512", "ES256", "ES384", "ES512" };

        private static readonly Keyword[] s_keywords = CreateKeywords();

        private static readonly Dictionary<string, Keyword> s_lookup = CreateLookup();

        private static Keyword[] CreateKeywords()
        {
            return new Keyword[]
            {
                new Keyword(DataSource, ValueKind.Text, string.Empty, "Server", "Host"),
                new Keyword(PortNumber, ValueKind.Int32, 1025, "Port") { Minimum = 1, Maximum = 65535 },
                new Keyword(HttpsPortNumber, ValueKind.Int32, 443) { Minimum = 1, Maximum = 65535 },
                new Keyword(UserId, ValueKind.Text, string.Empty, "UID", "User", "User Name"),
                new Keyword(Password, ValueKind.Text, string.Empty, "PWD") { IsSecret = true },
                new Keyword(NewPassword, ValueKind.Text, string.Empty) { IsSecret = true },
                new Keyword(AccountString, ValueKind.Text, string.Empty, "Account"),
                new Keyword(Database, ValueKind.Text, string.Empty, "Initial Catalog"),
                new Keyword(AuthenticationMechanism, ValueKind.Text, null, "AuthMechanism"),
                new Keyword(AuthenticationString, ValueKind.Text, null) { IsSecret = true },
                new Keyword(IntegratedSecurity, ValueKind.Boolean, false),
                new Keyword(PersistSecurityInfo, ValueKind.Boolean, false),
                new Keyword(ConnectionTimeout, ValueKind.UInt32, (uint)20, "Timeout") { Minimum = 0, Maximum = int.MaxValue / 1000 },
                new Keyword(CommandTimeout, ValueKind.Int32, 30) { Minimum = 0, Maximum = int.MaxValue / 1000 },
                new Keyword(ConnectionPooling, ValueKind.Boolean, true, "Pooling"),
                new Keyword(MinPoolSize, ValueKind.Int32, 0) { Minimum = 0, Maximum = int.MaxValue },
                new Keyword(MaxPoolSize, ValueKind.Int32, 100) { Minimum = 1, Maximum = int.MaxValue },
                new Keyword(ConnectionPoolingTimeout, ValueKind.Int32, 0) { Minimum = 0, Maximum = int.MaxValue / 1000 },
                new Keyword(SessionMode, ValueKind.Choice, "DEFAULT") { Choices = SessionModes, ErrorKey = "InvalidSessionMode" },
                new Keyword(SessionCharacterSet, ValueKind.CharacterSet, UtlSessionCharacterSets.UTF8, "Character Set", "CharSet") { ErrorKey = "InvalidSessionCharacterSet" },
                new Keyword(ResponseBufferSize, ValueKind.UInt32, (uint)64000) { Minimum = 1024, Maximum = 1048500 },
                new Keyword(DataEncryption, ValueKind.Boolean, false),
                new Keyword(DataIntegrity, ValueKind.Boolean, false),
                new Keyword(QueryBand, ValueKind.QueryBand, string.Empty),
                new Keyword(RestrictToDefaultDatabase, ValueKind.Boolean, false),
                new Keyword(DataSourceDnsEntries, ValueKind.Int32, null) { Minimum = 0, Maximum = int.MaxValue },
                new Keyword(NodeDownTimeout, ValueKind.Int32, 0) { Minimum = 0, Maximum = int.MaxValue / 1000 },
                new Keyword(UseXViews, ValueKind.Boolean, false),
                new Keyword(UseEnhancedSchemaTable, ValueKind.Boolean, false),
                new Keyword(UseLocalCatalog, ValueKind.Boolean, false),
                new Keyword(EnableTdDecimal, ValueKind.Boolean, false),
                new Keyword(EnableTdDateTime, ValueKind.Boolean, false),
                new Keyword(EnableDateTimeOffset, ValueKind.Boolean, false),
                new Keyword(EnableTdIntervals, ValueKind.Boolean, false),
                new Keyword(MaxDecimalPrecision, ValueKind.Int32, 38) { Minimum = 18, Maximum = 38, ErrorKey = "TdConnectionMaxDecimalPrecisionInvalid" },
                new Keyword(ReadAhead, ValueKind.Boolean, true),
                new Keyword(EnableTdLobParameterValue, ValueKind.Boolean, false),
                new Keyword(EnableUnicodeInternalCommands, ValueKind.Boolean, true),
                new Keyword(ImmediatelyStopBatchProcessingAfterException, ValueKind.Boolean, false),
                new Keyword(Recovery, ValueKind.Choice, "Default") { Choices = RecoveryValues },
                new Keyword(RecoveryTimeout, ValueKind.Int32, 1200) { Minimum = ReconnectConstants.RECOVERY_TIMEOUT_DISABLED, Maximum = int.MaxValue / 1000 },
                new Keyword(RecoveryCommandTimeoutOverride, ValueKind.Boolean, true),
                new Keyword(RecoveryStartInterval, ValueKind.Int32, 1) { Minimum = 0, Maximum = int.MaxValue / 1000 },
                new Keyword(RecoveryIntervalFactor, ValueKind.Int32, 2) { Minimum = 1, Maximum = 100 },
                new Keyword(RecoveryMaximumInterval, ValueKind.Int32, 30) { Minimum = 0, Maximum = int.MaxValue / 1000 },
                new Keyword(ConnectMaxRetryCount, ValueKind.Int32, 3, "ConnectMaximumRetryCount") { Minimum = 0, Maximum = int.MaxValue },
                new Keyword(ProfileName, ValueKind.Text, null, "Profile"),
                new Keyword(SslMode, ValueKind.SslMode, "Prefer") { ErrorKey = "InvalidSslMode" },
                new Keyword(SslCA, ValueKind.Text, null),
                new Keyword(SslCAPath, ValueKind.Text, null),
                new Keyword(SslProtocol, ValueKind.SslProtocol, null) { ErrorKey = "InvalidSslProtocol" },
                new Keyword(SslCRC, ValueKind.Choice, "Allow") { Choices = SslCrcValues, ErrorKey = "InvalidSslCRC" },
                new Keyword(SslCRCTimeout, ValueKind.Int32, 10) { Minimum = 0, Maximum = int.MaxValue / 1000 },
                new Keyword(EnableFips, ValueKind.Boolean, false),
                new Keyword(DisableTokenCache, ValueKind.Boolean, false),
                new Keyword(BrowserTabTimeout, ValueKind.Int32, 5) { Minimum = -1, Maximum = int.MaxValue / 1000 },
                new Keyword(HttpProxy, ValueKind.ProxyUri, null) { ErrorKey = "InvalidProxyUri" },
                new Keyword(HttpProxyUser, ValueKind.Text, null),
                new Keyword(HttpProxyPassword, ValueKind.Text, null) { IsSecret = true },
                new Keyword(HttpsProxy, ValueKind.ProxyUri, null) { ErrorKey = "InvalidProxyUri" },
                new Keyword(HttpsProxyUser, ValueKind.Text, null),
                new Keyword(HttpsProxyPassword, ValueKind.Text, null) { IsSecret = true },
                new Keyword(AllProxy, ValueKind.ProxyUri, null) { ErrorKey = "InvalidProxyUri" },
                new Keyword(AllProxyUser, ValueKind.Text, null),
                new Keyword(AllProxyPassword, ValueKind.Text, null) { IsSecret = true },
                new Keyword(ProxyBypassHosts, ValueKind.Text, null),
                new Keyword(OidcClientId, ValueKind.Text, null),
                new Keyword(OidcScope, ValueKind.Text, null),
                new Keyword(OidcToken, ValueKind.Choice, "ACCESS_TOKEN") { Choices = OidcTokenValues },
                new Keyword(OidcPrompt, ValueKind.Choice, null) { Choices = OidcPromptValues, ErrorKey = "InvalidOidcPrompt" },
                new Keyword(OidcClaim, ValueKind.Text, null),
                new Keyword(OidcRefresh, ValueKind.Boolean, true),
                new Keyword(OidcRefreshPercent, ValueKind.Int32, 50) { Minimum = 0, Maximum = 100 },
                new Keyword(OidcRedirectPort, ValueKind.Text, "0"),
                new Keyword(CodeAppendFile, ValueKind.Text, null),
                new Keyword(JwsAlgorithm, ValueKind.Choice, "RS256") { Choices = JwsAlgorithmValues, ErrorKey = "InvalidJwsAlgorithm" },
                new Keyword(JwsAudience, ValueKind.Text, null),
                new Keyword(JwsCert, ValueKind.Text, null),
                new Keyword(JwsPrivateKey, ValueKind.Text, null),
                new Keyword(OAuthLevel, ValueKind.OAuthLevel, OAuthConfigLevel.None),
                new Keyword(OAuthScopes, ValueKind.Text, null),
            };
        }

        private static Dictionary<string, Keyword> CreateLookup()
        {
            Dictionary<string, Keyword> lookup = new Dictionary<string, Keyword>(StringComparer.Ordinal);
            foreach (Keyword keyword in s_keywords)
            {
                lookup.Add(Normalize(keyword.Name), keyword);
                foreach (string alias in keyword.Aliases)
                {
                    lookup.Add(Normalize(alias), keyword);
                }
            }
            return lookup;
        }

        /// <summary>
        /// Keywords are matched without regard to case or blanks: "Data Source", "DATASOURCE" and
        /// "data source" name the same keyword.
        /// </summary>
        private static string Normalize(string name)
        {
            return new string(name.Where(c => !char.IsWhiteSpace(c)).ToArray()).ToUpperInvariant();
        }

        /// <summary>
        /// Every keyword, in table order.
        /// </summary>
        internal static IEnumerable<Keyword> Keywords
        {
            get { return s_keywords; }
        }

        /// <summary>
        /// Finds the keyword a name (canonical or alias) stands for; null when unknown.
        /// </summary>
        internal static Keyword Find(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }
            Keyword keyword;
            s_lookup.TryGetValue(Normalize(name), out keyword);
            return keyword;
        }

        /// <summary>
        /// Finds the keyword a name stands for; an unknown name raises an ArgumentException.
        /// </summary>
        internal static Keyword Lookup(string name)
        {
            Keyword keyword = Find(name);
            if (keyword == null)
            {
                throw UtlTrace.TraceException(new ArgumentException(
                    StringTable.Instance.GetString("TdConnectionStringBuilder_KeyNotSupported", name), nameof(name)));
            }
            return keyword;
        }

        /// <summary>
        /// The default value of a keyword, already of the keyword's type (e.g. an int for
        /// "CommandTimeout", a uint for "ConnectionTimeout").
        /// </summary>
        public static object DefaultValue(string name)
        {
            return Lookup(name).Default;
        }

        /// <summary>
        /// Converts and checks the text of a keyword value. A rejected value raises an
        /// ArgumentException with the keyword's own message, or InvalidConnectionStringAttribute.
        /// </summary>
        internal static object Parse(Keyword keyword, string text)
        {
            string value = text?.Trim();

            switch (keyword.Kind)
            {
                case ValueKind.Text:
                    return text;

                case ValueKind.Int32:
                case ValueKind.UInt32:
                    {
                        long number;
                        if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ||
                            number < keyword.Minimum || number > keyword.Maximum ||
                            (keyword.Kind == ValueKind.UInt32 && number < 0))
                        {
                            throw InvalidValue(keyword, text);
                        }
                        return keyword.Kind == ValueKind.UInt32 ? (object)(uint)number : (object)(int)number;
                    }

                case ValueKind.Boolean:
                    if (string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(value, "yes", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(value, "1", StringComparison.Ordinal) ||
                        (keyword.Name == IntegratedSecurity && string.Equals(value, "sspi", StringComparison.OrdinalIgnoreCase)))
                    {
                        return true;
                    }
                    if (string.Equals(value, "false", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(value, "no", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(value, "0", StringComparison.Ordinal))
                    {
                        return false;
                    }
                    throw InvalidValue(keyword, text);

                case ValueKind.Choice:
                    foreach (string choice in keyword.Choices)
                    {
                        if (string.Equals(choice, value, StringComparison.OrdinalIgnoreCase))
                        {
                            return choice;
                        }
                    }
                    throw InvalidValue(keyword, text);

                case ValueKind.OAuthLevel:
                    {
                        OAuthConfigLevel level;
                        const OAuthConfigLevel all = OAuthConfigLevel.OpenidConnect | OAuthConfigLevel.Scopes;
                        if (!Enum.TryParse(value, true, out level) || (level & ~all) != 0)
                        {
                            throw InvalidValue(keyword, text);
                        }
                        return level;
                    }

                case ValueKind.CharacterSet:
                    if (string.IsNullOrEmpty(value) || !UtlSessionCharacterSets.IsSupported(value))
                    {
                        throw InvalidValue(keyword, text);
                    }
                    return value.ToUpperInvariant();

                case ValueKind.SslMode:
                    if (string.IsNullOrEmpty(value) || !UtlConstants.SslModeValues.ContainsKey(value.ToUpperInvariant()))
                    {
                        throw InvalidValue(keyword, text);
                    }
                    return value;

                case ValueKind.SslProtocol:
                    if (!string.IsNullOrEmpty(value) && !UtlConstants.SslProtocolValues.ContainsKey(value))
                    {
                        throw InvalidValue(keyword, text);
                    }
                    return value;

                case ValueKind.ProxyUri:
                    if (!string.IsNullOrEmpty(value))
                    {
                        // The proxy classes put "http://" in front of a bare host[:port].
                        string uriText = value.IndexOf("://", StringComparison.Ordinal) < 0 ? Uri.UriSchemeHttp + "://" + value : value;
                        Uri uri;
                        if (!Uri.TryCreate(uriText, UriKind.Absolute, out uri) ||
                            (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                        {
                            throw InvalidValue(keyword, text);
                        }
                    }
                    return value;

                case ValueKind.QueryBand:
                    // Parsing the band here reports a bad one when the string is set, not at open.
                    new TdQueryBand(text ?? string.Empty);
                    return text ?? string.Empty;
            }

            return text;
        }

        private static Exception InvalidValue(Keyword keyword, string text)
        {
            string message = keyword.ErrorKey != null
                ? StringTable.Instance.GetString(keyword.ErrorKey, text)
                : StringTable.Instance.GetString("InvalidConnectionStringAttribute", keyword.Name, text);
            return UtlTrace.TraceException(new ArgumentException(message, keyword.Name));
        }

        /// <summary>
        /// Splits an OAuthScopes value into the scopes a token is requested for, one token per
        /// entry. Entries are separated by commas; blanks around an entry are dropped and so are
        /// empty entries. An entry may hold several blank-separated scopes for one token.
        /// </summary>
        /// <param name="scopes">OAuthScopes value; null gives no scope.</param>
        /// <param name="removeDuplicates">true to return each entry once (compared without regard to case).</param>
        public static IList<string> ParseOAuthScopes(string scopes, bool removeDuplicates)
        {
            List<string> result = new List<string>();
            if (string.IsNullOrWhiteSpace(scopes))
            {
                return result;
            }

            foreach (string part in scopes.Split(','))
            {
                string scope = string.Join(" ", part.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                if (scope.Length == 0)
                {
                    continue;
                }
                if (removeDuplicates && result.Contains(scope, StringComparer.OrdinalIgnoreCase))
                {
                    continue;
                }
                result.Add(scope);
            }
            return result;
        }

        #endregion

        #region Instance: explicitly set values

        private readonly Dictionary<Keyword, object> _values = new Dictionary<Keyword, object>();
        private readonly Dictionary<Keyword, string> _texts = new Dictionary<Keyword, string>();
        private readonly List<Keyword> _order = new List<Keyword>();

        public KeyValuePairs()
        {
        }

        /// <summary>
        /// Sets a keyword from its text. The name may be an alias; the value is checked and
        /// converted at once. A null value removes the keyword.
        /// </summary>
        public void SetValue(string key, string value)
        {
            Keyword keyword = Lookup(key);
            if (value == null)
            {
                Remove(keyword);
                return;
            }

            object typed = Parse(keyword, value);
            if (!_values.ContainsKey(keyword))
            {
                _order.Add(keyword);
            }
            _values[keyword] = typed;
            _texts[keyword] = value;
        }

        /// <summary>
        /// Removes a keyword; true when it was set.
        /// </summary>
        public bool Remove(Keyword keyword)
        {
            _texts.Remove(keyword);
            _order.Remove(keyword);
            return _values.Remove(keyword);
        }

        public void Clear()
        {
            _values.Clear();
            _texts.Clear();
            _order.Clear();
        }

        /// <summary>Number of keywords set.</summary>
        public int Count
        {
            get { return _values.Count; }
        }

        /// <summary>True when the keyword was set explicitly.</summary>
        public bool Contains(Keyword keyword)
        {
            return _values.ContainsKey(keyword);
        }

        /// <summary>True when the keyword was set explicitly and gives its typed value.</summary>
        public bool TryGetValue(Keyword keyword, out object value)
        {
            return _values.TryGetValue(keyword, out value);
        }

        /// <summary>The text the keyword was set with; null when not set.</summary>
        public string GetText(Keyword keyword)
        {
            string text;
            _texts.TryGetValue(keyword, out text);
            return text;
        }

        /// <summary>The keywords set, in the order they were first set.</summary>
        public IEnumerable<Keyword> SetKeywords
        {
            get { return _order; }
        }

        /// <summary>
        /// Copies into this set every keyword of <paramref name="other"/> not set here yet, so
        /// that values already set win (a connection string over a profile).
        /// </summary>
        public void AddMissing(KeyValuePairs other)
        {
            if (other == null)
            {
                return;
            }
            foreach (Keyword keyword in other._order)
            {
                if (!_values.ContainsKey(keyword))
                {
                    _order.Add(keyword);
                    _values[keyword] = other._values[keyword];
                    _texts[keyword] = other._texts[keyword];
                }
            }
        }

        #endregion
    }
}
