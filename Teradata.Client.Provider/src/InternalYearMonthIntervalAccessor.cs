using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Holds the value of a year-month interval (Year, Year To Month, Month) as a total number of
    /// months together with its null flag.
    /// </summary>
    /// <remarks>
    /// A default(InternalYearMonthIntervalAccessor) is not initialized. The interval types test
    /// <see cref="Initialized"/> and replace such an accessor with a non-null zero on first use.
    /// </remarks>
    [Serializable]
    internal struct InternalYearMonthIntervalAccessor
    {
        private int _months;
        private bool _isNull;
        private bool _initialized;

        /// <summary>
        /// Creates an accessor holding <paramref name="months"/> with the given null flag.
        /// </summary>
        internal InternalYearMonthIntervalAccessor(int months, bool isNull)
        {
            _months = months;
            _isNull = isNull;
            _initialized = true;
        }

        /// <summary>
        /// The total number of months. Setting it marks the accessor as initialized; the null flag
        /// is left as it is.
        /// </summary>
        internal int Months
        {
            get
            {
                return _months;
            }
            set
            {
                _months = value;
                _initialized = true;
            }
        }

        /// <summary>
        /// True when the interval holds the SQL NULL value.
        /// </summary>
        internal bool IsNull
        {
            get
            {
                return _isNull;
            }
            set
            {
                _isNull = value;
                _initialized = true;
            }
        }

        /// <summary>
        /// False only for a default-constructed accessor that no constructor or setter has touched.
        /// </summary>
        internal bool Initialized
        {
            get
            {
                return _initialized;
            }
        }

        /// <summary>
        /// Throws when the interval is null; <paramref name="intervalType"/> names the interval in
        /// the message.
        /// </summary>
        internal void AssertIsNotNull(string intervalType)
        {
            IntervalUtility.AssertIsNotNull(_isNull, intervalType);
        }
    }
}
