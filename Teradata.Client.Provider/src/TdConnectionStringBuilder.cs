/*
 * Keeps connection-string keywords in the base DbConnectionStringBuilder, with each keyword passed
 * through the provider's KeyValuePairs table. The indexer resolves a name or alias to a Keyword,
 * checks the value with KeyValuePairs.Parse and stores it as invariant-culture text under the
 * canonical name. Reads go the other way: the stored text is parsed back into a typed value on
 * each access, or the keyword's Default is used when nothing is stored. The typed properties are
 * thin shells that pass a keyword constant to GetTypedValue and SetTypedValue, so alias handling,
 * null removal and validation all live in the indexer. EnforcePersistSecurityInfo builds a second,
 * plain builder to render the string without the keywords flagged IsSecret.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data.Common;
using System.Globalization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Builds and reads connection strings for TdConnection. The keywords, their aliases, types
    /// and defaults are the provider's keyword table (the one TdConnection parses with), so a
    /// string this builder makes is a string the connection accepts. Keywords are stored under
    /// their canonical names; an unknown keyword raises an ArgumentException.
    /// </summary>
    [DefaultProperty("DataSource")]
    public sealed class TdConnectionStringBuilder : DbConnectionStringBuilder
    {
        #region Constructors

        /// <summary>
        /// Starts with nothing stored, so each typed property reads its keyword's Default from the
        /// table until a value is assigned.
        /// </summary>
        public TdConnectionStringBuilder()
        {
        }

        /// <summary>
        /// Goes through the base ConnectionString setter, which splits the string into pairs and
        /// hands each one to the overridden indexer. Aliases therefore become canonical names, and
        /// a value that Parse rejects fails during construction.
        /// </summary>
        public TdConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        #endregion

        #region Keyword access

        /// <summary>
        /// Gets or sets the value of a keyword, by its canonical name or an alias. Reading a
        /// keyword that is not set gives its default. Setting null removes the keyword.
        /// </summary>
        public override object this[string keyword]
        {
            // Resolving comes first, so an alias and its canonical name read the same entry. When
            // nothing is stored under that name, the keyword's table default comes back, not null.
            get
            {
                return GetTypedValue(Resolve(keyword).Name);
            }
            // Stores only text. Whatever object is assigned is converted by ToText and checked
            // before the base dictionary sees it.
            set
            {
                KeyValuePairs.Keyword kw = Resolve(keyword);
                // Null is handled before any conversion. The nullable and reference-type
                // properties pass null when cleared, and that deletes the entry rather than
                // storing an empty value.
                if (value == null)
                {
                    // Calls the base Remove directly with the canonical name, which skips this
                    // class's Find-based override. Removing a keyword that is not stored is not an
                    // error and leaves the dictionary unchanged.
                    base.Remove(kw.Name);
                    return;
                }

                // The text form depends on the value's type; for example, an enum member whose
                // value is 2 becomes "2" and a bool true becomes "true".
                string text = ToText(value);
                // Checks the value the same way the connection does when it parses the string.
                KeyValuePairs.Parse(kw, text);
                // The store runs only after Parse returns, so a value whose Parse throws leaves
                // any previous entry in place. The parsed result is dropped and only the text is
                // kept, so GetTypedValue parses that text again on every read.
                base[kw.Name] = text;
            }
        }

        /// <summary>
        /// The canonical names of the keywords that are set.
        /// </summary>
        public override ICollection Keys
        {
            // Only canonical names appear here, because the indexer, Remove and the typed
            // properties all store and delete by kw.Name. Keywords left at their default are
            // absent, so this collection is not the full keyword table.
            get { return base.Keys; }
        }

        public override bool ContainsKey(string keyword)
        {
            // Find is used here instead of Lookup so that an unrecognised name gives a null
            // Keyword, which this method reports as false.
            KeyValuePairs.Keyword kw = KeyValuePairs.Find(keyword);
            // A known keyword counts only when a value is stored. One left at its default reports
            // false here even though the indexer and TryGetValue return that default.
            return kw != null && base.ContainsKey(kw.Name);
        }

        public override bool Remove(string keyword)
        {
            KeyValuePairs.Keyword kw = KeyValuePairs.Find(keyword);
            // Returns false for an unknown keyword and also for a known keyword with nothing
            // stored. Given an alias, it deletes the entry held under the canonical name.
            return kw != null && base.Remove(kw.Name);
        }

        public override bool ShouldSerialize(string keyword)
        {
            KeyValuePairs.Keyword kw = KeyValuePairs.Find(keyword);
            // Follows the same rule as ContainsKey: true only for a known keyword that has a
            // stored entry. A keyword left unset, and so read as its default, is not reported as
            // something to serialize.
            return kw != null && base.ShouldSerialize(kw.Name);
        }

        public override bool TryGetValue(string keyword, out object value)
        {
            // Unlike ContainsKey, this returns true for any keyword Find recognises, even when
            // nothing is stored. In that case the out value is the table default.
            KeyValuePairs.Keyword kw = KeyValuePairs.Find(keyword);
            if (kw == null)
            {
                // The only false case is a name Find does not know. The out value is then null,
                // not the type's default.
                value = null;
                return false;
            }
            // kw.Name is already canonical, so the Lookup inside GetTypedValue gets a name the
            // table knows and parses or defaults as the indexer would.
            value = GetTypedValue(kw.Name);
            return true;
        }

        /// <summary>
        /// The connection string as it may be shown once a connection is open: when Persist
        /// Security Info is false, the passwords and the authentication string are left out.
        /// </summary>
        [Browsable(false)]
        public string EnforcePersistSecurityInfo
        {
            get
            {
                // Reads through GetTypedValue, so an unset PersistSecurityInfo follows its table
                // default. The string is recomputed on every read, so a later change to the flag
                // shows up on the next read.
                if (PersistSecurityInfo)
                {
                    return ConnectionString;
                }

                // A plain DbConnectionStringBuilder is used for the copy so the already-validated
                // text is not resolved and parsed a second time. This builder's own entries are
                // not changed.
                DbConnectionStringBuilder copy = new DbConnectionStringBuilder();
                // Iterates only the stored keywords, so defaults never appear in the result. Each
                // key is a canonical name, which lets Lookup find it directly.
                foreach (string key in base.Keys)
                {
                    // Which keywords are hidden is decided by the IsSecret flag in the keyword
                    // table, not by a list kept here. For example, with UserId and Password stored
                    // and only Password flagged, the result carries just the UserId pair.
                    if (!KeyValuePairs.Lookup(key).IsSecret)
                    {
                        copy[key] = base[key];
                    }
                }
                // Rendered by the plain builder from the surviving pairs. If every stored keyword
                // is flagged secret, the result is an empty connection string.
                return copy.ConnectionString;
            }
        }

        private static KeyValuePairs.Keyword Resolve(string keyword)
        {
            // A null name is rejected with ArgumentNullException, passed through
            // UtlTrace.TraceException before it is thrown. Other names go to Lookup, so the
            // indexer follows Lookup's handling of unknown names rather than returning false as
            // ContainsKey does.
            if (keyword == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(keyword)));
            }
            return KeyValuePairs.Lookup(keyword);
        }

        /// <summary>
        /// Produces the text that the indexer stores and Parse checks. The invariant culture is
        /// used so the stored string does not depend on the current thread's culture.
        /// </summary>
        private static string ToText(object value)
        {
            if (value is bool)
            {
                // A bool passed as an object is written in lowercase. The typed bool properties
                // differ: they send bool.ToString text such as "True", which arrives here as a
                // string and keeps that case.
                return (bool)value ? "true" : "false";
            }
            if (value is Enum)
            {
                // An enum is stored as its underlying number, not its member name. This matches
                // the OAuthLevel setter, which also writes the plain integer.
                return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            // Everything else goes through Convert.ToString with the invariant culture, so 1.5
            // becomes "1.5" rather than "1,5", and a string comes back unchanged.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The typed value of a keyword given by canonical name: the one set, else the default.
        /// </summary>
        private object GetTypedValue(string name)
        {
            // name should be canonical. The Keyword is looked up again so that its parsing rules
            // and Default are at hand.
            KeyValuePairs.Keyword kw = KeyValuePairs.Lookup(name);
            object text;
            // A stored null is treated like a missing entry, so both give the default. The cast to
            // string relies on the indexer storing only the string returned by ToText.
            if (base.TryGetValue(kw.Name, out text) && text != null)
            {
                // Parsing runs on every read and nothing is cached, so reading a property
                // repeatedly repeats the parse. For value types, each call returns a freshly boxed
                // result.
                return KeyValuePairs.Parse(kw, (string)text);
            }
            // If a keyword's Default is null, the string properties return null, the int
            // properties turn it into 0 through Convert.ToInt32, and the direct bool casts throw.
            return kw.Default;
        }

        private void SetTypedValue(string name, string value)
        {
            // Assigns through the public indexer rather than base storage. A property assignment
            // therefore gets the same alias resolution, null removal and Parse check as setting by
            // keyword; for example, DataSourceDnsEntries = null deletes that entry.
            this[name] = value;
        }

        #endregion

        #region Keyword properties

        /// <summary>
        /// Gets or sets the DataSource keyword (KeyValuePairs.DataSource).
        /// </summary>
        [DisplayName(KeyValuePairs.DataSource)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_DATASOURCE_CSB")]
        [RefreshProperties(RefreshProperties.All)]
        public string DataSource
        {
            // DataSource is the DefaultProperty named on the class, so a property grid selects it
            // first. Assigning null removes the keyword, and the getter then returns the table
            // default.
            get { return (string)GetTypedValue(KeyValuePairs.DataSource); }
            set { SetTypedValue(KeyValuePairs.DataSource, value); }
        }

        /// <summary>
        /// Gets or sets the PortNumber keyword (KeyValuePairs.PortNumber).
        /// </summary>
        [DisplayName(KeyValuePairs.PortNumber)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_PORTNUMBER")]
        [RefreshProperties(RefreshProperties.All)]
        public int PortNumber
        {
            // Convert.ToInt32 is used instead of a direct unboxing cast, so whatever numeric type
            // Parse or Default boxes is accepted. The setter writes digits in the invariant
            // culture; for example, 1025 becomes "1025" and must then pass Parse.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.PortNumber), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.PortNumber, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the HttpsPortNumber keyword (KeyValuePairs.HttpsPortNumber).
        /// </summary>
        [DisplayName(KeyValuePairs.HttpsPortNumber)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_HTTPSPORTNUMBER")]
        [RefreshProperties(RefreshProperties.All)]
        public int HttpsPortNumber
        {
            // Stored under its own canonical name, separately from PortNumber. Setting one leaves
            // the other untouched in this builder.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.HttpsPortNumber), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.HttpsPortNumber, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the DataSourceDnsEntries keyword (KeyValuePairs.DataSourceDnsEntries).
        /// </summary>
        [DisplayName(KeyValuePairs.DataSourceDnsEntries)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_DATASOURCE_DNS_ENTRIES")]
        [RefreshProperties(RefreshProperties.All)]
        public int? DataSourceDnsEntries
        {
            // The direct cast to int? needs the typed value to be a boxed int or null. When the
            // keyword is unset, the result is null only if its table default is null.
            get { return (int?)GetTypedValue(KeyValuePairs.DataSourceDnsEntries); }
            // The null-conditional call passes null when the property is cleared, which the
            // indexer treats as removal; a value of 5 is written as "5".
            set { SetTypedValue(KeyValuePairs.DataSourceDnsEntries, value?.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the NodeDownTimeout keyword (KeyValuePairs.NodeDownTimeout).
        /// </summary>
        [DisplayName(KeyValuePairs.NodeDownTimeout)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_NODE_DOWN_TIMEOUT")]
        [RefreshProperties(RefreshProperties.All)]
        public int NodeDownTimeout
        {
            // An int setter cannot send null, so this keyword, like the other int properties, can
            // only be cleared through Remove or by assigning null through the indexer.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.NodeDownTimeout), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.NodeDownTimeout, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the Database keyword (KeyValuePairs.Database).
        /// </summary>
        [DisplayName(KeyValuePairs.Database)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_DATABASE_CSB")]
        [RefreshProperties(RefreshProperties.All)]
        public string Database
        {
            // Only null triggers removal. An empty string is not treated as clearing and goes to
            // Parse like any other text.
            get { return (string)GetTypedValue(KeyValuePairs.Database); }
            set { SetTypedValue(KeyValuePairs.Database, value); }
        }

        /// <summary>
        /// Gets or sets the ProfileName keyword (KeyValuePairs.ProfileName).
        /// </summary>
        [DisplayName(KeyValuePairs.ProfileName)]
        [TdCategory("CATEGORY_MISC")]
        [TdDescription("DESCRIPTION_PROFILENAME")]
        [RefreshProperties(RefreshProperties.All)]
        public string ProfileName
        {
            // The getter's cast requires Parse to return a string or null for this keyword's
            // stored text; any other type would raise InvalidCastException.
            get { return (string)GetTypedValue(KeyValuePairs.ProfileName); }
            set { SetTypedValue(KeyValuePairs.ProfileName, value); }
        }

        /// <summary>
        /// Gets or sets the UserId keyword (KeyValuePairs.UserId).
        /// </summary>
        [DisplayName(KeyValuePairs.UserId)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_USERID")]
        [RefreshProperties(RefreshProperties.All)]
        public string UserId
        {
            // Whether UserId appears in EnforcePersistSecurityInfo depends only on its IsSecret
            // flag in the keyword table.
            get { return (string)GetTypedValue(KeyValuePairs.UserId); }
            set { SetTypedValue(KeyValuePairs.UserId, value); }
        }

        /// <summary>
        /// Gets or sets the Password keyword (KeyValuePairs.Password).
        /// </summary>
        [DisplayName(KeyValuePairs.Password)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_PASSWORD")]
        [RefreshProperties(RefreshProperties.All)]
        public string Password
        {
            // Held as plain text in the base dictionary and included in ConnectionString.
            // EnforcePersistSecurityInfo leaves it out only when PersistSecurityInfo is false and
            // the table flags it IsSecret.
            get { return (string)GetTypedValue(KeyValuePairs.Password); }
            set { SetTypedValue(KeyValuePairs.Password, value); }
        }

        /// <summary>
        /// Gets or sets the NewPassword keyword (KeyValuePairs.NewPassword).
        /// </summary>
        [DisplayName(KeyValuePairs.NewPassword)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_NEWPASSWORD")]
        [RefreshProperties(RefreshProperties.All)]
        public string NewPassword
        {
            // A separate entry from Password. Setting one never changes the other, and each is
            // filtered by its own IsSecret flag.
            get { return (string)GetTypedValue(KeyValuePairs.NewPassword); }
            set { SetTypedValue(KeyValuePairs.NewPassword, value); }
        }

        /// <summary>
        /// Gets or sets the AccountString keyword (KeyValuePairs.AccountString).
        /// </summary>
        [DisplayName(KeyValuePairs.AccountString)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_ACCOUNTSTRING")]
        [RefreshProperties(RefreshProperties.All)]
        public string AccountString
        {
            // Same storage and validation as any string keyword. The category attribute only
            // groups it with the authentication keywords in a property grid.
            get { return (string)GetTypedValue(KeyValuePairs.AccountString); }
            set { SetTypedValue(KeyValuePairs.AccountString, value); }
        }

        /// <summary>
        /// Gets or sets the AuthenticationMechanism keyword (KeyValuePairs.AuthenticationMechanism).
        /// </summary>
        [DisplayName(KeyValuePairs.AuthenticationMechanism)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_AUTHENTICATIONMECHANISM")]
        [RefreshProperties(RefreshProperties.All)]
        public string AuthenticationMechanism
        {
            // Kept as text; any check on which mechanism names are allowed happens in
            // KeyValuePairs.Parse when the indexer runs it, not in this property.
            get { return (string)GetTypedValue(KeyValuePairs.AuthenticationMechanism); }
            set { SetTypedValue(KeyValuePairs.AuthenticationMechanism, value); }
        }

        /// <summary>
        /// Gets or sets the AuthenticationString keyword (KeyValuePairs.AuthenticationString).
        /// </summary>
        [DisplayName(KeyValuePairs.AuthenticationString)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_AUTHENTICATIONSTRING")]
        [RefreshProperties(RefreshProperties.All)]
        public string AuthenticationString
        {
            // Hidden from EnforcePersistSecurityInfo only through its IsSecret flag. That method
            // has no keyword names of its own to filter by.
            get { return (string)GetTypedValue(KeyValuePairs.AuthenticationString); }
            set { SetTypedValue(KeyValuePairs.AuthenticationString, value); }
        }

        /// <summary>
        /// Gets or sets the IntegratedSecurity keyword (KeyValuePairs.IntegratedSecurity).
        /// </summary>
        [DisplayName(KeyValuePairs.IntegratedSecurity)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_INTEGRATEDSECURITY")]
        [RefreshProperties(RefreshProperties.All)]
        public bool IntegratedSecurity
        {
            // The getter unboxes straight to bool, so Parse and Default must yield a boxed bool
            // for this keyword. The setter writes "True" or "False" through bool.ToString.
            get { return (bool)GetTypedValue(KeyValuePairs.IntegratedSecurity); }
            set { SetTypedValue(KeyValuePairs.IntegratedSecurity, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the PersistSecurityInfo keyword (KeyValuePairs.PersistSecurityInfo).
        /// </summary>
        [DisplayName(KeyValuePairs.PersistSecurityInfo)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_PERSISTSECURITYINFO")]
        [RefreshProperties(RefreshProperties.All)]
        public bool PersistSecurityInfo
        {
            // Setting it does not rewrite or drop any stored keyword. It only changes which branch
            // EnforcePersistSecurityInfo takes the next time that property is read.
            get { return (bool)GetTypedValue(KeyValuePairs.PersistSecurityInfo); }
            set { SetTypedValue(KeyValuePairs.PersistSecurityInfo, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the DataEncryption keyword (KeyValuePairs.DataEncryption).
        /// </summary>
        [DisplayName(KeyValuePairs.DataEncryption)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_DATAENCRYPTION")]
        [RefreshProperties(RefreshProperties.All)]
        public bool DataEncryption
        {
            // Stored as "True" or "False" from the setter, whereas an indexer assignment of a
            // boxed bool stores "true" or "false"; ConnectionString shows whichever text was
            // stored.
            get { return (bool)GetTypedValue(KeyValuePairs.DataEncryption); }
            set { SetTypedValue(KeyValuePairs.DataEncryption, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the DataIntegrity keyword (KeyValuePairs.DataIntegrity).
        /// </summary>
        [DisplayName(KeyValuePairs.DataIntegrity)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_DATAINTEGRITY")]
        [RefreshProperties(RefreshProperties.All)]
        public bool DataIntegrity
        {
            // Same bool path as DataEncryption: the value is stored as text, parsed again on each
            // read, and unboxed directly.
            get { return (bool)GetTypedValue(KeyValuePairs.DataIntegrity); }
            set { SetTypedValue(KeyValuePairs.DataIntegrity, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the ConnectionTimeout keyword (KeyValuePairs.ConnectionTimeout).
        /// </summary>
        [DisplayName(KeyValuePairs.ConnectionTimeout)]
        [TdCategory("CATEGORY_MISC")]
        [TdDescription("DESCRIPTION_CONNECTIONTIMEOUT_CSB")]
        [RefreshProperties(RefreshProperties.All)]
        public int ConnectionTimeout
        {
            // The setter sends any int, negative values included, to Parse. Whether a range is
            // enforced is decided by the keyword table, not here.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.ConnectionTimeout), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.ConnectionTimeout, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the CommandTimeout keyword (KeyValuePairs.CommandTimeout).
        /// </summary>
        [DisplayName(KeyValuePairs.CommandTimeout)]
        [TdCategory("CATEGORY_MISC")]
        [TdDescription("DESCRIPTION_COMMANDTIMEOUT")]
        [RefreshProperties(RefreshProperties.All)]
        public int CommandTimeout
        {
            // Round trip example: set to 30, the entry stores "30", Parse accepts it, and the next
            // read parses it again and Convert.ToInt32 returns 30.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.CommandTimeout), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.CommandTimeout, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the ResponseBufferSize keyword (KeyValuePairs.ResponseBufferSize).
        /// </summary>
        [DisplayName(KeyValuePairs.ResponseBufferSize)]
        [TdCategory("CATEGORY_MISC")]
        [TdDescription("DESCRIPTION_RESPONSEBUFFERSIZE")]
        [RefreshProperties(RefreshProperties.All)]
        public int ResponseBufferSize
        {
            // Validated one keyword at a time. Parse receives only this keyword and its text, so
            // no other setting is consulted.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.ResponseBufferSize), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.ResponseBufferSize, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the SessionMode keyword (KeyValuePairs.SessionMode).
        /// </summary>
        [DisplayName(KeyValuePairs.SessionMode)]
        [TdCategory("CATEGORY_MISC")]
        [TdDescription("DESCRIPTION_SESSIONMODE")]
        [RefreshProperties(RefreshProperties.All)]
        public string SessionMode
        {
            // A free-text setter. If the keyword table restricts the allowed mode names, Parse
            // rejects others when the indexer runs it, and the old entry stays.
            get { return (string)GetTypedValue(KeyValuePairs.SessionMode); }
            set { SetTypedValue(KeyValuePairs.SessionMode, value); }
        }

        /// <summary>
        /// Gets or sets the SessionCharacterSet keyword (KeyValuePairs.SessionCharacterSet).
        /// </summary>
        [DisplayName(KeyValuePairs.SessionCharacterSet)]
        [TdCategory("CATEGORY_MISC")]
        [TdDescription("DESCRIPTION_SESSIONCHARACTERSET")]
        [RefreshProperties(RefreshProperties.All)]
        public string SessionCharacterSet
        {
            // Stored and read back as text. The getter returns whatever string Parse produces for
            // the stored value.
            get { return (string)GetTypedValue(KeyValuePairs.SessionCharacterSet); }
            set { SetTypedValue(KeyValuePairs.SessionCharacterSet, value); }
        }

        /// <summary>
        /// Gets or sets the QueryBand keyword (KeyValuePairs.QueryBand).
        /// </summary>
        [DisplayName(KeyValuePairs.QueryBand)]
        [TdCategory("CATEGORY_MISC")]
        [TdDescription("DESCRIPTION_QUERYBANDS")]
        [RefreshProperties(RefreshProperties.All)]
        public TdQueryBand QueryBand
        {
            // Builds a new TdQueryBand from the stored string on every read. Changes made to the
            // returned object are not stored unless it is assigned back to this property.
            get { return new TdQueryBand((string)GetTypedValue(KeyValuePairs.QueryBand)); }
            // Stores the query band through its ToString text. Assigning null passes null on,
            // which removes the keyword.
            set { SetTypedValue(KeyValuePairs.QueryBand, value?.ToString()); }
        }

        /// <summary>
        /// Gets or sets the ConnectionPooling keyword (KeyValuePairs.ConnectionPooling).
        /// </summary>
        [DisplayName(KeyValuePairs.ConnectionPooling)]
        [TdCategory("CATEGORY_CONNECTIONPOOLING")]
        [TdDescription("DESCRIPTION_CONNECTIONPOOLING")]
        [RefreshProperties(RefreshProperties.All)]
        public bool ConnectionPooling
        {
            // Same bool path as the others. The text is produced by bool.ToString, and the read
            // goes through a direct unboxing cast.
            get { return (bool)GetTypedValue(KeyValuePairs.ConnectionPooling); }
            set { SetTypedValue(KeyValuePairs.ConnectionPooling, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the MinPoolSize keyword (KeyValuePairs.MinPoolSize).
        /// </summary>
        [DisplayName(KeyValuePairs.MinPoolSize)]
        [TdCategory("CATEGORY_CONNECTIONPOOLING")]
        [TdDescription("DESCRIPTION_MINPOOLSIZE")]
        [RefreshProperties(RefreshProperties.All)]
        public int MinPoolSize
        {
            // Parse sees only this keyword and its text, so no relation between MinPoolSize and
            // MaxPoolSize is checked in this builder; setting 10 and 5 stores both as given.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.MinPoolSize), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.MinPoolSize, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the MaxPoolSize keyword (KeyValuePairs.MaxPoolSize).
        /// </summary>
        [DisplayName(KeyValuePairs.MaxPoolSize)]
        [TdCategory("CATEGORY_CONNECTIONPOOLING")]
        [TdDescription("DESCRIPTION_MAXPOOLSIZE")]
        [RefreshProperties(RefreshProperties.All)]
        public int MaxPoolSize
        {
            // Read independently of MinPoolSize. Each getter converts its own entry or default,
            // with no comparison between the two.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.MaxPoolSize), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.MaxPoolSize, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the ConnectionPoolingTimeout keyword (KeyValuePairs.ConnectionPoolingTimeout).
        /// </summary>
        [DisplayName(KeyValuePairs.ConnectionPoolingTimeout)]
        [TdCategory("CATEGORY_CONNECTIONPOOLING")]
        [TdDescription("DESCRIPTION_CONNECTIONPOOLINGTIMEOUT")]
        [RefreshProperties(RefreshProperties.All)]
        public int ConnectionPoolingTimeout
        {
            // Digits are written in the invariant culture and parsed back on read, like the other
            // int keywords.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.ConnectionPoolingTimeout), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.ConnectionPoolingTimeout, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the RestrictToDefaultDatabase keyword (KeyValuePairs.RestrictToDefaultDatabase).
        /// </summary>
        [DisplayName(KeyValuePairs.RestrictToDefaultDatabase)]
        [TdCategory("CATEGORY_DATADICTIONARY")]
        [TdDescription("DESCRIPTION_RESTRICTDEFAULTDATABASE")]
        [RefreshProperties(RefreshProperties.All)]
        public bool RestrictToDefaultDatabase
        {
            // A stored "True" or "False" is parsed back on each read; if nothing is stored, the
            // table default is unboxed instead.
            get { return (bool)GetTypedValue(KeyValuePairs.RestrictToDefaultDatabase); }
            set { SetTypedValue(KeyValuePairs.RestrictToDefaultDatabase, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the UseXViews keyword (KeyValuePairs.UseXViews).
        /// </summary>
        [DisplayName(KeyValuePairs.UseXViews)]
        [TdCategory("CATEGORY_DATADICTIONARY")]
        [TdDescription("DESCRIPTION_USEXVIEWS")]
        [RefreshProperties(RefreshProperties.All)]
        public bool UseXViews
        {
            // Same bool storage and read path as RestrictToDefaultDatabase, under its own
            // canonical name.
            get { return (bool)GetTypedValue(KeyValuePairs.UseXViews); }
            set { SetTypedValue(KeyValuePairs.UseXViews, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the UseEnhancedSchemaTable keyword (KeyValuePairs.UseEnhancedSchemaTable).
        /// </summary>
        [DisplayName(KeyValuePairs.UseEnhancedSchemaTable)]
        [TdCategory("CATEGORY_DATADICTIONARY")]
        [TdDescription("DESCRIPTION_USEENHANCEDSCHEMATABLE")]
        [RefreshProperties(RefreshProperties.All)]
        public bool UseEnhancedSchemaTable
        {
            // Stored as bool.ToString text; the getter needs Parse to return a boxed bool.
            get { return (bool)GetTypedValue(KeyValuePairs.UseEnhancedSchemaTable); }
            set { SetTypedValue(KeyValuePairs.UseEnhancedSchemaTable, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the UseLocalCatalog keyword (KeyValuePairs.UseLocalCatalog).
        /// </summary>
        [DisplayName(KeyValuePairs.UseLocalCatalog)]
        [TdCategory("CATEGORY_DATADICTIONARY")]
        [TdDescription("DESCRIPTION_USELOCALCATALOG")]
        [RefreshProperties(RefreshProperties.All)]
        public bool UseLocalCatalog
        {
            // Follows the shared bool pattern: the indexer validates on set and GetTypedValue
            // parses on get.
            get { return (bool)GetTypedValue(KeyValuePairs.UseLocalCatalog); }
            set { SetTypedValue(KeyValuePairs.UseLocalCatalog, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the EnableTdDecimal keyword (KeyValuePairs.EnableTdDecimal).
        /// </summary>
        [DisplayName(KeyValuePairs.EnableTdDecimal)]
        [TdCategory("CATEGORY_PROVIDERSPECIFICFIELDTYPE")]
        [TdDescription("DESCRIPTION_ENABLETDDECIMAL")]
        [RefreshProperties(RefreshProperties.All)]
        public bool EnableTdDecimal
        {
            // The setter routes through SetTypedValue, so an assignment that Parse rejects leaves
            // the previous stored text in place.
            get { return (bool)GetTypedValue(KeyValuePairs.EnableTdDecimal); }
            set { SetTypedValue(KeyValuePairs.EnableTdDecimal, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the EnableTdDateTime keyword (KeyValuePairs.EnableTdDateTime).
        /// </summary>
        [DisplayName(KeyValuePairs.EnableTdDateTime)]
        [TdCategory("CATEGORY_PROVIDERSPECIFICFIELDTYPE")]
        [TdDescription("DESCRIPTION_ENABLETDDATETIME")]
        [RefreshProperties(RefreshProperties.All)]
        public bool EnableTdDateTime
        {
            // A separate keyword from EnableTdDecimal and EnableDateTimeOffset; this builder does
            // not link the three flags.
            get { return (bool)GetTypedValue(KeyValuePairs.EnableTdDateTime); }
            set { SetTypedValue(KeyValuePairs.EnableTdDateTime, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the EnableDateTimeOffset keyword (KeyValuePairs.EnableDateTimeOffset).
        /// </summary>
        [DisplayName(KeyValuePairs.EnableDateTimeOffset)]
        [TdCategory("CATEGORY_PROVIDERSPECIFICFIELDTYPE")]
        [TdDescription("DESCRIPTION_ENABLEDATETIMEOFFSET")]
        [RefreshProperties(RefreshProperties.All)]
        public bool EnableDateTimeOffset
        {
            // Bool keyword with the shared storage path. Reading it when unset returns the table
            // default.
            get { return (bool)GetTypedValue(KeyValuePairs.EnableDateTimeOffset); }
            set { SetTypedValue(KeyValuePairs.EnableDateTimeOffset, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the EnableTdIntervals keyword (KeyValuePairs.EnableTdIntervals).
        /// </summary>
        [DisplayName(KeyValuePairs.EnableTdIntervals)]
        [TdCategory("CATEGORY_PROVIDERSPECIFICFIELDTYPE")]
        [TdDescription("DESCRIPTION_ENABLETDINTERVALS")]
        [RefreshProperties(RefreshProperties.All)]
        public bool EnableTdIntervals
        {
            // Same pattern as the other field-type flags in this category.
            get { return (bool)GetTypedValue(KeyValuePairs.EnableTdIntervals); }
            set { SetTypedValue(KeyValuePairs.EnableTdIntervals, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the MaxDecimalPrecision keyword (KeyValuePairs.MaxDecimalPrecision).
        /// </summary>
        [DisplayName(KeyValuePairs.MaxDecimalPrecision)]
        [TdCategory("CATEGORY_PROVIDERSPECIFICFIELDTYPE")]
        [TdDescription("DESCRIPTION_MAXDECIMALPRECISION")]
        [RefreshProperties(RefreshProperties.All)]
        public int MaxDecimalPrecision
        {
            // Any int is sent to Parse; for example, 18 is stored as "18" and read back through
            // Convert.ToInt32.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.MaxDecimalPrecision), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.MaxDecimalPrecision, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the ReadAhead keyword (KeyValuePairs.ReadAhead).
        /// </summary>
        [DisplayName(KeyValuePairs.ReadAhead)]
        [TdCategory("CATEGORY_MISC")]
        [TdDescription("DESCRIPTION_READAHEAD")]
        [RefreshProperties(RefreshProperties.All)]
        public bool ReadAhead
        {
            // Bool keyword; the direct unboxing cast requires a boxed bool from Parse or Default.
            get { return (bool)GetTypedValue(KeyValuePairs.ReadAhead); }
            set { SetTypedValue(KeyValuePairs.ReadAhead, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the EnableTdLobParameterValue keyword (KeyValuePairs.EnableTdLobParameterValue).
        /// </summary>
        [DisplayName(KeyValuePairs.EnableTdLobParameterValue)]
        [TdCategory("CATEGORY_PROVIDERSPECIFICFIELDTYPE")]
        [RefreshProperties(RefreshProperties.All)]
        public bool EnableTdLobParameterValue
        {
            // Has no description attribute, unlike most properties here. Storage and validation
            // are the same as for the other bool keywords.
            get { return (bool)GetTypedValue(KeyValuePairs.EnableTdLobParameterValue); }
            set { SetTypedValue(KeyValuePairs.EnableTdLobParameterValue, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the EnableUnicodeInternalCommands keyword (KeyValuePairs.EnableUnicodeInternalCommands).
        /// </summary>
        [DisplayName(KeyValuePairs.EnableUnicodeInternalCommands)]
        [TdCategory("CATEGORY_MISC")]
        [RefreshProperties(RefreshProperties.All)]
        public bool EnableUnicodeInternalCommands
        {
            // Bool keyword stored as "True" or "False" text from the setter.
            get { return (bool)GetTypedValue(KeyValuePairs.EnableUnicodeInternalCommands); }
            set { SetTypedValue(KeyValuePairs.EnableUnicodeInternalCommands, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the ImmediatelyStopBatchProcessingAfterException keyword (KeyValuePairs.ImmediatelyStopBatchProcessingAfterException).
        /// </summary>
        [DisplayName(KeyValuePairs.ImmediatelyStopBatchProcessingAfterException)]
        [TdCategory("CATEGORY_MISC")]
        [RefreshProperties(RefreshProperties.All)]
        public bool ImmediatelyStopBatchProcessingAfterException
        {
            // Same bool path. The long keyword name appears in the connection string as its
            // canonical name from the table.
            get { return (bool)GetTypedValue(KeyValuePairs.ImmediatelyStopBatchProcessingAfterException); }
            set { SetTypedValue(KeyValuePairs.ImmediatelyStopBatchProcessingAfterException, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the Recovery keyword (KeyValuePairs.Recovery).
        /// </summary>
        [DisplayName(KeyValuePairs.Recovery)]
        [TdCategory("CATEGORY_RECOVERY")]
        [TdDescription("DESCRIPTION_RECOVERY")]
        [RefreshProperties(RefreshProperties.All)]
        public string Recovery
        {
            // A string keyword. Whatever values Parse allows are stored as text and returned by
            // the cast on read.
            get { return (string)GetTypedValue(KeyValuePairs.Recovery); }
            set { SetTypedValue(KeyValuePairs.Recovery, value); }
        }

        /// <summary>
        /// Gets or sets the RecoveryTimeout keyword (KeyValuePairs.RecoveryTimeout).
        /// </summary>
        [DisplayName(KeyValuePairs.RecoveryTimeout)]
        [TdCategory("CATEGORY_RECOVERY")]
        [TdDescription("DESCRIPTION_RECOVERYTIMEOUT")]
        [RefreshProperties(RefreshProperties.All)]
        public int RecoveryTimeout
        {
            // One of several recovery timing keywords. Each is stored and parsed separately, with
            // no cross-check among them here.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.RecoveryTimeout), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.RecoveryTimeout, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the RecoveryCommandTimeoutOverride keyword (KeyValuePairs.RecoveryCommandTimeoutOverride).
        /// </summary>
        [DisplayName(KeyValuePairs.RecoveryCommandTimeoutOverride)]
        [TdCategory("CATEGORY_RECOVERY")]
        [TdDescription("DESCRIPTION_RECOVERYCOMMANDTIMEOUTOVERRIDE")]
        [RefreshProperties(RefreshProperties.All)]
        public bool RecoveryCommandTimeoutOverride
        {
            // Bool keyword; changing it has no effect on RecoveryTimeout's stored value.
            get { return (bool)GetTypedValue(KeyValuePairs.RecoveryCommandTimeoutOverride); }
            set { SetTypedValue(KeyValuePairs.RecoveryCommandTimeoutOverride, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the RecoveryStartInterval keyword (KeyValuePairs.RecoveryStartInterval).
        /// </summary>
        [DisplayName(KeyValuePairs.RecoveryStartInterval)]
        [TdCategory("CATEGORY_RECOVERY")]
        [TdDescription("DESCRIPTION_RECOVERYSTARTINTERVAL")]
        [RefreshProperties(RefreshProperties.All)]
        public int RecoveryStartInterval
        {
            // Int keyword stored as invariant digits; when unset, the read gives the table default
            // through Convert.ToInt32.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.RecoveryStartInterval), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.RecoveryStartInterval, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the RecoveryIntervalFactor keyword (KeyValuePairs.RecoveryIntervalFactor).
        /// </summary>
        [DisplayName(KeyValuePairs.RecoveryIntervalFactor)]
        [TdCategory("CATEGORY_RECOVERY")]
        [TdDescription("DESCRIPTION_RECOVERYINTERVALFACTOR")]
        [RefreshProperties(RefreshProperties.All)]
        public int RecoveryIntervalFactor
        {
            // Parsed on its own like the other int keywords; for example, 2 is stored as "2" and
            // read back as 2.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.RecoveryIntervalFactor), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.RecoveryIntervalFactor, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the RecoveryMaximumInterval keyword (KeyValuePairs.RecoveryMaximumInterval).
        /// </summary>
        [DisplayName(KeyValuePairs.RecoveryMaximumInterval)]
        [TdCategory("CATEGORY_RECOVERY")]
        [TdDescription("DESCRIPTION_RECOVERYMAXIMUMINTERVAL")]
        [RefreshProperties(RefreshProperties.All)]
        public int RecoveryMaximumInterval
        {
            // No check here against RecoveryStartInterval. Each entry is validated only by Parse
            // on its own text.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.RecoveryMaximumInterval), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.RecoveryMaximumInterval, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the ConnectMaxRetryCount keyword (KeyValuePairs.ConnectMaxRetryCount).
        /// </summary>
        [DisplayName(KeyValuePairs.ConnectMaxRetryCount)]
        [TdCategory("CATEGORY_RECOVERY")]
        [TdDescription("DESCRIPTION_CONNECTMAXIMUMRETRYCOUNT")]
        [RefreshProperties(RefreshProperties.All)]
        public int ConnectMaxRetryCount
        {
            // Int keyword; zero and negative values reach Parse unchanged from the setter.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.ConnectMaxRetryCount), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.ConnectMaxRetryCount, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the SslMode keyword (KeyValuePairs.SslMode).
        /// </summary>
        [DisplayName(KeyValuePairs.SslMode)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_SSLMODE")]
        [RefreshProperties(RefreshProperties.All)]
        public string SslMode
        {
            // A string keyword. Any limit on the accepted mode names comes from Parse, which runs
            // before the text is stored.
            get { return (string)GetTypedValue(KeyValuePairs.SslMode); }
            set { SetTypedValue(KeyValuePairs.SslMode, value); }
        }

        /// <summary>
        /// Gets or sets the SslCA keyword (KeyValuePairs.SslCA).
        /// </summary>
        [DisplayName(KeyValuePairs.SslCA)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_SSLCA")]
        [RefreshProperties(RefreshProperties.All)]
        public string SslCA
        {
            // Stored as given text after Parse. This property does not touch the file system.
            get { return (string)GetTypedValue(KeyValuePairs.SslCA); }
            set { SetTypedValue(KeyValuePairs.SslCA, value); }
        }

        /// <summary>
        /// Gets or sets the SslCAPath keyword (KeyValuePairs.SslCAPath).
        /// </summary>
        [DisplayName(KeyValuePairs.SslCAPath)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_SSLCAPATH")]
        [RefreshProperties(RefreshProperties.All)]
        public string SslCAPath
        {
            // Independent of SslCA; both can be stored at once, and this builder does not choose
            // between them.
            get { return (string)GetTypedValue(KeyValuePairs.SslCAPath); }
            set { SetTypedValue(KeyValuePairs.SslCAPath, value); }
        }

        /// <summary>
        /// Gets or sets the SslProtocol keyword (KeyValuePairs.SslProtocol).
        /// </summary>
        [DisplayName(KeyValuePairs.SslProtocol)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_SSLPROTOCOL")]
        [RefreshProperties(RefreshProperties.All)]
        public string SslProtocol
        {
            // A string keyword read back through Parse, so the getter's cast requires a string or
            // null result.
            get { return (string)GetTypedValue(KeyValuePairs.SslProtocol); }
            set { SetTypedValue(KeyValuePairs.SslProtocol, value); }
        }

        /// <summary>
        /// Gets or sets the SslCRC keyword (KeyValuePairs.SslCRC).
        /// </summary>
        [DisplayName(KeyValuePairs.SslCRC)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_SSLCRC")]
        [RefreshProperties(RefreshProperties.All)]
        public string SslCRC
        {
            // Kept as text; its companion SslCRCTimeout is a separate int keyword.
            get { return (string)GetTypedValue(KeyValuePairs.SslCRC); }
            set { SetTypedValue(KeyValuePairs.SslCRC, value); }
        }

        /// <summary>
        /// Gets or sets the SslCRCTimeout keyword (KeyValuePairs.SslCRCTimeout).
        /// </summary>
        [DisplayName(KeyValuePairs.SslCRCTimeout)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_SSLCRCTIMEOUT")]
        [RefreshProperties(RefreshProperties.All)]
        public int SslCRCTimeout
        {
            // Int keyword with the shared conversion: invariant digits on set, Convert.ToInt32 on
            // get.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.SslCRCTimeout), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.SslCRCTimeout, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the EnableFips keyword (KeyValuePairs.EnableFips).
        /// </summary>
        [DisplayName(KeyValuePairs.EnableFips)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_ENABLEFIPS")]
        [RefreshProperties(RefreshProperties.All)]
        public bool EnableFips
        {
            // Bool keyword in the authentication category, using the same storage path as the
            // other flags.
            get { return (bool)GetTypedValue(KeyValuePairs.EnableFips); }
            set { SetTypedValue(KeyValuePairs.EnableFips, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the DisableTokenCache keyword (KeyValuePairs.DisableTokenCache).
        /// </summary>
        [DisplayName(KeyValuePairs.DisableTokenCache)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_DISABLETOKENCACHE")]
        [RefreshProperties(RefreshProperties.All)]
        public bool DisableTokenCache
        {
            // Bool keyword; when unset, the read returns the table default, not false.
            get { return (bool)GetTypedValue(KeyValuePairs.DisableTokenCache); }
            set { SetTypedValue(KeyValuePairs.DisableTokenCache, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the BrowserTabTimeout keyword (KeyValuePairs.BrowserTabTimeout).
        /// </summary>
        [DisplayName(KeyValuePairs.BrowserTabTimeout)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_BROWSERTABTIMEOUT")]
        [RefreshProperties(RefreshProperties.All)]
        public int BrowserTabTimeout
        {
            // Int keyword; any int is passed to Parse, for example 120 is stored as "120".
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.BrowserTabTimeout), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.BrowserTabTimeout, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the HttpProxy keyword (KeyValuePairs.HttpProxy).
        /// </summary>
        [DisplayName(KeyValuePairs.HttpProxy)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_HTTPPROXY")]
        [RefreshProperties(RefreshProperties.All)]
        public string HttpProxy
        {
            // One of three proxy groups (HTTP, HTTPS and all protocols), each with its own host,
            // user and password keywords stored separately.
            get { return (string)GetTypedValue(KeyValuePairs.HttpProxy); }
            set { SetTypedValue(KeyValuePairs.HttpProxy, value); }
        }

        /// <summary>
        /// Gets or sets the HttpProxyUser keyword (KeyValuePairs.HttpProxyUser).
        /// </summary>
        [DisplayName(KeyValuePairs.HttpProxyUser)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_HTTPPROXYUSER")]
        [RefreshProperties(RefreshProperties.All)]
        public string HttpProxyUser
        {
            // A string keyword; nothing here ties it to HttpProxy being set.
            get { return (string)GetTypedValue(KeyValuePairs.HttpProxyUser); }
            set { SetTypedValue(KeyValuePairs.HttpProxyUser, value); }
        }

        /// <summary>
        /// Gets or sets the HttpProxyPassword keyword (KeyValuePairs.HttpProxyPassword).
        /// </summary>
        [DisplayName(KeyValuePairs.HttpProxyPassword)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_HTTPPROXYPASSWORD")]
        [RefreshProperties(RefreshProperties.All)]
        public string HttpProxyPassword
        {
            // Shown in ConnectionString unless EnforcePersistSecurityInfo filters it, which
            // depends only on its IsSecret flag.
            get { return (string)GetTypedValue(KeyValuePairs.HttpProxyPassword); }
            set { SetTypedValue(KeyValuePairs.HttpProxyPassword, value); }
        }

        /// <summary>
        /// Gets or sets the HttpsProxy keyword (KeyValuePairs.HttpsProxy).
        /// </summary>
        [DisplayName(KeyValuePairs.HttpsProxy)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_HTTPSPROXY")]
        [RefreshProperties(RefreshProperties.All)]
        public string HttpsProxy
        {
            // Stored separately from HttpProxy; both may be present at once in the same string.
            get { return (string)GetTypedValue(KeyValuePairs.HttpsProxy); }
            set { SetTypedValue(KeyValuePairs.HttpsProxy, value); }
        }

        /// <summary>
        /// Gets or sets the HttpsProxyUser keyword (KeyValuePairs.HttpsProxyUser).
        /// </summary>
        [DisplayName(KeyValuePairs.HttpsProxyUser)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_HTTPSPROXYUSER")]
        [RefreshProperties(RefreshProperties.All)]
        public string HttpsProxyUser
        {
            // A string keyword with the standard path: checked on set, parsed again on get.
            get { return (string)GetTypedValue(KeyValuePairs.HttpsProxyUser); }
            set { SetTypedValue(KeyValuePairs.HttpsProxyUser, value); }
        }

        /// <summary>
        /// Gets or sets the HttpsProxyPassword keyword (KeyValuePairs.HttpsProxyPassword).
        /// </summary>
        [DisplayName(KeyValuePairs.HttpsProxyPassword)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_HTTPSPROXYPASSWORD")]
        [RefreshProperties(RefreshProperties.All)]
        public string HttpsProxyPassword
        {
            // Filtering out of EnforcePersistSecurityInfo again rests on the table's IsSecret flag
            // for this keyword.
            get { return (string)GetTypedValue(KeyValuePairs.HttpsProxyPassword); }
            set { SetTypedValue(KeyValuePairs.HttpsProxyPassword, value); }
        }

        /// <summary>
        /// Gets or sets the AllProxy keyword (KeyValuePairs.AllProxy).
        /// </summary>
        [DisplayName(KeyValuePairs.AllProxy)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_ALLPROXY")]
        [RefreshProperties(RefreshProperties.All)]
        public string AllProxy
        {
            // An independent proxy keyword; this builder does not order or merge it with the
            // protocol-specific ones.
            get { return (string)GetTypedValue(KeyValuePairs.AllProxy); }
            set { SetTypedValue(KeyValuePairs.AllProxy, value); }
        }

        /// <summary>
        /// Gets or sets the AllProxyUser keyword (KeyValuePairs.AllProxyUser).
        /// </summary>
        [DisplayName(KeyValuePairs.AllProxyUser)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_ALLPROXYUSER")]
        [RefreshProperties(RefreshProperties.All)]
        public string AllProxyUser
        {
            // A string keyword; a null assignment removes it.
            get { return (string)GetTypedValue(KeyValuePairs.AllProxyUser); }
            set { SetTypedValue(KeyValuePairs.AllProxyUser, value); }
        }

        /// <summary>
        /// Gets or sets the AllProxyPassword keyword (KeyValuePairs.AllProxyPassword).
        /// </summary>
        [DisplayName(KeyValuePairs.AllProxyPassword)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_ALLPROXYPASSWORD")]
        [RefreshProperties(RefreshProperties.All)]
        public string AllProxyPassword
        {
            // Hidden in EnforcePersistSecurityInfo only when the keyword table flags it IsSecret.
            get { return (string)GetTypedValue(KeyValuePairs.AllProxyPassword); }
            set { SetTypedValue(KeyValuePairs.AllProxyPassword, value); }
        }

        /// <summary>
        /// Gets or sets the ProxyBypassHosts keyword (KeyValuePairs.ProxyBypassHosts).
        /// </summary>
        [DisplayName(KeyValuePairs.ProxyBypassHosts)]
        [TdCategory("CATEGORY_DATASOURCE")]
        [TdDescription("DESCRIPTION_PROXYBYPASSHOSTS")]
        [RefreshProperties(RefreshProperties.All)]
        public string ProxyBypassHosts
        {
            // Stored as one text value. Any splitting into separate hosts is not done here.
            get { return (string)GetTypedValue(KeyValuePairs.ProxyBypassHosts); }
            set { SetTypedValue(KeyValuePairs.ProxyBypassHosts, value); }
        }

        /// <summary>
        /// Gets or sets the OidcClientId keyword (KeyValuePairs.OidcClientId).
        /// </summary>
        [DisplayName(KeyValuePairs.OidcClientId)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_OIDCCLIENTID")]
        [RefreshProperties(RefreshProperties.All)]
        public string OidcClientId
        {
            // A string keyword; Parse runs before storage, and the getter parses the stored text
            // again.
            get { return (string)GetTypedValue(KeyValuePairs.OidcClientId); }
            set { SetTypedValue(KeyValuePairs.OidcClientId, value); }
        }

        /// <summary>
        /// Gets or sets the OidcScope keyword (KeyValuePairs.OidcScope).
        /// </summary>
        [DisplayName(KeyValuePairs.OidcScope)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_OIDCSCOPE")]
        [RefreshProperties(RefreshProperties.All)]
        public string OidcScope
        {
            // Kept as text exactly as Parse accepted it.
            get { return (string)GetTypedValue(KeyValuePairs.OidcScope); }
            set { SetTypedValue(KeyValuePairs.OidcScope, value); }
        }

        /// <summary>
        /// Gets or sets the OidcToken keyword (KeyValuePairs.OidcToken).
        /// </summary>
        [DisplayName(KeyValuePairs.OidcToken)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_OIDCTOKEN")]
        [RefreshProperties(RefreshProperties.All)]
        public string OidcToken
        {
            // Whether this token appears in EnforcePersistSecurityInfo depends on its IsSecret
            // flag, since the filter has no names of its own.
            get { return (string)GetTypedValue(KeyValuePairs.OidcToken); }
            set { SetTypedValue(KeyValuePairs.OidcToken, value); }
        }

        /// <summary>
        /// Gets or sets the OidcPrompt keyword (KeyValuePairs.OidcPrompt).
        /// </summary>
        [DisplayName(KeyValuePairs.OidcPrompt)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_OIDCPROMPT")]
        [RefreshProperties(RefreshProperties.All)]
        public string OidcPrompt
        {
            // A string keyword with the shared null-removes, Parse-then-store path.
            get { return (string)GetTypedValue(KeyValuePairs.OidcPrompt); }
            set { SetTypedValue(KeyValuePairs.OidcPrompt, value); }
        }

        /// <summary>
        /// Gets or sets the OidcClaim keyword (KeyValuePairs.OidcClaim).
        /// </summary>
        [DisplayName(KeyValuePairs.OidcClaim)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_OIDCCLAIM")]
        [RefreshProperties(RefreshProperties.All)]
        public string OidcClaim
        {
            // Stored and returned as text; the cast requires Parse to give a string or null.
            get { return (string)GetTypedValue(KeyValuePairs.OidcClaim); }
            set { SetTypedValue(KeyValuePairs.OidcClaim, value); }
        }

        /// <summary>
        /// Gets or sets the OidcRefresh keyword (KeyValuePairs.OidcRefresh).
        /// </summary>
        [DisplayName(KeyValuePairs.OidcRefresh)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_OIDCREFRESH")]
        [RefreshProperties(RefreshProperties.All)]
        public bool OidcRefresh
        {
            // Bool keyword; the setter writes "True" or "False".
            get { return (bool)GetTypedValue(KeyValuePairs.OidcRefresh); }
            set { SetTypedValue(KeyValuePairs.OidcRefresh, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the OidcRefreshPercent keyword (KeyValuePairs.OidcRefreshPercent).
        /// </summary>
        [DisplayName(KeyValuePairs.OidcRefreshPercent)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_OIDCREFRESHPERCENT")]
        [RefreshProperties(RefreshProperties.All)]
        public int OidcRefreshPercent
        {
            // Any int reaches Parse; for example, 80 is stored as "80" and read back through
            // Convert.ToInt32 as 80.
            get { return Convert.ToInt32(GetTypedValue(KeyValuePairs.OidcRefreshPercent), CultureInfo.InvariantCulture); }
            set { SetTypedValue(KeyValuePairs.OidcRefreshPercent, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the OidcRedirectPort keyword (KeyValuePairs.OidcRedirectPort).
        /// </summary>
        [DisplayName(KeyValuePairs.OidcRedirectPort)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_OIDCREDIRECTPORT")]
        [RefreshProperties(RefreshProperties.All)]
        public string OidcRedirectPort
        {
            // Unlike PortNumber, this is a string property, so no int conversion happens here and
            // the stored text is returned as Parse gives it.
            get { return (string)GetTypedValue(KeyValuePairs.OidcRedirectPort); }
            set { SetTypedValue(KeyValuePairs.OidcRedirectPort, value); }
        }

        /// <summary>
        /// Gets or sets the CodeAppendFile keyword (KeyValuePairs.CodeAppendFile).
        /// </summary>
        [DisplayName(KeyValuePairs.CodeAppendFile)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_CODEAPPENDFILE")]
        [RefreshProperties(RefreshProperties.All)]
        public string CodeAppendFile
        {
            // A string keyword; this property only stores the text and does not open the file.
            get { return (string)GetTypedValue(KeyValuePairs.CodeAppendFile); }
            set { SetTypedValue(KeyValuePairs.CodeAppendFile, value); }
        }

        /// <summary>
        /// Gets or sets the JwsAlgorithm keyword (KeyValuePairs.JwsAlgorithm).
        /// </summary>
        [DisplayName(KeyValuePairs.JwsAlgorithm)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_JWSALGORITHM")]
        [RefreshProperties(RefreshProperties.All)]
        public string JwsAlgorithm
        {
            // Kept as text; any check on the accepted algorithm names is left to Parse.
            get { return (string)GetTypedValue(KeyValuePairs.JwsAlgorithm); }
            set { SetTypedValue(KeyValuePairs.JwsAlgorithm, value); }
        }

        /// <summary>
        /// Gets or sets the JwsAudience keyword (KeyValuePairs.JwsAudience).
        /// </summary>
        [DisplayName(KeyValuePairs.JwsAudience)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_JWSAUDIENCE")]
        [RefreshProperties(RefreshProperties.All)]
        public string JwsAudience
        {
            // A string keyword with the standard storage path.
            get { return (string)GetTypedValue(KeyValuePairs.JwsAudience); }
            set { SetTypedValue(KeyValuePairs.JwsAudience, value); }
        }

        /// <summary>
        /// Gets or sets the JwsCert keyword (KeyValuePairs.JwsCert).
        /// </summary>
        [DisplayName(KeyValuePairs.JwsCert)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_JWSCERT")]
        [RefreshProperties(RefreshProperties.All)]
        public string JwsCert
        {
            // Stored as given text after Parse accepts it.
            get { return (string)GetTypedValue(KeyValuePairs.JwsCert); }
            set { SetTypedValue(KeyValuePairs.JwsCert, value); }
        }

        /// <summary>
        /// Gets or sets the JwsPrivateKey keyword (KeyValuePairs.JwsPrivateKey).
        /// </summary>
        [DisplayName(KeyValuePairs.JwsPrivateKey)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [TdDescription("DESCRIPTION_JWSPRIVATEKEY")]
        [RefreshProperties(RefreshProperties.All)]
        public string JwsPrivateKey
        {
            // Held as plain text in the dictionary; leaving it out of EnforcePersistSecurityInfo
            // depends on its IsSecret flag.
            get { return (string)GetTypedValue(KeyValuePairs.JwsPrivateKey); }
            set { SetTypedValue(KeyValuePairs.JwsPrivateKey, value); }
        }

        /// <summary>
        /// Gets or sets the OAuthLevel keyword (KeyValuePairs.OAuthLevel).
        /// </summary>
        [DisplayName(KeyValuePairs.OAuthLevel)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [RefreshProperties(RefreshProperties.All)]
        public int OAuthLevel
        {
            // Unboxes the typed value as OAuthConfigLevel and then converts it to int, so Parse
            // and Default must yield that enum for this keyword. The public surface is a plain
            // int.
            get { return (int)(OAuthConfigLevel)GetTypedValue(KeyValuePairs.OAuthLevel); }
            // Writes the integer as digits, for example 2 becomes "2". This is the same form
            // ToText produces when an OAuthConfigLevel value is assigned through the indexer.
            set { SetTypedValue(KeyValuePairs.OAuthLevel, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the OAuthScopes keyword (KeyValuePairs.OAuthScopes).
        /// </summary>
        [DisplayName(KeyValuePairs.OAuthScopes)]
        [TdCategory("CATEGORY_AUTHENTICATION")]
        [RefreshProperties(RefreshProperties.All)]
        public string OAuthScopes
        {
            // The last typed keyword; like the other strings, it is read back through Parse and a
            // null assignment removes it.
            get { return (string)GetTypedValue(KeyValuePairs.OAuthScopes); }
            set { SetTypedValue(KeyValuePairs.OAuthScopes, value); }
        }
        #endregion
    }
}
