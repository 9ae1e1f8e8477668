namespace Teradata.Net.Security
{
    using System;

    /// <summary>Response Object back from Client Authentication Requests</summary>
    /// <remarks>
    /// <para>
    /// The Client Authentication Request progresses through a number of distinct state
    /// transitions while building and parsing the authentication protocol tokens.  This
    /// class provides a proper means for reporting the results of a request.
    /// </para>
    /// <para>
    /// Properties are provided to evaluate whether the response is populated with actual
    /// data pertaining to the request or an error message.  If it contains an error we
    /// have two possible structures.  We include a human-readable message structure to allow
    /// a client to popup, write to log, or append to any collection messages.
    /// </para>
    /// <para>
    /// The ErrorNumber contains the internal error identifier pertaining to the error message.
    /// This is useful for debugging fixes/enhancements to the security service.
    /// </para>
    /// </remarks>
    public sealed class PridevikClientAuthenticationResponse
    {
        /// <summary>
        /// A new response reports success with no error and no data until the caller sets these
        /// fields.
        /// </summary>
        private bool _success = true;
        private string _errorMessage = null;
        /// <summary>
        /// Null means there is no error number, as opposed to the number 0.
        /// </summary>
        private Nullable<int> _errorNumber = null;
        /// <summary>
        /// The array is stored and returned by reference, not copied, so changes made by the caller
        /// are visible through this property.
        /// </summary>
        private Byte[] _authenticationData = null;

        /// <summary>Indicates whether the request completed without error</summary>
        public bool Success
        {
            get
            {
                return _success;
            }
            set
            {
                _success = value;
            }
        }

        /// <summary>The Error Message</summary>
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                _errorMessage = value;
            }
        }

        /// <summary>The Error Number</summary>
        public Nullable<int> ErrorNumber
        {
            get
            {
                return _errorNumber;
            }
            set
            {
                _errorNumber = value;
            }
        }

        /// <summary>The Security blob</summary>
        public Byte[] AuthenticationData
        {
            get
            {
                return _authenticationData;
            }
            set
            {
                _authenticationData = value;
            }
        }
    }
}
