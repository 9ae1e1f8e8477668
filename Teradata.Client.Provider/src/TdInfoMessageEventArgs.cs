using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Carries a collection of errors or warnings as event data.
    /// </summary>
    public sealed class TdInfoMessageEventArgs : EventArgs
    {
        private TdErrorCollection _errors;

        // the ctor is internal, so only this library can create this object
        internal TdInfoMessageEventArgs(TdErrorCollection errors)
        {
            if (errors == null)
                throw new ArgumentNullException("errors");
            // An empty collection is refused because Message, Number and Source read element 0.
            if (errors.Count == 0)
                throw new ArgumentOutOfRangeException("errors");

            _errors = errors;
        }

        /// <summary>
        /// Gets the collection of warnings sent from the database.
        /// </summary>
        public TdErrorCollection Errors
        {
            get { return _errors; }
        }

        /// <summary>
        /// Gets the text of the first error message.
        /// </summary>
        public string Message
        {
            get { return _errors[0].Message; }
        }

        /// <summary>
        /// Gets a number that identifies the type of error.
        /// </summary>
        public int Number
        {
            get { return _errors[0].Number; }
        }

        /// <summary>
        /// Gets the name of the Teradata Database Driver that generated the error.
        /// </summary>
        public string Source
        {
            get { return _errors[0].Source; }
        }
    }
}
