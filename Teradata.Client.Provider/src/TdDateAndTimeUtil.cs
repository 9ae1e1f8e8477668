/*
 * Validates Teradata date and time arguments and does the tick, fraction and scale arithmetic and
 * string slicing used to build and parse those values. The Assert methods each test one rule and
 * throw a traced exception with a localized message when it fails. The Calculate and Adjust
 * methods form a chain: RemoveDaysFromTimeSpan calls AdjustToMaxScale, which calls AdjustForScale,
 * which uses CalculateFractionOfSecond and CalculateScaleOfTimestamp to cut ticks down to a given
 * count of fractional digits. The string helpers pull sub-seconds, UTC offsets and quoted literals
 * out of text. All state is static read-only constants, so the methods need no call order beyond
 * the chain above.
 */
using System;
using System.Text;
using System.Globalization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Utility class.
    /// </summary>
    internal class TdDateAndTimeUtil
    {
        public TdDateAndTimeUtil() { }
        //
        // TTU 12 data types
        //
		public static readonly String[] fractionFormat = { "", "f", "ff", "fff",
			"ffff", "fffff", "ffffff" };

        // Signs that may start a utc offset
        public static readonly Char[] UTC_SIGN = { '+', '-' };

        // Utc offset range constants
        public static readonly TimeSpan MIN_UTC_OFFSET = new TimeSpan(0, -12, -59, 0);
        /// <summary>
        /// Offsets are accepted from -12:59 through +13:00 inclusive; AssertUtcOffset enforces this
        /// range.
        /// </summary>
        public static readonly TimeSpan MAX_UTC_OFFSET = new TimeSpan(0, 13, 0, 0);
        public static readonly TimeSpan ZERO_UTC_OFFSET = new TimeSpan(0, 0, 0);

        //
        // Time Class
        //
        // Inequality constants
        public const Int32 RC_LESS_THAN = -1;
        /// <summary>
        /// Three-way comparison results: less than, equal and greater than map to -1, 0 and 1.
        /// </summary>
        public const Int32 RC_EQUAL = 0;
        public const Int32 RC_GREATER_THAN = 1;

        // Time range constants
        public const Int32 MIN_HOUR = 0;
        public const Int32 MAX_HOUR = 23;
        public const Int32 MIN_MINUTE = 0;
        public const Int32 MAX_MINUTE = 59;
        public const Int32 MIN_SECOND = 0;
        public const Int32 MAX_SECOND = 59;

        // Scale constants
        public const Int32 MAX_SCALE = 6;
        /// <summary>
        /// A scale is a count of fractional-second digits, so 0 means whole seconds and MAX_SCALE
        /// (6) means microseconds.
        /// </summary>
        public const Int32 MIN_SCALE = 0;

        // Microsecond range and scale constants
        public const Int32 MAX_MSECOND = 999999;
        public const Int32 MIN_MSECOND = 0;
        public const Int32 MAX_MSECOND_SCALE = 6;
        /// <summary>
        /// One microsecond is 10 ticks of 100 nanoseconds, which is why the fraction helpers
        /// multiply microseconds by powers of ten to get ticks.
        /// </summary>
        public const Int32 TICKSPERMICROSECOND = 10;

        public const String SUBSECOND_SEPARATOR = ".";
        public const String DEFAULT_DATE_FORMAT = "yyyy-MM-dd";
        private const long MAX_FRACTION = 999999;
        /// <summary>
        /// 24 * 3600 * 10^7 ticks; used to strip whole days from a span and to wrap a time into a
        /// single day.
        /// </summary>
        public const long TICKS_IN_DAY = 864000000000;

        //-----------------------------------------------------------------------
        /// <summary>
        ///     <para>Asserts compliance with scale requirements for time type 
        ///     values.</para>
        /// </summary>
        /// <param name="scale"><para>Time type values scale.</para>
        /// </param>
        /// <param name="valueType">
        ///     <para>String with data type name.</para>
        /// </param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        ///     <para><paramref name="scale"/> is out of bounds.</para>
        /// </exception>
        //-----------------------------------------------------------------------
        public static void AssertScale(Int32 scale, String valueType)
        {
            // Both bounds are inclusive, so scales 0 through 6 pass.
            if ((scale < MIN_SCALE) || (scale > MAX_SCALE))
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString ("TdDateAndTimeArgumentsOutOfRange", valueType)));
            }
        }


        /// <summary>
        /// 	<para>Asserts compliance with utc offsets allowed.</para>
        /// </summary>
        /// <param name="utcOffset">
        ///     <para>Time type values utcOffset.</para>
        /// </param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        ///     <para><paramref name="utcOffset"/> is out of bounds.</para>
        /// </exception>
        public static void AssertUtcOffset(TimeSpan utcOffset)
        {
            // The range is tested first, so an out-of-range offset raises
            // ArgumentOutOfRangeException even when it also has seconds.
            if ((utcOffset > TdDateAndTimeUtil.MAX_UTC_OFFSET) || 
                (utcOffset < TdDateAndTimeUtil.MIN_UTC_OFFSET))
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString ("TdDateAndTimeArgumentsOutOfRange", "TdTimestampWithTimeZone")));
            }

            // Offsets must be whole minutes: +05:30 passes, while +05:30:15 fails here with an
            // ArgumentException.
            if ((utcOffset.Seconds != 0) || (utcOffset.Milliseconds != 0))
            {
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdDateAndTimeWholeMinutes")));
            }
        }


	/// <summary>
        ///     <para>Asserts compliance with hour, minute and second components of a 
        ///     time value.</para>
        /// </summary>
        /// <param name="hour">
        ///     <para>The hour component of a time type.</para>
        /// </param>
        /// <param name="minute">
        ///     <para>The minute component of a day type.</para>
        /// </param>
        /// <param name = "second">
        ///     <para>The second component of a day type.</para>
        /// </param>
        /// <param name = "valueType">
        ///     <para>String with data type name.</para>
        /// </param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        ///     <para>Any of the three input parameters is out of bounds.</para>
        /// </exception>
        public static void AssertTimeComponents(Int32 hour, Int32 minute, 
            Int32 second, String valueType)
        {
            if ((hour > MAX_HOUR) || (minute > MAX_MINUTE) || (second > 
		MAX_SECOND) || (hour < 0) || (minute < 0) || (second < 0))
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString ("TdDateAndTimeArgumentsOutOfRange", valueType)));
            }
        }


        /// <summary>
        ///     <para>Asserts that a time value is not negative and lies within 
        ///     one day.</para>
        /// </summary>
        /// <param name="value">
        ///     <para>The time component.</para>
        /// </param>
        /// <param name = "valueType">
        ///     <para>String with data type name.</para>
        /// </param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        ///     <para>The time component parameter is out of bounds.</para>
        /// </exception>
        public static void AssertTime(TimeSpan value, String valueType)
        {
            // Days > 0 means 24 hours or more, so only spans from zero up to just under one day
            // pass.
            if ((value.Ticks < 0) || (value.Days > 0))
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString("TdDateAndTimeArgumentsOutOfRange", valueType)));
            }
        }


        /// <summary>
        ///     <para>Asserts that a timestamp adjusted by a utc offset stays within 
        ///     the valid range.</para>
        /// </summary>
        /// <param name="timestamp">
        ///     <para>The timestamp.</para>
        /// </param>
        /// <param name = "utcOffset">
        ///     <para>The utc offset.</para>
        /// </param>
        /// <param name = "valueType">
        ///     <para>String with data type name.</para>
        /// </param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        ///     <para>The adjusted timestamp is out of bounds.</para>
        /// </exception>
        public static void AssertUtcTime(DateTime timestamp, TimeSpan utcOffset, 
            String valueType)
        {
            try
            {
                // The result is discarded; the call only serves to make DateTime raise
                // ArgumentOutOfRangeException when shifting by the offset leaves its range, e.g.
                // DateTime.MinValue with an offset of +01:00.
                timestamp.Subtract(utcOffset);
            }
            catch(ArgumentOutOfRangeException caughtException)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString ("TdDateAndTimeArgumentsOutOfRange", valueType), caughtException));
            }
        }


        /// <summary>
        ///     <para>Asserts compliance with the microsecond component of a 
        ///     time value.</para>
        /// </summary>
        /// <param name="microsecond">
        ///     <para>The microsecond component.</para>
        /// </param>
        /// <param name = "valueType">
        ///     <para>String with data type name.</para>
        /// </param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        ///     <para>The microsecond component parameter is out of bounds.</para>
        /// </exception>
        public static void AssertMicrosecond(Int32 microsecond, String valueType)
        {
            if ((microsecond < 0) || (microsecond > System.Math.Pow(10, MAX_SCALE)))
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString ("TdDateAndTimeArgumentsOutOfRange", valueType)));
            }
        }


        /// <summary>
        /// An empty string is reported as a FormatException, the same kind parse failures raise,
        /// rather than as an argument error.
        /// </summary>
        public static void AssertEmptyString(String value, String valueType)
        {
            if (value.Length == 0)
            {
                throw UtlTrace.TraceException(new FormatException (StringTable.Instance.GetString ("TdDateAndTimeBadStringFormat", valueType)));
            }
        }

        /// <summary>
        /// Throws FormatException when the string has more than two '.' characters, and the
        /// sub-second error when the digits after the last of at most two dots have more than six
        /// significant places.
        /// </summary>
        public static void AssertValidSubSecondsInString(String value, String dtType)
        {
            Int32 decimalCharIndex = 0;
            Int32[] decimalPos = new Int32[4] { -1, -1, -1, -1 };
            Int32 separatorCount = 0;

            // Records the positions of up to four dots, each search starting just past the
            // previous hit; on break, separatorCount equals the number found, and it reaches 4
            // only when four dots exist.
            for (separatorCount = 0; separatorCount <= 3; separatorCount++)
            {
                decimalPos[separatorCount] = value.IndexOf (TdDateAndTimeUtil.SUBSECOND_SEPARATOR, (separatorCount == 0) ? 0 : decimalPos[separatorCount-1]+1, System.StringComparison.Ordinal);
                if (decimalPos[separatorCount] == -1)
                {
                    break;
                }
            }

            // Three or more dots cannot be a valid value, so the string is rejected before any
            // fraction is examined.
            if (separatorCount > 2)
            {
                throw UtlTrace.TraceException(new FormatException (StringTable.Instance.GetString ("TdDateAndTimeBadStringFormat", dtType)));
            }

            if (decimalPos[0] == -1)
            {
                return;
            }
            else if (separatorCount == 1)
            {
                decimalCharIndex = decimalPos[0];
            }
            else
            {
                // This branch is reached only with two '.' found, and the second '.' starts the
                // sub-seconds.
                decimalCharIndex = decimalPos[1];
            }

            // Everything after the chosen dot is taken, trimmed only at the end, so any characters
            // that follow the digits also count toward the length.
            StringBuilder subSeconds = new StringBuilder (value.Substring (decimalCharIndex + 1).TrimEnd ());
            Int32 subSecondLength = subSeconds.Length - 1;

            // Walks back past trailing zeros; subSecondLength ends at the index of the last
            // non-zero character, or -1 if none.
            for (; subSecondLength >= 0; subSecondLength--)
            {
                if (subSeconds[subSecondLength] != '0')
                {
                    break;
                }
            }

            // An all-zero or empty fraction is always acceptable, e.g. ".0000000" passes despite
            // having seven digits.
            if (subSecondLength == -1)
            {
                return;
            }
            else if (subSeconds.ToString (0, (subSecondLength + 1)).Length > MAX_SCALE)
            {
                throw UtlTrace.TraceException(new FormatException (StringTable.Instance.GetString ("TdDateAndTimeInvalidSubSeconds")));
            }

        }
        #region Utility Functions

        /// <summary>
        /// Takes a fraction in ticks (0 to 9,999,999 per second) and returns how many decimal
        /// digits it needs, from 0 to 7. The first power of ten that leaves a non-zero remainder
        /// decides the count: 1,234,000 ticks is a multiple of 1,000 but not of 10,000, giving 4.
        /// </summary>
        public static int CalculateScaleOfTimestamp(Int64 fraction)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TdTimestampWithTimeZone", "public static Int32 CalculateScaleOfTimestamp(Int64 fraction)", 0, "fraction = {0}", fraction);

            Int32 returnValue;

            // A non-zero fraction that passes every test is a whole multiple of 10^6, such as
            // 5,000,000 (0.5 s), which needs one digit.
            if (fraction == 0) returnValue = 0;
            else if ((fraction % UtlConstants.TenToPowerN_Int32[1]) > 0) returnValue = 7;
            else if ((fraction % UtlConstants.TenToPowerN_Int32[2]) > 0) returnValue = 6;
            else if ((fraction % UtlConstants.TenToPowerN_Int32[3]) > 0) returnValue = 5;
            else if ((fraction % UtlConstants.TenToPowerN_Int32[4]) > 0) returnValue = 4;
            else if ((fraction % UtlConstants.TenToPowerN_Int32[5]) > 0) returnValue = 3;
            else if ((fraction % UtlConstants.TenToPowerN_Int32[6]) > 0) returnValue = 2;
            else returnValue = 1;

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TdTimestampWithTimeZone", "public static Int32 CalculateScaleOfTimestamp(Int64 fraction)", 0, "return value= {0}", returnValue);

            return returnValue;
        }


        public static Int64 CalculateFractionOfSecond(Int64 ticks)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TdTimestampWithTimeZone", "public static Int64 CalculateFractionOfSecond(Int64 ticks)", 0, "ticks = {0}", ticks);

            // Ticks within the current second; 12,345,678,901 gives 5,678,901. C# remainder keeps
            // the sign of the dividend, so negative ticks give a negative fraction.
            Int64 returnValue = ticks % UtlConstants.TenToPowerN_Int32[7];

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TdTimestampWithTimeZone", "public static Int64 CalculateFractionOfSecond(Int64 ticks)", 0, "return value = {0}", returnValue);

            return returnValue;
        }

        /// <summary>
        /// Reads the digits after the last decimalSeparator as microseconds, keeping at most six of
        /// them. For "12:30:45.12" the scale is 2 and the fraction is 12 * 10^4 = 120,000; with no
        /// separator both outputs are zero.
        /// </summary>
        public static void CalculateFractionAndScale(String value, 
            String decimalSeparator, out Int64 fraction, out Int32 scale)
        {
            value = value.TrimEnd();
            Int32 decimalIndex = value.LastIndexOf(decimalSeparator, System.StringComparison.Ordinal);

            if (decimalIndex == -1)
            {
                scale = 0;
                fraction = 0;
                return;
            }

            scale = value.Length - (decimalIndex + decimalSeparator.Length);
            // Digits past the sixth are dropped, not rounded, because the substring is cut to the
            // capped length.
            scale = (scale > 6) ? 6 : scale;

            String microseconds = value.Substring (decimalIndex + decimalSeparator.Length, scale);
            fraction = Convert.ToInt64 (microseconds, CultureInfo.InvariantCulture) * UtlConstants.TenToPowerN_Int32[6 - scale];
        }

        /// <summary>
        /// Adds a microsecond count, truncated to the given scale, to a tick count. With scale 3
        /// and 123,456 microseconds: 123,456 / 1,000 = 123, then 123 * 10^4 = 1,230,000 ticks
        /// (0.123 s) are added.
        /// </summary>
        public static Int64 AddFractionToTime(Int64 ticks, Int32 microsecond, Int32 scale, String valueType)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TdTimestampWithTimeZone", "public static Int64 AddFractionToTime(Int64 ticks, Int32 microsecond, Int32 scale, String valueType)", 0, "ticks = {0}, microsecond = {1}, scale = {2}, valueType = {3}", ticks, microsecond, scale, valueType);

            // Skips the arithmetic when there is nothing to add or when scale 0 keeps no fraction.
            if (microsecond == 0 || scale == 0)
            {
                Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TdTimestampWithTimeZone", "public static Int64 AddFractionToTime(Int64 ticks, Int32 microsecond, Int32 scale, String valueType)", 0, "return value = {0}", ticks);
                return ticks;
            }

            try
            {
                // Integer division drops the digits beyond the scale before the value is scaled up
                // to ticks, so the result is truncated toward zero.
                microsecond = microsecond / UtlConstants.TenToPowerN_Int32[6 - scale];
                microsecond = microsecond * UtlConstants.TenToPowerN_Int32[7 - scale];

                Int64 returnValue = ticks + microsecond;

                Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TdTimestampWithTimeZone", "public static Int64 AddFractionToTime(Int64 ticks, Int32 microsecond, Int32 scale, String valueType)", 0, "return value = {0}", returnValue);

                return returnValue;
            }
            catch (ArgumentOutOfRangeException caughtException)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString ("TdDateAndTimeArgumentsOutOfRange", valueType),
                    caughtException));
            }
        }


        /// <summary>
        /// Truncates the fractional part of ticks to the given scale only when the fraction needs
        /// more digits than the scale allows; otherwise ticks are returned unchanged.
        /// </summary>
        public static Int64 AdjustForScale(Int64 ticks, Int32 scale)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TdTimestampWithTimeZone", "public static Int64 AdjustForScale(Int64 ticks, Int32 scale)", 0, "ticks = {0}, scale = {1}", ticks, scale);

            Int64 returnValue;

            returnValue = TdDateAndTimeUtil.CalculateFractionOfSecond(ticks);

            if (TdDateAndTimeUtil.CalculateScaleOfTimestamp(returnValue) > scale)
            {
                // The whole fraction is removed first, so with scale 0 the result is whole
                // seconds.
                ticks = ticks - returnValue;

                if (scale != 0)
                {
                    // Keeps only the leading scale digits: a fraction of 1,234,567 at scale 3
                    // loses 4,567 and 1,230,000 is added back.
                    returnValue = returnValue - returnValue%UtlConstants.TenToPowerN_Int32[7 - scale];
                    ticks = ticks + returnValue;
                }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TdTimestampWithTimeZone", "public static Int64 AdjustForScale(Int64 ticks, Int32 scale)", 0, "return value = {0}", ticks);

            return ticks;
        }


        /// <summary>
        /// Parses a trailing offset such as "-08:00" starting at signPos into a TimeSpan of hours
        /// and minutes. Both the hour part and the minute part must be at least two characters
        /// long, or a FormatException is thrown.
        /// </summary>
        public static void GenerateUtcFromString(String value,
            DateTimeFormatInfo formatInfo, Int32 signPos, out TimeSpan utcOffset)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TdTimestampWithTimeZone", "public static void GenerateUtcFromString(String value, DateTimeFormatInfo formatInfo, Int32 signPos, out TimeSpan utcOffset)", 0, "value = {0}, signPos = {1}", value, signPos);

            // The usual layout puts ':' three characters from the end, splitting the offset into
            // hours and two-digit minutes.
            Int32 tzSeparatorPos = value.Length - 3;
            Int32 separatorLength = 1;

            if (value[value.Length - 3] != ':')
            {
                //
                // non-standard time zone format; time and utc are delimited by time separator
                //
                tzSeparatorPos = value.LastIndexOf(formatInfo.TimeSeparator, System.StringComparison.Ordinal);
                separatorLength = formatInfo.TimeSeparator.Length;
            }

            // Rejects a missing separator, an hour part of zero or one character between the sign
            // and the separator, and a minute part of zero or one character after the separator.
            if (tzSeparatorPos == -1 || 
                (signPos + 1) == tzSeparatorPos - 1 || 
                (signPos + 1) == tzSeparatorPos ||
                (tzSeparatorPos + separatorLength + 1) == value.Length || 
                (tzSeparatorPos + 1) == value.Length)
            {
                throw UtlTrace.TraceException(new FormatException());
            }

            if (value[signPos] == '+')
            {
                // For "...10:00:00+05:30" the hours substring is "05" and the minutes "30", giving
                // +05:30.
                utcOffset = new TimeSpan(Convert.ToInt32(value.Substring (signPos + 1, tzSeparatorPos - 1 - signPos), CultureInfo.InvariantCulture),
                    Convert.ToInt32(value.Substring (tzSeparatorPos + separatorLength), CultureInfo.InvariantCulture), 0);
            }
            else
            {
                // Any character other than '+' at signPos takes this branch, which negates both
                // parts, so "-08:30" becomes -8 hours and -30 minutes.
                utcOffset = new TimeSpan(-1 * Convert.ToInt32(value.Substring (signPos + 1, tzSeparatorPos - 1 - signPos), CultureInfo.InvariantCulture), 
                    -1 * Convert.ToInt32(value.Substring (tzSeparatorPos + separatorLength), CultureInfo.InvariantCulture), 0);
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TdTimestampWithTimeZone", "public static void GenerateUtcFromString(String value, DateTimeFormatInfo formatInfo, Int32 signPos, out TimeSpan utcOffset)", 0, "utcOffset = {0}", utcOffset.ToString());
        }


        /// <summary>
        /// Truncates to microseconds toward zero; negative ticks are truncated as their absolute
        /// value and then negated, because the remainder in AdjustForScale would otherwise be
        /// negative.
        /// </summary>
        public static Int64 AdjustToMaxScale(Int64 ticks)
        {
            if (ticks >= 0)
            {
                ticks = TdDateAndTimeUtil.AdjustForScale(ticks, 6);
            }
            else
            {
                ticks = TdDateAndTimeUtil.AdjustForScale(System.Math.Abs(ticks), 6);
                ticks *= -1;
            }
            return ticks;
        }


        /// <summary>
        /// Keeps only the part of a span below one day, with its sign, and truncates it to
        /// microseconds. One day and two hours gives two hours, and minus one day and two hours
        /// gives minus two hours.
        /// </summary>
        public static Int64 RemoveDaysFromTimeSpan(TimeSpan span)
        {
            Int64 ticks;

            if (span.Days > 0)
            {
                ticks = span.Ticks - span.Days * TICKS_IN_DAY;
            }
            else if (span.Days < 0)
            {
                // Days is negative here, so adding the absolute days cancels the negative whole
                // days and leaves the negative remainder.
                ticks = span.Ticks + System.Math.Abs(span.Days) * TICKS_IN_DAY;
            }
            else
            {
                ticks = span.Ticks;
            }

            ticks = AdjustToMaxScale(ticks);

            return ticks;
        }


        /// <summary>
        /// Adds the sub-day part of span to time. The sum can be negative or a day or more, because
        /// nothing here wraps it into a single day.
        /// </summary>
        public static TimeSpan AddTimeSpanToTime(TimeSpan time, TimeSpan span)
        {
            Int64 ticks = RemoveDaysFromTimeSpan(span);

            try
            {
                return new TimeSpan(time.Ticks + ticks);
            }
            catch (OverflowException caughtException)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString ("TdDateAndTimeOverflow", "TdTimeWithTimeZone"), caughtException));
            }
        }


        public static TimeSpan SubtractTimeSpanFromTime(TimeSpan time, TimeSpan span)
        {
            Int64 ticks = RemoveDaysFromTimeSpan(span);

            try
            {
                return new TimeSpan(time.Ticks - ticks);
            }
            catch (OverflowException caughtException)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString ("TdDateAndTimeOverflow", "TdTimeWithTimeZone"), caughtException));
            }
        }


        /// <summary>
        /// Wraps a span into a time of day. A positive span drops its whole days, so 26 hours
        /// becomes 2 hours. A negative span counts back from midnight: -2 hours gives 22 hours, and
        /// -1 day -2 hours also gives 22 hours.
        /// </summary>
        public static TimeSpan NormalizeTime(TimeSpan span)
        {
            Int64 ticks;

            if (span.Ticks >= 0)
            {
                ticks = span.Ticks - span.Days * TdDateAndTimeUtil.TICKS_IN_DAY;
            }
            else
            {
                // Subtracting TICKS_IN_DAY * Days removes the negative whole days, and adding one
                // day turns the remaining negative part into a positive time.
                ticks = TdDateAndTimeUtil.TICKS_IN_DAY + 
                    (span.Ticks - TdDateAndTimeUtil.TICKS_IN_DAY * span.Days);
            }

            return (new TimeSpan(ticks));
        }


        /// <summary>
        ///     <para>Removes the TIME, DATE, INTERVAL YEAR TO MONTH, INTERVAL DAY TO 
        ///     SECOND and TIMESTAMP literal, in inverted commas from the string.</para>
        /// </summary>
        /// <param name="value">
        ///     <para>The string which may be a literal.</para>
        /// </param>
        /// <param name="literalPrefix">
        ///     <para>The type of literal.</para>
        /// </param>
        public static String GetDateAndTimeFromLiteral(String value, String literalPrefix)
        {
            value = value.Trim();

            // The prefix matches regardless of case, so "timestamp '2000-01-01 00:00:00'" yields
            // "2000-01-01 00:00:00".
            if (value.StartsWith(literalPrefix, StringComparison.OrdinalIgnoreCase))
            {
                Int32 begIndex = value.IndexOf("'", literalPrefix.Length,
                    StringComparison.Ordinal);
                Int32 lastIndex = value.IndexOf("'", begIndex + 1,
                    StringComparison.Ordinal);

                // A value with a prefix but without both quotes is returned trimmed and otherwise
                // unchanged.
                if ((begIndex == -1) || (lastIndex == -1))
                {
                    return value;
                }

                return value.Substring(begIndex+1, lastIndex-begIndex-1);
            }

            return value;
        }


        /// <summary>
        /// A trailing 'Z' or 'z', or a trailing "GMT" in any case, is removed and the rest is
        /// trimmed into result with a zero offset. Otherwise result is the input unchanged and the
        /// offset is the local zone's current one. The value must have at least three characters
        /// unless it ends in Z.
        /// </summary>
        public static TimeSpan InitializeUTCOffset(String value, out String result)
        {
            if ((value[value.Length - 1] == 'Z') || (value[value.Length - 1] == 'z'))
            {
                value = value.Substring(0, value.Length - 1);
                result = value.Trim();
                return (new TimeSpan(0, 0, 0));
            }

            if ((value.Substring(value.Length - 3).ToUpperInvariant () == "GMT"))
            {
                value = value.Substring(0, value.Length - 3);
                result = value.Trim();
                return (new TimeSpan(0, 0, 0));
            }

            // This offset comes from the machine clock at call time, so the result depends on the
            // local time zone and on daylight saving.
            result = value;
            return (TimeZoneInfo.Local.GetUtcOffset (DateTime.Now));
        }


        /// <summary>
        /// Judges whether the last '+' or '-' in value starts a UTC offset rather than belonging to
        /// a date, by its place relative to the last two time separators and the last two colons.
        /// </summary>
        public static Boolean DoesOffsetExist(String value, DateTimeFormatInfo provider)
        {
            Int32 signPos = value.LastIndexOfAny(TdDateAndTimeUtil.UTC_SIGN);
            Int32 lastDelimiter = value.LastIndexOf(provider.TimeSeparator, System.StringComparison.OrdinalIgnoreCase);
            Int32 lastDelimiterMinusOne = -1;

            // The backward search covers positions before lastDelimiter, finding the separator
            // just before the last one.
            if (lastDelimiter != -1)
            {
                lastDelimiterMinusOne = value.LastIndexOf(provider.TimeSeparator, lastDelimiter - 1, lastDelimiter, System.StringComparison.OrdinalIgnoreCase);
            }

            Int32 lastColon = value.LastIndexOf(':');
            Int32 lastColonMinusOne = -1;

            if (lastColon != -1)
            {
                lastColonMinusOne = value.LastIndexOf(':', lastColon - 1, lastColon);
            }


            Boolean returnValue = false;

            if (signPos != -1)
            {
                // "10:00:00+05:00" gives true because the sign lies between the last two colons.
                // "2008-01-01 10:00:00" gives false, because its last '-' comes before both of the
                // last two colons and before both of the last two separators.
                if ((signPos > lastDelimiter) ||
                    (signPos > lastColon) ||
                    ((signPos < lastDelimiter) && (lastDelimiterMinusOne == -1)) ||
                    ((signPos < lastColon) && (lastColonMinusOne == -1)) ||
                    ((signPos > lastDelimiterMinusOne) && (signPos < lastDelimiter)) ||
                    ((signPos > lastColonMinusOne) && (signPos < lastColon)))
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }

        #endregion
    }
}
