/*
 * Shared constants and static helpers for the provider's interval types: range limits, format and
 * literal characters, argument checks, conversion between fractional seconds and TimeSpan ticks,
 * display formatting and parsing. Every Assert method throws through UtlTrace.TraceException. Tick
 * arithmetic works with TimeSpan's seven fractional digits (100-nanosecond ticks) against interval
 * scales of at most six digits, so values move between the two by powers of ten taken from
 * UtlConstants.TenToPowerN_Int32. Text comes in two shapes. Literals such as INTERVAL '12:30' HOUR
 * TO MINUTE go through TrimLiteralFormat and then ParseIntervalShell, and ParseTime turns day-time
 * text into a TimeSpan. Durations start with 'P' or '-P', and ValidateIntervalSign reads their
 * sign, while ReadXmlDigits and ParseXmlMicroSeconds scan digit runs and fractions by index.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Text;
    /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/AllMembers/*'/>
    internal struct IntervalUtility
    {
        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/RC_LESS_THAN/*'/>
        public const int RC_LESS_THAN = -1;
        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/RC_EQUAL/*'/>
        public const int RC_EQUAL = 0;
        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/RC_GREATER_THAN/*'/>
        public const int RC_GREATER_THAN = 1;

        /// <summary>Maximum scale of time, timestamp and interval</summary>
        internal const byte MAX_SCALE               = 6;
        /// <summary>Maximum scale of timespan</summary>
        internal const byte MAX_TIMESPAN_SCALE      = 7;
        /// <summary>Minimum scale of time, timestamp and interval</summary>
        internal const byte MIN_SCALE               = 0;
        /// <summary>Maximum precision of interval</summary>
        internal const byte MAX_PRECISION           = 4;
        /// <summary>Minimum precision of interval</summary>
        internal const byte MIN_PRECISION           = 1;
        /// <summary>Maximum most significant values</summary>
        internal const int  MAX_MSIGVALUE           = 9999;
        /// <summary>Minimum most significant values</summary>
        internal const int  MIN_MSIGVALUE           = -9999;
        /// <summary>Default interval precision</summary>
        internal const byte DEFAULT_PRECISION       = 2;
        /// <summary>Default time scale</summary>
        internal const byte DEFAULT_SCALE           = 6;

        /// <summary>Maximum value of hour</summary>
        internal const int  MAX_HOUR                = 23;
        /// <summary>Minimum value of hour</summary>
        internal const int  MIN_HOUR                = -23;
        /// <summary>Maximum value of minutes</summary>
        internal const int  MAX_MINUTE              = 59;
        /// <summary>Minimum value of minutes</summary>
        internal const int  MIN_MINUTE              = -59;
        /// <summary>Maximum value of seconds</summary>
        internal const int  MAX_SECOND              = 59;
        /// <summary>Minimum value of seconds</summary>
        internal const int  MIN_SECOND              = -59;
        /// <summary>Maximum value of microseconds</summary>
        internal const int  MAX_MICROSECOND         = 999999;
        /// <summary>Minimum value of microseconds</summary>
        internal const int  MIN_MICROSECOND         = -999999;

        internal const char CHAR_DECIMAL_SEPARATOR  = '.';
        internal const char CHAR_TIME_SEPARATOR     = ':';
        internal const char CHAR_NEGATIVE_SIGN      = '-';
        internal const char CHAR_POSITIVE_SIGN      = '+';
        /// <summary>
        /// Delimits the quoted body of an INTERVAL literal; TrimLiteralFormat and
        /// ParseIntervalShell locate its first two occurrences.
        /// </summary>
        internal const char CHAR_SINGLE_QUOTE       = '\'';
        /// <summary>
        /// ParseIntervalShell requires exactly one of these between the closing quote and the
        /// qualifier.
        /// </summary>
        internal const char CHAR_SPACE              = ' ';

        // Interval Literal Format
        internal const char CHAR_DURATION_START         = 'P';
        /// <summary>
        /// Designators of a duration string that starts with CHAR_DURATION_START.
        /// </summary>
        internal const char CHAR_DURATION_YEAR          = 'Y';
        internal const char CHAR_DURATION_MONTH         = 'M';
        internal const char CHAR_DURATION_DAY           = 'D';
        internal const char CHAR_DURATION_DT_SEPARATOR  = 'T';
        internal const char CHAR_DURATION_HOUR          = 'H';
        /// <summary>
        /// This is the same letter as CHAR_DURATION_MONTH, so the two can only be told apart by
        /// their position relative to CHAR_DURATION_DT_SEPARATOR.
        /// </summary>
        internal const char CHAR_DURATION_MINUTE        = 'M';
        internal const char CHAR_DURATION_SECOND        = 'S';

        /// <summary>
        /// Eight characters long. With the blank after it, the offset
        /// LITERAL_SUFFIX_SUBSTRING_INDEX (9) lands on the qualifier of a type name such as
        /// INTERVAL HOUR TO SECOND. ParseIntervalShell also requires this prefix to end exactly at
        /// the opening quote.
        /// </summary>
        internal const string LITERAL_PREFIX = "INTERVAL";
        /// <summary>
        /// Only the general format makes SetSign emit a leading blank for non-negative values;
        /// ValidateFormatSpecifier accepts lowercase 'l' as well as FORMAT_LITERAL.
        /// </summary>
        internal const char FORMAT_GENERAL          = 'G';
        internal const char FORMAT_LITERAL          = 'L';

        /// <summary>
        /// Used as the type name in format-exception messages when no specific interval type name
        /// is passed in.
        /// </summary>
        internal const string TypeName              = "IntervalUtility";
        // 'Interval' keyword index in LiteralFormat value eg: "INTERVAL '76547:23:59' HOUR TO SECOND(2)"
        internal const int LITERAL_SUFFIX_SUBSTRING_INDEX = 9;

        /// <summary>
        /// Entry i holds i leading blanks, a zero-padded (4 - i)-digit field and one trailing
        /// blank, so every result is five characters wide. MostSignificantFormat picks the entry as
        /// precision minus digit count: 7 with precision 4 uses entry 3 and gives "   7 ", while
        /// 1234 uses entry 0 and gives "1234 ".
        /// </summary>
        private static readonly string[] MSIGNIFICANT_FORMAT = new string[]
        {
            "{0:d4} ",
            " {0:d3} ",
            "  {0:d2} ",
            "   {0:d1} "
        };

        /// <summary>
        /// Throws when the declared precision is smaller than the digit count actually needed, e.g.
        /// precision 2 against a computed 3 for the value 123.
        /// </summary>
        internal static void AssertPrecision(byte precision, byte calPrecision)
        {
            if (precision < calPrecision)
            {
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdIntervalInvalidPrecision", precision, calPrecision)));
            }
        }

        /// <summary>
        /// A valid interval precision is 1 through 4 digits for the leading field.
        /// </summary>
        internal static void AssertPrecision(byte precision)
        {
            if (precision < MIN_PRECISION || precision > MAX_PRECISION)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString("TdIntervalInvalidParameter", "Precision")));
            }
        }

        /// <summary>
        /// Only the upper bound needs testing, because a byte cannot fall below MIN_SCALE (0).
        /// </summary>
        internal static void AssertScale(byte scale)
        {
            if (scale > MAX_SCALE)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString("TdIntervalInvalidParameter", "Scale")));
            }
        }

        /// <summary>
        /// An empty string is rejected with the same ArgumentNullException as null.
        /// </summary>
        internal static void AssertNullOrEmptyString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", "interval")));
            }
        }

        internal static void AssertNullInterval(bool isNull, string operationName)
        {
            if (isNull)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdIntervalNullValue", operationName)));
            }
        }

        /// <summary>
        /// Throws when the flag is true and returns silently otherwise; intervalType is passed to
        /// TdException together with the key ProviderSpecificTypeNull.
        /// </summary>
        internal static void AssertIsNotNull(bool value, string intervalType)
        {
            if (value)
            {
                throw UtlTrace.TraceException(new TdException("ProviderSpecificTypeNull", intervalType));
            }
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/ValidateFormatSpecifier_String_TdIntervalFormat/*'/>
        internal static long AddFractionToTime(long ticks, int microsecond, int scale)
        {
            // If microsecond is 0 or scale is 0 no changes have to be done
            if (microsecond == 0 || scale == 0)
            {
                return ticks;
            }

            try
            {   // Adjusting value based on scale with 10 digits in 'fractional second'
                var calcTime = ticks;
                // microsecond is at scale 6, so dividing by 10^(6 - scale) keeps only scale
                // digits: 123456 at scale 3 becomes 123.
                microsecond /= UtlConstants.TenToPowerN_Int32[MAX_SCALE - scale];
                // Multiplying by 10^(7 - scale) rescales the kept digits to 100-nanosecond ticks:
                // 123 * 10^4 = 1,230,000 ticks (0.123 s), added to the incoming ticks. Past the
                // early return, scale must be between 1 and 6 for both table lookups.
                calcTime = ((long)microsecond * UtlConstants.TenToPowerN_Int32[MAX_TIMESPAN_SCALE - scale]) + calcTime;
                return calcTime;
            }
            catch(ArgumentOutOfRangeException)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString("TdIntervalArgumentsOutOfRange")));
            }
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/CalculatePrecision_Int/*'/>
        internal static byte CalculatePrecision(int value)
        {
            byte precision = 0; // invalid precision
            int valueTmp = value;

            if (value < 0)
            {   // covert to postiive number
                // ~value + 1 is two's-complement negation, which gives the magnitude.
                valueTmp = (~value) + 1;
            }

            // Finds the first power of ten above the magnitude, which is the digit count. For 123
            // the quotients are 12, 1 and 0 at index 1, 2 and 3, giving precision 3; 0 gives
            // precision 1.
            for (byte index = 1; index <= MAX_PRECISION; index++)
            {   // Calculating precision
                if (valueTmp / UtlConstants.TenToPowerN_Int32[index] < 1)
                {
                    precision = index;
                    break;
                }
            }

            // No index up to MAX_PRECISION matched, so the magnitude has five or more digits, e.g.
            // 10000.
            if (precision == 0)
            {   // Raise overflow exception
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdIntervalInvalidCalculatedPrecision", value)));
            }

            return precision;
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/CalculateFractionOfSecond_Long/*'/>
        internal static long CalculateFractionOfSecond(long ticks)
        {   // ticks % 10 ^ MAX_TIMESTAMP_SCALE
            // One second is 10^7 ticks, so the remainder is the sub-second part in ticks. C# %
            // keeps the sign of the dividend, so negative ticks give a negative fraction.
            return ticks % UtlConstants.TenToPowerN_Int32[MAX_TIMESPAN_SCALE];
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/CalculateMicroseconds_Int_Byte/*'/>
        internal static int CalculateMicroseconds(int value, byte scale)
        {
            // Scales a fraction written with scale digits up to microseconds: 5 at scale 1 becomes
            // 500000, and 25 at scale 2 becomes 250000.
            return value * UtlConstants.TenToPowerN_Int32[MAX_SCALE-scale];
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/CalculateFractionalSecond_Long/*'/>
        internal static int CalculateMicrosecond(long ticks)
        {
            // ticks / 10 gives whole microseconds, and % 10^6 keeps those within the current
            // second: 12,345,678 ticks become 1,234,567 and then 234,567.
            return (int)(ticks / 10 % UtlConstants.TenToPowerN_Int32[MAX_SCALE]);
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/CalculateDecimalFractionalSecond_Long_Byte/*'/>
        internal static int CalculateDecimalFractionalSecond(long ticks, byte scale)
        {
            // Truncates without rounding to scale digits: 234,567 at scale 3 gives 234.
            return CalculateMicrosecond(ticks) / UtlConstants.TenToPowerN_Int32[MAX_SCALE - scale];
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/CalculateDecimalFractionalSecondString_Long_Byte/*'/>
        internal static string CalculateDecimalFractionalSecondString(long ticks, byte scale)
        {
            // The index is the scale. Entry 0 is empty, so scale 0 formats to an empty string; the
            // other entries zero-pad to scale digits, so 4 at scale 3 becomes "004". scale must
            // not exceed 6.
            string[] scaleArray = new string[] {string.Empty, "{0:d1}", "{0:d2}", "{0:d3}", "{0:d4}", "{0:d5}", "{0:d6}"};
            int value = CalculateDecimalFractionalSecond(ticks, scale);
            return string.Format(CultureInfo.InvariantCulture, scaleArray[scale], value);
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/CalculateScale_Long_Byte/*'/>
        internal static byte CalculateScale(long value, byte maxScale)
        {
            byte scale = 0;
            long valueTmp = value;

            // Zero has no fractional digits; returning here keeps it away from the fallback of 1
            // below.
            if (value == 0)
            {   // Scale is 0
                return scale;
            }

            if (value < 0)
            {   // covert to postiive number
                valueTmp = (~value) + 1;
            }

            // precIdx walks the divisor up from 10^2 while scaleIdx counts down from maxScale, and
            // the first positive remainder fixes the result. For 1,230,000 with maxScale 7, the
            // remainders by 10^2, 10^3 and 10^4 are 0 and the remainder by 10^5 is 30,000. That
            // match comes when scaleIdx is 4, so 4 is returned. Any value whose last digit is
            // nonzero returns maxScale.
            byte precIdx = 2;
            byte scaleIdx = (byte) maxScale;

            while (precIdx <= maxScale)
            {
                if ((valueTmp % UtlConstants.TenToPowerN_Int32[precIdx]) > 0)
                {
                    scale = scaleIdx;
                    break;
                }
                precIdx++;
                scaleIdx--;
            }

            // Reached when no remainder was positive, including when maxScale is below 2 and the
            // loop never runs.
            if (scale == 0)
            {   // since scale is not updated then set the scale to 1. (eg:500000, output scale is 1)
                scale = 1;
            }

            return scale;
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/AdjustForScale_Long_Byte/*'/>
        internal static long AdjustForScale(long ticks, byte scale)
        {
            // Truncates, never rounds, the sub-second part of ticks to scale digits; ticks come
            // back unchanged when CalculateScale of the fraction does not exceed scale.
            long fraction = CalculateFractionOfSecond(ticks);
            // determine if scale adjustment is necessary
            if (CalculateScale(fraction, MAX_TIMESPAN_SCALE) > scale)
            {   // subtract off existing fractional second component first, since it needs to be modified
                ticks = ticks - fraction;
                if (scale != 0) // only add to ticks, if scale is not zero
                {
                    // calculate adjusted fractional second component
                    fraction = fraction - (fraction % UtlConstants.TenToPowerN_Int32[MAX_TIMESPAN_SCALE - scale]);
                    // fraction % 10^(7 - scale) is the part below the kept digits: at scale 3,
                    // 1,234,567 loses 4,567 and 1,230,000 is added back. At scale 0 the whole
                    // fraction stays removed.
                    ticks = ticks + fraction;
                }
            }
            return ticks;
        }

        internal static int AbsoluteValue(int value)
        {
            if (value < 0)
            {   // covert to postiive number
                // Two's-complement negation, the same as -value.
                value = (~value) + 1;
            }
            return value;
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/MostSignificantFormat_Int_Byte/*'/>
        internal static string MostSignificantFormat(int value, byte precision)
        {
            // get absolute value of value to construct most significant format
            int valueTmp = AbsoluteValue(value);

            // Only the magnitude is padded and the sign is dropped, so callers add it separately.
            // precision minus the digit count must be 0 to 3 to index the table, so the digit
            // count may not exceed precision.
            return string.Format(CultureInfo.InvariantCulture, MSIGNIFICANT_FORMAT[precision - valueTmp.ToString(CultureInfo.InvariantCulture).Length], valueTmp);
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/ReadXmlDigits_String_Int_CharArray_Int_Boolean/*'/>
        internal static void ReadXmlDigits(string value, ref int start, char[] digitsArray, ref int digitsArrayIndex, bool carryover)
        {
            // With carryover set nothing is read, and both indexes stay as passed.
            if (!carryover)
            {
                // Copies the run of digits at start into digitsArray, advancing start and
                // digitsArrayIndex together. It stops at the first non-digit or at the end,
                // leaving start on that character, and digitsArray must have room for the whole
                // run. char.IsDigit also accepts non-ASCII decimal digits.
                while (start < value.Length)
                {
                    if (!char.IsDigit(value[start]))
                    {
                        break;
                    }
                    digitsArray[digitsArrayIndex] = value[start];
                    ++start;
                    ++digitsArrayIndex;
                }
            }
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/SetSign_Char_Boolean_String/*'/>
        internal static string SetSign(char format, bool isNegative)
        {
            string result = string.Empty;

            // Negative values get '-'; non-negative values get a blank only in the general format
            // and nothing in any other.
            if (isNegative)
            {
                result += UtlConstants.CHAR_NEGATIVE_SIGN;
            }
            else
            {
                if (FORMAT_GENERAL == format)
                {
                    result += UtlConstants.CHAR_SPACE;
                }
            }
            return result;
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/ComposeTimeSpan/*'/>
        internal static TimeSpan ParseTime(char[] timeArray, int indexTime, int indexMostSig, int decimalSep, bool minus, int timeFieldCount)
        {
            // fields holds days, hours, minutes, seconds and fractional ticks, in the order the
            // TimeSpan constructor below takes them; modulos are the limits for hours, minutes and
            // seconds.
            int[] fields = new int[5];
            int[] carryovers = new int[4];
            int[] modulos = new int[] { 24, 60, 60 };

            // The leading field runs from indexMostSig up to the separator just before indexTime,
            // so it may have any number of digits.
            int mostSigSize = indexTime - indexMostSig - 1;
            if (mostSigSize < 0)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
            }

            // Each further field is two digits plus a one-character separator, hence the step of
            // 3, and timeFieldCount can be at most 3, the length of modulos. Any overflow of a
            // field is split into carryovers: "5 30:00" with two fields leaves hours 6 and carries
            // 1 day.
            for (int fieldIndex = 1, carryIndex = 0; fieldIndex < timeFieldCount + 1; fieldIndex++, carryIndex++, indexTime += 3)
            {
                if (!int.TryParse(new string(timeArray, indexTime, 2), out fields[fieldIndex]))
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                }
                carryovers[carryIndex] = fields[fieldIndex] / modulos[carryIndex];
                fields[fieldIndex] = fields[fieldIndex] % modulos[carryIndex];
            }

            if (!int.TryParse(new string(timeArray, indexMostSig, mostSigSize), out fields[0]))
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
            }

            // Each carry goes to the next larger field: carryovers[0] from hours into days, [1]
            // from minutes into hours, and [2] from seconds into minutes.
            for (int i = 2; i >= 0; i--)
            {
                fields[i] += carryovers[i];
                if (fields[i] > 99 && i > 0)
                {
                    carryovers[i]++;
                }
            }

            if (decimalSep > 0)
            {
                // Everything after the decimal point up to the end of the array is the fraction.
                int decimalFractionCount = timeArray.Length - (decimalSep + 1);
                string fractionalSeconds = new string(timeArray, decimalSep + 1, decimalFractionCount);
                if ((byte)fractionalSeconds.Length == 0)
                {
                    fields[4] = 0;
                }
                else
                {
                    if (!int.TryParse(fractionalSeconds, out fields[4]))
                    {
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
                    }
                    // 10^(1 + 6 - count) = 10^(7 - count) turns the digits into ticks: ".5" gives
                    // 5,000,000 and ".123456" gives 1,234,560. The fraction may have at most seven
                    // digits.
                    fields[4] = fields[4] * UtlConstants.TenToPowerN_Int32[MIN_PRECISION + MAX_SCALE - decimalFractionCount];
                }
            }

            // The text carries no per-field signs, so a leading minus negates every field and the
            // whole span comes out negative.
            if (minus)
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    fields[i] = -fields[i];
                }
            }

            // The TimeSpan constructor folds any hours above 23 or minutes above 59 left after
            // carrying into the total, and then the fractional ticks are added.
            long ticks = (new TimeSpan(fields[0], fields[1], fields[2], fields[3]).Ticks) + fields[4];
            return new TimeSpan(ticks);
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/ParseIntervalShell_String_String_Out_Boolean/*'/>
        internal static string ParseIntervalShell(string value, string tdTypeName, out bool isMinus)
        {
            bool minus = false;
            bool isError = false;

            string suffix = string.Empty;

            // 'interval' does not start with 'INTERVAL'
            AssertNullOrEmptyString(value);

            // atleat must be there along with INTERVAL literal 'INTERVAL '00:00''
            if (tdTypeName.Length <= LITERAL_SUFFIX_SUBSTRING_INDEX)
            {
                // tdTypeName must extend past the keyword and its blank to hold a qualifier, e.g.
                // INTERVAL DAY.
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
            }

            // remove all the leading and trailing blanks
            value = value.Trim();

            // remove blanks from the string
            string intervalLiteralFormat = TrimLiteralFormat(value);

            // After TrimLiteralFormat the prefix has no blanks, so "-INTERVAL '12:30' HOUR TO
            // MINUTE" becomes "-INTERVAL'12:30' HOUR TO MINUTE" and the first quote sits at 9, or
            // at 8 without the minus. With no quote, or a quote at position 0, every check below
            // is skipped and an empty string is returned with isMinus false.
            int prefixEndIndex = intervalLiteralFormat.IndexOf(CHAR_SINGLE_QUOTE,0, intervalLiteralFormat.Length);

            // prefix is found
            if (prefixEndIndex > 0)
            {
                // get the suffix literal keyword 'HOUR TO SECOND'
                string suffixLiteral = tdTypeName.Substring(LITERAL_SUFFIX_SUBSTRING_INDEX);
                
                // A '-' anywhere up to and including the opening quote marks the interval as
                // negative.
                if (intervalLiteralFormat.IndexOf(CHAR_NEGATIVE_SIGN, 0, prefixEndIndex + 1) != -1)
                {
                    minus = true;
                }

                // literal prefix 'interval' check.
                if (intervalLiteralFormat.IndexOf(LITERAL_PREFIX, 0, prefixEndIndex + 1, StringComparison.OrdinalIgnoreCase) == -1)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", tdTypeName)));
                }

                // literal format of interval should not contain anything from prefix end index
                if ((LITERAL_PREFIX.Length + (minus ? 1 : 0)) != prefixEndIndex)
                {
                    // Rejects extra characters before the quote; for example "--INTERVAL'" puts
                    // the quote at 10 while one minus allows only 9.
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", tdTypeName)));
                }
                
                // This is the closing quote of the body, or -1 if there is none. In that case the
                // next test reads the first character, which is never a blank after trimming, so
                // the literal is rejected.
                int suffixEndIndex = intervalLiteralFormat.IndexOf(CHAR_SINGLE_QUOTE, prefixEndIndex + 1);
                // suffix end index should no be <= 0
                if (suffixEndIndex == 0)
                {
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", tdTypeName)));
                }
                int indexOfNextChar = suffixEndIndex + 1;
                // The qualifier must follow the closing quote after exactly one blank;
                // TrimLiteralFormat has already collapsed any runs of blanks there.
                if (intervalLiteralFormat[indexOfNextChar] == CHAR_SPACE)
                {
                    indexOfNextChar++;
                    int remainingLength = intervalLiteralFormat.Length - indexOfNextChar;
                    // remaining length should equal to suffix literal format
                    if (remainingLength == suffixLiteral.Length)
                    {
                        // The comparison ignores case, so hour to minute matches a type name
                        // qualifier HOUR TO MINUTE, but the spacing inside the qualifier must
                        // match once collapsed.
                        if (string.Compare(intervalLiteralFormat.Substring(indexOfNextChar, suffixLiteral.Length), suffixLiteral, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            isError = true;
                        }
                    }
                    else
                    {   // suffix mismatch
                        isError = true;
                    }
                }
                else
                {   // no space between ' literal or suffix literal is missing
                    isError = true;
                }

                // move, exculde prefix quote ' such that the full string starts with the value INTERVAL '48 12:53
                prefixEndIndex++;

                // check error or string length after prefix.
                if (isError || prefixEndIndex == suffixEndIndex)
                {
                    // An empty body, as in INTERVAL '' HOUR, fails here because the advanced start
                    // index equals the closing quote.
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", tdTypeName)));
                }

                // retrieve the suffix value
                suffix = intervalLiteralFormat.Substring(prefixEndIndex, suffixEndIndex - prefixEndIndex);
            }
            
            isMinus = minus;

            // Only the text between the quotes is returned, e.g. 12:30, and the sign is reported
            // through isMinus.
            return suffix;
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/TrimLiteralFormat_String/*'/>
        internal static string TrimLiteralFormat(string value)
        {
            // Rebuilds the string with no blanks before the first quote, every blank between the
            // two quotes kept, and other runs of blanks collapsed to one: "INTERVAL  '5  12'  DAY
            // TO HOUR" becomes "INTERVAL'5  12' DAY TO HOUR".
            char[] valueChars    = value.ToCharArray();
            char[] literalFormat = new char[valueChars.Length];
            bool previousCharBlank = false;
            int xmlIndex = 0;

            // With no quote, prefixIndex and suffixIndex are both -1, so runs of blanks are
            // collapsed throughout. With one quote, blanks before it are dropped and runs after it
            // are collapsed.
            int prefixIndex = value.IndexOf(CHAR_SINGLE_QUOTE, 0, value.Length);

            // start and last index of '
            int suffixIndex = value.IndexOf(CHAR_SINGLE_QUOTE, prefixIndex + 1);

            for (int i = 0; i < value.Length; i++)
            {
                bool isPrefix = false;
                // reset previousCharBlank if we are inside the ' '
                if (i > prefixIndex && i < suffixIndex)
                {
                    // Clearing the flag at every inner position means no blank inside the quotes
                    // is ever treated as a repeat.
                    previousCharBlank = false;
                }
                if (i < prefixIndex) // INTERVAL keyword
                {
                    isPrefix = true;
                }
                if (valueChars[i] == UtlConstants.CHAR_SPACE)
                {
                    if (!isPrefix && !previousCharBlank) // space inside the ' ' single quotes.
                    {
                        literalFormat[xmlIndex++] = valueChars[i];
                    }
                    previousCharBlank = true;
                }
                else
                {
                    literalFormat[xmlIndex++] = valueChars[i];
                    previousCharBlank = false;
                }
            }
            return new string(literalFormat, 0, xmlIndex);
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/ParseXmlMicroSeconds_String_Int_Out_Int/*'/>
        internal static int ParseXmlMicroSeconds(int decimalSepIndex, int secondSepIndex, string value, out int origDecDigits)
        {
            // decimalSepIndex is the position of the decimal point, and secondSepIndex is the
            // position just after the last fraction digit; equal or reversed positions are
            // rejected.
            if (secondSepIndex - decimalSepIndex < 1)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
            }
            string fraction = value.Substring(decimalSepIndex + 1, secondSepIndex - (decimalSepIndex + 1));
            origDecDigits = fraction.Length;
            // origDecDigits keeps the full digit count, while only the first six digits are used,
            // which truncates rather than rounds.
            if (origDecDigits > 6)
                fraction = value.Substring(decimalSepIndex + 1, 6);
            int num = fraction.Length;
            if (num < 1)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", TypeName)));
            }
            // Scales to microseconds: "25" has 2 digits, so 25 * (10^6 / 10^2) = 250,000.
            // "1234567" is cut to 123456 and stays 123,456.
            return int.Parse(fraction, CultureInfo.InvariantCulture) * (1000000 / UtlConstants.TenToPowerN_Int32[num]); 
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/Trim_String_Out_Int/*'/>
        internal static string Trim(string interval, out int leadingBlanks)
        {
            int left = 0;
            int right = 0;
            int num = interval.Length;

            // Only the space character counts as a blank here, not other whitespace.
            for (int i = 0; i < num; i++)
            {
                if (!object.Equals(interval[i], ' '))
                {
                    break;
                }
                left++;
            }
            for (int j = num - 1; j >= 0; j--)
            {
                if (!object.Equals(interval[j], ' '))
                {
                    break;
                }
                right++;
            }
            leadingBlanks = left;
            // An empty or all-blank string returns empty, with leadingBlanks equal to its full
            // length. Otherwise "  12 " yields "12" with leadingBlanks 2, which maps positions
            // back to the untrimmed text.
            if (leadingBlanks + right >= num)
            {
                return string.Empty;               
            }
            return interval.Substring(leadingBlanks, num - leadingBlanks - right);   
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalUtility/ValidateFormatSpecifier_String_Boolean_Out_String/*'/>
        internal static char ValidateFormatSpecifier(String format, bool isNegative, out string sign)
        {
            char vFormat = FORMAT_GENERAL; // By default if format string is null
            bool error = true;
            if (string.IsNullOrEmpty(format))
            {
                error = false;
            }
            else
            {
                if (format.Length == 1)
                {
                    vFormat = format[0];
                    // Case matters only for G: 'g' is rejected while both 'l' and 'L' pass, and
                    // the accepted character is returned as given.
                    switch (vFormat)
                    {
                        case 'G':
                        case 'l':
                        case 'L':
                            // OK
                            error = false;
                            break;
                        default:
                            // Bad format string
                            break;
                    }
                }
                else
                {
                    // Bad format string - only one character is expected
                }
            }

            if(error)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
            }

            // The sign prefix depends on the returned specifier, so a non-negative value gets a
            // blank only for 'G' or for a null or empty format.
            sign = IntervalUtility.SetSign(vFormat,isNegative);

            return vFormat;
        } 

        ///<summary>
        /// Validate negative sign if exists, update new start index and return result of the interval validation.
        ///</summary>
        /// <returns>bool</returns>
        /// <exception cref="FormatException">If sign prefix 'P' isn't present</exception>
        /// <param name="value">Interval string to be validated.</param>
        /// <param name="start">Current start index of string.</param>
        /// <param name="typeName">Interval type name used for exec message.</param>
        internal static bool ValidateIntervalSign(ref string value, ref int start, string typeName)
        {
            bool isNegative = false;
            // The trimmed string replaces the caller's string, so start and any later indexes
            // refer to the trimmed text.
            value = value.Trim();
            if (value[start] != CHAR_DURATION_START)
            {   // negative sign '-' is a valid value
                if (value[start] == CHAR_NEGATIVE_SIGN)
                {   // Current value point is negative
                    isNegative = true;
                    start++;    // move to next char
                    if (start >= value.Length || value[start] != CHAR_DURATION_START) // negatve sign exists without 'P'
                    {   // error: '--P0002-02', '-P' is invalid syntax.
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", typeName)));
                    }
                }
                else
                {   // interval doesn't start with neither with sign prefix 'P' nor '-'
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdIntervalStringFormat", typeName)));
                }            
            }
            // Moves past the 'P' in both branches: for -P1Y2M starting at 0, the result is true
            // and start ends at 2, on the first digit.
            start++; // move to next char
            return isNegative;
        }
    }
}
