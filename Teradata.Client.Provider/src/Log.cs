/*
 * Declares the abstract logging contract for the provider: info, warning, error and debug
 * messages, plus entry and exit traces for internal and external calls, each tagged with a
 * LogComponent. Concrete subclasses supply the output, and callers invoke these members through a
 * Log reference. Every member carries Conditional("LOGGER"), so when a calling file is compiled
 * without that symbol, the compiler removes the call and never evaluates its argument expressions.
 * The class holds no state and needs no call order.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Being internal and abstract, it can only be derived from and called inside this assembly and
    /// is never instantiated itself.
    /// </summary>
    internal abstract class Log
    {
        [Conditional("LOGGER")]
        public abstract void LogInfo(LogComponent lc, string message);

        /// <summary>
        /// Format overloads take a composite format string and a params array, which is allocated
        /// for every compiled call that reaches them.
        /// </summary>
        [Conditional("LOGGER")]
        public abstract void LogInfo(LogComponent lc, string format, params object[] args);

        [Conditional("LOGGER")]
        public abstract void LogWarning(LogComponent lc, string message);

        [Conditional("LOGGER")]
        public abstract void LogWarning(LogComponent lc, string format, params object[] args);

        /// <summary>
        /// The only error overload with no LogComponent, so the implementation chooses the
        /// component for a bare exception.
        /// </summary>
        [Conditional("LOGGER")]
        public abstract void LogError(Exception e);

        [Conditional("LOGGER")]
        public abstract void LogError(LogComponent lc, string message, string errorCode);

        /// <summary>
        /// The TdError overload lets an implementation pull code and text from the error object
        /// instead of the caller splitting them out.
        /// </summary>
        [Conditional("LOGGER")]
        public abstract void LogError(LogComponent lc, TdError error);

        [Conditional("LOGGER")]
        public abstract void LogError(LogComponent LogComponent, Exception excep);

        [Conditional("LOGGER")]
        public abstract void LogDebug(LogComponent lc, string message);

        [Conditional("LOGGER")]
        public abstract void LogDebug(LogComponent lc, string format, params object[] arg);

        /// <summary>
        /// Takes a raw byte buffer with an offset and length selecting the slice to log; range
        /// checking is left to the implementation.
        /// </summary>
        [Conditional("LOGGER")]
        public abstract void LogDebug(LogComponent lc, byte[] characters, int offset, int length);

        [Conditional("LOGGER")]
        public abstract void LogTraceCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId);

        /// <summary>
        /// With one, two or three trailing objects, C# prefers the fixed arg0..arg2 overloads below
        /// over this params form, because a normal-form match beats an expanded params match, so no
        /// array is built; four or more arguments bind here.
        /// </summary>
        [Conditional("LOGGER")]
        public abstract void LogTraceCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, params object[] args);

        [Conditional("LOGGER")]
        public abstract void LogTraceCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0);

        [Conditional("LOGGER")]
        public abstract void LogTraceCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1);

        [Conditional("LOGGER")]
        public abstract void LogTraceCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1, object arg2);

        /// <summary>
        /// Return traces mirror the enter overloads one for one, so an enter and its return can
        /// share the same softwareElement, memberSignature and objectId.
        /// </summary>
        [Conditional("LOGGER")]
        public abstract void LogTraceCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId);

        /// <summary>
        /// Takes an already built string rather than a format, so a five-argument call ending in a
        /// string binds here.
        /// </summary>
        [Conditional("LOGGER")]
        public abstract void LogTraceCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string arguments);

        [Conditional("LOGGER")]
        public abstract void LogTraceCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, params object[] args);

        [Conditional("LOGGER")]
        public abstract void LogTraceCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0);

        [Conditional("LOGGER")]
        public abstract void LogTraceCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1);

        [Conditional("LOGGER")]
        public abstract void LogTraceCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1, object arg2);

        /// <summary>
        /// Generic trace line; traceMode tells whether it is a method entry or exit. The
        /// formatted overloads format argumentFormat with the arguments.
        /// </summary>
        [Conditional("LOGGER")]
        public abstract void LogTrace(string traceMode, LogComponent lc, string className, string memberSignature, int objectId);

        /// <summary>
        /// Takes a finished message; the seven-parameter overloads below format argumentFormat
        /// instead.
        /// </summary>
        [Conditional("LOGGER")]
        public abstract void LogTrace(string traceMode, LogComponent lc, string className, string memberSignature, int objectId, string message);

        [Conditional("LOGGER")]
        public abstract void LogTrace(string traceMode, LogComponent lc, string className, string memberSignature, int objectId, string argumentFormat, params object[] args);

        [Conditional("LOGGER")]
        public abstract void LogTrace(string traceMode, LogComponent lc, string className, string memberSignature, int objectId, string argumentFormat, object arg0);

        /// <summary>
        /// A free-form line keyed by class name and object id, with no trace mode or member
        /// signature.
        /// </summary>
        [Conditional("LOGGER")]
        public abstract void LogTraceMessage(LogComponent lc, string classname, int objectId, string message);

        /// <summary>
        /// External-call traces parallel LogTraceCallEnter and LogTraceCallReturn with identical
        /// parameter shapes, kept separate so implementations can mark calls that leave the
        /// provider.
        /// </summary>
        [Conditional("LOGGER")]
        public abstract void LogTraceExternalCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId);

        [Conditional("LOGGER")]
        public abstract void LogTraceExternalCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, params object[] args);

        [Conditional("LOGGER")]
        public abstract void LogTraceExternalCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0);

        [Conditional("LOGGER")]
        public abstract void LogTraceExternalCallEnter(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1);

        [Conditional("LOGGER")]
        public abstract void LogTraceExternalCallEnter(
            LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1, object arg2);

        [Conditional("LOGGER")]
        public abstract void LogTraceExternalCallReturn(LogComponent LogComponent, string softwareElement, string method, int objectId);

        /// <summary>
        /// A call passing two strings after objectId binds here rather than to the object arg0
        /// overload below, since string is the more specific parameter type.
        /// </summary>
        [Conditional("LOGGER")]
        public abstract void LogTraceExternalCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string retformat, string retval);

        [Conditional("LOGGER")]
        public abstract void LogTraceExternalCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, params object[] args);

        [Conditional("LOGGER")]
        public abstract void LogTraceExternalCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0);

        [Conditional("LOGGER")]
        public abstract void LogTraceExternalCallReturn(LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1);

        [Conditional("LOGGER")]
        public abstract void LogTraceExternalCallReturn(
            LogComponent lc, string softwareElement, string memberSignature, int objectId, string argumentFormat, object arg0, object arg1, object arg2);
    }
}
