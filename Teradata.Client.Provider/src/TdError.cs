using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Holds the source, number and message of a single error or warning.
    /// </summary>
    [Serializable]
    public sealed class TdError
    {
        internal const string SOURCE_PROVIDER = ".NET Data Provider for Teradata";
        internal const string SOURCE_TERADATA = "Teradata Database";
        internal const string SOURCE_CLI = "Call-Level Interface, Version 2";
        internal const string SOURCE_SOCKET = "Network Socket";
        internal const string SOURCE_PRIDEVIK = "Logon Security Mechanism";

        private string _message;
        private string _source;
        private int _number;
        private int _statementNumber;
        private bool _txRolledBack;

        internal TdError()
        {
            // Defaults describe an error raised by the provider itself: empty message, number 0
            // and statement 0.
            _message = String.Empty;
            _number = 0;
            _source = SOURCE_PROVIDER;
            _statementNumber = 0;
            _txRolledBack = false;
        }

        /// <summary>
        /// Creates a TdError from a resource and optional parameters.
        /// </summary>
        /// <remarks>
        /// The message is the StringTable text of resourceKey formatted with the parameters, and
        /// the number is the integer stored under resourceKey + "Number" (0 when there is none).
        /// A key that the table does not hold is taken as the message text itself.
        /// </remarks>
        /// <param name="resourceKey">The key of the resource on which to construct the message.</param>
        /// <param name="parameters">Parameters used in formatting the message.</param>
        internal TdError(string resourceKey, params object[] parameters): this()
        {
            if (null == StringTable.Instance.GetString(resourceKey))
            {
                _message = resourceKey;
            }
            else
            {
                _message = StringTable.Instance.GetString(resourceKey, parameters);
                _number = StringTable.Instance.GetInt32(resourceKey + "Number");
            }
        }

        /// <summary>
        /// Creates a TdError from a resource and optional parameters, raised on behalf of the
        /// given source.
        /// </summary>
        /// <param name="source">The part that raised the error.</param>
        /// <param name="resourceKey">The key of the resource on which to construct the message.</param>
        /// <param name="parameters">Parameters used in formatting the message.</param>
        internal TdError(ErrorSource source, string resourceKey, params object[] parameters): this(resourceKey, parameters)
        {
            _source = GetSourceName(source);
        }

        /// <summary>
        /// Creates a TdError whose source is given as an ErrorSource.
        /// </summary>
        /// <param name="source">The part that raised the error.</param>
        /// <param name="number">The integer number value of the error being reported.</param>
        /// <param name="message">The variable data for the error.</param>
        /// <param name="statementNumber">The StatementNumber of the request causing the error.</param>
        /// <param name="txRolledBack">If true, the transaction was rolled back.</param>
        internal TdError(ErrorSource source, int number, string message, int statementNumber, bool txRolledBack)
            : this(statementNumber, number, message, GetSourceName(source), txRolledBack)
        {
        }

        /// <summary>
		/// Creates a TdError from SQLSTATE and Message information. Used by IErrorInfo processing.
		/// </summary>
		/// <param name="statementNumber">The StatementNumber of the request cuasing the exception.</param>
		/// <param name="number">The integer number value of the error being reported.</param>
		/// <param name="message">The variable data for the error.</param>
		/// <param name="source">TThe source of the error, typically SOURCE_TERADATA.</param>
		/// <param name="txRolledBack">If true, the transaction was rolled back.</param>
        internal TdError(int statementNumber, int number, string message, string source, bool txRolledBack)
        {
            _message = message;
            _number = number;
            _source = source;
            _statementNumber = statementNumber;
            _txRolledBack = txRolledBack;
        }

        /// <summary>
        /// Gets the text of the error message.
        /// </summary>
        public string Message
        {
            // Message returns the whole ToString text, source and number included, not just the
            // stored message.
            get { return ToString(); }
        }

        /// <summary>
        /// Gets a number that identifies the type of error.
        /// </summary>
        public int Number
        {
            get { return _number; }
        }

        /// <summary>
        /// Gets the name of the Teradata Database Driver that generated the error.
        /// </summary>
        public string Source
        {
            get { return _source; }
        }

        /// <summary>
        /// Gets the statement number that was being executed when the error was generated.
        /// </summary>
        public int StatementNumber
        {
            get { return _statementNumber; }
        }

        /// <summary>
        /// Gets if the transaction was rolled back due to the error.
        /// </summary>
        public bool TxRolledBack
        {
            get { return _txRolledBack; }
        }

        /// <summary>
        /// Gets the source name of an ErrorSource.
        /// </summary>
        internal static string GetSourceName(ErrorSource source)
        {
            switch (source)
            {
                case ErrorSource.Teradata:
                    return SOURCE_TERADATA;
                case ErrorSource.Socket:
                    return SOURCE_SOCKET;
                case ErrorSource.Pridevik:
                    return SOURCE_PRIDEVIK;
                default:
                    return SOURCE_PROVIDER;
            }
        }

        /// <summary>
		/// Gets the full concatenation of the source, number and message of the error. The default accessor of the object.
		/// </summary>
		/// <returns>The TdError string.</returns>
		public override string ToString()
		{
			// For example source "Teradata Database", number 3807 and message "x" give "[Teradata
			// Database] [3807] x".
			return String.Format("[{0}] [{1}] {2}", Source, Number, _message);
		}
    }
}
