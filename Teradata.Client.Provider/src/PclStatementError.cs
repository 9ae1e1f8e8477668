/*
 * Sealed statement-error form of PclError that adds no fields. Both public constructors pass
 * straight through to the base, and CreateInstance builds one from a reader, ignoring the session
 * context.
 */
using System;

namespace Teradata.Client.Provider
{
    internal sealed class PclStatementError : PclError
    {
        PclStatementError()
        {
        }

        public PclStatementError(ParcelReader reader)
            : base(reader)
        {
        }

        public PclStatementError(UInt32 statementNumber, UInt32 info, UInt16 errorCode, UInt32 errorMessageLength, string errorMessage)
            : base(statementNumber, info, errorCode, errorMessageLength, errorMessage)
        {
        }

        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclStatementError(reader);
        }
    }
}
