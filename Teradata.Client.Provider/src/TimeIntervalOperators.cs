using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Range check of a day-time interval type. It returns its argument when the value is inside
    /// the range of the type and throws <see cref="OverflowException"/> otherwise. Each interval
    /// type hands its ValidateTimeSpan method to <see cref="TimeIntervalOperators"/>.
    /// </summary>
    internal delegate TimeSpan restriction(TimeSpan value);

    /// <summary>
    /// Arithmetic shared by the day-time interval types. Each operation returns null when an
    /// operand is null, otherwise the result after it has passed the type's restriction.
    /// </summary>
    internal static class TimeIntervalOperators
    {
        internal const string TypeName = "TimeIntervalOperators";

        /// <summary>
        /// Sum of two intervals. TimeSpan overflow and the type's range both give
        /// <see cref="OverflowException"/>.
        /// </summary>
        internal static TimeSpan? op_Add(InternalTimeIntervalAccessor left, InternalTimeIntervalAccessor right, restriction validate)
        {
            if (left.IsNull || right.IsNull)
            {
                return null;
            }

            TimeSpan result;
            try
            {
                result = left.Timespan + right.Timespan;
            }
            catch (OverflowException oe)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalArgumentsOutOfRange"), oe));
            }

            return validate(result);
        }

        /// <summary>
        /// Difference of two intervals.
        /// </summary>
        internal static TimeSpan? op_Subtract(InternalTimeIntervalAccessor left, InternalTimeIntervalAccessor right, restriction validate)
        {
            if (left.IsNull || right.IsNull)
            {
                return null;
            }

            TimeSpan result;
            try
            {
                result = left.Timespan - right.Timespan;
            }
            catch (OverflowException oe)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalArgumentsOutOfRange"), oe));
            }

            return validate(result);
        }

        /// <summary>
        /// Interval multiplied by an integer. The product is computed on ticks with overflow
        /// checking.
        /// </summary>
        internal static TimeSpan? op_Multiply(InternalTimeIntervalAccessor interval, int value, restriction validate)
        {
            if (interval.IsNull)
            {
                return null;
            }

            long ticks;
            try
            {
                ticks = checked(interval.Timespan.Ticks * value);
            }
            catch (OverflowException oe)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalArgumentsOutOfRange"), oe));
            }

            return validate(new TimeSpan(ticks));
        }

        /// <summary>
        /// Interval divided by an integer. The quotient of the ticks truncates toward zero. A zero
        /// divisor on a non-null interval throws <see cref="DivideByZeroException"/>.
        /// </summary>
        internal static TimeSpan? op_Divide(InternalTimeIntervalAccessor interval, int value, restriction validate)
        {
            if (interval.IsNull)
            {
                return null;
            }

            if (value == 0)
            {
                throw UtlTrace.TraceException(new DivideByZeroException(StringTable.Instance.GetString("TdIntervalDivideByZero")));
            }

            return validate(new TimeSpan(interval.Timespan.Ticks / value));
        }
    }
}
