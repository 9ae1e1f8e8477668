using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Holds the value of a day-time interval (Day, Day To Hour ... Second) as a
    /// <see cref="TimeSpan"/> together with its null flag.
    /// </summary>
    /// <remarks>
    /// A default(InternalTimeIntervalAccessor) is not initialized. The interval types test
    /// <see cref="Initialized"/> and replace such an accessor with a non-null zero on first use.
    /// </remarks>
    [Serializable]
    internal struct InternalTimeIntervalAccessor
    {
        private TimeSpan _timespan;
        private bool _isNull;
        private bool _initialized;

        /// <summary>
        /// Creates a non-null accessor holding <paramref name="timespan"/>.
        /// </summary>
        internal InternalTimeIntervalAccessor(TimeSpan timespan)
            : this(timespan, false)
        {
        }

        /// <summary>
        /// Creates an accessor holding <paramref name="timespan"/> with the given null flag.
        /// </summary>
        internal InternalTimeIntervalAccessor(TimeSpan timespan, bool isNull)
        {
            _timespan = timespan;
            _isNull = isNull;
            _initialized = true;
        }

        /// <summary>
        /// The interval value. Setting it marks the accessor as initialized; the null flag is left
        /// as it is.
        /// </summary>
        internal TimeSpan Timespan
        {
            get
            {
                return _timespan;
            }
            set
            {
                _timespan = value;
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
