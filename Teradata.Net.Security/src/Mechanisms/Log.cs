using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Teradata.Net.Security.Mechanisms
{
	/// <summary>
    /// Log is a logging API that logs Tracing messages for any GSS component including the top level GSS
	/// module, Generic Security Client, Generic Security Server, Algorithms and Mechanisms. It takes the LogComponent i.e. the component tag from the caller
	/// to decide whether the caller component has been switched ON or OFF. The different levels are:
    /// All Disable, Only Error Log Enable, Error and Info Log Enable, Error, Info and Trace Log Enable, Error, Info, Trace and Debug Log Enable.
	/// </summary>
	public abstract class Log
	{

        // This class declares the logging methods as abstract, to make sure the calling component has at least one concrete implementation 
        // for the purposes of tracing.

        /// <summary>
		///  Caller calls this API in Error conditions.
		/// </summary>
        /// <remarks>
		///  This method stores the caller generated event tracing messages for error conditions with given error code.
		/// </remarks>
		/// <param name="logCompoment">Represents the component tag listed for log of the component as specified in parent enum LogComponent</param>
		/// <param name="message">Represents the logger message of type string to be logged</param>
		/// <param name="errorCode">Represents an error code a string for convenience reporting error codes</param>
		[Conditional("LOGGER")]
		public abstract void LogError(LogComponent logCompoment, string message, string errorCode);

		/// <summary>
		///  Logging API 
		/// </summary>
		/// <remarks>
		///  This method is called to log the exception.
		/// </remarks>
		/// <param name="logComponent">Represents the component tag listed for log of the component as specified in parent enum LogComponent</param>
		/// <param name="excep">Represents the actual instance of the exception caught by the client application</param>
		[Conditional("LOGGER")]
		public abstract void LogError(LogComponent logComponent, Exception excep);

		/// <summary>
		///  Caller calls this API in Info conditions.
		/// </summary>
		/// <remarks>
		///  This method stores the caller generated event tracing messages for Info conditions.
		/// </remarks>
		/// <param name="logCompoment">Represents the component tag listed for log of the component as specified in parent enum LogComponent</param>
		/// <param name="message">Represents the logger message of type string to be logged</param>
		[Conditional("LOGGER")]
		public abstract void LogInfo(LogComponent logCompoment, string message);

		/// <summary>
		///  Caller calls this API for conditions where the message uses string formatting, where
		///  variable numbers and types of arguments are logged
		/// </summary>
		/// <remarks>
		/// This api will store the caller generated event tracing messages for Info conditions.
		/// </remarks>
		/// <param name="logComponent">Represents the component tag listed for log of the component as specified in parent enum LogComponent</param>
        /// <param name="format">Message with substitutable variable place holders to be formatted using the corresponding arguments passed in params array</param>
        /// <param name="args">Represents an array of variable length arguments</param>
		[Conditional("LOGGER")]
		public abstract void LogInfo(LogComponent logComponent, string format, params object[] args);

		/// <summary>
		/// Caller calls this API in Trace conditions.
		/// </summary>
		/// <remarks>
		/// This method stores the caller generated event tracing messages for Trace conditions.
		/// </remarks>
		/// <param name="traceMode"> Represents if its method entry or exit</param>
		/// <param name="logCompoment">Represents the component tag listed for log of the component as specified in parent enum LogComponent</param>
		/// <param name="className">Represents the name of the class in the calling code for tracking of components</param>
		/// <param name="memberSignature">Represents the Method signature of the calling method for which debug trace is generated</param>
		/// <param name="objectId">Represents the instance id for the object that's trying to trace. ObjectId
		/// of the calling method's object</param>
		[Conditional("LOGGER")]
		public abstract void LogTrace(string traceMode, LogComponent logCompoment, string className, string memberSignature, int objectId);


		/// <summary>
		/// Caller calls this API in Trace conditions.
		/// </summary>
		/// <remarks>
		///  This method stores the caller generated event tracing messages for Trace conditions.
		/// </remarks>
		/// <param name="traceMode"> Represents if its method entry or exit</param>
		/// <param name="logComponent">Represents the component tag listed for log of the component as specified in parent enum LogComponent</param>
		/// <param name="className">Represents the name of the class in the calling code for tracking of components</param>
		/// <param name="memberSignature">Represents the Method signature of the calling method for which debug trace is generated</param>
		/// <param name="objectId">Represents the instance id for the object that's trying to trace. ObjectId
		/// of the calling method's object</param>
		/// <param name="message">Represents the debug trace message</param>
		[Conditional("LOGGER")]
		public abstract void LogTrace(string traceMode, LogComponent logComponent, string className, string memberSignature, int objectId,
																string message);

		/// <summary>
		/// Caller calls this API for trace conditions where the message uses string formatting, where
		/// variable numbers and types of arguments are logged
		/// </summary>
		/// <remarks>
		///  This method stores the caller generated event tracing messages for Trace conditions.
		/// </remarks>
		/// <param name="traceMode"> Represents if its method entry or exit</param>
		/// <param name="logComponent">Represents the component tag listed for log of the component as specified in parent enum LogComponent</param>
		/// <param name="className">Represents the name of the class in the calling code for tracking of components</param>
		/// <param name="memberSignature">Represents the Method signature of the calling method for which debug trace is generated</param>
		/// <param name="objectId">Represents the instance id for the object that's trying to trace. ObjectId
		/// of the calling method's object</param>
		/// <param name="argumentFormat">Represents the debug trace messages with format place holders for arguments that may be specified by user</param>
		/// <param name="args">Represents the agruments that are mapped to the place holders in argumentFormat</param>
		[Conditional("LOGGER")]
		public abstract void LogTrace(string traceMode, LogComponent logComponent, string className, string memberSignature, int objectId,
										string argumentFormat, params object[] args);

		/// <summary>
		///  Caller calls this API in Trace conditions.
		/// </summary>
		/// <remarks>
		///  This method stores the caller generated event tracing messages for Trace conditions.
		/// </remarks>
		/// <param name="traceMode"> Represents if its method entry or exit</param>
		/// <param name="logComponent">Represents the component tag listed for log of the component as specified in parent enum LogComponent</param>
		/// <param name="className">Represents the name of the class in the calling code for tracking of components</param>
		/// <param name="memberSignature">Represents the Method signature of the calling method for which debug trace is generated</param>
		/// <param name="objectId">Represents the instance id for the object that's trying to trace. ObjectId
		/// of the calling method's object</param>
		/// <param name="argumentFormat">Message with substitutable variable place holders to be formatted using the corresponding arguments passed in params array</param>
		/// <param name="arg0">Object to be traced with single parameter</param>
		[Conditional("LOGGER")]
		public abstract void LogTrace(string traceMode, LogComponent logComponent, string className, string memberSignature, int objectId,
										string argumentFormat, object arg0);

		/// <summary>
		/// Used for debugging a generic string or description as a specfic message.
		/// </summary>
		/// <remarks>
		///  This method stores the caller generated event tracing messages for debug conditions.
		/// </remarks>
		/// <param name="logCompoment">Represents the component tag listed for log of the component as specified in parent enum LogComponent</param>
		/// <param name="message">Message to be logged</param>
		[Conditional("LOGGER")]
		public abstract void LogDebug(LogComponent logCompoment, string message);

        /// <summary>
        /// Used for debugging a message that uses string formatting
        /// </summary>
		/// <remarks>
		///  This method stores the caller generated event tracing messages for debug conditions.
        /// </remarks>
		/// <param name="logCompoment">Represents the component tag listed for log of the component as specified in parent enum LogComponent</param>
		/// <param name="format">Message with substitutable variable place holders to be formatted using the corresponding arguments passed in params array</param>
		/// <param name="arg">Args passed ino to be substituted in the format string</param>
		[Conditional("LOGGER")]
		public abstract void LogDebug(LogComponent logCompoment, string format, params object[] arg);

		/// <summary>
		/// Used to print a buffer of variable length.
		/// </summary>
		/// <remarks>
		///  This method stores the caller generated event tracing messages for debug conditions.
		/// </remarks>
		/// <param name="logCompoment">Represents the component tag listed for log of the component as specified in parent enum LogComponent</param>
		/// <param name="characters">buffer</param>
		/// <param name="offset">Offset from the bytes to be read into buffer</param>
		/// <param name="length">Number of bytes to be read and displayed from the buffer</param>
		[Conditional("LOGGER")]
		public abstract void LogDebug(LogComponent logCompoment, byte[] characters, int offset, int length);
	}
	/// <summary>
    /// Constants used in logging class
	/// </summary>
	public sealed class LogConstants
	{
		/// <summary>
        /// Maximum length of a message to be logged by the client app
		/// </summary>
		public const int MaxLogtraceMsgLength = 500;
		/// <summary>
        /// Maximum number of chars of buffer containing hex values that can be logged 
		/// </summary>
		public const int MaxHexConvertMsgLength = 300;
		/// <summary>
        /// Maximum number of chars of buffer containing unicode values that can be logged
		/// </summary>
		public const int MaxAsciiConvertMsgLength = 100;
		/// <summary>
        /// Maximum length of an argument string
		/// </summary>
		public const int MaxArgstringMsgLength = 200;
	}
}
