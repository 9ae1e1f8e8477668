/*
 * Wraps one ResourceManager over the resource set named
 * Teradata.Client.Provider.Resources.StringTable in the executing assembly and exposes it through
 * a single static Instance. Callers fetch localized text or integers by passing one of the SKEY_
 * constants declared here as the key. The private constructor runs once, when Instance is
 * initialized, and builds the ResourceManager that GetInt32 and both GetString overloads read. The
 * GetString overload without a culture supplies CurrentCulture and delegates to the overload that
 * takes one; that overload looks the text up in the given culture and formats it with
 * string.Format under InvariantCulture, but only when arguments are supplied. GetInt32 accepts a
 * stored int or a numeric string and returns 0 for anything else, including a missing key.
 */
using System;
using System.Reflection;
using System.Globalization;

namespace Teradata.Client.Provider
{
	/// <summary>
	/// This class provides access to the string resources needed by this 
	/// assembly.  This class cannot be inherited or instatiated by other assemblies.
	/// </summary>
	internal sealed class StringTable
	{
		/// <summary>
		/// Assigned during type initialization, before Instance is first read, so the constructor
		/// and its ResourceManager are created once per application domain and every caller shares
		/// them. Because the constructor is private and the class is sealed, this field holds the
		/// only instance.
		/// </summary>
		public static readonly StringTable Instance = new StringTable();

		/// <summary>
		/// Gets the integer associated with the specified key.  String values
		/// are converted using System.Globalization.CultureInfo.InvariantCulture.
		/// </summary>
		/// <param name="resourceKey">
		/// Key used to look up the value of the sting in the table.
		/// </param>
		/// <returns>
		/// The integer value of the requested object in the table, or 0 if the
		/// object is neither an integer nor a string.
		/// </returns>
		public int GetInt32(string resourceKey) 
		{
			// GetObject returns the stored value unconverted and returns null for a name it cannot
			// find. With no culture argument it looks the name up in the current UI culture, not
			// the CurrentCulture that the GetString overload without a culture passes, so the two
			// methods can pick different translations when those cultures differ. Names are
			// matched case-sensitively because IgnoreCase is never set.
			object obj = _resourceManager.GetObject (resourceKey) ;
			// Only a boxed int passes this test. A value stored as another numeric type, such as
			// long or short, is neither int nor string, so it falls through to 0 rather than being
			// converted.
			if(obj is int)
			{
				// A value already stored as an integer is unboxed directly and no culture is
				// involved: an int resource holding 30 returns 30.
				return (int) obj;
			} 
			else if (obj is string) 
			{
				// Parses under InvariantCulture, so the same resource text gives the same number
				// whatever the thread culture. "42" gives 42, " -7 " gives -7 because surrounding
				// whitespace is allowed, "4,200" and "abc" throw FormatException, and "3000000000"
				// throws OverflowException because it exceeds Int32.MaxValue.
				return Convert.ToInt32(obj, CultureInfo.InvariantCulture);
			} 
			else 
			{
				// Reached both for a null result from a missing key and for any other stored type,
				// so a caller cannot tell a missing entry from a stored zero.
				return 0;
			}
		} // GetInt32

		/// <summary>
		/// Gets the string associated with the specified key.  Uses 
		/// System.Globalization.CultureInfo.CurrentCulture to select the message.
		/// </summary>
		/// <param name="resourceKey">
		/// Key used to look up the value of the sting in the table.
		/// </param>
		/// <param name="parameters">
		/// Used for formatting the selected string with the
		/// System.String.Format() method.
		/// </param>
		/// <returns>
		/// A string representing the requested object in the table.
		/// </returns>
		public string GetString(string resourceKey, params object[] parameters) 
		{
			// Passes CurrentCulture as the lookup culture and forwards the parameters array
			// unchanged, so an empty array still skips formatting in the overload below. A call
			// whose only extra argument is a CultureInfo binds to the other overload, because
			// CultureInfo converts to CultureInfo better than to object. That CultureInfo then
			// chooses the lookup culture instead of filling {0}.
			return GetString(resourceKey, System.Globalization.CultureInfo.CurrentCulture, parameters) ;
		} // GetString

		/// <summary>
		/// Gets the string associated with the specified key.  Uses 
		/// System.Globalization.CultureInfo.InvariantCulture for formatting.
		/// </summary>
		/// <param name="resourceKey">
		/// Key used to look up the value of the sting in the table.
		/// </param>
		/// <param name="culture">
		/// The culture to use for the message.
		/// </param>
		/// <param name="parameters">
		/// Used for formatting the selected string with the
		/// System.String.Format() method.
		/// </param>
		/// <returns>
		/// A string representing the requested object in the table.
		/// </returns>
		public string GetString(string resourceKey, CultureInfo culture, params object[] parameters) 
		{
			// With no arguments, including when null is passed in place of the array, the stored
			// text is returned untouched. Placeholders such as {0} stay literal and doubled braces
			// {{ }} are not collapsed, whereas with arguments string.Format collapses them to
			// single braces.
			if (parameters==null || parameters.Length==0) {
				// A null culture makes ResourceManager use the current UI culture. When the
				// requested culture has no entry, ResourceManager falls back through parent
				// cultures to the neutral resources, so a key present in the neutral set is found
				// for any culture. A key absent everywhere returns null here rather than throwing.
				return _resourceManager.GetString (resourceKey, culture) ;
			} else {
				// The arguments are formatted with InvariantCulture even when culture selects a
				// localized text. With text "Value {0:N1}" and argument 1234.5 the result is
				// "Value 1,234.5" under a German culture too. A placeholder index at or past the
				// argument count, such as {1} with one argument, throws FormatException. A missing
				// key gives a null format string, which string.Format rejects with
				// ArgumentNullException.
				return string.Format (System.Globalization.CultureInfo.InvariantCulture, _resourceManager.GetString (resourceKey, culture), parameters);
			}
		} // GetString

		// private constructor
		private StringTable()
		{
			// The base name must equal the manifest name of the embedded resources in the assembly
			// containing this class, because GetExecutingAssembly returns the assembly whose code
			// is running here. The constructor does not check the name; a mismatch surfaces at the
			// first lookup as MissingManifestResourceException. Satellite resources for other
			// cultures are resolved relative to this same assembly.
			_resourceManager = new System.Resources.ResourceManager ("Teradata.Client.Provider.Resources.StringTable", Assembly.GetExecutingAssembly ());
		} // StringTable

		/// <summary>
		/// Assigned only in the constructor and read by every lookup method, so it is the single
		/// store shared behind Instance.
		/// </summary>
		private System.Resources.ResourceManager _resourceManager;

		//
		// The following keys correspond to string resources in the Resources/StringTable.resx file.
		// Should have a corresponding key is StringTable.resx file.
		//

		public const string SKEY_DESCRIPTION_USEXVIEWS = "DESCRIPTION_USEXVIEWS";
		/// <summary>
		/// ResourceManager matches the string value, not the constant name, and it matches
		/// case-sensitively. Because these are const, each value is copied into its call sites at
		/// compile time. Renaming a resource entry therefore means changing the value here and
		/// rebuilding the code that uses it.
		/// </summary>
		public const string SKEY_DESCRIPTION_USERID = "DESCRIPTION_USERID";
		public const string SKEY_DESCRIPTION_INTEGRATEDSECURITY = "DESCRIPTION_INTEGRATEDSECURITY";
		public const string SKEY_DESCRIPTION_MINPOOLSIZE = "DESCRIPTION_MINPOOLSIZE";
		public const string SKEY_DESCRIPTION_MAXPOOLSIZE = "DESCRIPTION_MAXPOOLSIZE";
		public const string SKEY_DESCRIPTION_CONNECTIONPOOLINGTIMEOUT="DESCRIPTION_CONNECTIONPOOLINGTIMEOUT";
		public const string SKEY_DESCRIPTION_CONNECTIONPOOLING="DESCRIPTION_CONNECTIONPOOLING";
		public const string SKEY_DESCRIPTION_PORTNUMBER="DESCRIPTION_PORTNUMBER";
		public const string SKEY_DESCRIPTION_HTTPSPORTNUMBER = "DESCRIPTION_HTTPSPORTNUMBER";
		public const string SKEY_DESCRIPTION_SESSIONMODE="DESCRIPTION_SESSIONMODE";
		public const string SKEY_DESCRIPTION_SESSIONCHARACTERSET = "DESCRIPTION_SESSIONCHARACTERSET";
		public const string SKEY_DESCRIPTION_NEWPASSWORD = "DESCRIPTION_NEWPASSWORD";
		public const string SKEY_DESCRIPTION_PERSISTSECURITYINFO = "DESCRIPTION_PERSISTSECURITYINFO";
		public const string SKEY_DESCRIPTION_PASSWORD = "DESCRIPTION_PASSWORD";
		public const string SKEY_DESCRIPTION_RESPONSEBUFFERSIZE = "DESCRIPTION_RESPONSEBUFFERSIZE";
		public const string SKEY_DESCRIPTION_AUTHENTICATIONSTRING = "DESCRIPTION_AUTHENTICATIONSTRING";
        public const string SKEY_DESCRIPTION_AUTHENTICATIONMECHANISM = "DESCRIPTION_AUTHENTICATIONMECHANISM";
        public const string SKEY_DESCRIPTION_DATAENCRYPTION = "DESCRIPTION_DATAENCRYPTION";
		public const string SKEY_DESCRIPTION_DATAINTEGRITY = "DESCRIPTION_DATAINTEGRITY" ;
		/// <summary>
		/// This key and SKEY_DESCRIPTION_DATABASE further down are separate entries with separate
		/// text. The _CSB suffix is part of the resource name, so both names must exist in the
		/// resource file for both lookups to succeed.
		/// </summary>
		public const string SKEY_DESCRIPTION_DATABASE_CSB = "DESCRIPTION_DATABASE_CSB";
		public const string SKEY_DESCRIPTION_ACCOUNTSTRING = "DESCRIPTION_ACCOUNTSTRING";
		/// <summary>
		/// Distinct from the DESCRIPTION_CONNECTIONTIMEOUT entry below; the _CSB suffix is part of
		/// the value, so the two are looked up independently.
		/// </summary>
		public const string SKEY_DESCRIPTION_CONNECTIONTIMEOUT_CSB = "DESCRIPTION_CONNECTIONTIMEOUT_CSB";
		/// <summary>
		/// Distinct from DESCRIPTION_DATASOURCE below, for the same reason: the suffix belongs to
		/// the stored name.
		/// </summary>
		public const string SKEY_DESCRIPTION_DATASOURCE_CSB = "DESCRIPTION_DATASOURCE_CSB";
		public const string SKEY_DESCRIPTION_READAHEAD = "DESCRIPTION_READAHEAD";
        public const string SKEY_DESCRIPTION_MAXDECIMALPRECISION = "DESCRIPTION_MAXDECIMALPRECISION";
        public const string SKEY_DESCRIPTION_ENABLETDDECIMAL = "DESCRIPTION_ENABLETDDECIMAL";
        public const string SKEY_DESCRIPTION_ENABLETDDATETIME = "DESCRIPTION_ENABLETDDATETIME";
        public const string SKEY_DESCRIPTION_ENABLEDATETIMEOFFSET = "DESCRIPTION_ENABLEDATETIMEOFFSET";
        public const string SKEY_DESCRIPTION_ENABLETDINTERVALS = "DESCRIPTION_ENABLETDINTERVALS";
        /// <summary>
        /// The resource name drops the underscores of the constant name, so the entry to find is
        /// DESCRIPTION_RESTRICTDEFAULTDATABASE.
        /// </summary>
        public const string SKEY_DESCRIPTION_RESTRICT_DEFAULT_DATABASE = "DESCRIPTION_RESTRICTDEFAULTDATABASE";
        public const string SKEY_DESCRIPTION_DATASOURCE_DNS_ENTRIES = "DESCRIPTION_DATASOURCE_DNS_ENTRIES";
        public const string SKEY_DESCRIPTION_NODE_DOWN_TIMEOUT = "DESCRIPTION_NODE_DOWN_TIMEOUT";
        public const string SKEY_DESCRIPTION_CONNECTIONTIMEOUT = "DESCRIPTION_CONNECTIONTIMEOUT";
        public const string SKEY_DESCRIPTION_COMMANDTIMEOUT = "DESCRIPTION_COMMANDTIMEOUT";
        public const string SKEY_DESCRIPTION_INFOMESSAGE = "DESCRIPTION_INFOMESSAGE";
        public const string SKEY_DESCRIPTION_STATECHANGE = "DESCRIPTION_STATECHANGE";
        public const string SKEY_DESCRIPTION_CONNECTIONSTRING = "DESCRIPTION_CONNECTIONSTRING";
        public const string SKEY_DESCRIPTION_CONNECTMAXIMUMRETRYCOUNT = "DESCRIPTION_CONNECTMAXIMUMRETRYCOUNT";
        public const string SKEY_DESCRIPTION_DATABASE = "DESCRIPTION_DATABASE";
        public const string SKEY_DESCRIPTION_DATASOURCE = "DESCRIPTION_DATASOURCE";
        public const string SKEY_DESCRIPTION_USEENHANCEDSCHEMATABLE = "DESCRIPTION_USEENHANCEDSCHEMATABLE";
        /// <summary>
        /// The stored name ends in QUERYBANDS, plural, while the constant name is singular; the
        /// plural form is the one that must exist.
        /// </summary>
        public const string SKEY_DESCRIPTION_QUERYBAND = "DESCRIPTION_QUERYBANDS";
        public const string SKEY_DESCRIPTION_RECOVERY = "DESCRIPTION_RECOVERY";
        public const string SKEY_DESCRIPTION_RECOVERYTIMEOUT = "DESCRIPTION_RECOVERYTIMEOUT";
        public const string SKEY_DESCRIPTION_RECOVERYCOMMANDTIMEOUTOVERRIDE = "DESCRIPTION_RECOVERYCOMMANDTIMEOUTOVERRIDE";
        public const string SKEY_DESCRIPTION_RECOVERYSTARTINTERVAL = "DESCRIPTION_RECOVERYSTARTINTERVAL";
        public const string SKEY_DESCRIPTION_RECOVERYINTERVALFACTOR = "DESCRIPTION_RECOVERYINTERVALFACTOR";
        public const string SKEY_DESCRIPTION_RECOVERYMAXIMUMINTERVAL = "DESCRIPTION_RECOVERYMAXIMUMINTERVAL";
        public const string SKEY_DESCRIPTION_PROFILENAME = "DESCRIPTION_PROFILENAME";
        public const string SKEY_DESCRIPTION_DEFAULTPROFILENAME = "DESCRIPTION_DEFAULTPROFILENAME";
        public const string SKEY_DESCRIPTION_SSLMODE = "DESCRIPTION_SSLMODE";
        public const string SKEY_DESCRIPTION_SSLCA = "DESCRIPTION_SSLCA";
        public const string SKEY_DESCRIPTION_SSLCAPATH = "DESCRIPTION_SSLCAPATH";
        public const string SKEY_DESCRIPTION_SSLPROTOCOL = "DESCRIPTION_SSLPROTOCOL";
        public const string SKEY_DESCRIPTION_BROWSERTABTIMEOUT = "DESCRIPTION_BROWSERTABTIMEOUT";
        public const string SKEY_DESCRIPTION_SSLCRC = "DESCRIPTION_SSLCRC";
        public const string SKEY_DESCRIPTION_SSLCRCTIMEOUT = "DESCRIPTION_SSLCRCTIMEOUT";
        /// <summary>
        /// The stored name spells out DESCRIPTION_DEVICEAUTHENTICATIONMESSAGE, while the constant
        /// abbreviates it.
        /// </summary>
        public const string SKEY_DESCRIPTION_DEVICEAUTHMESSAGE = "DESCRIPTION_DEVICEAUTHENTICATIONMESSAGE";
        public const string SKEY_DESCRIPTION_ENABLEFIPS = "DESCRIPTION_ENABLEFIPS";
        public const string SKEY_DESCRIPTION_DISABLETOKENCACHE = "DESCRIPTION_DISABLETOKENCACHE";
        public const string SKEY_DESCRIPTION_USELOCALCATALOG = "DESCRIPTION_USELOCALCATALOG";
        public const string SKEY_DESCRIPTION_HTTPPROXY = "DESCRIPTION_HTTPPROXY";
        public const string SKEY_DESCRIPTION_HTTPPROXYUSER = "DESCRIPTION_HTTPPROXYUSER";
        public const string SKEY_DESCRIPTION_HTTPPROXYPASSWORD = "DESCRIPTION_HTTPPROXYPASSWORD";
        public const string SKEY_DESCRIPTION_HTTPSPROXY = "DESCRIPTION_HTTPSPROXY";
        public const string SKEY_DESCRIPTION_HTTPSPROXYUSER = "DESCRIPTION_HTTPSPROXYUSER";
        public const string SKEY_DESCRIPTION_HTTPSPROXYPASSWORD = "DESCRIPTION_HTTPSPROXYPASSWORD";
        public const string SKEY_DESCRIPTION_ALLPROXY = "DESCRIPTION_ALLPROXY";
        public const string SKEY_DESCRIPTION_ALLPROXYUSER = "DESCRIPTION_ALLPROXYUSER";
        public const string SKEY_DESCRIPTION_ALLPROXYPASSWORD = "DESCRIPTION_ALLPROXYPASSWORD";
        public const string SKEY_DESCRIPTION_PROXYBYPASSHOSTS = "DESCRIPTION_PROXYBYPASSHOSTS";
        public const string SKEY_DESCRIPTION_OIDCCLIENTID = "DESCRIPTION_OIDCCLIENTID";    
        public const string SKEY_DESCRIPTION_OIDCSCOPE = "DESCRIPTION_OIDCSCOPE";         
        public const string SKEY_DESCRIPTION_OIDCTOKEN = "DESCRIPTION_OIDCTOKEN";        
        public const string SKEY_DESCRIPTION_OIDCPROMPT = "DESCRIPTION_OIDCPROMPT";        
        public const string SKEY_DESCRIPTION_OIDCCLAIM = "DESCRIPTION_OIDCCLAIM";      
        public const string SKEY_DESCRIPTION_OIDCREFRESH = "DESCRIPTION_OIDCREFRESH";   
        public const string SKEY_DESCRIPTION_OIDCREFRESHPERCENT = "DESCRIPTION_OIDCREFRESHPERCENT"; 
        public const string SKEY_DESCRIPTION_OIDCREDIRECTPORT = "DESCRIPTION_OIDCREDIRECTPORT";    
        public const string SKEY_DESCRIPTION_CODEAPPENDFILE = "DESCRIPTION_CODEAPPENDFILE";        
        public const string SKEY_DESCRIPTION_JWSALGORITHM = "DESCRIPTION_JWSALGORITHM";        
        public const string SKEY_DESCRIPTION_JWSAUDIENCE = "DESCRIPTION_JWSAUDIENCE";
        public const string SKEY_DESCRIPTION_JWSCERT = "DESCRIPTION_JWSCERT";       
        public const string SKEY_DESCRIPTION_JWSPRIVATEKEY = "DESCRIPTION_JWSPRIVATEKEY";        
        public const string SKEY_DESCRIPTION_ACTION = "DESCRIPTION_ACTION";
        public const string SKEY_DESCRIPTION_APPLICATIONNAME = "DESCRIPTION_APPLICATIONNAME";
        public const string SKEY_DESCRIPTION_CLIENTUSER = "DESCRIPTION_CLIENTUSER";
        public const string SKEY_DESCRIPTION_DEADLINE = "DESCRIPTION_DEADLINE";
        public const string SKEY_DESCRIPTION_DESTINATION = "DESCRIPTION_DESTINATION";
        public const string SKEY_DESCRIPTION_GROUP = "DESCRIPTION_GROUP";
        public const string SKEY_DESCRIPTION_IMPORTANCE = "DESCRIPTION_IMPORTANCE";
        public const string SKEY_DESCRIPTION_JOBDEADLINE = "DESCRIPTION_JOBDEADLINE";
        public const string SKEY_DESCRIPTION_JOBID = "DESCRIPTION_JOBID";
        public const string SKEY_DESCRIPTION_JOBLEN = "DESCRIPTION_JOBLEN";
        public const string SKEY_DESCRIPTION_JOBSEQ = "DESCRIPTION_JOBSEQ";
        public const string SKEY_DESCRIPTION_MAXQUERYTIME = "DESCRIPTION_MAXQUERYTIME";
        public const string SKEY_DESCRIPTION_PROXYROLE = "DESCRIPTION_PROXYROLE";
        public const string SKEY_DESCRIPTION_PROXYUSER = "DESCRIPTION_PROXYUSER";
        public const string SKEY_DESCRIPTION_REDRIVE = "DESCRIPTION_REDRIVE";
        public const string SKEY_DESCRIPTION_SOURCE = "DESCRIPTION_SOURCE";
        public const string SKEY_DESCRIPTION_STARTTIME = "DESCRIPTION_STARTTIME";
        public const string SKEY_DESCRIPTION_VERSION = "DESCRIPTION_VERSION";
		/// <summary>
		/// These values keep mixed case after the DESCRIPTION_ prefix. Because lookup is
		/// case-sensitive, the resource entries must use exactly the same mixed case.
		/// </summary>
		public const string SKEY_DESCRIPTION_SchemaLoaderInvalidArgs			= "DESCRIPTION_SchemaLoaderInvalidArgs";
		public const string SKEY_DESCRIPTION_SchemaLoaderValidArgs				= "DESCRIPTION_SchemaLoaderValidArgs";
		/// <summary>
		/// The _p1 suffix belongs only to the constant; the entry is
		/// DESCRIPTION_SchemaLoaderCreateFailed. If its text holds {0}, that placeholder is filled
		/// only when an argument is passed to GetString; without one the braces come back
		/// literally.
		/// </summary>
		public const string SKEY_DESCRIPTION_SchemaLoaderCreateFailed_p1		= "DESCRIPTION_SchemaLoaderCreateFailed";
		/// <summary>
		/// The entry is DESCRIPTION_SchemaLoaderInsertFailed, without the _p2. If the text uses {0}
		/// and {1}, both arguments must be passed, or string.Format throws FormatException.
		/// </summary>
		public const string SKEY_DESCRIPTION_SchemaLoaderInsertFailed_p2		= "DESCRIPTION_SchemaLoaderInsertFailed";
		public const string SKEY_DESCRIPTION_SchemaLoaderErrorOccurred			= "DESCRIPTION_SchemaLoaderErrorOccurred";
		public const string SKEY_DESCRIPTION_SchemaLoaderProgressDelete			= "DESCRIPTION_SchemaLoaderProgressDelete";
		public const string SKEY_DESCRIPTION_SchemaLoaderProgressCreate			= "DESCRIPTION_SchemaLoaderProgressCreate";
		public const string SKEY_DESCRIPTION_SchemaLoaderProgressLoading		= "DESCRIPTION_SchemaLoaderProgressLoading";
		public const string SKEY_DESCRIPTION_SchemaLoaderExiting				= "DESCRIPTION_SchemaLoaderExiting";
		public const string SKEY_DESCRIPTION_SchemaLoaderSuccess				= "DESCRIPTION_SchemaLoaderSuccess";
		public const string SKEY_DESCRIPTION_ExternalSourceFile					= "DESCRIPTION_ExternalSourceFile";
		/// <summary>
		/// CATEGORY_ keys are ordinary string resources, fetched the same way as the descriptions;
		/// nothing in this class treats the prefix specially.
		/// </summary>
		public const string SKEY_CATEGORY_MISC									= "CATEGORY_MISC";
		public const string SKEY_CATEGORY_STATECHANGE							= "CATEGORY_STATECHANGE";
		public const string SKEY_CATEGORY_INFOMESSAGE							= "CATEGORY_INFOMESSAGE";
		public const string SKEY_CATEGORY_PROVIDERSPECIFICFIELDTYPE				= "CATEGORY_PROVIDERSPECIFICFIELDTYPE";
		public const string SKEY_CATEGORY_AUTHENTICATION						= "CATEGORY_AUTHENTICATION";
		public const string SKEY_CATEGORY_CONNECTIONPOOLING						= "CATEGORY_CONNECTIONPOOLING";
		public const string SKEY_CATEGORY_DATASOURCE							= "CATEGORY_DATASOURCE";
		public const string SKEY_CATEGORY_DATADICTIONARY						= "CATEGORY_DATADICTIONARY";
		public const string SKEY_CATEGORY_BACKWARDCOMPATIBILITY                 = "CATEGORY_BACKWARDCOMPATIBILITY";
        public const string SKEY_CATEGORY_ExternalSourceFile					= "CATEGORY_ExternalSourceFile";
        public const string SKEY_CATEGORY_RECOVERY = "CATEGORY_RECOVERY";
        /// <summary>
        /// The stored name spells out CATEGORY_DEVICEAUTHENTICATIONMESSAGE, matching the
        /// description entry above rather than this constant's abbreviation.
        /// </summary>
        public const string SKEY_CATEGORY_DEVICEAUTHMESSAGE = "CATEGORY_DEVICEAUTHENTICATIONMESSAGE";

		/// <summary>
		/// The values keep mixed case after the PERF_COUNTER_ prefix, and the lookup must match
		/// that case exactly.
		/// </summary>
		public const string SKEY_PERF_COUNTER_ConnectionPoolsCounterHelp        = "PERF_COUNTER_ConnectionPoolsCounterHelp";
		public const string SKEY_PERF_COUNTER_PooledConnectionsCounterHelp      = "PERF_COUNTER_PooledConnectionsCounterHelp";
		public const string SKEY_PERF_COUNTER_OpenConnectionRequestCounterHelp  = "PERF_COUNTER_OpenConnectionRequestCounterHelp";
		public const string SKEY_PERF_COUNTER_ConnectionsCounterHelp            = "PERF_COUNTER_ConnectionsCounterHelp";
		public const string SKEY_PERF_COUNTER_InstallationFailed                = "PERF_COUNTER_InstallationFailed";
		/// <summary>
		/// The stored name omits the _P1 of the constant. If the text contains {0}, calling
		/// GetString with one argument fills it; calling it with none returns {0} literally, since
		/// formatting is skipped for an empty argument list.
		/// </summary>
		public const string SKEY_DIAG_NoCaCertificatesFound_P1					= "DIAG_NoCaCertificatesFound";
		public const string SKEY_DIAG_NoAdditionalCaCertificatesFound_P1		= "DIAG_NoAdditionalCaCertificatesFound";
		public const string SKEY_DIAG_NoIntermediateCaCertificatesLoaded		= "DIAG_NoIntermediateCaCertificatesLoaded";
		public const string SKEY_DIAG_NoRootCaCertificatesLoaded				= "DIAG_NoRootCaCertificatesLoaded";
        /// <summary>
        /// A string argument inserted into this text, such as a URI or a code, is copied verbatim,
        /// because InvariantCulture formatting leaves strings unchanged. Braces inside an argument
        /// are not interpreted as placeholders.
        /// </summary>
        public const string SKEY_INFO_OidcDeviceFlowVerificationUri = "INFO_OidcDeviceFlowVerificationUri";
        public const string SKEY_INFO_OidcDeviceFlowUserCode = "INFO_OidcDeviceFlowUserCode";
        /// <summary>
        /// Numeric arguments are formatted with InvariantCulture. If the text formats its argument
        /// as {0:N0}, an argument of 9000 shows as "9,000" under every culture.
        /// </summary>
        public const string SKEY_INFO_OidcDeviceFlowExpiresIn_P1 = "INFO_OidcDeviceFlowExpiresIn";

        //
		// Exception Messages
		//

		// Shared amongst many of the classes.
		public const string SKEY_InvalidSessionCharacterSet_P1					= "InvalidSessionCharacterSet";
		/// <summary>
		/// GetString only returns the text for an exception-message key like this one; it raises
		/// nothing itself, and a missing entry yields null.
		/// </summary>
		public const string SKEY_InvalidConnectionString						= "InvalidConnectionString";
        /// <summary>
        /// The stored name is InvalidConnectionStringForExternalBrowser, longer than the constant
        /// name, and it does not include the _P1.
        /// </summary>
        public const string SKEY_InvalidConnectionStringForBrowser_P1           = "InvalidConnectionStringForExternalBrowser";
        public const string SKEY_InvalidConnectionStringForJWT = "InvalidConnectionStringForJWT";
        public const string SKEY_InvalidConnectionStringForBearer = "InvalidConnectionStringForBearer";
        /// <summary>
        /// The _P1 suffix is not part of the stored name; the entry is InvalidSessionMode.
        /// </summary>
        public const string SKEY_InvalidSessionMode_P1							= "InvalidSessionMode";
		public const string SKEY_InvalidSslMode_P1								= "InvalidSslMode";
        public const string SKEY_InvalidSslModeForFips_P1                       = "InvalidSslModeForFips";
        public const string SKEY_InvalidSslProtocol_P1							= "InvalidSslProtocol";
        public const string SKEY_InvalidSslCRC_P1								= "InvalidSslCRC";
        /// <summary>
        /// Spacing around the assignment is cosmetic. The value InvalidProxyUri is the whole key,
        /// and it omits the _P1 of the constant.
        /// </summary>
        public const string SKEY_InvalidProxyUri_P1 = "InvalidProxyUri";
        public const string SKEY_InvalidJwsAlgorithm_P1 = "InvalidJwsAlgorithm";

        //
		// TeradataProviderConnectionPool
		//

		public const string SKEY_InvalidConnectionPoolOperation                 = "InvalidConnectionPoolOperation";
		public const string SKEY_SemaphoreReleaseFailed                         = "SemaphoreReleaseFailed";
		public const string SKEY_CannotCloseActiveRequest                       = "CannotCloseActiveRequest";

		/// <summary>
		/// The entry is InvalidPrecision, without the suffix. If its text uses a placeholder and
		/// GetString is called with no arguments, the placeholder is returned unfilled rather than
		/// causing an error.
		/// </summary>
		public const string SKEY_InvalidPrecision_P1                            = "InvalidPrecision";
		/// <summary>
		/// If the text uses {0} and {1}, passing only one argument makes string.Format throw
		/// FormatException rather than return a partly filled message.
		/// </summary>
		public const string SKEY_InvalidConversion_P2                           = "InvalidConversion";

		//
		// WpSession.
		//

		public const string SKEY_InvalidWpSessionState_P1						= "InvalidWpSessionState";
		public const string SKEY_InvalidResponseSequence						= "InvalidResponseSequence";
		/// <summary>
		/// Arguments fill placeholders by position: the first argument fills {0} and the second
		/// fills {1}, in whatever order the placeholders appear. A translated text may therefore
		/// reorder them without any change to callers.
		/// </summary>
		public const string SKEY_InvalidResponseParcelReceived_P2				= "InvalidResponseParcelReceived";
		public const string SKEY_InvalidVarCharLen			            		= "InvalidVarCharLen";
		public const string SKEY_InvalidRequestMsgSize		            		= "InvalidRequestMsgSize";

		//
		// TeradataProvider.
		//

		public const string SKEY_UnsupportedTeradataRelease_P1					= "UnsupportedTeradataRelease";
		/// <summary>
		/// The entry is InvalidConnectionStringAttribute. An argument passed as null is inserted as
		/// an empty string by string.Format rather than causing an error.
		/// </summary>
		public const string SKEY_InvalidConnectionStringAttribute_P2			= "InvalidConnectionStringAttribute";
		public const string SKEY_InvalidSqlStatement_P1							= "InvalidSqlStatement";
		public const string SKEY_InvalidDatabaseName							= "InvalidDatabaseName";
		public const string SKEY_InvalidNestedTransaction						= "InvalidNestedTransaction";
		public const string SKEY_InvalidIsolationLevel	 						= "InvalidIsolationLevel";
		public const string SKEY_InvalidTdConnection							= "InvalidTdConnection";
		public const string SKEY_TdTransactionIsDisposed						= "TdTransactionIsDisposed";
		/// <summary>
		/// The value is spelled UnSupportedDbType with a capital S. An entry spelled
		/// UnsupportedDbType would not be found, since names match case-sensitively, and GetString
		/// would then return null when called without arguments.
		/// </summary>
		public const string SKEY_UnSupportedDbType_P1							= "UnSupportedDbType";
		public const string SKEY_InvalidOidcPrompt_P1						    = "InvalidOidcPrompt";
		public const string SKEY_InvalidAuthStringForCred						= "InvalidAuthStringForCred";
		public const string SKEY_TdUnexpectedError								= "TdUnexpectedError";

		//
		// TdParameterCollection class.
		//

		public const string SKEY_TdParamCollNameNotFound						= "TdParamCollNameNotFound";
		public const string SKEY_TdParamCollIndexNotFound						= "TdParamCollIndexNotFound";
		/// <summary>
		/// The entry is TdParamCollAlreadyAMember. With one argument and {0} in the text, the
		/// argument's string form under InvariantCulture fills the placeholder.
		/// </summary>
		public const string SKEY_TdParamCollAlreadyAMember_P1					= "TdParamCollAlreadyAMember";
		public const string SKEY_TdParamCollDoesNotExists_P1					= "TdParamCollDoesNotExists";

		//
		// TdParameter class.
		//

		public const string SKEY_TdParamValueIsNull								= "TdParamValueIsNull";
		public const string SKEY_TdParamInvalidSecondaryTdType					= "TdParamInvalidSecondaryTdType";
		public const string SKEY_TdParamNotOutputParam							= "TdParamNotOutputParam";
		/// <summary>
		/// Unlike most keys, this value keeps the suffix, so the resource entry must be named
		/// TdParamInvalidType_P1.
		/// </summary>
		public const string SKEY_TdParamInvalidType_P1							= "TdParamInvalidType_P1";
		public const string SKEY_TdParamStreamIsClosed							= "TdParamStreamIsClosed";

        //
        // TdCommand class.
        //

        public const string SKEY_TdCommandIsActive							    = "TdCommandIsActive";
		public const string SKEY_TdCommandNullConnection						= "TdCommandNullConnection";
		/// <summary>
		/// The entry is TdCommandInvalidStateTransition. Any arguments beyond those the text
		/// references are ignored by string.Format, but too few arguments throw.
		/// </summary>
		public const string SKEY_TdCommandInvalidStateTransition_P2				= "TdCommandInvalidStateTransition";
		public const string SKEY_TdCommandInvalidCommandType					= "TdCommandInvalidCommandType";
		public const string SKEY_TdCommandInvalidCommandText					= "TdCommandInvalidCommandText";
		public const string SKEY_TdCommandTimeout								= "TdCommandTimeout";
		public const string SKEY_TdCommandInvalidTransaction					= "TdCommandInvalidTransaction";
		public const string SKEY_TdCommandActiveDataReader						= "TdCommandActiveDataReader";
		public const string SKEY_TdCommandInvalidAsyncResult					= "TdCommandInvalidAsyncResult";
		public const string SKEY_TdCommandNoExternalSourceFileEvent				= "TdCommandNoExternalSourceFileEvent";
		public const string SKEY_TdCommandInvalidExternalFileObject				= "TdCommandInvalidExternalFileObject";
		public const string SKEY_TdCommandExternalSourceInternalInvalidOperation= "TdCommandExternalSourceInternalInvalidOperation";
		public const string SKEY_TdCommandUnableToReadExternalSource			= "TdCommandUnableToReadExternalSource";
		public const string SKEY_TdCommandOnlyOneDelegateCanBeRegistered_P1		= "TdCommandOnlyOneDelegateCanBeRegistered";

		//
		// TdDataAdapter class.
		//

		public const string SKEY_TdDataAdapterInvalidBatchSize					= "TdDataAdapterInvalidBatchSize";
		public const string SKEY_TdDataAdapterNullValueForNotNULLDataType		= "TdDataAdapterNullValueForNotNULLDataType";

		//
		// TdDataReader class.
		//

		public const string SKEY_TdDataReaderSchemaOnly							= "TdDataReaderSchemaOnly";
		public const string SKEY_TdDataReaderInvalidColumnName					= "TdDataReaderInvalidColumnName";
		public const string SKEY_TdDataReaderNoData								= "TdDataReaderNoData";

        public const string SKEY_TdDataReaderCannotConvert_P1                   = "TdDataReaderCannotConvert";
        public const string SKEY_TdDataReaderCannotConvertDBNull                = "TdDataReaderCannotConvertDBNull";
        public const string SKEY_TdDataReaderIsClosed                           = "TdDataReaderIsClosed";
        public const string SKEY_TdDataReaderInvalidColumnOrdinal               = "TdDataReaderInvalidColumnOrdinal";
        public const string SKEY_TdDataReaderUnsupportedTeraType                = "TdDataReaderUnsupportedTeraType";
        public const string SKEY_TdDataReaderInvalidResponseSequenceWithClause  = "TdDataReaderInvalidResponseSequenceWithClause";
        public const string SKEY_TdDataReaderNumberNotSupported                 = "TdDataReaderNumberNotSupported";
        public const string SKEY_TdDataReaderAsyncMethodInProgress              = "TdDataReaderAsyncMethodInProgress";
        public const string SKEY_TdDataReaderLobTooShort                        = "TdDataReaderLobTooShort";
        public const string SKEY_TdDataReaderStreamAlreadyOpen                  = "TdDataReaderStreamAlreadyOpen";

        //
        // TeraTypeDescriptor base class.
        //

        public const string SKEY_InvalidTimePrecision_P1						= "InvalidTimePrecision";
        /// <summary>
        /// An argument that implements IFormattable and appears with a format string, such as {0:X}
        /// for an int of 255, is formatted under InvariantCulture and yields "FF".
        /// </summary>
        public const string SKEY_TeraTypeCannotConvert_P1                       = "TeraTypeCannotConvert";
        public const string SKEY_TeraTypeInvalidSize							= "TeraTypeInvalidSize";
        public const string SKEY_TeraTypeInvalidMaxLength_P1                    = "TeraTypeInvalidMaxLength";
        public const string SKEY_InvalidTimeScale_P1                            = "InvalidTimeScale";

        public const string SKEY_TeraTypeDecimalInvalidPrecision_P1             = "TeraTypeDecimalInvalidPrecision";
        public const string SKEY_TeraTypeDecimalInvalidScale_P1                 = "TeraTypeDecimalInvalidScale";

        /// <summary>
        /// The stored name is TeraTypeDescInvalidType; the _P1 belongs only to the constant.
        /// </summary>
        public const string SKEY_TeraTypeDescInvalidType_P1                     = "TeraTypeDescInvalidType";

        public const string SKEY_InvalidDataPclSize                             = "InvalidDataPclSize";

		//
		// TdConnection class.
		//

		public const string SKEY_CannotChangeIsolationLevelWithinTransaction	= "CannotChangeIsolationLevelWithinTransaction";
        public const string SKEY_InvalidUdfOrStoredProcedure                  = "InvalidUdfOrStoredProcedure";
        public const string SKEY_RequestCanceled                                = "RequestCanceled";
        /// <summary>
        /// The constant spells UnSupported, while the value spells Unsupported; search the resource
        /// file for UnsupportedObject.
        /// </summary>
        public const string SKEY_UnSupportedObject                              = "UnsupportedObject";
        public const string SKEY_AutoGeneratedKeyRetrievalNotSupported_P1       = "AutoGeneratedKeyRetrievalNotSupported";

        //
		// TdConnectionOpen class.
		//

		public const string SKEY_TdConnectionNotInOpenState						= "TdConnectionNotInOpenState";
		public const string SKEY_TdConnectionIsOpen								= "TdConnectionIsOpen";
		/// <summary>
		/// The entry is TdConnectionChangeDatabase. A placeholder in its text is filled only when
		/// GetString receives an argument.
		/// </summary>
		public const string SKEY_TdConnectionChangeDatabase_P1					= "TdConnectionChangeDatabase";
		public const string SKEY_TdConnectionNotInClosedState					= "TdConnectionNotInClosedState";
		public const string SKEY_TdConnectionTimeout							= "TdConnectionTimeout";
		public const string SKEY_TdConnectionChangePassword						= "TdConnectionChangePassword";
		public const string SKEY_TdConnectionCannotChangePassword				= "TdConnectionCannotChangePassword";
		public const string SKEY_TdConnectionExpiredPassword					= "TdConnectionExpiredPassword";
		/// <summary>
		/// The entry is TdConnectionPoolMaxTimeoutExceeded. If the text uses two placeholders,
		/// supplying one argument throws FormatException.
		/// </summary>
		public const string SKEY_TdConnectionPoolMaxTimeoutExceeded_P2			= "TdConnectionPoolMaxTimeoutExceeded";
		/// <summary>
		/// Numeric arguments placed in this text are formatted with InvariantCulture, so a decimal
		/// argument prints with a period separator regardless of the thread culture.
		/// </summary>
		public const string SKEY_TdConnectionMaxDecimalPrecisionInvalid_P1      = "TdConnectionMaxDecimalPrecisionInvalid";

		public const string SKEY_TdConnectionAppConfigDataSource				= "TdConnectionAppConfigDataSource";
		public const string SKEY_TdConnectionAppConfigSchemaName				= "TdConnectionAppConfigSchemaName";
		public const string SKEY_TdConnectionAppConfigMissingInfo				= "TdConnectionAppConfigMissingInfo";

		public const string SKEY_TdConnectionClosingSession						= "TdConnectionClosingSession";
		public const string SKEY_TdConnectionOpenAlreadyInProgress				= "TdConnectionOpenAlreadyInProgress";

		//
		// TdParameterCollection class.
		//

		public const string SKEY_InvalidOutParameterCast_P2						= "InvalidOutParameterCast";

		/// <summary>
		/// The resource name is UnsupportedParameterArray, with the d that the constant name lacks.
		/// </summary>
		public const string SKEY_UnsupportParameterArray						= "UnsupportedParameterArray";
		public const string SKEY_InvalidParameterArray							= "InvalidParameterArray";
		public const string SKEY_InvalidVarByteLen			            		= "InvalidVarByteLen";
		public const string SKEY_TeraTimeOverflow								= "TeraTimeOverflow";

		//
		// TdBulkCopyStream class.
		//

		public const string SKEY_TdStreamNotSupportSeeking						= "TdStreamNotSupportSeeking";
		public const string SKEY_TdStreamNotSupportFlush            	    	= "TdStreamNotSupportFlush";
		public const string SKEY_TdStreamNotSupportWriting          	    	= "TdStreamNotSupportWriting";

        //
		// TdBlob class.
		//

		public const string SKEY_TdBlobEndOfStream								= "TdBlobEndOfStream";

		//
		// TdBulkCopy class.
		//

		public const string SKEY_InvalidParameterRow							= "InvalidParameterRow";
		public const string SKEY_NullSpecifiedAsLobParameter					= "NullSpecifiedAsLobParameter";
		public const string SKEY_InvalidOffset									= "InvalidOffset";

		//
		// TdMetaDataFactory class.
		//

		public const string SKEY_SchemaFactoryTooManyRestrictions				= "SchemaFactoryTooManyRestrictions";
		/// <summary>
		/// The entry is SchemaFactoryRestrictionNotSupported; the schema factory keys below
		/// likewise store their names without the _P1 suffix.
		/// </summary>
		public const string SKEY_SchemaFactoryRestrictionNotSupported_P1		= "SchemaFactoryRestrictionNotSupported";
		public const string SKEY_SchemaFactoryNoDefaultRestriction_P1			= "SchemaFactoryNoDefaultRestriction";
		public const string SKEY_SchemaFactoryNoCommandText						= "SchemaFactoryNoCommandText";
		public const string SKEY_SchemaFactorySchemaNotSupported_P1				= "SchemaFactorySchemaNotSupported";
		public const string SKEY_SchemaFactoryInternalViewAccessKey_P1			= "SchemaFactoryInternalViewAccessKey";
		public const string SKEY_SchemaFactoryInvalidMetaData_P1				= "SchemaFactoryInvalidMetaData";
		public const string SKEY_SchemaFactoryInvalidDataType_P1				= "SchemaFactoryInvalidDataType";
		public const string SKEY_SchemaFactoryNullColumnName					= "SchemaFactoryNullColumnName";

		//
		// TdCommandBuilder class.
		//

		public const string SKEY_TdCommandBuilderDeriveParametersInvalidCommandType_P1	= "TdCommandBuilderDeriveParametersInvalidCommandType";
		public const string SKEY_TdCommandBuilderDeriveParameterCmdTxt					= "TdCommandBuilderDeriveParameterCmdTxt";
		public const string SKEY_TdCommandBuilderDeriveParameterNonCon					= "TdCommandBuilderDeriveParameterNonCon";
		public const string SKEY_TdCommandBuilderDeriveParameterConNotOpen				= "TdCommandBuilderDeriveParameterConNotOpen";
		public const string SKEY_TdCommandBuilderSingleTableSelect						= "TdCommandBuilderSingleTableSelect";
		public const string SKEY_TdCommandBuilderInvalidQuotePrefixSuffix				= "TdCommandBuilderInvalidQuotePrefixSuffix";
		public const string SKEY_TdCommandBuilderNotSupportUDT							= "TdCommandBuilderNotSupportUDT" ;
		public const string SKEY_TdCommandBuilderUnsupportedTeradataType_P1				= "TdCommandBuilderUnsupportedTeradataType";

		//
		// WpSession class.
		//

		public const string SKEY_WpSessionSocketInitError						= "WpSessionSocketInitError";
		/// <summary>
		/// The entry is WpSessionConnectError. If the text uses three placeholders, all three
		/// arguments must be passed; extra arguments the text does not reference are ignored.
		/// </summary>
		public const string SKEY_WpSessionConnectError_P3						= "WpSessionConnectError";
		public const string SKEY_WpSessionReceiveTimeout						= "WpSessionReceiveTimeout" ;
		public const string SKEY_WpSessionReceiveError							= "WpSessionReceiveError";
		public const string SKEY_WpSessionSendError								= "WpSessionSendError";
		public const string SKEY_WpSessionEndSendError							= "WpSessionEndSendError";
		public const string SKEY_WpSessionBeginReceiveError						= "WpSessionBeginReceiveError";
		public const string SKEY_WpSessionBeginSendError						= "WpSessionBeginSendError";
		public const string SKEY_WpSessionEndReceiveError						= "WpSessionEndReceiveError";
		/// <summary>
		/// The entry is WpSessionResolveError. Its argument, if one is passed, is inserted using
		/// InvariantCulture.
		/// </summary>
		public const string SKEY_WpSessionResolveError_P1						= "WpSessionResolveError";
		public const string SKEY_WpSessionInvalidSessionCharSet_P1				= "WpSessionInvalidSessionCharSet";
		public const string SKEY_WpSessionInvalidResponseMessage				= "WpSessionInvalidResponseMessage";
		public const string SKEY_WpSessionMessageTruncation						= "WpSessionMessageTruncation";
		public const string SKEY_WpSessionSequenceError							= "WpSessionSequenceError";
		public const string SKEY_WpSessionPostReceiveError						= "WpSessionPostReceiveError";
		public const string SKEY_WpSessionPostSendError							= "WpSessionPostSendError";
		public const string SKEY_WpSessionSessionError							= "WpSessionSessionError";
        public const string SKEY_WpSessionInvalidState_P1                       = "WpSessionInvalidState";
        public const string SKEY_WpSessionNotConnected                          = "WpSessionNotConnected";
		public const string SKEY_WpSessionMechErrNotFound_P1					= "WpSessionMechErrNotFound" ;
		public const string SKEY_WpSessionMechErrServer_P1						= "WpSessionMechErrServer" ;
		/// <summary>
		/// The entry is WpSessionMechErrMappedNotFound. The space before the semicolon lies outside
		/// the quotes and does not affect the key.
		/// </summary>
		public const string SKEY_WpSessionMechErrMappedNotFound_P2				= "WpSessionMechErrMappedNotFound" ;
		public const string SKEY_WpSessionMechErrMechCode_P1					= "WpSessionMechErrMechCode" ;
		public const string SKEY_WpSessionMechErrDefaultErr						= "WpSessionMechErrDefaultErr";
		public const string SKEY_WpSessionMechErrNotEnabled_P1					= "WpSessionMechErrNotEnabled" ;
		public const string SKEY_WpSessionMechSsoNotFound						= "WpSessionMechSsoNotFound" ;
		public const string SKEY_WpSessionMechSsoServerNotFound					= "WpSessionMechSsoServerNotFound";
		public const string SKEY_WpSessionEncryptionNotSupported				= "WpSessionEncryptionNotSupported" ;
		public const string SKEY_WpSessionPridevikError							= "WpSessionPridevikError" ;
		public const string SKEY_WpSessionPridevikOutOfOrder						= "WpSessionPridevikOutOfOrder" ;
		public const string SKEY_WpSessionDecryptionError						= "WpSessionDecryptionError" ;
		/// <summary>
		/// The entry is WpSessionCopNodesDown. Two arguments fill {0} and {1} by position.
		/// </summary>
		public const string SKEY_WpSessionCopNodesDown_P2						= "WpSessionCopNodesDown" ;
		public const string SKEY_WpSessionHelpSession							= "WpSessionHelpSession" ;
		public const string SKEY_WpSessionInvalidExportWidth                    = "WpSessionInvalidExportWidth";
        public const string SKEY_WpSessionInvalidLdapAuthString                 = "WpSessionInvalidLdapAuthString";
        /// <summary>
        /// The resource name contains a dot: WpSessionDoNotSupportV2R5.1. ResourceManager treats it
        /// as an ordinary name, so the entry must carry the same dot, which the constant name
        /// lacks.
        /// </summary>
        public const string SKEY_WpSessionDoNotSupportV2R5                      = "WpSessionDoNotSupportV2R5.1" ;
		public const string SKEY_WpSessionNoUnicodeSessionCharSet_P1			= "WpSessionNoUnicodeSessionCharSet";
		public const string SKEY_WpParcelErrorInfoInvalidId						= "WpParcelErrorInfoInvalidId";
        public const string SKEY_WpSessionRedriveNotSupported                   = "WpSessionRedriveNotSupported";
        public const string SKEY_WpSessionReconnectNotSupported                 = "WpSessionReconnectNotSupported";
		/// <summary>
		/// The entry is WpSessionRetryIntervalError. If a numeric argument here uses a format
		/// string, it is formatted under InvariantCulture.
		/// </summary>
		public const string SKEY_WpSessionRetryIntervalError_P2					= "WpSessionRetryIntervalError";
        public const string SKEY_WpSessionRedriveResubmit                       = "WpSessionRedriveResubmit";
        public const string SKEY_WpSessionRedriveElicitResponse                 = "WpSessionRedriveElicitResponse";
        public const string SKEY_WpSessionRedriveElicitData                     = "WpSessionRedriveElicitData";
        public const string SKEY_WpSessionRedriveResubmitWithNewRequestNo       = "WpSessionRedriveResubmitWithNewRequestNo";
        public const string SKEY_WpSessionRedriveNotRedriveable                 = "WpSessionRedriveNotRedriveable";
        public const string SKEY_WpSessionCannotReconnect = "WpSessionCannotReconnect";
        public const string SKEY_WpSessionReconnectTimeoutExpired               = "WpSessionReconnectTimeoutExpired";
        public const string SKEY_WpSessionRecoveryFailed                        = "WpSessionRecoveryFailed";
        public const string SKEY_WpSessionSocketLostConnection                  = "WpSessionSocketLostConnection";

        //
        // TdAsyncResult class.
        //

        public const string SKEY_AsyncRequestSequenceError						= "AsyncRequestSequenceError";

        public const string SKEY_WpSessionMechOidcInvalidUrlOrClientId          = "WpSessionMechOidcInvalidUrlOrClientId";
        public const string SKEY_WpSessionMechOidcReturnToApp                   = "WpSessionMechOidcReturnToApp";
        public const string SKEY_WpSessionMechOidcFailedToGetJWT                = "WpSessionMechOidcFailedToGetJWT";
        /// <summary>
        /// The entry is WpSessionMechOidcIdpError. Text passed as the argument is copied verbatim,
        /// even if it contains braces.
        /// </summary>
        public const string SKEY_WpSessionMechOidcIdpError_P1                   = "WpSessionMechOidcIdpError";
        public const string SKEY_WpSessionMechOidcJwkPrivateKeyExt              = "WpSessionMechOidcJwkPrivateKeyExt";
        public const string SKEY_WpSessionMechOidcMismatchedKeyFiles            = "WpSessionMechOidcMismatchedKeyFiles";
        public const string SKEY_WpSessionMechOidcMissingClaim_P1               = "WpSessionMechOidcMissingClaim";
        public const string SKEY_WpSessionMechOidcMismatchedClaim_P1            = "WpSessionMechOidcMismatchedClaim";

        public const string SKEY_WpSessionTlsError                              = "WpSessionTlsError";
        /// <summary>
        /// The entry is WpRemoteCertificateError; the suffix belongs only to the constant.
        /// </summary>
        public const string SKEY_WpRemoteCertificateError_P1                    = "WpRemoteCertificateError";
        public const string SKEY_WpLocalCertificateError_P1                     = "WpLocalCertificateError";

        public const string SKEY_WpWebSocketHandshakeError_P1                   = "WpWebSocketHandshakeError";
        public const string SKEY_WpWebSocketFinError                            = "WpWebSocketFinError";

        /// <summary>
        /// The entry is InvalidResponseMessageLength. With three placeholders in the text, fewer
        /// than three arguments throws FormatException.
        /// </summary>
        public const string SKEY_InvalidResponseMessageLength_P3                = "InvalidResponseMessageLength";
        public const string SKEY_WpSessionEnforceUnencryptedPort                = "WpSessionEnforceUnencryptedPort";
        public const string SKEY_WpSessionEnforceTlsPort                        = "WpSessionEnforceTlsPort";
        public const string SKEY_WpProxyError_P1 = "WpProxyError";

        public const string SKEY_WpSessionNotFipsCompliant_P1                   = "WpSessionNotFipsCompliant";
        public const string SKEY_WpSessionNoFipsOnServer                        = "WpSessionNoFipsOnServer";
        /// <summary>
        /// The entry is WpSessionNoFipsForAuthMech, without the _P1.
        /// </summary>
        public const string SKEY_WpSessionNoFipsForAuthMech_P1                  = "WpSessionNoFipsForAuthMech";

        //
		// QueryBandImpl class.
		//

		public const string SKEY_QueryBandNotSupported							= "TdQueryBandNotSupported";
		/// <summary>
		/// The entry is TdQueryBandInvalidValue. Two arguments are needed if the text uses {0} and
		/// {1}.
		/// </summary>
		public const string SKEY_QueryBandInvalidValue_P2						= "TdQueryBandInvalidValue";
		public const string SKEY_QueryBandUndefinedKey_P1						= "TdQueryBandUndefinedKey";
		public const string SKEY_QueryBandKeyExists_P1							= "TdQueryBandKeyExists";
		public const string SKEY_QueryBandTrustedSessionNotSupported			= "TdQueryBandTrustedSessionNotSupported";
		/// <summary>
		/// The entry is TdQueryBandEmptyString. A null argument would be inserted as an empty
		/// string.
		/// </summary>
		public const string SKEY_QueryBandEmptyString_P1						= "TdQueryBandEmptyString";

		//
		// ParameterBatchCommand class.
		//
		public const string SKEY_AddToBatchNoConnection						= "AddToBatchNoConnection";
		public const string SKEY_AddToBatchDifferentConnection				= "AddToBatchDifferentConnection";
		public const string SKEY_ConcurrencyError =             "ConcurrencyError";
		public const string SKEY_RolledBackError =              "RolledBackError";
		public const string SKEY_MultipleRowsUpdated =          "MultipleRowsUpdated";
		/// <summary>
		/// The space before the semicolon is cosmetic; the entry is BatchSizeTooBig.
		/// </summary>
		public const string SKEY_BatchSizeTooBig = "BatchSizeTooBig" ;
		public const string SKEY_DeferredParameterExpected = "DeferredParameterExpected";
		public const string SKEY_UnsupportedLobs =          "UnsupportedLobs" ;
		public const string SKEY_NoLobOutParametersReturned =   "NoLobOutParametersReturned" ;

        //
		// TdInstaller class.
		//
				
		public const string SKEY_TdInstallerCannotFindSystemDataSection			= "CannotFindSystemDataSection";
		public const string SKEY_TdInstallerCannotFindDbProviderFactories		= "CannotFindDbProviderFactories";
		public const string SKEY_TdInstallerCommitFailed						= "TdInstallerCommitFailed";

		//
		// TdConnectionStringBuilder
		//

		public const string SKEY_TdConnectionStringBuilder_KeyNotSupported_P1 = "TdConnectionStringBuilder_KeyNotSupported";

		//
		// WpSession class.
		//

		public const string SKEY_PlatformNotSupportedForProperty_P2				= "PlatformNotSupportedForProperty";

		//
		// TeradataDataReader.
		//

		public const string SKEY_AsyncSessionBusy								= "AsyncSessionBusy";

		public const string SKEY_AsyncIAsyncResultNull							= "AsyncIAsyncResultNull";
		public const string SKEY_AsyncExecAlreadyCompleted						= "AsyncExecAlreadyCompleted";
		public const string SKEY_AsyncMismatchEndMethod							= "AsyncMismatchEndMethod";

		public const string SKEY_TdDataReaderInvalidColumnOrdinalSequence		= "TdDataReaderInvalidColumnOrdinalSequence";

		/// <summary>
		/// The entry is InvalidTimeWithTimeZonePrecision. If the text uses two placeholders, both
		/// arguments must be supplied.
		/// </summary>
		public const string SKEY_InvalidTimeWithTimeZonePrecision_P2			= "InvalidTimeWithTimeZonePrecision" ;

        public const string SKEY_SizeIsZero                                     = "SizeIsZero";
		public const string SKEY_PrecisionScaleTooLarge							= "PrecisionScaleTooLarge";
		public const string SKEY_InvalidDecimalPrecision						= "InvalidDecimalPrecision";

		//
		// TdNumeric Types
		//
		public const string SKEY_TdNumericsNull                                 = "TdNumericsNull" ;
		/// <summary>
		/// The entry is stored under the TdNumerics prefix as TdNumericsInvalidFormatSpecifier,
		/// although the constant name omits Numerics.
		/// </summary>
		public const string SKEY_TdInvalidFormatSpecifier                       = "TdNumericsInvalidFormatSpecifier" ;
		public const string SKEY_TdNumericsBadTruncation                        = "TdNumericsBadTruncation" ;
		public const string SKEY_TdNumericsInvalidType_P1                       = "TdNumericsInvalidType" ;
		public const string SKEY_TdNumericsBadConversion_P1                     = "TdNumericsBadConversion" ;
		/// <summary>
		/// Underscores and upper case are part of the name TdNumerics_NULL_String and must match
		/// exactly.
		/// </summary>
		public const string SKEY_TdNumerics_NULL_String                         = "TdNumerics_NULL_String" ;
		public const string SKEY_TdNumerics_ArithmeticOpsOverflow_P1            = "TdNumerics_ArithmeticOpsOverflow" ;
		public const string SKEY_TdNumerics_AdjustScaleOverflow_P1              = "TdNumerics_AdjustScaleOverflow" ;
		public const string SKEY_TdNumerics_PrecisionScale_OutOfRange           = "TdNumerics_PrecisionScale_OutOfRange" ;
		public const string SKEY_TdNumerics_InvalidStringFormat                 = "TdNumerics_InvalidStringFormat" ;
		/// <summary>
		/// The entry is TdNumericsPrecisionLessThanScale. Two arguments fill {0} and {1} in order.
		/// </summary>
		public const string SKEY_TdNumericsPrecisionLessThanScale_P2            = "TdNumericsPrecisionLessThanScale" ;
        public const string SKEY_TdNumericsUnableToConvert                      = "TdNumericsUnableToConvert";
        public const string SKEY_TdInvalidType_P1                               = "TdInvalidType";
        public const string SKEY_TdNumericsNotSupported_P1                      = "TdNumericsNotSupported";
        /// <summary>
        /// The entry is TdNumericInvalidNumberOfComponents, singular Numeric, without the _P2.
        /// </summary>
        public const string SKEY_TdNumericInvalidNumberOfComponents_P2          = "TdNumericInvalidNumberOfComponents";


        //
		// TdXml Types
		//
		public const string SKEY_TdXmlUnhandledXmlObject_P1                     = "TdXmlUnhandledXmlObject";
		public const string SKEY_TdXmlClosedObject_P1                           = "TdXmlClosedObject";
		public const string SKEY_TdXmlInvalidParameterType_P1                   = "TdXmlInvalidParameterType";
		/// <summary>
		/// The value reads TdXmlUnHandleNodeType, without the d after UnHandle that the constant
		/// name has.
		/// </summary>
		public const string SKEY_TdXmlUnHandledNodeType_P1                      = "TdXmlUnHandleNodeType";
		
        //
		// TdCommand class for BLOB
		//
		public const string SKEY_TdCommandErrorDuringElicitingOfData            = "TdCommandErrorDuringElicitingOfData";
        public const string SKEY_TdCommandDeferredParameterNotFoundInList       = "TdCommandDeferredParameterNotFoundInList" ;

		//
		// TdDateTimeType class.
		//
		public const string SKEY_TdDateAndTimeArgumentsOutOfRange_P1            = "TdDateAndTimeArgumentsOutOfRange" ;
		/// <summary>
		/// The entry is TdDateAndTimeArithmeticOperation. An argument given here is formatted with
		/// InvariantCulture, so a DateTime prints in invariant form.
		/// </summary>
		public const string SKEY_TdDateAndTimeArithmeticOperation_P1            = "TdDateAndTimeArithmeticOperation" ;
		public const string SKEY_TdDateAndTimeNullArgument                      = "TdDateAndTimeNullArgument" ;
		public const string SKEY_TdDateAndTimeBadStringFormat_P1                = "TdDateAndTimeBadStringFormat" ;
		public const string SKEY_TdDateAndTimeNullParameter                      = "TdDateAndTimeNullParameter" ;
		public const string SKEY_TdDateAndTimeNull_P1                           = "TdDateAndTimeNull";
		public const string SKEY_TdDateAndTimeInvalidUTCOffset_P1				= "TdDateAndTimeInvalidUTCOffset";
        /// <summary>
        /// The entry is TdDateAndTimeWholeMinutes; the constant name adds Only.
        /// </summary>
        public const string SKEY_TdDateAndTimeOnlyWholeMinutes                  = "TdDateAndTimeWholeMinutes";
        public const string SKEY_TdDateAndTimeOverflow_P1						= "TdDateAndTimeOverflow";
        /// <summary>
        /// The entry is TdDateAndTimeBadConversion. Two arguments are needed if the text references
        /// both {0} and {1}.
        /// </summary>
        public const string SKEY_TdDateAndTimeBadConversion_P2					= "TdDateAndTimeBadConversion";
        public const string SKEY_TdDateAndTimeInvalidSubSeconds                 = "TdDateAndTimeInvalidSubSeconds";

        //
        // PeriodType class
        //
        public const string SKEY_TdPeriodInvalidPeriod                          = "TdPeriodInvalidPeriod";
		public const string SKEY_TdPeriodBadConversion_P2                       = "TdPeriodBadConversion";

		public const string SKEY_TdPeriodNotSupported                           = "TdPeriodNotSupported";
		public const string SKEY_TdPeriodIsNull                                 = "TdPeriodIsNull" ;
		public const string SKEY_TdPeriodBoundIsNull                            = "TdPeriodBoundIsNull" ;
		public const string SKEY_TdPeriodInvalidScale                           = "TdPeriodInvalidScale";
		/// <summary>
		/// The entry is TdPeriodInvalidInitialScale, without the _P1.
		/// </summary>
		public const string SKEY_TdPeriodInvalidInitialScale_P1                 = "TdPeriodInvalidInitialScale";
		public const string SKEY_TdPeriodUnableToConvert_P1                     = "TdPeriodUnableToConvert";

        //
        // TdType* classes
        //
        public const string SKEY_TdErrorInvalidArrayType                        = "TdErrorInvalidArrayType";

        public const string SKEY_InvalidReserveBytes                            = "InvalidReserveBytes";

		public const string SKEY_TdIntervalOverflow_P1 = "TdIntervalOverflow";
		public const string SKEY_TdIntervalStringFormat_P1 = "TdIntervalStringFormat";
		public const string SKEY_TdIntervalInvalidParameter_P1 = "TdIntervalInvalidParameter";
		public const string SKEY_TdIntervalNullOrEmptyString_P1 = "TdIntervalNullOrEmptyString";
		/// <summary>
		/// The entry is TdIntervalInvalidPrecision. Both arguments must be supplied if the text
		/// uses two placeholders.
		/// </summary>
		public const string SKEY_TdIntervalInvalidPrecision_P2 = "TdIntervalInvalidPrecision" ;
		public const string SKEY_TdIntervalInvalidConversion = "TdIntervalInvalidConversion";
		public const string SKEY_TdIntervalFieldOverflow_P1 = "TdIntervalFieldOverflow" ;
		public const string SKEY_TdIntervalDivideByZero = "TdIntervalDivideByZero";
		public const string SKEY_TdIntervalArgumentsOutOfRange = "TdIntervalArgumentsOutOfRange";
		public const string SKEY_TdIntervalUtilityFieldOverflow = "TdIntervalUtilityFieldOverflow";
		public const string SKEY_TdIntervalNullValue_P1 = "TdIntervalNullValue" ;
		public const string SKEY_TdIntervalTruncation_P1 = "TdIntervalTruncation";
		/// <summary>
		/// The entry is TdIntervalInvalidCalculatedPrecision; the suffix belongs only to the
		/// constant.
		/// </summary>
		public const string SKEY_TdIntervalInvalidCalculatedPrecision_P1 = "TdIntervalInvalidCalculatedPrecision";

		public const string SKEY_ProviderSpecificType_NullString                = "ProviderSpecificType_NullString" ;
		public const string SKEY_ProviderSpecificTypeNull_P1                    = "ProviderSpecificTypeNull" ;

		//Parcels
		public const string SKEY_InvalidParcelFlavor_P1							= "InvalidParcelFlavor";
		public const string SKEY_InvalidParcelBufferLength 						= "InvalidParcelBufferLength";
		public const string SKEY_InvalidParcelReadPosition 						= "InvalidParcelReadPosition";
		public const string SKEY_ParcelExpectedErrorInfoPcl 					= "ParcelExpectedErrorInfoPcl";
		/// <summary>
		/// The entry is ParcelUnexpectedReceivedDuringStmtIndep. If the text uses {0}, an argument
		/// passed here fills it under InvariantCulture.
		/// </summary>
		public const string SKEY_ParcelUnexpectedReceivedDuringStmtIndep_P1	    = "ParcelUnexpectedReceivedDuringStmtIndep";
		public const string SKEY_InvalidStatementStatusTypeInESSParcel			= "InvalidStatementStatusTypeInESSParcel";

        //
        // EntityFramework
        //
        public const string SKEY_EFCommandTreeNotSupported                      = "EFCommandTreeNotSupported";
        /// <summary>
        /// Entity Framework keys with a _1 suffix store their names without it, as the _P1 keys do;
        /// this entry is EFPrimitiveTypeIsNotSupported.
        /// </summary>
        public const string SKEY_EFPrimitiveTypeIsNotSupported_1                = "EFPrimitiveTypeIsNotSupported";
        public const string SKEY_EFExpressionNotSupported_1                     = "EFExpressionNotSupported";
        public const string SKEY_EFEdmTypeNotSupported_1                        = "EFEdmTypeNotSupported";
        public const string SKEY_EFUnexpectedMetadata                           = "EFUnexpectedMetadata";
        public const string SKEY_EFWriteError                                   = "EFWriteError";
        public const string SKEY_EFUnexpectedProblem_1                          = "EFUnexpectedProblem";
        public const string SKEY_EFGroupByFunctionNotSupported_1                = "EFGroupByFunctionNotSupported";
        /// <summary>
        /// The entry is EFCanonicalFunctionNotSupported. A single argument fills {0} if the text
        /// contains it.
        /// </summary>
        public const string SKEY_EFCanonicalFunctionNotSupported_P1             = "EFCanonicalFunctionNotSupported";
        /// <summary>
        /// The entry is EFMissingEntitySetModificationFunction. If the text uses two placeholders,
        /// passing fewer than two arguments throws FormatException.
        /// </summary>
        public const string SKEY_EFMissingEntitySetModificationFunction_P2      = "EFMissingEntitySetModificationFunction";
        public const string SKEY_EFInvalidType_P1                               = "EFInvalidType";
        public const string SKEY_EFIsNullOrEmptyArgument_P1                     = "EFIsNullOrEmptyArgument";
        public const string SKEY_EFInvalidStoreVersion_P1 = "EFInvalidStoreVersion";
        /// <summary>
        /// The entry is EFIncompatibleInfoType. Its two arguments are inserted by position.
        /// </summary>
        public const string SKEY_EFIncompatibleInfoType_P2                      = "EFIncompatibleInfoType";
        public const string SKEY_EFStoreTypeNotSupported_1                      = "EFStoreTypeNotSupported";
        public const string SKEY_EFInvalidExpressionCreated_1                   = "EFInvalidExpressionCreated";
        public const string SKEY_EFInvalidMaxLengthNotSpecified                 = "EFInvalidMaxLengthNotSpecified";
        public const string SKEY_EFLimitExpressionNotSupported                  = "EFLimitExpressionNotSupported";
        public const string SKEY_EFSelectColumnSubqueryNotSupported_P1          = "EFSelectColumnSubqueryNotSupported";
        public const string SKEY_EFSelectColumnCaseSubqueryNotSupported_P1      = "EFSelectColumnCaseSubqueryNotSupported";
        public const string SKEY_EFIncompatibleCaseOperands                     = "EFIncompatibleCaseOperands";
        //
		// Counters
		//		
		public const string SKEY_RecordsReturnedOverflow = "RecordsReturnedOverflow" ;
		public const string SKEY_RecordsAffectedOverflow = "RecordsAffectedOverflow" ;
		/// <summary>
		/// For every key here, a missing entry yields null from GetString without arguments and
		/// ArgumentNullException from GetString with arguments. A constant added without its
		/// resource entry therefore fails only when its message is first requested.
		/// </summary>
		public const string SKEY_ActivityCountOverflow = "ActivityCountOverflow" ;
	} // StringTable
} // Teradata.Client.Provider
