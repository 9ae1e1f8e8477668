/*
 * Reads the provider's application configuration. Profile elements expose typed settings from a
 * configuration section, and a singleton loads that section together with an entity section that
 * maps data sources to schema entries. TeraClientProviderProfileElement declares one static
 * ConfigurationProperty per attribute and registers them in a shared collection returned by
 * Properties. It can also flatten every set attribute into a KeyValuePairs of text values.
 * TeraAppConfig reads both sections once, when its static Instance is initialized, records which
 * sections were found, and builds case-insensitive lookup tables of schema entries per data
 * source. Callers check Exists or ProviderSectionExists and then use the indexer or
 * ProviderProfile; a read error clears both flags instead of propagating.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using Teradata.Client.Provider;

    /// <summary>
    /// Configuration element holding the settings of a provider profile.
    /// </summary>
    internal class TeraClientProviderProfileElement : ConfigurationElement
    {
        #region Field.
        /// <summary>
        /// Cache filled on the first read of ProfileKeyValues; it stays null until then.
        /// SetKeyValues writes into it, so SetKeyValues must only run after the cache has been
        /// created.
        /// </summary>
        KeyValuePairs _profileKeyValuePairs;

        #endregion

        #region Constructors.
        /// <summary>
        /// Initialize TeraClientProviderProfileElement instance.
        /// </summary>
        public TeraClientProviderProfileElement()
        {

        }

        /// <summary>
        /// Each typed accessor below reads through the base indexer with its static
        /// ConfigurationProperty, so the attribute name given in the matching _prop field is the
        /// name that is actually looked up in the configuration file.
        /// </summary>
        [ConfigurationProperty("name", DefaultValue = "default", IsRequired = false)]
        public string Name
        {
            get
            {
                return (string)base[_propProfileName];
            }

        }

        /// <summary>
        /// Declared as uint both here and in _propConTimeout, so the setting holds only
        /// non-negative whole numbers; the nullable return type lets callers test HasValue.
        /// </summary>
        [ConfigurationProperty("ConnectionTimeout", IsRequired = false)]
        public uint? ConnectionTimeout
        {
            get
            {
                return (uint?)base[_propConTimeout];
            }
        }

        [ConfigurationProperty("CommandTimeout", IsRequired = false)]
        public int? CommandTimeout
        {
            get
            {
                return (int?)base[_propCmdTimeout];
            }
        }

        [ConfigurationProperty("RecoveryCommandTimeoutOverride", IsRequired = false)]
        public bool? RecoveryCommandTimeoutOverride
        {
            get
            {
                return (bool?)base[_propRecoveryCmdToOverride];
            }
        }

        [ConfigurationProperty("RecoveryIntervalFactor", IsRequired = false)]
        public int? RecoveryIntervalFactor
        {
            get
            {
                return (int?)base[_propRecoveryIntervalFactor];
            }
        }

        [ConfigurationProperty("RecoveryMaximumInterval", IsRequired = false)]
        public int? RecoveryMaximumInterval
        {
            get
            {
                return (int?)base[_propRecoveryMaxInterval];
            }
        }

        /// <summary>
        /// The C# name differs from the attribute name: the configuration file and ProfileKeyValues
        /// both use ConnectMaxRetryCount.
        /// </summary>
        [ConfigurationProperty("ConnectMaxRetryCount", IsRequired = false)]
        public int? ConnectMaximumRetryCount
        {
            get
            {
                return (int?)base[_propConnectMaxRetryCount];
            }
        }

        [ConfigurationProperty("RecoveryTimeout", IsRequired = false)]
        public int? RecoveryTimeout
        {
            get
            {
                return (int?)base[_propRecoveryTimeout];
            }
        }

        [ConfigurationProperty("RecoveryStartInterval", IsRequired = false)]
        public int? RecoveryStartInterval
        {
            get
            {
                return (int?)base[_propRecoveryStartInterval];
            }
        }

        [ConfigurationProperty("EnableTdLobParameterValue", IsRequired = false)]
        public bool? EnableTdLobParameterValue
        {
            get {
                return (bool?)base[_propTdLobPramValue];
            }
        }

        [ConfigurationProperty("HttpsPortNumber", IsRequired = false)]
        public uint? HttpsPortNumber
        {
            get {
                return (uint?)base[_propHttpsPort];
            }
        }

        [ConfigurationProperty("SslMode", IsRequired = false)]
        public string SslMode
        {
            get {
                return (string)base[_propSslMode];
            }
        }

        [ConfigurationProperty("ResponseBufferSize", IsRequired = false)]
        public uint? ResponseBufferSize
        {
            get {
                return (uint)base[_propResponseBufferSize];
            }
        }

        [ConfigurationProperty("AuthenticationMechanism", IsRequired = false)]
        public string AuthenticationMechanism
        {
            get
            {
                return (string)base[_propAuthenticationMechanism];
            }
        }

        [ConfigurationProperty("UseXViews", IsRequired = false)]
        public bool? UseXViews
        {
            get {
                return (bool?)base[_propUseXViews];
            }
        }

        [ConfigurationProperty("BrowserTabTimeout", IsRequired = false)]
        public int? BrowserTabTimeout
        {
            get {
                return (int?)base[_propBrowserTabTimeout];
            }
        }

        [ConfigurationProperty("SslCRC", IsRequired = false)]
        public string SslCRC
        {
            get {
                return (string)base[_propSslCRC];
            }
        }

        [ConfigurationProperty("SslCRCTimeout", IsRequired = false)]
        public string SslCRCTimeout
        {
            get {
                // The attribute is registered as int in _propSslCRCTimeout, but this accessor
                // hands back its text form, e.g. 60 becomes "60", or null when the stored value is
                // null.
                return base[_propSslCRCTimeout]?.ToString();
            }
        }

        /// <summary>
        /// The HTTP, HTTPS and All proxy groups each come as an address, a user and a password
        /// string, read as raw text with no parsing in this class.
        /// </summary>
        [ConfigurationProperty("HttpProxy", IsRequired = false)]
        public string HttpProxy
        {
            get
            {
                return (string)base[_propHttpProxy];
            }
        }

        [ConfigurationProperty("HttpProxyUser", IsRequired = false)]
        public string HttpProxyUser
        {
            get
            {
                return (string)base[_propHttpProxyUser];
            }
        }

        [ConfigurationProperty("HttpProxyPassword", IsRequired = false)]
        public string HttpProxyPassword
        {
            get
            {
                return (string)base[_propHttpProxyPassword];
            }
        }

        [ConfigurationProperty("HttpsProxy", IsRequired = false)]
        public string HttpsProxy
        {
            get
            {
                return (string)base[_propHttpsProxy];
            }
        }

        [ConfigurationProperty("HttpsProxyUser", IsRequired = false)]
        public string HttpsProxyUser
        {
            get
            {
                return (string)base[_propHttpsProxyUser];
            }
        }

        [ConfigurationProperty("HttpsProxyPassword", IsRequired = false)]
        public string HttpsProxyPassword
        {
            get
            {
                return (string)base[_propHttpsProxyPassword];
            }
        }

        [ConfigurationProperty("AllProxy", IsRequired = false)]
        public string AllProxy
        {
            get
            {
                return (string)base[_propAllProxy];
            }
        }

        [ConfigurationProperty("AllProxyUser", IsRequired = false)]
        public string AllProxyUser
        {
            get
            {
                return (string)base[_propAllProxyUser];
            }
        }

        [ConfigurationProperty("AllProxyPassword", IsRequired = false)]
        public string AllProxyPassword
        {
            get
            {
                return (string)base[_propAllProxyPassword];
            }
        }

        [ConfigurationProperty("ProxyBypassHosts", IsRequired = false)]
        public string ProxyBypassHosts
        {
            get
            {
                return (string)base[_propProxyBypassHosts];
            }
        }

        /// <summary>
        /// The Oidc, Jws and OAuth accessors in this block return the attribute text unchanged;
        /// OidcRedirectPort is read as a string even though it names a port.
        /// </summary>
        [ConfigurationProperty("OidcClientId", IsRequired = false)]
        public string OidcClientId
        {
            get
            {
                return (string)base[_propOidcClientId];
            }
        }

        [ConfigurationProperty("OidcScope", IsRequired = false)]
        public string OidcScope
        {
            get
            {
                return (string)base[_propOidcScope];
            }
        }

        [ConfigurationProperty("OidcToken", IsRequired = false)]
        public string OidcToken
        {
            get
            {
                return (string)base[_propOidcToken];
            }
        }

        [ConfigurationProperty("OidcPrompt", IsRequired = false)]
        public string OidcPrompt
        {
            get
            {
                return (string)base[_propOidcPrompt];
            }
        }

        [ConfigurationProperty("OidcClaim", IsRequired = false)]
        public string OidcClaim
        {
            get
            {
                return (string)base[_propOidcClaim];
            }
        }

        [ConfigurationProperty("CodeAppendFile", IsRequired = false)]
        public string CodeAppendFile
        {
            get
            {
                return (string)base[_propCodeAppendFile];
            }
        }

        [ConfigurationProperty("JwsAlgorithm", IsRequired = false)]
        public string JwsAlgorithm
        {
            get
            {
                return (string)base[_propJwsAlgorithm];
            }
        }

        [ConfigurationProperty("JwsCert", IsRequired = false)]
        public string JwsCert
        {
            get
            {
                return (string)base[_propJwsCert];
            }
        }

        /// <summary>
        /// Exposed as JwsPrivateKeyFile but bound to the JwsPrivateKey attribute, which is also the
        /// key used for this setting in ProfileKeyValues.
        /// </summary>
        [ConfigurationProperty("JwsPrivateKey", IsRequired = false)]
        public string JwsPrivateKeyFile
        {
            get
            {
                return (string)base[_propJwsPrivateKeyFile];
            }
        }

        /// <summary>
        /// The attribute is spelled EnableFIPS; keys in ProfileKeyValues follow that spelling, not
        /// the property name.
        /// </summary>
        [ConfigurationProperty("EnableFIPS", IsRequired = false)]
        public bool? EnableFips
        {
            get
            {
                return (bool?)base[_propEnableFips];
            }
        }

        [ConfigurationProperty("DisableTokenCache", IsRequired = false)]
        public bool? DisableTokenCache
        {
            get
            {
                return (bool?)base[_propDisableTokenCache];
            }
        }

        [ConfigurationProperty("UseLocalCatalog", IsRequired = false)]
        public bool? UseLocalCatalog
        {
            get
            {
                return (bool?)base[_propUseLocalCatalog];
            }
        }

        [ConfigurationProperty("OidcRefresh", IsRequired = false)]
        public bool? OidcRefresh
        {
            get
            {
                return (bool?)base[_propOidcRefresh];
            }
        }

        [ConfigurationProperty("OidcRefreshPercent", IsRequired = false)]
        public int? OidcRefreshPercent
        {
            get
            {
                return (int?)base[_propOidcRefreshPercent];
            }
        }

        [ConfigurationProperty("OidcRedirectPort", IsRequired = false)]
        public string OidcRedirectPort
        {
            get
            {
                return (string)base[_propOidcRedirectPort];
            }
        }

        [ConfigurationProperty("OAuthLevel", IsRequired = false)]
        public int? OAuthLevel
        {
            get
            {
                return (int?)base[_propOAuthLevel];
            }
        }

        [ConfigurationProperty("OAuthScopes", IsRequired = false)]
        public string OAuthScopes
        {
            get
            {
                return (string)base[_propOAuthScopes];
            }
        }

        /// <summary>
        /// Flattens the configured profile settings into name/value text pairs keyed by attribute
        /// name. The getter does not read the RecoveryProfileKeyValues attribute itself; it builds
        /// the pairs from the other attributes through SetKeyValues.
        /// </summary>
        [ConfigurationProperty("RecoveryProfileKeyValues", IsRequired = false)]
        internal KeyValuePairs ProfileKeyValues
        {
            get
            {
                // Built only once, so later reads return the same cached instance, and the list of
                // keys below decides what every caller sees.
                if (_profileKeyValuePairs == null)
                {
                    // Must be created before the SetKeyValues calls, because each of them writes
                    // into this field.
                    _profileKeyValuePairs = new KeyValuePairs();

                    // Add all supported profile settings in dictionary
                    SetKeyValues("CommandTimeout");
                    // Keys are attribute names as registered in InitializeProperties, and a
                    // setting missing from this list is not copied even if it is configured.
                    // Settings whose value is null are skipped by SetKeyValues, so the pairs hold
                    // only settings that have a value.
                    SetKeyValues("ConnectionTimeout");
                    SetKeyValues("RecoveryCommandTimeoutOverride");
                    SetKeyValues("RecoveryIntervalFactor");
                    SetKeyValues("ConnectMaxRetryCount");
                    SetKeyValues("RecoveryMaximumInterval");
                    SetKeyValues("RecoveryStartInterval");
                    SetKeyValues("RecoveryTimeout");
                    SetKeyValues("EnableTdLobParameterValue");
                    SetKeyValues("SslMode");
                    SetKeyValues("HttpsPortNumber");
                    SetKeyValues("ResponseBufferSize");
                    SetKeyValues("AuthenticationMechanism");
                    SetKeyValues("UseXViews");
                    SetKeyValues("BrowserTabTimeout");
                    SetKeyValues("SslCRC");
                    SetKeyValues("SslCRCTimeout");
                    SetKeyValues("HttpProxy");
                    SetKeyValues("HttpProxyUser");
                    SetKeyValues("HttpProxyPassword");
                    SetKeyValues("HttpsProxy");
                    SetKeyValues("HttpsProxyUser");
                    SetKeyValues("HttpsProxyPassword");
                    SetKeyValues("AllProxy");
                    SetKeyValues("AllProxyUser");
                    SetKeyValues("AllProxyPassword");
                    SetKeyValues("ProxyBypassHosts");
                    SetKeyValues("OidcClientId");
                    SetKeyValues("OidcScope");
                    SetKeyValues("OidcToken");
                    SetKeyValues("OidcPrompt");
                    SetKeyValues("OidcClaim");
                    SetKeyValues("CodeAppendFile");
                    SetKeyValues("JwsAlgorithm");
                    // JwsAudience has no typed accessor in this class, so this pair is where its
                    // value can be read.
                    SetKeyValues("JwsAudience");
                    SetKeyValues("JwsCert");
                    SetKeyValues("JwsPrivateKey");
                    SetKeyValues("EnableFIPS");
                    SetKeyValues("DisableTokenCache");
                    SetKeyValues("UseLocalCatalog");
                    SetKeyValues("OAuthLevel");
                    SetKeyValues("OAuthScopes");
                    SetKeyValues("OidcRefresh");
                    SetKeyValues("OidcRefreshPercent");
                    SetKeyValues("OidcRedirectPort");
                }

                return _profileKeyValuePairs;
            }
        }

        /// <summary>
        /// property accessor for defined properties within this element
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            // Returns the shared static collection, so every instance uses the same set of
            // attributes; a new attribute must be added to InitializeProperties to be recognised.
            get
            {
                return _properties;
            }
        }

        /// <summary>
        /// InitializeProperties().
        /// </summary>
        /// <returns></returns>
        private static ConfigurationPropertyCollection InitializeProperties()
        {
            // Gathers the static _prop fields into one collection. This runs from the initializer
            // of _properties, which relies on all of those fields already being set.
            ConfigurationPropertyCollection properties = new ConfigurationPropertyCollection()
            {
                _propProfileName,
                _propConTimeout,
                _propCmdTimeout,
                _propRecoveryCmdToOverride,
                _propRecoveryTimeout,
                _propRecoveryStartInterval,
                _propRecoveryIntervalFactor,
                _propRecoveryMaxInterval,
                _propConnectMaxRetryCount,
                _propHttpsPort,
                _propSslMode,
                _propSslCRC,
                _propSslCRCTimeout,
                _propResponseBufferSize,
                _propAuthenticationMechanism,
                _propRecoveryProfileKeyValues,
                _propTdLobPramValue,
                _propUseXViews,
                _propBrowserTabTimeout,
                _propHttpProxy,
                _propHttpProxyUser,
                _propHttpProxyPassword,
                _propHttpsProxy,
                _propHttpsProxyUser,
                _propHttpsProxyPassword,
                _propAllProxy,
                _propAllProxyUser,
                _propAllProxyPassword,
                _propProxyBypassHosts,
                _propOidcClientId,
                _propOidcScope,
                _propOidcToken,
                _propOidcPrompt,
                _propOidcClaim,
                _propCodeAppendFile,
                _propJwsAlgorithm,
                _propJwsAudience,
                _propJwsCert,
                _propJwsPrivateKeyFile,
                _propEnableFips,
                _propDisableTokenCache,
                _propUseLocalCatalog,
                _propOidcRefresh,
                _propOidcRefreshPercent,
                _propOidcRedirectPort,
                _propOAuthLevel,
                _propOAuthScopes
            };

            return properties;

        }

        /// <summary>
        /// PostDeserialize
        /// </summary>
        protected override void PostDeserialize()
        {
            // Defers entirely to the base implementation; no checks on the loaded values are made
            // after the element is read.
            base.PostDeserialize();
        }

        /// <summary>
        /// SetKeyValues()
        /// </summary>
        /// <param name="key">Key.</param>
        protected void SetKeyValues(string key)
        {
            // Looks the setting up by attribute name in ElementInformation.Properties, so key must
            // match a registered attribute name exactly, such as EnableFIPS rather than
            // EnableFips.
            object value = this.ElementInformation.Properties[key].Value;

            // A null value leaves the key out, so absent settings do not appear as empty entries.
            if (value != null)
            {
                // Stores the text form of the value; for example, a CommandTimeout of 30 is stored
                // as "30" and a bool true as "True".
                this._profileKeyValuePairs.SetValue(key, value.ToString());
            }
        }
        #endregion

        #region private members
        /// <summary>
        /// Each static field pairs an attribute name with the CLR type that the configuration
        /// system converts the text to. With ConfigurationPropertyOptions.None, none of these
        /// attributes is required.
        /// </summary>
        private static ConfigurationProperty _propProfileName = new ConfigurationProperty("name", typeof(string),
                                                        null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propConTimeout = new ConfigurationProperty("ConnectionTimeout", typeof(uint),
                                                        null, ConfigurationPropertyOptions.None);
        private static ConfigurationProperty _propCmdTimeout = new ConfigurationProperty("CommandTimeout", typeof(int),
                                                        null, ConfigurationPropertyOptions.None);
        private static ConfigurationProperty _propRecoveryCmdToOverride = new ConfigurationProperty("RecoveryCommandTimeoutOverride", typeof(bool),
                                                        null, ConfigurationPropertyOptions.None);
        private static ConfigurationProperty _propRecoveryTimeout = new ConfigurationProperty("RecoveryTimeout", typeof(int),
                                                        null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propRecoveryStartInterval = new ConfigurationProperty("RecoveryStartInterval", typeof(int),
                                                        null, ConfigurationPropertyOptions.None);
        private static ConfigurationProperty _propRecoveryIntervalFactor = new ConfigurationProperty("RecoveryIntervalFactor", typeof(int),
                                                        null, ConfigurationPropertyOptions.None);
        private static ConfigurationProperty _propRecoveryMaxInterval = new ConfigurationProperty("RecoveryMaximumInterval", typeof(int),
                                                        null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propConnectMaxRetryCount = new ConfigurationProperty("ConnectMaxRetryCount", typeof(int),
                                                        null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propTdLobPramValue = new ConfigurationProperty("EnableTdLobParameterValue", typeof(bool),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propHttpsPort = new ConfigurationProperty("HttpsPortNumber", typeof(uint),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propSslMode = new ConfigurationProperty("SslMode", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propResponseBufferSize = new ConfigurationProperty("ResponseBufferSize", typeof(uint),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propAuthenticationMechanism = new ConfigurationProperty("AuthenticationMechanism", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        /// <summary>
        /// Registered with type Object so the attribute is part of the element's known properties,
        /// although the ProfileKeyValues getter does not read it.
        /// </summary>
        private static ConfigurationProperty _propRecoveryProfileKeyValues = new ConfigurationProperty("RecoveryProfileKeyValues", typeof(Object),
                                                        null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propUseXViews = new ConfigurationProperty("UseXViews", typeof(bool),
                                                        null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propBrowserTabTimeout = new ConfigurationProperty("BrowserTabTimeout", typeof(int),
                                                        null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propSslCRC = new ConfigurationProperty("SslCRC", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propSslCRCTimeout = new ConfigurationProperty("SslCRCTimeout", typeof(int),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propHttpProxy = new ConfigurationProperty("HttpProxy", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propHttpProxyUser = new ConfigurationProperty("HttpProxyUser", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propHttpProxyPassword = new ConfigurationProperty("HttpProxyPassword", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propHttpsProxy = new ConfigurationProperty("HttpsProxy", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propHttpsProxyUser = new ConfigurationProperty("HttpsProxyUser", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propHttpsProxyPassword = new ConfigurationProperty("HttpsProxyPassword", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propAllProxy = new ConfigurationProperty("AllProxy", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propAllProxyUser = new ConfigurationProperty("AllProxyUser", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propAllProxyPassword = new ConfigurationProperty("AllProxyPassword", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propProxyBypassHosts = new ConfigurationProperty("ProxyBypassHosts", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propOidcClientId = new ConfigurationProperty("OidcClientId", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propOidcScope = new ConfigurationProperty("OidcScope", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propOidcToken = new ConfigurationProperty("OidcToken", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propOidcPrompt = new ConfigurationProperty("OidcPrompt", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propOidcClaim = new ConfigurationProperty("OidcClaim", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propCodeAppendFile = new ConfigurationProperty("CodeAppendFile", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propJwsAlgorithm = new ConfigurationProperty("JwsAlgorithm", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propJwsAudience = new ConfigurationProperty("JwsAudience", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propJwsCert = new ConfigurationProperty("JwsCert", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propJwsPrivateKeyFile = new ConfigurationProperty("JwsPrivateKey", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propEnableFips = new ConfigurationProperty("EnableFIPS", typeof(bool),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propDisableTokenCache = new ConfigurationProperty("DisableTokenCache", typeof(bool),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propUseLocalCatalog = new ConfigurationProperty("UseLocalCatalog", typeof(bool),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propOidcRefresh = new ConfigurationProperty("OidcRefresh", typeof(bool),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propOidcRefreshPercent = new ConfigurationProperty("OidcRefreshPercent", typeof(int),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propOidcRedirectPort = new ConfigurationProperty("OidcRedirectPort", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propOAuthLevel = new ConfigurationProperty("OAuthLevel", typeof(int),
                                                                      null, ConfigurationPropertyOptions.None);

        private static ConfigurationProperty _propOAuthScopes = new ConfigurationProperty("OAuthScopes", typeof(string),
                                                                      null, ConfigurationPropertyOptions.None);

        /// <summary>
        /// Declared after every _prop field because static initializers run in textual order;
        /// moving this line above them would build the collection from fields that are still null.
        /// </summary>
        private static ConfigurationPropertyCollection _properties = InitializeProperties();

        #endregion
    }
    /// <summary>
    /// Holds information related to tables or views that are replacing system tables and views such as
    /// DBC.Databases, DBC.Tables, DBC.Columns, DBC.TablesV, DBC.ColumnsV.
    /// </summary>
    internal class TeraAppConfig
    {
        #region constants
        /// <summary>
        /// Fallback key for the indexer. A store whose data source equals this value serves any
        /// data source that has no entry of its own.
        /// </summary>
        public const string DATASOURCE_DEFAULT = "12BBC81C-5F90-4cce-9932-1DFF2F665077";
        public const string VIEWS              = "VIEWS";
        public const string VIEWCOLUMNS        = "VIEWCOLUMNS";
        public const string SVIEWS             = "SVIEWS";
        public const string SVIEWCOLUMNS       = "SVIEWCOLUMNS";
        #endregion

        #region Nested Classes
        /// <summary>
        /// Holds the database name and table name that makes up a schema element.
        /// </summary>
        public class EntitySchemaInfo
        {
            #region Fields

            /// <summary>
            /// Both parts are kept as given in configuration and are only normalized when FullName
            /// is read.
            /// </summary>
            string _database;
            string _tableName;
            
            #endregion

            /// <summary>
            /// Constructor for EntitySchemaInfo.
            /// </summary>
            /// <param name="database">Database name to locate the entity info.</param>
            /// <param name="tableName">Entity/table name.</param>
            public EntitySchemaInfo(string database, string tableName)
            {
                _database = database;
                _tableName = tableName;
            }

            /// <summary>
            /// Private parameterless constructor, so outside code can only create an instance by
            /// supplying both names.
            /// </summary>
            EntitySchemaInfo() { }

            /// <summary>
            /// Returns the fully qualified entity name.
            /// </summary>
            public string FullName
            {
                // Passes each part through UtlSqlParser.NormalizeSqlObjectNames and joins the
                // results with a dot, using invariant formatting so the output does not depend on
                // the current culture.
                get { return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", UtlSqlParser.NormalizeSqlObjectNames(_database), UtlSqlParser.NormalizeSqlObjectNames(_tableName)); }
            }
        }
        #endregion

        #region Singleton
        /// <summary>
        /// Created during static initialization of the class, so configuration is read once per
        /// application domain and later edits to the file are not picked up.
        /// </summary>
        public static readonly TeraAppConfig Instance = new TeraAppConfig();

        /// <summary>
        /// Exceptions raised while reading configuration are caught here, so initializing Instance
        /// does not fail because of bad configuration; both flags are cleared instead.
        /// </summary>
        private TeraAppConfig()
        {
            try
            {
                // A missing section, or a section of another type, yields null through the as cast
                // and is treated as absent.
                TdClientProviderSection cpSection = ConfigurationManager.GetSection("teradata.client/provider") as TdClientProviderSection;

                if (cpSection == null)
                {
                    this._providerSectionExists = false;
                }
                else
                {
                    this._providerSectionExists = true;

                    // Reads the profiles collection through ElementInformation by name rather than
                    // through a typed accessor on the section.
                    this._profileList = (TeraClientProviderProfileCollection)cpSection.ElementInformation.Properties["profiles"].Value;
                }

                // Read independently of the provider section, so either section may exist without
                // the other.
                TdClientEntitySection cfgSection = ConfigurationManager.GetSection("teradata.client/entity") as TdClientEntitySection;

                if (cfgSection == null)
                {
                    this._exists = false;

                    // Returning early leaves _appInfo null, so the indexer can only be used when
                    // Exists is true.
                    return;
                }

                // Set before the tables are built; if building them throws, the catch clauses
                // reset it to false.
                this._exists = true;

                TeraClientEntityStoreSchemasListCollection schemasList =
                    (TeraClientEntityStoreSchemasListCollection)cfgSection.ElementInformation.Properties["storeSchemasList"].Value;

                // Case-insensitive keys: a lookup for PROD finds a store declared as prod, and two
                // stores whose names differ only in case collide when the second one is added.
                _appInfo = new Dictionary<string, Dictionary<string,EntitySchemaInfo>>(StringComparer.OrdinalIgnoreCase);

                foreach (TeraClientEntityStoreSchemasCollection store in schemasList)
                {
                    Dictionary<string, EntitySchemaInfo> schemaList = new Dictionary<string, EntitySchemaInfo>(StringComparer.OrdinalIgnoreCase);
                    foreach (TeraClientEntitySchemaElement schema in store)
                    {
                        // Dictionary.Add throws on a repeated schema name within one store,
                        // compared without case; the general catch below then clears both flags.
                        schemaList.Add(schema.Name, new EntitySchemaInfo(schema.Database, schema.TableName));
                    }
                    // A repeated data source throws in the same way, and Exists then reports false
                    // even though some stores were already added.
                    _appInfo.Add(store.DataSource, schemaList);
                }
            }
            catch (ConfigurationErrorsException ex)
            {
                // Configuration errors log the exception message; when Logger.Instance is null,
                // nothing is logged.
                Logger.Instance?.LogInfo(LogComponent.Connection, ex.Message.ToString());
                this._exists = false;
                this._providerSectionExists = false;
            }
            catch (Exception)
            {
                // Any other failure logs a fixed message without exception detail and then clears
                // both flags, as the branch above does.
                Logger.Instance?.LogInfo(LogComponent.Connection, "Error in TeraAppConfig. Error occurred when reading the configuration information.");

                this._exists = false;
                this._providerSectionExists = false;
            }
        }
        #endregion
        #region Fields

        /// <summary>
        /// Maps a data source name to a table of schema name to EntitySchemaInfo, both keyed
        /// case-insensitively; it is null unless the entity section was read.
        /// </summary>
        Dictionary<string, Dictionary<string, EntitySchemaInfo>> _appInfo;
        /// <summary>
        /// Profiles from the provider section; stays null when that section is absent, which
        /// ProviderProfile checks for.
        /// </summary>
        TeraClientProviderProfileCollection _profileList;
        /// <summary>
        /// True only when the entity section was found and its tables were built without an
        /// exception.
        /// </summary>
        bool _exists;
        /// <summary>
        /// True when the provider section was found and no exception was raised while reading
        /// either section.
        /// </summary>
        bool _providerSectionExists;
        
        #endregion

        #region Properties / Accessors

        /// <summary>
        /// Accessor.
        /// </summary>
        /// <param name="datasource"></param>
        public Dictionary<string, EntitySchemaInfo> this[string datasource]
        {
            get
            {
                Dictionary<string, EntitySchemaInfo> cfgInfo;

                // Tries the requested data source first, ignoring case; a null name makes
                // TryGetValue throw ArgumentNullException.
                if (_appInfo.TryGetValue(datasource, out cfgInfo))
                    return cfgInfo;

                // Falls back to the entry keyed by DATASOURCE_DEFAULT, so a request for a data
                // source with no store of its own returns the default store's schemas when one is
                // configured.
                if (_appInfo.TryGetValue(DATASOURCE_DEFAULT, out cfgInfo))
                    return cfgInfo;

                // Returns null when neither the data source nor the default key has an entry, so
                // callers must handle a missing mapping.
                return null;
            }
        }

        /// <summary>
        /// Returns the profile element for name from the provider section, or null when no profile
        /// list was loaded; what happens for an unknown name is decided by the collection's
        /// indexer.
        /// </summary>
        public TeraClientProviderProfileElement ProviderProfile(string name)
        {
            if(_profileList != null)
            return _profileList[name];

            return null;
        }

        /// <summary>
        /// Callers should test this before using the indexer, which reads _appInfo directly.
        /// </summary>
        public bool Exists
        {
            get { return _exists; }
        }

        /// <summary>
        /// Reports whether profiles are available; ProviderProfile itself only tests _profileList,
        /// not this flag.
        /// </summary>
        public bool ProviderSectionExists
        {
            get { return _providerSectionExists; }
        }

        #endregion

    }
}
