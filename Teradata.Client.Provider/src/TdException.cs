using System;
using System.Data.Common;
using System.Text;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// The exception raised when the provider or the database reports an error. It carries the
    /// errors as a TdErrorCollection; the first error is the one that caused the exception.
    /// </summary>
    [Serializable]
    public sealed class TdException : DbException
    {
        private readonly TdErrorCollection _errors;

        /// <summary>
        /// Creates an exception from a StringTable message key. The message is the key's text
        /// formatted with args, and the error number is the one the table holds for the key.
        /// </summary>
        /// <param name="messageName">The StringTable key of the message.</param>
        /// <param name="args">Parameters used in formatting the message.</param>
        internal TdException(string messageName, params object[] args)
            : this(new TdError(messageName, args), null)
        {
        }

        /// <summary>
        /// Creates an exception from a StringTable message key, wrapping the exception that caused
        /// it. A messageName that the table does not hold is taken as the message itself.
        /// </summary>
        internal TdException(string messageName, Exception innerException)
            : this(new TdError(messageName), innerException)
        {
        }

        /// <summary>
        /// Creates an exception from a StringTable message key and its parameters, wrapping the
        /// exception that caused it.
        /// </summary>
        internal TdException(Exception innerException, string messageName, params object[] args)
            : this(new TdError(messageName, args), innerException)
        {
        }

        /// <summary>
        /// Creates an exception from a StringTable message key raised on behalf of another part
        /// (for example the logon security mechanisms), wrapping the exception that caused it.
        /// </summary>
        internal TdException(ErrorSource source, Exception innerException, string messageName, params object[] args)
            : this(new TdError(source, messageName, args), innerException)
        {
        }

        /// <summary>
        /// Creates an exception from an Error or Failure parcel returned by the database. A Failure
        /// means the transaction was rolled back.
        /// </summary>
        internal TdException(PclError pclError)
            : this(new TdError((int)pclError.StatementNo, pclError.ErrorCode, pclError.ErrorMsg, TdError.SOURCE_TERADATA, pclError is PclFailure), null)
        {
        }

        /// <summary>
        /// Creates an exception that carries a list of errors already gathered.
        /// </summary>
        internal TdException(TdErrorCollection errors)
            : base(null)
        {
            if (errors == null)
                throw new ArgumentNullException("errors");
            // An empty collection is refused because Errors[0] is read by the callers.
            if (errors.Count == 0)
                throw new ArgumentOutOfRangeException("errors");

            _errors = errors;
        }

        /// <summary>
        /// Creates an exception that carries the errors of another TdException, which becomes its
        /// inner exception (raised again from a new place).
        /// </summary>
        internal TdException(TdException exception)
            : base(null, exception)
        {
            _errors = exception.Errors;
        }

        private TdException(TdError error, Exception innerException)
            : base(null, innerException)
        {
            _errors = new TdErrorCollection();
            _errors.Add(error);
        }

        /// <summary>
        /// Gets the errors that make up this exception. Errors[0] is the main error.
        /// </summary>
        public TdErrorCollection Errors
        {
            get { return _errors; }
        }

        /// <summary>
        /// Gets the messages of all the errors, one a line, the main error first.
        /// </summary>
        public override string Message
        {
            get
            {
                StringBuilder message = new StringBuilder();
                foreach (TdError error in _errors)
                {
                    if (message.Length > 0)
                        message.AppendLine();
                    message.Append(error.Message);
                }
                return message.ToString();
            }
        }

        /// <summary>
        /// Gets the number of the main error.
        /// </summary>
        public int Number
        {
            get { return _errors[0].Number; }
        }

        /// <summary>
        /// Gets the statement number of the main error.
        /// </summary>
        public int StatementNumber
        {
            get { return _errors[0].StatementNumber; }
        }

        /// <summary>
        /// Gets whether any of the errors rolled the transaction back.
        /// </summary>
        public bool TxRolledBack
        {
            get
            {
                foreach (TdError error in _errors)
                {
                    if (error.TxRolledBack)
                        return true;
                }
                return false;
            }
        }
    }
}
