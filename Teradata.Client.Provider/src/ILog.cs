using System;
using System.Runtime.CompilerServices;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// This is the logging contract used across the provider. Each call is tagged with a
    /// LogComponent so output can be filtered by area.
    /// </summary>
    internal interface ILog
    {
        /// <summary>
        ///     Log information
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="logMsg">Log message</param>
        void LogInfo(LogComponent lc, String logMsg);

        /// <summary>
        ///     Log information
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="format">Format specifier</param>
        /// <param name="args">Array of arguments to use when formatting</param>
        void LogInfo(LogComponent lc, String format, params object[] args);

        /// <summary>
        ///     Log Warning  
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="logMsg">Log message</param>
        void LogWarning(LogComponent lc, String logMsg);

        /// <summary>
        ///     Log Warning
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="error">Te Error object</param>
        void LogWarning(LogComponent lc, TdError error);

        /// <summary>
        ///     Log Warning  
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="format">Format specifier</param>
        /// <param name="args">Array of arguments to use when formatting</param>
        void LogWarning(LogComponent lc, String format, params object[] args);

        /// <summary>
        ///     Log error  
        /// </summary>
        /// <param name="e">exception</param>
        void LogError(System.Exception e);

        /// <summary>
        ///     Log error  
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="logMsg">message</param>
        /// <param name="errorCode">error code</param>
        void LogError(LogComponent lc, string logMsg, string errorCode);

        /// <summary>
        ///     Log error
        /// </summary>
        /// <param name="LogComponent">Log Component</param>
        /// <param name="excep">exception</param>
        void LogError(LogComponent LogComponent, Exception excep);

        /// <summary>
        ///     Log debug information  
        /// </summary>
        /// <param name="lc">Log component</param>
        /// <param name="logMsg">Log message</param>
        void LogDebug(LogComponent lc, String logMsg);

        /// <summary>
        ///     Log debug information
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="format">Format specifier</param>
        /// <param name="arg">Array of arguments to use when formatting</param>
        void LogDebug(LogComponent lc, String format, params object[] arg);

        /// <summary>
        ///     returns { =>  lc | 0x... bytesize characters }
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="characters">Byte array</param>
        /// <param name="offset">Number of bytes to offset</param>
        /// <param name="length">Byte length</param>
        void LogDebug(LogComponent lc, byte[] characters, int offset, int length);

        /// <summary>
        ///     returns { => data | Action : [Encrypted | Plain Text | Plaintext] 0x... bytesize bytes | its-string-value }
        /// </summary>
        /// <param name="action">Action sent</param>
        /// <param name="encrypted">Has clear text support, if not encrypted text assumed</param>
        /// <param name="data">The data passed</param>
        /// <param name="offset">By default 0, offset to overlap the process </param>
        void LogData(String action, Boolean encrypted, byte[] data, int offset = 0);

        /////////////////////////// Enter Call ////////////////////////////////
        /// <summary>
        ///     Logs method enter trace statement.
        /// </summary>
        ///
        void LogTraceCallEnter(LogComponent lc, String softwareElement, String memberSignature, int objectId);

        /// <summary>
        ///     Logs a method enter trace statement.
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="softwareElement">Synonym of class name.</param>
        /// <param name="memberSignature">Method Name: The name of the originating method including formal args.</param>
        ///
        /// <param name="objectId">HashObjectCode: Sharing Object Identifier</param>
        /// <param name="argumentFormat">Format to use. SF/Required: Actual parameters being passed.</param>
        /// <param name="args">Array of arguments to use when formatting</param>
        ///
        void LogTraceCallEnter(LogComponent lc, String softwareElement, String memberSignature, int objectId,
            String argumentFormat, params Object[] args);

        /// <summary>
        ///         Logs function enter trace statement.
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="softwareElement">Synonym of class name.</param>
        /// <param name="memberSignature">Method Name: The name of the originating method including formal args.</param>
        ///
        /// <param name="objectId">HashObjectCode: Sharing Object Identifier</param>
        /// <param name="argumentFormat">Format to use. SF/Required: Actual parameters being passed.</param>
        /// <param name="arg0">Argument to use when formatting</param>
        ///
        void LogTraceCallEnter(LogComponent lc, String softwareElement, String memberSignature,
            int objectId, String argumentFormat, Object arg0);

        /// <summary>
        ///         Logs function enter trace statement.
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="softwareElement">Synonym of class name.</param>
        /// <param name="memberSignature">Method Name: The name of the originating method including formal args.</param>
        ///
        /// <param name="objectId">HashObjectCode: Sharing Object Identifier</param>
        /// <param name="argumentFormat">Format to use. SF/Required: Actual parameters being passed.</param>
        /// <param name="arg0">Argument to use when formatting</param>
        /// <param name="arg1">second Argument to use when formatting</param>
        ///
        void LogTraceCallEnter(LogComponent lc, String softwareElement, String memberSignature,
            int objectId, String argumentFormat, Object arg0, Object arg1);

        /// <summary>
        ///         Logs function enter trace statement.
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="softwareElement">Synonym of class name.</param>
        /// <param name="memberSignature">Method Name: The name of the originating method including formal args.</param>
        ///
        /// <param name="objectId">HashObjectCode: Sharing Object Identifier</param>
        /// <param name="argumentFormat">Format to use. SF/Required: Actual parameters being passed.</param>
        /// <param name="arg0">Argument to use when formatting</param>
        /// <param name="arg1">second Argument to use when formatting</param>
        /// <param name="arg2">Third Argument to use when formatting</param>
        ///
        void LogTraceCallEnter(LogComponent lc, String softwareElement,
            String memberSignature, int objectId, String argumentFormat,
            Object arg0, Object arg1, Object arg2);
        //////////////////////// Call Return ///////////////////////////////

        /// <summary>
        ///     Logs method Return trace statement.
        /// </summary>
        ///
        void LogTraceCallReturn(LogComponent lc, String softwareElement, String memberSignature, int objectId,
            String arguments);

        /// <summary>
        ///     Logs function return trace statement.
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="softwareElement">Synonym of class name.</param>
        /// <param name="memberSignature">Method Name: The name of the originating method including formal args.</param>
        ///
        /// <param name="objectId">HashObjectCode: Sharing Object Identifier</param>
        /// <param name="argumentFormat">Format to use. SF/Required: Actual parameters being passed.</param>
        /// <param name="args">Array of arguments to use when formatting</param>
        ///
        void LogTraceCallReturn(LogComponent lc, String softwareElement, String memberSignature,
            int objectId, String argumentFormat, params Object[] args);

        /// <summary>
        ///         Logs function return trace statement.
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="softwareElement">Synonym of class name.</param>
        /// <param name="memberSignature">Method Name: The name of the originating method including formal args.</param>
        ///
        /// <param name="objectId">HashObjectCode: Sharing Object Identifier</param>
        /// <param name="argumentFormat">Format to use. SF/Required: Actual parameters being passed.</param>
        /// <param name="arg0">Argument to use when formatting</param>
        ///
        void LogTraceCallReturn(LogComponent lc, String softwareElement, String memberSignature,
            int objectId, String argumentFormat, Object arg0);

        /// <summary>
        ///         Logs function return trace statement.
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="softwareElement">Synonym of class name.</param>
        /// <param name="memberSignature">Method Name: The name of the originating method including formal args.</param>
        ///
        /// <param name="objectId">HashObjectCode: Sharing Object Identifier</param>
        /// <param name="argumentFormat">Format to use. SF/Required: Actual parameters being passed.</param>
        /// <param name="arg0">Argument to use when formatting</param>
        /// <param name="arg1">second argument to use when formatting</param>
        ///
        void LogTraceCallReturn(LogComponent lc, String softwareElement, String memberSignature,
            int objectId, String argumentFormat, Object arg0, Object arg1);

        /// <summary>
        ///         Logs function return trace statement.
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="softwareElement">Synonym of class name.</param>
        /// <param name="memberSignature">Method Name: The name of the originating method including formal args.</param>
        ///
        /// <param name="objectId">HashObjectCode: Sharing Object Identifier</param>
        /// <param name="argumentFormat">Format to use. SF/Required: Actual parameters being passed.</param>
        /// <param name="arg0">Argument to use when formatting</param>
        /// <param name="arg1">second Argument to use when formatting</param>
        /// <param name="arg2">third argument to use when formatting</param>
        ///
        void LogTraceCallReturn(LogComponent lc, String softwareElement, String memberSignature,
            int objectId, String argumentFormat,
            Object arg0, Object arg1, Object arg2);

        /// <summary>
        ///     Logs method enter trace message.
        /// </summary>
        /// <param name="lc">Log Component</param>
        /// <param name="classname">class name.</param>
        /// <param name="objectId">HashObjectCode: Sharing Object Identifier</param>
        /// <param name="logMsg">message</param>
        void LogTraceMessage(LogComponent lc, String classname, int objectId, String logMsg);

        //////////////////External External Calls /////////////////////////////
        void LogTraceExternalCallEnter(LogComponent lc, String softwareElement, String memberSignature, int objectId);

        /// <summary>
        /// The External overloads mirror LogTraceCallEnter/Return for calls that leave the
        /// provider. The fixed-arity overloads let callers avoid allocating a params array.
        /// </summary>
        void LogTraceExternalCallEnter(LogComponent lc, String softwareElement, String memberSignature, int objectId,
            String argumentFormat, params Object[] args);

        void LogTraceExternalCallEnter(LogComponent lc, String softwareElement, String memberSignature,
            int objectId, String argumentFormat, Object arg0);

        void LogTraceExternalCallEnter(LogComponent lc, String softwareElement, String memberSignature,
            int objectId, String argumentFormat, Object arg0, Object arg1);

        void LogTraceExternalCallEnter(LogComponent lc, String softwareElement, String memberSignature,
            int objectId, String argumentFormat, Object arg0, Object arg1, Object arg2);

        /// <summary>
        /// This overload logs a return with no formatted value.
        /// </summary>
        void LogTraceExternalCallReturn(LogComponent LogComponent, String softwareElement, String method,
            int objectId);

        /// <summary>
        /// Here the return value is passed already formatted, as a string with its own format.
        /// </summary>
        void LogTraceExternalCallReturn(LogComponent lc, String softwareElement, String memberSignature,
            int objectId, String retformat, String retval);

        void LogTraceExternalCallReturn(LogComponent lc, String softwareElement, String memberSignature,
            int objectId, String argumentFormat, params Object[] args);

        void LogTraceExternalCallReturn(LogComponent lc, String softwareElement, String memberSignature,
            int objectId, String argumentFormat, Object arg0);

        void LogTraceExternalCallReturn(LogComponent lc, String softwareElement, String memberSignature,
            int objectId, String argumentFormat, Object arg0, Object arg1);

        void LogTraceExternalCallReturn(LogComponent lc, String softwareElement, String memberSignature,
            int objectId, String argumentFormat, Object arg0, Object arg1, Object arg2);
    }
}
