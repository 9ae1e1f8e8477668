using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Globalization;
using System.Runtime.Serialization;
using System.Reflection;
using System.Security.Permissions;
using System.Text;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents the Query Band object for the Teradata Database.
    /// </summary>
    [Serializable]
    public sealed class TdQueryBand : ICloneable, ISerializable, IDictionary<string, object>, IConvertible
    {
        #region Private Fields

        /// <summary>
        /// Keys compare ordinal-ignore-case, so "Action" and "ACTION" are the same entry. Keys
        /// parsed from a string are stored upper-cased, while keys set through the indexer keep the
        /// caller's casing.
        /// </summary>
        private Dictionary<string, object> _queryBandObject;

        // Keep these default and reserved query band values in the same order as the query band value 
        // keywords in the constant array RESERVED_KEYS (see below).

        private const string DEFAULT_STRING = "";
        private static readonly DateTimeOffset DEFAULT_DATE = DateTimeOffset.MinValue;
        private const int DEFAULT_INT = -1;

        private const string ACTION_KEY = "ACTION";
        private const string ACTION_VALUE = "";
        private const string ACTION_DNAME = "Action";

        private const string APPLICATIONNAME_KEY = "APPLICATIONNAME";
        private const string APPLICATIONNAME_VALUE = "";
        private const string APPLICATIONNAME_DNAME = "Application Name";

        private const string CLIENTUSER_KEY = "CLIENTUSER";
        private const string CLIENTUSER_VALUE = "";
        private const string CLIENTUSER_DNAME = "Client User";

        private const string DEADLINE_KEY = "DEADLINE";
        private static readonly DateTimeOffset DEADLINE_VALUE = DEFAULT_DATE;
        private const string DEADLINE_DNAME = "Deadline";

        private const string DESTINATION_KEY = "DESTINATION";
        private const string DESTINATION_VALUE = "";
        private const string DESTINATION_DNAME = "Destination";

        private const string GROUP_KEY = "GROUP";
        private const string GROUP_VALUE = "";
        private const string GROUP_DNAME = "Group";

        private const string IMPORTANCE_KEY = "IMPORTANCE";
        private const string IMPORTANCE_VALUE = "";
        private const string IMPORTANCE_DNAME = "Importance";

        private const string JOBDEADLINE_KEY = "JOBDEADLINE";
        private static readonly DateTimeOffset JOBDEADLINE_VALUE = DEFAULT_DATE;
        private const string JOBDEADLINE_DNAME = "Job Deadline";

        private const string JOBID_KEY = "JOBID";
        private const string JOBID_VALUE = "";
        private const string JOBID_DNAME = "Job ID";

        private const string JOBLEN_KEY = "JOBLEN";
        private const string JOBLEN_VALUE = "";
        private const string JOBLEN_DNAME = "Job Len";

        private const string JOBSEQ_KEY = "JOBSEQ";
        private const string JOBSEQ_VALUE = "";
        private const string JOBSEQ_DNAME = "Job Sequence";

        private const string MAXQUERYTIME_KEY = "MAXQUERYTIME";
        private const int MAXQUERYTIME_VALUE = -1;
        private const string MAXQUERYTIME_DNAME = "Max Query Time";

        private const string PROXYROLE_KEY = "PROXYROLE";
        private const string PROXYROLE_VALUE = "";
        private const string PROXYROLE_DNAME = "Proxy Role";

        private const string PROXYUSER_KEY = "PROXYUSER";
        private const string PROXYUSER_VALUE = "";
        private const string PROXYUSER_DNAME = "Proxy User";

        private const string REDRIVE_KEY = "REDRIVE";
        private const string REDRIVE_VALUE = "";
        private const string REDRIVE_DNAME = "Redrive";

        private const string SOURCE_KEY = "SOURCE";
        private const string SOURCE_VALUE = "";
        private const string SOURCE_DNAME = "Source";

        private const string STARTTIME_KEY = "STARTTIME";
        private static readonly DateTimeOffset STARTTIME_VALUE = DEFAULT_DATE;
        private const string STARTTIME_DNAME = "Start Time";

        private const string VERSION_KEY = "VERSION";
        private const string VERSION_VALUE = "";
        private const string VERSION_DNAME = "Version";

        // Must keep these values in the same order as the defined query band values in the 
        // VALUES KEYWORDS section above.

#pragma warning disable 618
        private static readonly string[] RESERVED_KEYS =
        {
            ACTION_KEY,
            APPLICATIONNAME_KEY,
            CLIENTUSER_KEY,
            DEADLINE_KEY,
            DESTINATION_KEY,
            GROUP_KEY,
            IMPORTANCE_KEY,
            JOBDEADLINE_KEY,
            JOBID_KEY,
            JOBLEN_KEY,
            JOBSEQ_KEY,
            MAXQUERYTIME_KEY,
            PROXYROLE_KEY,
            PROXYUSER_KEY,
            REDRIVE_KEY,
            SOURCE_KEY,
            STARTTIME_KEY,
            VERSION_KEY
        };
#pragma warning restore 618

        #endregion Private Fields


        #region Internal Fields

        /// <summary>
        /// T and Z are literal characters in this pattern, and six fractional digits are written.
        /// The value is converted to UTC first, so the Z marker holds.
        /// </summary>
        internal const string DATETIME_FORMAT = "yyyy-MM-ddTHH:mm:ss.ffffffZ";

        internal const string REMOVE_SESSION_QUERY_BAND = "SET QUERY_BAND = NONE FOR SESSION;";
        private const string QUERY_BAND_STMT = "SET QUERY_BAND = '{0}' {1}";

        #endregion Internal Fields


        #region Constructors

        /// <summary>
        /// Creates an instance inializing the class with the passed Query Band semi-colon separated list of value pairs.
        /// </summary>
        /// <param name="value">A semi-colon separated string of value pairs containing user generated query band information.</param>
        public TdQueryBand(string value) : this()
        {
            // If this constructor was passed in an empty string, a Query Band object
            // was already instantiated by the default default constructor for us. So
            // just return.

            if (string.IsNullOrEmpty(value))
                return;

            // Allocate the local query band object.

            _queryBandObject = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            // Populate the local query band object.

            CopyQueryBandString(value);
        }


        /// <summary>
        /// Creates an empty instance of the class.
        /// </summary>
        public TdQueryBand()
        {
            // Allocate the local query band object.

            _queryBandObject = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Deserializes an instance inializing the class that was serialized.
        /// </summary>
        /// <param name="info">Provides the data for deserialization.</param>
        /// <param name="context">Describes the source stream for the serialization.</param>
        internal TdQueryBand(SerializationInfo info, StreamingContext context) : this()
        {
            // Verify that input param has been set properly.

            if (info == null)
            {
                // Validation happens after this() has already allocated the dictionary.
                throw UtlTrace.TraceException(new ArgumentNullException("info"));
            }

            // Enumerate over each serialized element.

            SerializationInfoEnumerator enumerator = info.GetEnumerator();

            // Entries are restored as stored: typed values keep their type, and values written as
            // strings by GetObjectData stay strings. No default removal or event happens.
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;

                // For each serialized element set the query band value locally.

                _queryBandObject[entry.Name] = entry.Value;
            }
        }

        #endregion Constructors


        #region Internal Event Handling

        internal event System.EventHandler<System.EventArgs> PropertyModifiedEvent;

        /// <summary>
        /// The ?. guard makes raising safe when no handler is attached. Callers pass null for the
        /// args.
        /// </summary>
        internal void OnPropertyModified(System.EventArgs e)
        {
            PropertyModifiedEvent?.Invoke(this, e);
        }

        #endregion Internal Event Handling


        #region ICloneable Implementation

        /// <summary>
        /// Creates a new <see cref="TdQueryBand"/> object that is a copy of the current instance.
        /// </summary>
        public object Clone()
        {
            // The copy round-trips through the external string. Reserved keys are re-converted to
            // their typed values. Other keys come back as the parser's strings, and their keys
            // become upper-case. Event subscribers are not copied.
            return new TdQueryBand(this.ToString());
        }

        #endregion ICloneable Implementation


        #region ISerializable Implementation

        /// <summary>
        /// Serializes the key/value pairs of the query band object.
        /// </summary>
        /// <param name="info">The information to serialize.</param>
        /// <param name="context">The context represents the source or destination of the serialized data.</param>
        /// <exception cref="ArgumentNullException"/>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Verify that input param has been set properly.

            if (info == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("info"));
            }

            // Enumerate over the local query band property values.

            foreach (KeyValuePair<string, object> entry in _queryBandObject)
            {
                // Add the serializable value.

                if (entry.Value.GetType().IsSerializable)
                {
                    info.AddValue(entry.Key, entry.Value);

                    continue;
                }

                // Add the string representation of the value.

                info.AddValue(entry.Key, Convert.ToString(entry.Value, CultureInfo.InvariantCulture));
            }
        }

        #endregion ISerializable Implementation

        #region Internal Methods

        /// <summary>
        /// The statement that applies the band to the whole session. With no entries it clears the
        /// session band instead of sending an empty literal.
        /// </summary>
        internal string QueryBandConnectionStmt
        {
            get
            {
                if (_queryBandObject.Count == 0)
                    return REMOVE_SESSION_QUERY_BAND;

                // The band text sits inside a single-quoted SQL literal, so each ' is doubled. For
                // example, a value O'Neil becomes O''Neil. The QueryIssueTime pair is included
                // because this goes through InternalQueryBandString.
                return string.Format(CultureInfo.InvariantCulture, QUERY_BAND_STMT, InternalQueryBandString.Replace("'", "''"), "FOR SESSION");
            }
        }


        /// <summary>
        /// The statement that applies the band to the current transaction. With no entries it clears
        /// the transaction band with SET QUERY_BAND = NONE FOR TRANSACTION.
        /// </summary>
        internal string QueryBandTransactionStmt
        {
            get
            {
                // NONE is a keyword, sent unquoted as in REMOVE_SESSION_QUERY_BAND.
                if (_queryBandObject.Count == 0)
                    return "SET QUERY_BAND = NONE FOR TRANSACTION;";

                return string.Format(CultureInfo.InvariantCulture, QUERY_BAND_STMT, InternalQueryBandString.Replace("'", "''"), "FOR TRANSACTION");
            }
        }

        /// <summary>
        /// The form sent to the server. Dates use DATETIME_FORMAT, other values use
        /// invariant-culture text, and no quoting is applied to values here, because quotes are
        /// handled by the statement builders.
        /// </summary>
        internal string InternalQueryBandString
        {
            get
            {
                // Note: DateTime needs to be formatted for Teradata

                StringBuilder queryBand = new StringBuilder();

                foreach (KeyValuePair<string, object> entry in _queryBandObject)
                {
                    object entryValue = entry.Value;
                    if (entryValue is DateTimeOffset)
                    {
                        DateTimeOffset value = (DateTimeOffset)entryValue;
                        queryBand.Append(string.Format(CultureInfo.InvariantCulture, "{0}={1};",
                                                                entry.Key,
                                                                value.ToUniversalTime().ToString(DATETIME_FORMAT, CultureInfo.InvariantCulture)));
                    }
                    else
                    {
                        queryBand.Append(string.Format(CultureInfo.InvariantCulture, "{0}={1};",
                                                                entry.Key,
                                                                Convert.ToString(entry.Value, CultureInfo.InvariantCulture)));
                    }
                }

                // The issue time is appended on every read unless the caller supplied one. Because
                // it uses the current clock, two reads give different text, so the result is built
                // when a statement is needed rather than cached. The key is matched
                // case-insensitively because of the dictionary comparer.
                if (ContainsKey("QueryIssueTime"))
                {
                    return queryBand.ToString();
                }

                // Appended last, after every stored pair, with the same trailing ';' as the
                // others.
                return string.Format(CultureInfo.InvariantCulture, "{0}{1}={2};", queryBand.ToString(), 
                                                   "QueryIssueTime",
                                                   DateTimeOffset.UtcNow.ToString(DATETIME_FORMAT, CultureInfo.InvariantCulture));
            }
        }


        /// <summary>
        /// The form handed back to callers. It must re-parse through DbConnectionStringBuilder, so
        /// strings containing quotes are wrapped in the other quote kind. It never adds
        /// QueryIssueTime.
        /// </summary>
        internal string ExternalQueryBandString
        {
            get
            {
                StringBuilder queryBand = new StringBuilder();

                foreach (KeyValuePair<string, object> entry in _queryBandObject)
                {
                    object entryValue = entry.Value;
                    if (entryValue is DateTimeOffset)
                    {
                        DateTimeOffset value = (DateTimeOffset)entryValue;
                        queryBand.Append(string.Format(CultureInfo.InvariantCulture, "{0}={1};",
                                                                entry.Key,
                                                                value.ToUniversalTime().ToString(DATETIME_FORMAT, CultureInfo.InvariantCulture)));
                    }
                    else if (entryValue is string)
                    {
                        string value = (string)entryValue;
                        // A value holding a double quote is wrapped in single quotes. For example,
                        // a"b becomes KEY='a"b';. The double-quote check comes first, so a value
                        // holding both kinds still gets single quotes.
                        if (value.Contains("\""))
                        {
                            queryBand.Append(string.Format(CultureInfo.InvariantCulture, "{0}='{1}';", entry.Key, value));
                        }
                        else if (value.Contains("'"))
                        {
                            // A value holding only single quotes is wrapped in double quotes. For
                            // example, it's becomes KEY="it's";.
                            queryBand.Append(string.Format(CultureInfo.InvariantCulture, "{0}=\"{1}\";", entry.Key, value));
                        }
                        else
                        {
                            // Plain values are written bare. A value containing ';' or '=' is not
                            // quoted here.
                            queryBand.Append(string.Format(CultureInfo.InvariantCulture, "{0}={1};", entry.Key, value));
                        }
                    }
                    else
                    {
                        queryBand.Append(string.Format(CultureInfo.InvariantCulture, "{0}={1};",
                                                                entry.Key,
                                                                Convert.ToString(entry.Value, CultureInfo.InvariantCulture)));
                    }
                }

                return queryBand.ToString();
            }
        }


        /// <summary>
        /// Raises no event. The public setter QueryBandString raises it after calling this.
        /// </summary>
        internal void ResetQueryBand(string value)
        {
            // Initialize the local query band object for a new session.

            _queryBandObject.Clear();

            // Reinitialize the local query band object.

            CopyQueryBandString(value);
        }


        /// <summary>
        /// Checks that PROXYROLE and PROXYUSER WITH TRUST are not specified if not supported
        /// </summary>
        /// <param name="supportTrustedSession">Specifies whether to check that trust is supported.</param>
        internal void CheckTrustedSession(bool supportTrustedSession)
        {
            // Check for proxyrole and proxyuser. If they're present but server version indicates lack of server support,
            // throw exception to indicate that they're not supported by server version.

            if (Count > 0 && !supportTrustedSession)
            {
                // Only the proxy fields are checked. Any non-empty value fails when trusted
                // sessions are unsupported.
                if (!string.IsNullOrEmpty(ProxyRole) || !string.IsNullOrEmpty(ProxyUser))
                    throw UtlTrace.TraceException(new TdException("TdQueryBandTrustedSessionNotSupported"));
            }
        }

        /// <summary>
        /// Treats a null reference and an empty band alike, so callers can skip sending a statement
        /// in both cases.
        /// </summary>
        internal static bool IsNullOrEmpty(TdQueryBand queryBand)
        {
            return (queryBand == null || queryBand.Count == 0);
        }

        #endregion Internal Methods


        #region Private Methods

        private void CopyQueryBandString(string value)
        {
            // Use a connection string builder to parse the passed Query Band.

            DbConnectionStringBuilder connBuilder = new DbConnectionStringBuilder { ConnectionString = value };

            // Enumerate over each keyword in connection string builder.
            // Note that the behavior of DbConnectionStringBuilder is such that if a keyword
            // is redefined, the old value of the keyword will be removed and the new one put in its place.

            foreach (string key in connBuilder.Keys)
            {
                // Upper-casing makes parsed keys uniform. It also lets the reflection lookup below
                // find the property name, for example MAXQUERYTIME finds MaxQueryTime.
                string upperKey = key.ToUpperInvariant();

                if (IsKeyReserved(upperKey))
                {
                    // Reserved values are converted to their property's type so the typed getters
                    // can cast them. An unparsable Int32 or DateTimeOffset throws
                    // ArgumentException, and entries parsed before it stay stored.
                    SetQueryBandKeywordValues(upperKey, _queryBandObject, Convert.ToString(connBuilder[key], CultureInfo.InvariantCulture));
                }
                else
                {
                    // Non-reserved values are stored exactly as the builder returns them, with no
                    // empty/default removal and no event.
                    _queryBandObject[upperKey] = connBuilder[key];
                }
            }
        }


        /// <summary>
        /// Converts a reserved value to the parameter type of the property with the same name, then
        /// stores it directly in the dictionary. This bypasses the indexer, so no default-value
        /// removal and no event happen. It returns false when no settable property matches, and the
        /// value is then not stored.
        /// </summary>
        private bool SetQueryBandKeywordValues(string key, Dictionary<string, object> queryBandObject, string value)
        {
            bool foundProperty = false;

            // Get the query band value property info.

            PropertyInfo propertyInfo = GetType().GetProperty(key, BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.IgnoreCase);

            if (propertyInfo != null)
            {
                // Get the query band property set info.

                MethodInfo mInfo = propertyInfo.GetSetMethod(true);
                if (mInfo != null)
                {
                    // Check that the data type for the query band proprerty has been 
                    // defined correctly in the query band object model so that we can properly 
                    // convert the value string into the right data type.
                    // Note: This is really a sanity check for the reflection done here since this
                    //       method should only be called for known data types for each query band
                    //       value.

                    ParameterInfo[] paramNames = mInfo.GetParameters();
                    // A property setter always has exactly one parameter. The else branch only
                    // fires if the name resolves to something else, such as an indexer-like
                    // member.
                    if (paramNames != null && paramNames.Length == 1)
                    {
                        object convValue;
                        // Dispatch is by the type's full name, so a new typed field needs a
                        // matching case here or it will be stored as a string.
                        switch (paramNames[0].ParameterType.FullName)
                        {
                            // Note, the switch may need to contain more value keyword property types
                            // than DateTimeOffset and Int for the valuekeyword structure.

                            case "System.Int32":
                                // Convert the value of the query band value keyword to an Int value
                                try
                                {
                                    // An empty value or out-of-range digits such as 99999999999
                                    // fail here and are reported against this key.
                                    convValue = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                                }
                                catch (Exception e)
                                {
                                    throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdQueryBandInvalidValue", value, key), e));
                                }
                                break;

                            case "System.DateTimeOffset":
                                // Convert the string value to a DateTimeOffset value
                                try
                                {
                                    // Invariant-culture parsing accepts the text written by
                                    // DATETIME_FORMAT, so external strings round-trip.
                                    convValue = DateTimeOffset.Parse(value, CultureInfo.InvariantCulture);
                                }
                                catch (Exception e)
                                {
                                    throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdQueryBandInvalidValue", value, key), e));
                                }
                                break;

                            case "System.String":
                                // Convert the query band value to a string value
                                convValue = value;
                                break;

                            default:
                                // Do not bother converting any other object types, just save
                                // the value as string.
                                convValue = value;
                                break;
                        }

                        // Now that we have a converted value, save it.

                        try
                        {
                            // The value is stored under the upper-cased key, not the property
                            // name, so the typed getters (which use the *_KEY constants) find it.
                            queryBandObject[key] = convValue;
                            foundProperty = true;
                        }
                        catch (TargetInvocationException e)
                        {
                            // Pass on invocation exception

                            throw e.InnerException;
                        }
                    }
                    else
                    {
                        throw UtlTrace.TraceException(new ArgumentException(
                            StringTable.Instance.GetString ("InvalidConnectionString"), key));
                    }
                }
            }

            // When this returns false, the reserved value is silently dropped, because the caller
            // ignores the result.
            return foundProperty;
        }


        /// <summary>
        /// A linear scan over the 18 reserved names, case-insensitive, so callers may pass either
        /// casing.
        /// </summary>
        private static bool IsKeyReserved(string key)
        {
            foreach(string k in RESERVED_KEYS)
            {
                if (string.Compare(key, k, StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Property to get/set query band value string.
        /// </summary>
        /// <remarks>
        /// When setting this query band value string, the previous query band information is removed
        /// (if any) and completely replaced by the new query band value string.
        /// </remarks>
        [Browsable(false)]
        public string QueryBandString
        {
            get
            {
                // Returns the external form, so reading and reassigning this property reproduces
                // the band except for non-string, non-date values, which come back as strings.
                return ExternalQueryBandString;
            }

            set
            {
                ResetQueryBand(value);

                // One event is raised for the whole replacement, not one per key.
                OnPropertyModified(null);
            }
        }


        /// <summary>
        /// Adds a value to the <see cref="TdQueryBand"/> under the specified key. The value will
        /// be preserved while the same session is active.
        /// </summary>
        /// <param name="key">The keyword to add the value string to.</param>
        /// <param name="value">The object to be add to this <see cref="TdQueryBand"/>.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentException"/>
        private void AddToQueryBand(string key, object value, bool signalEvent)
        {
            // Just add value to query band without any validation.
            // The key values were syntax checked in the property get/set methods for each key.

            _queryBandObject[key] = value;

            // Only the indexer path passes true. The two-argument overload stays silent.
            if (signalEvent)
                OnPropertyModified(null);
        }


        /// <summary>
        /// Adds a value to the <see cref="TdQueryBand"/> under the specified key. The value will
        /// be preserved while the same session is active.
        /// </summary>
        /// <param name="key">The keyword to add the value string to.</param>
        /// <param name="value">The object to be add to this <see cref="TdQueryBand"/>.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentException"/>
        private void AddToQueryBand(string key, object value)
        {
            AddToQueryBand(key, value, false);
        }

        /// <summary>
        /// Removes the specified value from this <see cref="TdQueryBand"/>.
        /// </summary>
        /// <param name="key">The keyword that specifies the value to remove from the query band.</param>
        /// <returns>True if the value was removed; false if the value was not found.</returns>
        /// <exception cref="ArgumentNullException"/>
        private bool RemoveQueryBand(string key)
        {
            // Uses the case-insensitive comparer.
            bool removed = _queryBandObject.Remove(key);

            // The event fires even when the key was absent and nothing changed.
            OnPropertyModified(null);

            return removed;
        }

        #endregion Private Methods


        #region Query Band Object Model


        // Query Band Value: Action
        // Data Type: String
        [Browsable(true), DisplayName(ACTION_DNAME), TdDescription("DESCRIPTION_ACTION")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public string Action
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(ACTION_KEY, out valueObject))
                {
                    // The cast relies on reserved values being stored as strings. A non-string
                    // stored through the indexer under this key would throw InvalidCastException
                    // here.
                    return (string)valueObject;
                }

                return ACTION_VALUE;
            }

            set
            {
                // Going through the indexer gives the empty-value removal rule and raises the
                // event.
                this[ACTION_KEY] = value;
            }
        }

        // Query Band Value: Application Name
        // Data Type: String
        [Browsable(true), DisplayName(APPLICATIONNAME_DNAME), TdDescription("DESCRIPTION_APPLICATIONNAME")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public string ApplicationName
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(APPLICATIONNAME_KEY, out valueObject))
                {
                    return (string)valueObject;
                }

                return APPLICATIONNAME_VALUE;
            }

            set
            {
                this[APPLICATIONNAME_KEY] = value;
            }
        }

        // Query Band Value: Client User
        // Data Type: String
        [Browsable(true), DisplayName(CLIENTUSER_DNAME), TdDescription("DESCRIPTION_CLIENTUSER")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public string ClientUser
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(CLIENTUSER_KEY, out valueObject))
                {
                    return (string)valueObject;
                }

                return CLIENTUSER_VALUE;
            }

            set
            {
                this[CLIENTUSER_KEY] = value;
            }
        }


        // Query Band Value: Deadline
        // Data Type: DateTime
        [Browsable(true), DisplayName(DEADLINE_DNAME), TdDescription("DESCRIPTION_DEADLINE")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [TypeConverter(typeof(InternalDateTimeConverter))]
        public DateTimeOffset Deadline
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(DEADLINE_KEY, out valueObject))
                {
                    // Parsed values are DateTimeOffset because of SetQueryBandKeywordValues. A
                    // string stored through the indexer, or restored by deserialization, would
                    // fail this cast.
                    return (DateTimeOffset)valueObject;
                }

                return DEADLINE_VALUE;
            }

            set
            {
                this[DEADLINE_KEY] = value;
            }
        }


        // Query Band Value: Destination
        // Data Type: String
        [Browsable(true), DisplayName(DESTINATION_DNAME), TdDescription("DESCRIPTION_DESTINATION")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public string Destination
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(DESTINATION_KEY, out valueObject))
                {
                    return (string)valueObject;
                }

                return DESTINATION_VALUE;
            }

            set
            {
                this[DESTINATION_KEY] = value;
            }
        }


        // Query Band Value: Group
        // Data Type: String
        [Browsable(true), DisplayName(GROUP_DNAME), TdDescription("DESCRIPTION_GROUP")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public string Group
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(GROUP_KEY, out valueObject))
                {
                    return (string)valueObject;
                }

                return GROUP_VALUE;
            }

            set
            {
                this[GROUP_KEY] = value;
            }
        }


        // Query Band Value: Importance
        // Data Type: String
        [Browsable(true), DisplayName(IMPORTANCE_DNAME), TdDescription("DESCRIPTION_IMPORTANCE")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public string Importance
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(IMPORTANCE_KEY, out valueObject))
                {
                    return (string)valueObject;
                }

                return IMPORTANCE_VALUE;
            }

            set
            {
                this[IMPORTANCE_KEY] = value;
            }
        }

        // Query Band Value: JobDeadline
        // Data Type: DateTime
        [Browsable(true), DisplayName(JOBDEADLINE_DNAME), TdDescription("DESCRIPTION_JOBDEADLINE")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [TypeConverter(typeof(InternalDateTimeConverter))]
        public DateTimeOffset JobDeadline
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(JOBDEADLINE_KEY, out valueObject))
                {
                    return (DateTimeOffset)valueObject;
                }

                return JOBDEADLINE_VALUE;
            }

            set
            {
                this[JOBDEADLINE_KEY] = value;
            }
        }


        // Query Band Value: Job ID
        // Data Type: String
        [Browsable(true), DisplayName(JOBID_DNAME), TdDescription("DESCRIPTION_JOBID")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public string JobId
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(JOBID_KEY, out valueObject))
                {
                    return (string)valueObject;
                }

                return JOBID_VALUE;
            }

            set
            {
                this[JOBID_KEY] = value;
            }
        }


        // Query Band Value: Job Len
        // Data Type: String
        [Browsable(true), DisplayName(JOBLEN_DNAME), TdDescription("DESCRIPTION_JOBLEN")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public string JobLen
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(JOBLEN_KEY, out valueObject))
                {
                    return (string)valueObject;
                }

                return JOBLEN_VALUE;
            }

            set
            {
                this[JOBLEN_KEY] = value;
            }
        }


        // Query Band Value: Job Sequence
        // Data Type: String
        [Browsable(true), DisplayName(JOBSEQ_DNAME), TdDescription("DESCRIPTION_JOBSEQ")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public string JobSeq
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(JOBSEQ_KEY, out valueObject))
                {
                    return (string)valueObject;
                }

                return JOBSEQ_VALUE;
            }

            set
            {
                this[JOBSEQ_KEY] = value;
            }
        }


        // Query Band Value: Max Query Time
        // Data Type: Int
        [Browsable(true), DisplayName(MAXQUERYTIME_DNAME), TdDescription("DESCRIPTION_MAXQUERYTIME")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public int MaxQueryTime
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(MAXQUERYTIME_KEY, out valueObject))
                {
                    // Parsed text is converted to Int32 before storage, so this unboxing holds for
                    // values from strings. A long or string stored through the indexer would
                    // throw.
                    return (int)valueObject;
                }

                return MAXQUERYTIME_VALUE;
            }

            set
            {
                this[MAXQUERYTIME_KEY] = value;
            }
        }

        // Query Band Value: Redrive
        // Data Type: String
        [Browsable(true), DisplayName(REDRIVE_DNAME), TdDescription("DESCRIPTION_REDRIVE")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public string Redrive
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(REDRIVE_KEY, out valueObject))
                {
                    return (string)valueObject;
                }

                return REDRIVE_VALUE;
            }

            set
            {
                this[REDRIVE_KEY] = value;
            }
        }


        // Query Band Value: Source
        // Data Type: String
        [Browsable(true), DisplayName(SOURCE_DNAME), TdDescription("DESCRIPTION_SOURCE")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public string Source
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(SOURCE_KEY, out valueObject))
                {
                    return (string)valueObject;
                }

                return SOURCE_VALUE;
            }

            set
            {
                this[SOURCE_KEY] = value;
            }
        }


        // Query Band Value: StartTime
        // Data Type: DateTime
        [Browsable(true), DisplayName(STARTTIME_DNAME), TdDescription("DESCRIPTION_STARTTIME")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [TypeConverter(typeof(InternalDateTimeConverter))]
        public DateTimeOffset StartTime
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(STARTTIME_KEY, out valueObject))
                {
                    return (DateTimeOffset)valueObject;
                }

                return STARTTIME_VALUE;
            }

            set
            {
                this[STARTTIME_KEY] = value;
            }
        }


        // Query Band Value: Version
        // Data Type: String
        [Browsable(true), DisplayName(VERSION_DNAME), TdDescription("DESCRIPTION_VERSION")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public string Version
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(VERSION_KEY, out valueObject))
                {
                    return (string)valueObject;
                }

                return VERSION_VALUE;
            }

            set
            {
                this[VERSION_KEY] = value;
            }
        }

        // Query Band Value: Proxy User
        // Data Type: String
        [Browsable(true), DisplayName(PROXYUSER_DNAME), TdDescription("DESCRIPTION_PROXYUSER")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public string ProxyUser
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(PROXYUSER_KEY, out valueObject))
                {
                    return (string)valueObject;
                }

                return PROXYUSER_VALUE;
            }

            set
            {
                this[PROXYUSER_KEY] = value;
            }
        }

        // Query Band Value: Proxy Role
        // Data Type: String
        [Browsable(true), DisplayName(PROXYROLE_DNAME), TdDescription("DESCRIPTION_PROXYROLE")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public string ProxyRole
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (_queryBandObject.TryGetValue(PROXYROLE_KEY, out valueObject))
                {
                    return (string)valueObject;
                }

                return PROXYROLE_VALUE;
            }

            set
            {
                this[PROXYROLE_KEY] = value;
            }
        }

        #endregion Query Band Object Model


        #region IDictionary<string, object> Implementation

        /// <summary>
        /// Adds a key/value pair to the <see cref="TdQueryBand"/>.
        /// </summary>
        /// <param name="key">The object to use as the key of the element to add.</param>
        /// <param name="value">The object to use as the value of the element to add.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentException"/>
        void IDictionary<string, object>.Add(string key, object value)
        {
            // This interface path skips the null/empty key checks, the default-value rules and the
            // event, and throws on a duplicate key.
            _queryBandObject.Add(key, value);
        }


        /// <summary>
        /// Adds a key/value pair to the <see cref="TdQueryBand"/>.
        /// </summary>
        /// <param name="key">The object to use as the key of the element to add.</param>
        /// <param name="value">The object to use as the value of the element to add.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentException"/>
        public void Add(string key, object value)
        {
            // Verify that the user has set the key.

            if (key == null)
            {
                // Checked separately so a null key gives ArgumentNullException rather than the
                // empty-string message.
                throw UtlTrace.TraceException(new ArgumentNullException("key"));
            }

            // Verify that the key has been set correctly.

            if (string.IsNullOrEmpty(key))
            {
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdQueryBandEmptyString", "key")));
            }

            // Check if the key already exists in the local query band, if it does
            // already exist, throw exception

            if (_queryBandObject.ContainsKey(key))
            {
                // The duplicate check is case-insensitive, so adding "action" fails when ACTION
                // exists.
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdQueryBandKeyExists", key)));
            }

            // update (if query band value is reserved) OR add (if a user defined property) 
            // do validation in this[key] of the value being set or added

            this[key] = value;
        }


        /// <summary>
        /// Removes the specified keyword with its value from the query band string.
        /// </summary>
        /// <param name="key">The keyword that specifies the keyword/value pair to remove from the query band string.</param>
        /// <returns>true if the key was found in the <see cref="TdQueryBand"/> and removed; otherwise, false.</returns>.
        public bool Remove(string key)
        {
            return RemoveQueryBand(key);
        }


        /// <summary>
        /// Determines whether the <see cref="TdQueryBand"/> contains the specified key.
        /// </summary>
        /// <param name="key">The key to locate in the <see cref="TdQueryBand"/>.</param>
        /// <returns>true if the <see cref="TdQueryBand"/> contains a key/value pair with the specified; otherwise, false.</returns>.
        public bool ContainsKey(string key)
        {
            return _queryBandObject.ContainsKey(key);
        }


        /// <summary>
        /// Removes all value/pair from the <see cref="TdQueryBand"/>.
        /// </summary>
        public void Clear()
        {
            // Raises no event, unlike Remove and the indexer.
            _queryBandObject.Clear();
        }


        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">The key whose value will be retrieved.</param>
        /// <param name="value">When parameter returns, contains the value associated with the specified key, if the key is found; otherwise, the default value of the parameter.</param>
        ///  <returns>true if the <see cref="TdQueryBand"/> contains a key-value pair with the specified key; otherwise, false.</returns>
        public bool TryGetValue(string key, out object value)
        {
            return _queryBandObject.TryGetValue(key, out value);
        }


        /// <summary>
        /// Returns an enumerator that iterates over the collection of KeyValuePair structures representing the 
        /// key/query band value pairs in the <see cref="TdQueryBand"/>.
        /// </summary>
        /// <returns>An enumerator that iterates over the collection of KeyValuePair structures representing the 
        /// key/query band value pairs in the <see cref="TdQueryBand"/></returns>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _queryBandObject.GetEnumerator();
        }

        /// <summary>
        /// Explicit members return the generic collections. The public Keys and Values return the
        /// non-generic ICollection views of the same dictionary.
        /// </summary>
        ICollection<object> IDictionary<string, object>.Values
        {
            get { return _queryBandObject.Values; }
        }

        ICollection<string> IDictionary<string, object>.Keys
        {
            get { return _queryBandObject.Keys; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _queryBandObject.GetEnumerator();
        }

        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] keys, int index)
        {
            ((IDictionary<string, object>)_queryBandObject).CopyTo(keys, index);
        }

        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            // Removes only when both key and value match, and raises no event.
            return ((IDictionary<string, object>)_queryBandObject).Remove(item);
        }

        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            return ((IDictionary<string, object>)_queryBandObject).Contains(item);
        }

        /// <summary>
        /// Bypasses validation and the event, and throws on a duplicate key.
        /// </summary>
        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
        {
            ((IDictionary<string, object>)_queryBandObject).Add(item);
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="KeyValuePair&lt;string, object&gt;"/> is read-only.
        /// </summary>
        /// <returns>true if the <see cref="KeyValuePair&lt;string, object&gt;"/> is read-only; otherwise, false. </returns>
        bool ICollection<KeyValuePair<string, object>>.IsReadOnly
        {
            get { return ((IDictionary<string, object>)_queryBandObject).IsReadOnly; }
        }


        /// <summary>
        /// Returns a string representing the <see cref="TdQueryBand"/>.
        /// </summary>
        public override string ToString()
        {
            // Returns the external form. QueryIssueTime appears only if it was stored explicitly.
            return QueryBandString;
        }


        /// <summary>
        /// Returns a string representing the <see cref="TdQueryBand"/>.
        /// </summary>
        public string ToString(IFormatProvider provider)
        {
            // The provider is ignored. Formatting is always invariant.
            return QueryBandString;
        }

        #endregion IDictionary<string, object> Implementation


        #region IDictionary Public Implementation

        /// <summary>
        /// Gets the number of key/value pairs in the <see cref="TdQueryBand"/>.
        /// </summary>
        [Browsable(false)]
        public int Count
        {
            get { return _queryBandObject.Count; }
        }


        /// <summary>
        /// Returns an ICollection associated with the various keys in this <see cref="TdQueryBand"/>.
        /// </summary>
        /// <returns>An ICollection containing the keys of the <see cref="TdQueryBand"/>.</returns>
        [Browsable(false)]
        public ICollection Keys
        {
            get { return _queryBandObject.Keys; }
        }


        /// <summary>
        /// Returns an ICollection associated with the various values in this <see cref="TdQueryBand"/>.
        /// </summary>
        /// <returns>An ICollection containing the values of the <see cref="TdQueryBand"/>.</returns>
        [Browsable(false)]
        public ICollection Values
        {
            get { return _queryBandObject.Values; }
        }


        [Browsable(false)]
        public object this[string key]
        {
            get
            {
                object valueObject;

                // Check if the query band value has been set, if not return the default value.

                if (!_queryBandObject.TryGetValue(key, out valueObject))
                {
                    // Returns null for an absent key. This differs from the typed getters, which
                    // return their defaults.
                    return null;
                }

                return valueObject;
            }
            set
            {
                // The removal rules below apply only when the key already exists. A new key is
                // stored as given, even when it is null, empty, MinValue or -1.
                if (_queryBandObject.ContainsKey(key))
                {
                    // either adding value to user-defined keyword that already exits - overwrite non-reserved keyword
                    // or adding value to reserved keyword that already exists - set value

                    // Remove query band keyword if value is null or empty.
                    if (value == null)
                    {
                        // A null value on an existing key removes it, for reserved and user keys
                        // alike.
                        RemoveQueryBand(key);
                        return;
                    }

                    // Remove query band keyword if value string is empty
                    if (value is string && string.IsNullOrEmpty((string)value))
                    {
                        // An empty string removes the key, so the typed string getters fall back
                        // to "" and no KEY=; pair is emitted.
                        RemoveQueryBand(key);
                        return;
                    }

                    // Remove query band keyword if reserved and same as default value
                    if (IsKeyReserved(key))
                    {
                        // MinValue is the default of every date field, so assigning it clears the
                        // entry rather than sending that date.
                        if (value is DateTimeOffset && (DateTimeOffset)value == DEFAULT_DATE)
                        {
                            RemoveQueryBand(key);
                            return;
                        }

                        // -1 is MaxQueryTime's default, so assigning it removes the entry. Any
                        // other int is stored.
                        if (value is int && (int)value == DEFAULT_INT)
                        {
                            RemoveQueryBand(key);
                            return;
                        }
                    }
                }

                // Add value to query band.
                
                AddToQueryBand(key, value, true);
            }
        }

        #endregion IDictionary Public Implementation


        #region IConvertible Members

        /// <summary>
        /// Object because the band has no primitive representation. Only ToType to string or to
        /// this type succeeds.
        /// </summary>
        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Boolean", "TdDate")));
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Byte", "TdDate")));
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Char", "TdDate")));
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Char", "TdDate")));
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Decimal", "TdDate")));
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Double", "TdDate")));
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int16", "TdDate")));
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int16", "TdDate")));
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Int16", "TdDate")));
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "SByte", "TdDate")));
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "Single", "TdDate")));
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            // Returns the same instance, not a copy.
            if (conversionType == typeof(TdQueryBand))
            {
                return this;
            }
            else if (conversionType == typeof(string))
            {
                // Gives the same text as ToString().
                return ToString(provider);
            }
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", conversionType == null ? "null" : conversionType.FullName, "TdDate")));
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt16", "TdDate")));
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt32", "TdDate")));
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", "UInt64", "TdDate")));
        }

        #endregion IConvertible Members
    }
}
