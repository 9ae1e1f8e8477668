using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace Teradata.Client.Provider
{
	/// <summary>
	/// LogDiag is an implementation of <b>Log</b> class that logs messages to <b>Trace</b> listeners with on the fly configuration 
	/// that does not require restart of the application for any configuration change.
	/// 
	/// Construction:
	/// _______________
	/// 
	/// LogDiag(LogSettings settings) 
	///  - Is a singleton constructor that is called only once per domain on creation of the <b>Instance</b> static field,
	///    and only when the trace configuration file (TeradataLogging.config, see <b>LogSettings</b>) requests tracing;
	///    otherwise <b>Instance</b> is null. The settings enable the switch of each LogComponent and set its level.
	/// 
	/// Methods:
	/// _______________
	/// 
	/// public override void LogError(LogComponent logComponent, string message, string errorCode) 
	///  - Logs the error with the error message and the error code.  
	///    Accepts the following parameters:
	///    logComponent	: Identifier to distinguish log message from the different components of the Pridevik framework.
	///    message		: Message to be logged.
	///    errorCode : ErrorCode to be logged with the error message.
	///  
	/// public override void LogError(LogComponent logComponent, Exception excep) 
	///  - Logs the exception.
	///    Accepts the following parameters:
	///    logComponent	: Identifier to distinguish log message from the different components of the Pridevik framework.
	///    excep		: Exception to be logged.
	///  
	/// public override void LogInfo(LogComponent logComponent, string message) 
	///  - Logs the informational message.
	///    Accepts the following parameters:
	///    logComponent	: Identifier to distinguish log message from the different components of the Pridevik framework.
	///    message		: Message to be logged.
	///    
	/// public override void LogInfo(LogComponent logComponent, string format, params Object[] args) 
	///  - Logs the informational message with dynamic content based on the format and arguments passed.
	///    Accepts the following parameters:
	///    logComponent	: Identifier to distinguish log message from the different components of the Pridevik framework.
	///    format		: Indicates the format of the Message to be displayed/logged.
	///    args			: Dynamic content to be displayed/logged
	/// 
	/// public override void LogTrace(string traceMode, LogComponent logComponent, string className, string memberSignature, int objectId) 
	///  - Logs the trace message.
	///    Accepts the following parameters:
	///    traceMode	: Denotes mode in which trace is logged i.e. trace in or trace out.
	///    logComponent	: Identifier to distinguish log message from the different components of the Pridevik framework.
	///    className	: Denotes class in which the trace is logged.
	///    memberSignature	: Denotes signature of the trace caller.
	///    objectId		: Denotes the object Id of the object that contains the the trace caller.
	///  
	/// public override void LogTrace(string traceMode, LogComponent logComponent, string className, string memberSignature, int objectId, string message) 
	///  - Logs the trace message.
	///    Accepts the following parameters:
	///    traceMode	: Denotes mode in which trace is logged i.e. trace in or trace out.
	///    logComponent	: Identifier to distinguish log message from the different components of the Pridevik framework.
	///    className	: Denotes class in which the trace is logged.
	///    memberSignature	: Denotes signature of the trace caller.
	///    objectId		: Denotes the object Id of the object that contains the the trace caller.
	///    message : message displayed at the time of trace log out.
	///  
	/// public override void LogTrace(string traceMode, LogComponent logComponent, string className, string memberSignature, int objectId, string format, params Object[] args) 
	///  - Logs the trace message with the values received in the format passed along with the argumensts.
	///    Accepts the following parameters:
	///    traceMode	: Denotes mode in which trace is logged i.e. trace in or trace out.
	///    logComponent	: Identifier to distinguish log message from the different components of the Pridevik framework.
	///    className	: Denotes class in which the trace is logged.
	///    memberSignature	: Denotes signature of the trace caller.
	///    objectId		: Denotes the object Id of the object that contains the the trace caller.
	///    format : Format of the message to be displayed/logged at the time of trace log out.
	///    args			: Dynamic content of the message to be displayed/logged.
	/// 
	/// public override void LogDebug(LogComponent logComponent, string message) 
	///  - Logs the debug message.
	///    Accepts the following parameters:
	///    logComponent	: Identifier to distinguish log message from the different components of the Pridevik framework.
	///    message		: Message to be logged.
	///    
	/// public override void LogDebug(LogComponent logComponent, string format, params Object[] args) 
	///  - Logs the debug message with dynamic content based on the format and arguments passed.
	///    Accepts the following parameters:
	///    logComponent	: Identifier to distinguish log message from the different components of the Pridevik framework.
	///    format		: Indicates the format of the Message to be displayed/logged.
	///    args			: Dynamic content to be displayed/logged
	/// 
	/// public override void LogDebug(LogComponent logComponent, byte[] byteData, int offset, int length) 
	///  - Logs the debug message with the byte array passed.
	///    Accepts the following parameters:
	///    logComponent	: Identifier to distinguish log message from the different components of the Pridevik framework.
	///    byteData	: Input stream of bytes.
	///    offset	: Specifies the position in bytearray from where the data has to be logged.
	///    length	: Specifies the length of the byte that has to be logged. 
	/// 
	/// </summary>
	internal sealed class LogDiag : Logger
	{
		#region Private Members

		/// <summary>
		/// The array is indexed by (int)LogComponent, so the order of these entries must match the
		/// enum's declaration order; adding a component means adding its switch here at the same
		/// position.
		/// </summary>
		private static readonly AppSpecificSwitch[] TeragssSwitches =
			 { 
				 CSwitches._swMessageData,
				 CSwitches._swCommand,
				 CSwitches._swConnection,
				 CSwitches._swDataAdapter,
				 CSwitches._swDataReader,
				 CSwitches._swTdError,
				 CSwitches._swException,
				 CSwitches._swLobs,
				 CSwitches._swParameter,
				 CSwitches._swTransaction,
				 CSwitches._swTdTypes,
				 CSwitches._swSession,
				 CSwitches._swSchemaCollections,
				 CSwitches._swSocketsDNS,
				 CSwitches._swEntityProvider
             };

		/// <summary>
		/// The single instance used for all logging, or null when the settings request no tracing.
		/// </summary>
		public static readonly new LogDiag Instance = Create(LogSettings.Load());

		/// <summary>
		/// Most bytes of one buffer that LogDebug(LogComponent, byte[], int, int) writes.
		/// </summary>
		private readonly int _maxDataSize;

		/// <summary>
		/// Creates the single instance when the settings request tracing (a positive Level and at
		/// least one component switched on); otherwise there is no instance.
		/// </summary>
		private static LogDiag Create(LogSettings settings)
		{
			return settings.IsEnabled ? new LogDiag(settings) : null;
		}

		#endregion Private Members

		#region Public Methods

		/// <summary>
		/// Singleton creation wich causes DiaginosticSwitches to be instanitated only once for all logging
		/// mechanisms
		/// </summary>
		private LogDiag(LogSettings settings)
		{
			_maxDataSize = settings.MaxDataSize;
			// Each switch takes the trace level, and is enabled when its component's element in
			// the settings is true.
			bool[] enabled =
				{
					settings.MessageData,
					settings.Command,
					settings.Connection,
					settings.DataAdapter,
					settings.DataReader,
					settings.TdError,
					settings.Exception,
					settings.Lobs,
					settings.Parameter,
					settings.Transaction,
					settings.TdTypes,
					settings.Session,
					settings.SchemaCollections,
					settings.SocketsDNS,
					settings.EntityProvider
				};
			for (int i = 0; i < TeragssSwitches.Length; i++)
			{
				TeragssSwitches[i].Level = (AppSpecificSwitchLevel)settings.Level;
				TeragssSwitches[i].Enabled = enabled[i];
			}

			// Tracing setup is skipped entirely when the variable is absent, so no listener is
			// added and Trace.WriteLine calls go only to whatever listeners already exist.
			try 
			{
				//Only when the environment variable .NETTeragss_Log is set
				//Trace.Switch has to be enabled
				if (Environment.GetEnvironmentVariable(".NETTeragss_Log") != null)
				{
					// IndentSize and AutoFlush are process-wide Trace settings, so they also
					// affect other code that writes through Trace.
					Trace.IndentSize = 2 ;
					// AutoFlush makes each entry reach the file as it is written, so the log stays
					// complete if the process ends without closing the listener.
					Trace.AutoFlush = true;
					// The variable's value is used as the file path; this runs once because the
					// constructor only runs for the single Instance.
					Trace.Listeners.Add(new TextWriterTraceListener(Environment.GetEnvironmentVariable(".NETTeragss_Log"))); 
				}
			}
			catch (System.Security.SecurityException) 
			{
				//ignore the security violation thrown only when security is enabled.
			}
		}

		/// <summary>
		/// Logs the error message (message, errorCode) 
		/// Type of message displayed is ERROR
		/// </summary>
		/// <param name="logComponent">the component that contributed this method call</param>
		/// <param name="message">message to be logged</param>
		/// <param name="errorCode">code of the error</param>
		public override void LogError(LogComponent logComponent, string message, string errorCode)
		{    
			// Each public entry point checks its level on the component's switch before building
			// anything, so disabled levels cost only an array lookup.
			if (TeragssSwitches[(int)logComponent].Error) 
			{  StringBuilder composedMessage = new StringBuilder(500);
				// The composed message starts with the header and then the caller's stack trace,
				// one frame up from the builder.
				BuildLogError (logComponent, message, errorCode, ref composedMessage);
  			Trace.WriteLine(composedMessage.ToString());
			}
		}

    /// <summary>
    /// Logging utility to log error messages associated with the exceptions thrown
    /// </summary>
    /// <param name="logComponent">the component that contributed this method call</param>
    /// <param name="excep">Exception to be logged</param>
    public override void LogError(LogComponent logComponent, Exception excep)
    {    
      if (TeragssSwitches[(int)logComponent].Error) 
      {  StringBuilder composedMessage = new StringBuilder(500);
        // Only the exception's own message, source and target are written; inner exceptions are
        // not followed.
        BuildExceptionError(logComponent, excep, ref composedMessage);
        Trace.WriteLine(composedMessage.ToString());
      }
    }

    /// <summary>
		/// Logs the string message
		/// Type of message displayed is INFO
		/// </summary>
		/// <param name="logComponent">the component that contributed this method call</param>
		/// <param name="message">string message</param>
		public override void LogInfo(LogComponent logComponent, string message)
		{
			if (TeragssSwitches[(int)logComponent].Info) 
			{
				BuildLogInfo("INFO", logComponent, message, null);
			}
		}

		/// <summary>
		/// Logging utility to log info messages.   
		/// Positional content of the message will be replaced with args.
		/// </summary>
		public override void LogInfo(LogComponent logComponent, string format, params object[] args) 
		{
			if (TeragssSwitches[(int)logComponent].Info) 
			{
				BuildLogInfo("INFO", logComponent, format, args);
			}
		}

		/// <summary>
		/// Logs the interface entry (classname, signature, objectId) 
		/// Type of message displayed is DEBUG
		/// classname will be the last trace log method caller information
		/// </summary>
		/// <param name="traceMode">indicates trace IN or OUT</param>
		/// <param name="logComponent">the component that contributed this method call</param>
		/// <param name="className">classname of the traced call</param>
		/// <param name="memberSignature">method signature of the traced call</param>
		/// <param name="objectId">objectid of the object containing the traced call</param>
		public override void LogTrace(string traceMode, LogComponent logComponent, string className, string memberSignature, int objectId)
		{ 
			// Objects whose switch is off never have objectId formatted or the header built.
			if(TeragssSwitches[(int)logComponent].TraceExt == true) 
			{ 
				BuildLogTraceCall(traceMode, logComponent, className, memberSignature, objectId.ToString(CultureInfo.CurrentCulture), null);
			} 
		}

		/// <summary>
		/// Logs the interface entry (classname, signature, objectId, message) 
		/// Type of message displayed is DEBUG
		/// classname will be the last trace log method caller information
		/// </summary>
		/// <param name="traceMode">indicates trace IN or OUT</param>
		/// <param name="logComponent">the component that contributed this method call</param>
		/// <param name="className">classname of the traced call</param>
		/// <param name="memberSignature">method signature of the traced call</param>
		/// <param name="objectId">objectid of the object containing the traced call</param>
		/// <param name="message">message to be logged</param>
		public override void LogTrace(string traceMode, LogComponent logComponent, string className, string memberSignature, int objectId, string message) 
		{
			if (TeragssSwitches[(int)logComponent].TraceExt) 
			{
				BuildLogTraceCall(traceMode, logComponent, className, memberSignature, objectId.ToString(CultureInfo.CurrentCulture), message);
			}
		}

		/// <summary>
		/// Logs the interface entry (classname, signature, objectId, message with args) 
		/// Type of message displayed is DEBUG
		/// classname will be the last trace log method caller information
		/// </summary>
		/// <param name="traceMode">Indicates trace IN or OUT</param>
		/// <param name="logComponent">The component that contributed this method call</param>
		/// <param name="className">Classname of the traced call</param>
		/// <param name="memberSignature">Method signature of the traced call</param>
		/// <param name="objectId">Objectid of the object containing the traced call</param>
		/// <param name="argumentFormat">Message to be logged</param>
		/// <param name="args">Array of Objects containing all user supplied arguments pertaining to the message</param>
		public override void LogTrace(string traceMode, LogComponent logComponent, string className, string memberSignature, int objectId, string argumentFormat, params object[] args) 
		{
			if (TeragssSwitches[(int)logComponent].TraceExt) 
			{
				StringBuilder argString = new StringBuilder(200);
				// Formatting happens only after the switch check, so a bad format string throws
				// FormatException only when tracing for this component is on.
				argString.AppendFormat(argumentFormat, args);
				BuildLogTraceCall(traceMode, logComponent, className, memberSignature, objectId.ToString(CultureInfo.CurrentCulture), argString.ToString()); 
			}
    }

		/// <summary>
		/// Logs the interface entry (classname, signature, objectId, message with arg0)
		/// Type of message displayed is DEBUG
		/// classname will be the last trace log method caller information
		/// </summary>
		/// <param name="traceMode">Indicates trace IN or OUT</param>
		/// <param name="logComponent">The component that contributed this method call</param>
		/// <param name="className">Classname of the traced call</param>
		/// <param name="memberSignature">Method signature of the traced call</param>
		/// <param name="objectId">Objectid of the object containing the traced call</param>
		/// <param name="argumentFormat">Message to be logged</param>
		/// <param name="arg0">The object desired to print along with the message</param>
		public override void LogTrace(string traceMode, LogComponent logComponent, string className, string memberSignature, int objectId, string argumentFormat, object arg0) 
		{
			if (TeragssSwitches[(int)logComponent].TraceExt) 
			{
				StringBuilder argString = new StringBuilder(200);
				argString.AppendFormat(argumentFormat, arg0);
				BuildLogTraceCall(traceMode, logComponent, className, memberSignature, objectId.ToString(CultureInfo.CurrentCulture), argString.ToString()); 
			}
		}

		/// <summary>
		/// Logs the string debug message
		/// Type of message displayed is DEBUG
		/// </summary>
		/// <param name="logComponent">the component that contributed this method call</param>
		/// <param name="message">string message</param>
		public override void LogDebug(LogComponent logComponent, string message) 
		{
			if (TeragssSwitches[(int)logComponent].Debug) 
			{
				BuildLogDebug(logComponent, message, null);
			}
		}

    /// <summary>
    /// Logging utility to log debug messages.   
    /// Positional content of the message will be replaced with args.
    /// </summary>
    public override void LogDebug(LogComponent logComponent, string format, params object[] args) 
		{
			if (TeragssSwitches[(int)logComponent].Debug) 
			{
				BuildLogDebug(logComponent, format, args);
			}
		}

		/// <summary>
		/// Logs the byte[] debug messages
		/// indicates the hex value in the input byte[] and the corresponding ascii value for readability,
		/// 16 bytes per line
		/// Type of message displayed is DEBUG
		/// </summary>
		/// <param name="logComponent">the component that contributed this method call</param>
		/// <param name="byteData">byte[] that has to be logged</param>
		/// <param name="offset">offset byte position in the input byte[]</param>
		/// <param name="length">length of the bytes that has to be logged starting from the offset</param>
		public override void LogDebug(LogComponent logComponent, byte[] byteData, int offset, int length) 
		{
			if (TeragssSwitches[(int)logComponent].Debug) 
			{
				// At most MaxDataSize bytes of the buffer are written (see LogSettings).
				length = Math.Min(length, _maxDataSize);
				// The hex dump builds three strings: all bytes as spaced hex, all bytes as
				// characters, then the two split into rows of 16.
				StringBuilder hexString = new StringBuilder(300);
				StringBuilder chString = new StringBuilder(100);
				StringBuilder bigChString = new StringBuilder("\n", 500);

				ASCIIEncoding asciiEncoding = new ASCIIEncoding(); 

				// BitConverter gives "AA-BB-CC"; replacing '-' with ' ' leaves 3 characters per
				// byte except the last, so n bytes take 3n-1 characters.
				string hexString1 = BitConverter.ToString(byteData, offset, length);
				hexString.Insert(0, hexString1);
				hexString.Replace("-", " ");

				char[] chArray = asciiEncoding.GetChars(byteData, offset, length);
				for(int i=0; i<chArray.Length; i++)
				{
					// Control characters below 31 become '.', so they cannot break the row layout;
					// character 31 itself and DEL are left as they are.
					if(chArray[i] < 31)
						chArray[i] = '.';
				}
				chString.Insert(0, chArray);
 
				int actualOffsetHex = 0;
				// A full row of 16 bytes is 16*3-1 = 47 hex characters, while the next row starts
				// 48 characters on because of the separating space.
				int lenProcHex = 47, lenToProcessHex = 16;
				int actualOffsetCh = 0;
				int lenToProcess = 0;

				for(lenToProcess=length; lenToProcess > 0; lenToProcess -= 16)
				{ 
					if(lenToProcess <= 16) 
					{
						// For a short last row of n bytes the hex part is (n-1)*3+2 = 3n-1
						// characters; for example 5 bytes give 14, "AA BB CC DD EE".
						lenProcHex = (lenToProcess-1)*3 + 2;
						lenToProcessHex = lenToProcess;
					}
					// Each row is the hex text, " . . . ", then the same bytes as characters, all
					// after a leading newline.
					bigChString.AppendFormat("{0} . . . {1}\n", hexString.ToString(actualOffsetHex, lenProcHex), chString.ToString(actualOffsetCh, lenToProcessHex)); 
					actualOffsetHex += 48;
					actualOffsetCh += 16;
				} 

				BuildLogDebug(logComponent, bigChString.ToString(), null);
				
			}
		}

		/// <summary>
		/// Logs the warning message
		/// Type of message displayed is WARNING
		/// </summary>
		/// <param name="logComponent">the component that contributed this method call</param>
		/// <param name="message">string message</param>
		public override void LogWarning(LogComponent logComponent, string message)
		{
			if (TeragssSwitches[(int)logComponent].Warning) 
			{
				BuildLogInfo("WARNING", logComponent, message, null);
			}
		}

		/// <summary>
		/// Logging utility to log warning messages.   
		/// Positional content of the message will be replaced with args.
		/// </summary>
		public override void LogWarning(LogComponent logComponent, string format, params object[] args) 
		{
			if (TeragssSwitches[(int)logComponent].Warning) 
			{
				BuildLogInfo("WARNING", logComponent, format, args);
			}
		}

		/// <summary>
		/// Logs an exception under the Exception component.
		/// </summary>
		/// <param name="excep">Exception to be logged</param>
		public override void LogError(Exception excep)
		{
			LogError(LogComponent.Exception, excep);
		}

		/// <summary>
		/// Logs a TdError with its message and number.
		/// Type of message displayed is ERROR
		/// </summary>
		/// <param name="logComponent">the component that contributed this method call</param>
		/// <param name="error">the error to be logged</param>
		public override void LogError(LogComponent logComponent, TdError error)
		{
			if (TeragssSwitches[(int)logComponent].Error) 
			{  StringBuilder composedMessage = new StringBuilder(500);
				BuildLogError(logComponent, error.Message, error.Number.ToString(CultureInfo.InvariantCulture), ref composedMessage);
				Trace.WriteLine(composedMessage.ToString());
			}
		}

		/// <summary>
		/// Logs the entry to a member of the driver (TraceInt level).
		/// </summary>
		public override void LogTraceCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceInt, TRACE_IN, lc, softwareElement, memberSignature, objectId, null);
		}

		public override void LogTraceCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, params object[] args)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceInt, TRACE_IN, lc, softwareElement, memberSignature, objectId, argumentFormat, args);
		}

		public override void LogTraceCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceInt, TRACE_IN, lc, softwareElement, memberSignature, objectId, argumentFormat, arg0);
		}

		public override void LogTraceCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceInt, TRACE_IN, lc, softwareElement, memberSignature, objectId, argumentFormat, arg0, arg1);
		}

		public override void LogTraceCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1, object arg2)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceInt, TRACE_IN, lc, softwareElement, memberSignature, objectId, argumentFormat, arg0, arg1, arg2);
		}

		/// <summary>
		/// Logs the return from a member of the driver (TraceInt level).
		/// </summary>
		public override void LogTraceCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceInt, TRACE_OUT, lc, softwareElement, memberSignature, objectId, null);
		}

		public override void LogTraceCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string arguments)
		{
			if (TeragssSwitches[(int)lc].TraceInt)
			{
				BuildLogTraceCall(TRACE_OUT, lc, softwareElement, memberSignature, objectId.ToString(CultureInfo.CurrentCulture), arguments);
			}
		}

		public override void LogTraceCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, params object[] args)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceInt, TRACE_OUT, lc, softwareElement, memberSignature, objectId, argumentFormat, args);
		}

		public override void LogTraceCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceInt, TRACE_OUT, lc, softwareElement, memberSignature, objectId, argumentFormat, arg0);
		}

		public override void LogTraceCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceInt, TRACE_OUT, lc, softwareElement, memberSignature, objectId, argumentFormat, arg0, arg1);
		}

		public override void LogTraceCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1, object arg2)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceInt, TRACE_OUT, lc, softwareElement, memberSignature, objectId, argumentFormat, arg0, arg1, arg2);
		}

		/// <summary>
		/// Logs a free-form trace line of an object (TraceInt level).
		/// </summary>
		public override void LogTraceMessage(LogComponent lc, string classname, int objectId, string message)
		{
			if (TeragssSwitches[(int)lc].TraceInt)
			{
				BuildLogTraceCall("TRACE", lc, classname, string.Empty, objectId.ToString(CultureInfo.CurrentCulture), message);
			}
		}

		/// <summary>
		/// Logs the entry to a member called from outside the driver (TraceExt level).
		/// </summary>
		public override void LogTraceExternalCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceExt, EXTERNAL_TRACE_IN, lc, softwareElement, memberSignature, objectId, null);
		}

		public override void LogTraceExternalCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, params object[] args)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceExt, EXTERNAL_TRACE_IN, lc, softwareElement, memberSignature, objectId, argumentFormat, args);
		}

		public override void LogTraceExternalCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceExt, EXTERNAL_TRACE_IN, lc, softwareElement, memberSignature, objectId, argumentFormat, arg0);
		}

		public override void LogTraceExternalCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceExt, EXTERNAL_TRACE_IN, lc, softwareElement, memberSignature, objectId, argumentFormat, arg0, arg1);
		}

		public override void LogTraceExternalCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1, object arg2)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceExt, EXTERNAL_TRACE_IN, lc, softwareElement, memberSignature, objectId, argumentFormat, arg0, arg1, arg2);
		}

		/// <summary>
		/// Logs the return from a member called from outside the driver (TraceExt level).
		/// </summary>
		public override void LogTraceExternalCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceExt, EXTERNAL_TRACE_OUT, lc, softwareElement, memberSignature, objectId, null);
		}

		public override void LogTraceExternalCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string retformat, string retval)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceExt, EXTERNAL_TRACE_OUT, lc, softwareElement, memberSignature, objectId, retformat, retval);
		}

		public override void LogTraceExternalCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, params object[] args)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceExt, EXTERNAL_TRACE_OUT, lc, softwareElement, memberSignature, objectId, argumentFormat, args);
		}

		public override void LogTraceExternalCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceExt, EXTERNAL_TRACE_OUT, lc, softwareElement, memberSignature, objectId, argumentFormat, arg0);
		}

		public override void LogTraceExternalCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceExt, EXTERNAL_TRACE_OUT, lc, softwareElement, memberSignature, objectId, argumentFormat, arg0, arg1);
		}

		public override void LogTraceExternalCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1, object arg2)
		{
			TraceCall(TeragssSwitches[(int)lc].TraceExt, EXTERNAL_TRACE_OUT, lc, softwareElement, memberSignature, objectId, argumentFormat, arg0, arg1, arg2);
		}
		#endregion Public Methods

		#region Private Methods


		#region Log Message Format Methods

		/// <summary>
		/// Trace modes of the call tracing members.
		/// </summary>
		private const string TRACE_IN = "TRACE IN";
		private const string TRACE_OUT = "TRACE OUT";
		private const string EXTERNAL_TRACE_IN = "EXTERNAL TRACE IN";
		private const string EXTERNAL_TRACE_OUT = "EXTERNAL TRACE OUT";

		/// <summary>
		/// Call trace Message Builder: formats the arguments (when there is a format) and logs the
		/// call if the switch level is enabled.
		/// </summary>
		private static void TraceCall(bool enabled, string traceMode, LogComponent logComponent, string className, string signature, int objectId,
										string argumentFormat, params object[] args)
		{
			if (enabled)
			{
				string displayMessage = null;
				if (argumentFormat != null)
				{
					StringBuilder argString = new StringBuilder(UtlConstants.MAX_ARGSTRING_MSG);
					if (args == null || args.Length == 0) argString.Append(argumentFormat);
					else                                  argString.AppendFormat(argumentFormat, args);
					displayMessage = argString.ToString();
				}
				BuildLogTraceCall(traceMode, logComponent, className, signature, objectId.ToString(CultureInfo.CurrentCulture), displayMessage);
			}
		}

		/// <summary>
		/// Common header for all log messages Builder
		/// </summary>
		/// <param name="level">indicates the loglevel</param>
		/// <param name="msgout">StringBuilder that collects the outmessage</param>
		private static void BuildHeader(string level, ref StringBuilder msgout)
		{
			// Local time is used, so entries show the machine's time zone and cultural date
			// format.
			DateTime date = System.DateTime.Now; 
			// Display the level, processId, AppDomain, threadId and date.
			msgout.AppendFormat(
				"\n{0}: [{1}] [{2}] [{3}] [{4} {5}]",
				level,
				System.Diagnostics.Process.GetCurrentProcess().Id,
				AppDomain.CurrentDomain.FriendlyName,
				System.Threading.Thread.CurrentThread.GetHashCode(),
				date.ToLongDateString(),
				date.ToLongTimeString());
		}

		/// <summary>
		/// Error Log Message Builder
		/// </summary>
		/// <param name="logComponent"></param>
		/// <param name="msgin"></param>
		/// <param name="errorCode"></param>
		/// <param name="msgout"></param>
		private static void BuildLogError(LogComponent logComponent, string msgin, string errorCode, ref StringBuilder msgout)
		{
			BuildHeader("ERROR", ref msgout);

			// Skipping one frame leaves out this builder, so the trace starts at the public
			// LogError caller; file and line appear only when symbols are available.
			StackTrace trace = new StackTrace(1, true);
			msgout.AppendFormat(
				"\n[{0}] [{1}] [{2}]\n    {3}",
				TeragssSwitches[(int)logComponent].DisplayName,
				msgin,
				errorCode,
				trace.ToString());
		}

		/// <summary>
		/// Error Log Message Builder
		/// </summary>
		/// <param name="logComponent"></param>
		/// <param name="excep"></param>
		/// <param name="outMessage"></param>
		private static void BuildExceptionError(LogComponent logComponent, Exception excep, ref StringBuilder outMessage)
		{
			BuildHeader("ERROR", ref outMessage);

			// The format uses indices 0 to 5 but six arguments plus the hash code are supplied, so
			// the value shown as ThreadId is the exception's hash code and the last argument is
			// not printed.
			outMessage.AppendFormat(
				"\nEXCEPTION INFORMATION:\n[{0}] [Message:{1}] [Source:{2}] [Method:{3}] [ThreadId:{4}]\n    {5}",
				TeragssSwitches[(int)logComponent].DisplayName,
				excep.Message,
				(excep.Source == null ? "Not Specified" : excep.Source),
				(excep.TargetSite == null ? "Not Specified" : excep.TargetSite.ToString()),
				excep.GetHashCode(),
				System.Threading.Thread.CurrentThread.ManagedThreadId);

		}

		/// <summary>
		/// InfoLog Message Builder
		/// </summary>
		/// <param name="level">indicates the loglevel, INFO or WARNING</param>
		/// <param name="logComponent"></param>
		/// <param name="inputMessage"></param>
		/// <param name="args"></param>
		private static void BuildLogInfo(string level, LogComponent logComponent, string inputMessage, params object[] args)
		{     
			StringBuilder itemMessage = new StringBuilder(UtlConstants.MAX_LOGTRACE_MSG);
			StringBuilder infoMsgOut = new StringBuilder(500);

			BuildHeader(level, ref infoMsgOut);

			// With no args the message is appended as is, so braces in a plain message are not
			// treated as format items.
			if (args == null) itemMessage.Append(inputMessage);
			else                     itemMessage.AppendFormat(inputMessage, args);

			infoMsgOut.AppendFormat("\n[{0}] [{1}]", TeragssSwitches[(int)logComponent].DisplayName, itemMessage);
			Trace.WriteLine(infoMsgOut.ToString());
		}

		/// <summary>
		/// TraceLog Message Builder
		/// </summary>
		/// <param name="traceMode"></param>
		/// <param name="logComponent"></param>
		/// <param name="className"></param>
		/// <param name="signature"></param>
		/// <param name="objectId"></param>
		/// <param name="displayMessage"></param>
		private static void BuildLogTraceCall(string traceMode, LogComponent logComponent, string className, string signature, string objectId, string displayMessage)
		{    
			string traceString = "\n[{0}] [Class:{1}] [Signature:{2}] [ObjectId:{3}]";
			StringBuilder tracemsg = new StringBuilder(UtlConstants.MAX_LOGTRACE_MSG);

			BuildHeader(traceMode, ref tracemsg);
			// Index {4} is only added to the format when there is a message, so a null message
			// leaves no empty Message field.
			if (displayMessage != null) 
				traceString += " [Message: {4}]";

			tracemsg.AppendFormat(traceString, TeragssSwitches[(int)logComponent].DisplayName, className, signature, objectId, displayMessage);

			Trace.WriteLine(tracemsg.ToString());
		}


		/// <summary>
		/// Log Debug Message Builder
		/// </summary>
		private static void BuildLogDebug(LogComponent logComponent, string inputMessage, params object[] args)
		{	
			StringBuilder displayMessage = new StringBuilder(UtlConstants.MAX_LOGTRACE_MSG);
			StringBuilder debugMsgOut1 = new StringBuilder(500);

			// Skipping one frame and taking frame 1 names the method two calls above this builder,
			// which is the caller of the public LogDebug overload.
			StackTrace trace = new StackTrace(1, true);
			StackFrame frame = trace.GetFrame(1);

			BuildHeader("DEBUG", ref debugMsgOut1);
			
			// The StringBuilder returned by Append or AppendFormat is passed as the argument and
			// written through its ToString.
			debugMsgOut1.AppendFormat("\n[{0}] [{1}] [Class:{2}] [Method:{3}]", 
				TeragssSwitches[(int)logComponent].DisplayName, 
				(args == null ? displayMessage.Append(inputMessage) : displayMessage.AppendFormat(inputMessage, args)), 
				frame.GetMethod().DeclaringType.Name, 
				frame.GetMethod().ToString());
      Trace.WriteLine(debugMsgOut1.ToString());
		}
	    #endregion Log Message Format Methods

	    #endregion Private Methods
    }
	}
