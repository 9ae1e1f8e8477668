/*
 * Converts numbers between culture-formatted text and the provider's wide binary integers. To
 * parse, FilterNumericString strips a culture's sign and separators and returns bare digits with a
 * count of fractional digits. One of the CharArrayToNumeric overloads then drops leading zeros,
 * caps the digit count and has ConvertToNumeric build a TeraInt160, or a signed TeraInt320, from
 * chunks of up to 19 digits. To render, GenerateNumberString writes a value with a decimal
 * exponent as a zero-padded digit string. ConvertToCultureFormat turns text written with the
 * placeholder characters defined here into the culture's own digits, separators and symbols.
 */
using System;
using System.Text;
using System.Globalization;
using System.Diagnostics;


namespace Teradata.Client.Provider
{
    internal class NumericConversion
    {

        /// <summary>
        /// Placeholder characters for a culture-neutral layout. HandleNumericSymbol replaces each
        /// one with the matching NumberFormatInfo string, so currency, percent and plain-number
        /// separators stay distinct until that point.
        /// </summary>
        public const char                   NUMBER_GROUP_SEPARATOR                      = '^';
        public const char                   NUMBER_PERCENT_GROUP_SEPARATOR              = '!';
        public const char                   NUMBER_CURRENCY_GROUP_SEPARATOR             = '~';
        public const char                   NUMBER_DECIMAL_SEPARATOR                    = '.';
        public const char                   NUMBER_PERCENT_DECIMAL_SEPARATOR            = '>';
        public const char                   NUMBER_CURRENCY_DECIMAL_SEPARATOR           = '<';
        public const char                   NUMBER_CURRENCY_SYMBOL                      = '$';
        public const char                   NUMBER_PERCENT_SYMBOL                       = '%';
        public const char                   NUMBER_NEGATIVE_SIGN                        = '-';
        public const char                   NUMBER_POSITIVE_SIGN                        = '+';
        /// <summary>
        /// Composite format strings with up to three placeholders. These arrays hold four, twelve,
        /// five, four and sixteen entries, which match the value ranges of the NumberFormatInfo
        /// properties of the same names (PercentPositivePattern 0–3, PercentNegativePattern 0–11,
        /// NumberNegativePattern 0–4, CurrencyPositivePattern 0–3, CurrencyNegativePattern 0–15).
        /// </summary>
        public static readonly string[]     s_PercentPositivePattern                    = new string[] 
                                                                                          { 
                                                                                                  "{1} {0}", "{1}{0}", 
                                                                                                  "{0}{1}" , "{0} {1}" 
                                                                                          };
        public static readonly string[]     s_PercentNegativePattern                    = new string[] 
                                                                                          { 
                                                                                                  "{1}{2} {0}", "{1}{2}{0}", "{1}{0}{2}",
                                                                                                  "{0}{1}{2}",  "{0}{2}{1}", "{2}{1}{0}",
                                                                                                  "{2}{0}{1}",  "{1}{0} {2}", "{2} {0}{1}",
                                                                                                  "{0} {2}{1}", "{0} {1}{2}", "{2}{1} {0}"
                                                                                          };
        public static readonly string[]     s_NumberNegativePattern                     = new string[] 
                                                                                          { 
                                                                                                  "({0})", "{1}{0}", "{1} {0}", 
                                                                                                  "{0}{1}", "{0} {1}"     
                                                                                          };
        public static readonly string[]     s_CurrencyPositivePattern                   = new string[] 
                                                                                          { 
                                                                                                  "{0}{1}" , "{1}{0}",
                                                                                                  "{0} {1}", "{1} {0}"  
                                                                                          };
        public static readonly string[]     s_CurrencyNegativePattern                   = new string[] 
                                                                                          {  
                                                                                                  "({0}{1})"  , "{2}{0}{1}" , "{0}{2}{1}" , 
                                                                                                  "{0}{1}{2}" , "({1}{0})"  , "{2}{1}{0}" ,
                                                                                                  "{1}{2}{0}" , "{1}{0}{2}" , "{2}{1} {0}",
                                                                                                  "{2}{0} {1}", "{1} {0}{2}", "{0} {1}{2}",
                                                                                                  "{0} {2}{1}", "{1}{2} {0}", "({0} {1})" ,
                                                                                                  "({1} {0})"
                                                                                          };

        public static readonly char[]       exponentSymbol                              = new char[] { 'e', 'E' }; 

        /// <summary>
        /// The most significant digits the TeraInt320 overload of CharArrayToNumeric keeps. It
        /// equals three 19-digit chunks, the most ConvertToNumeric assembles. Any excess is dropped
        /// from the right and reported through digitsTruncated.
        /// </summary>
        public const int                    LENGTH_SIGNIFICANT_DIGIT_PARSED             = 57; 
        /// <summary>
        /// Cap on total digits, integral plus fractional, kept by the TeraInt160 overload of
        /// CharArrayToNumeric. Fractional digits beyond it are cut without rounding.
        /// </summary>
        public const int                    MAX_DIGITS_PARSED                           = 39;
        
        /// <summary>
        /// Appends the culture's native glyph for an ASCII digit '0'–'9' by using the digit's value
        /// as the NativeDigits index. Any other character is appended unchanged. Returns the same
        /// builder it was given, so callers can reassign it.
        /// </summary>
        private static StringBuilder HandleDigits(char digit,StringBuilder input, NumberFormatInfo numberFormat)
        {
            switch(digit)
            {
                case '0':
                    input.Append(numberFormat.NativeDigits[0]);
                    break;
                case '1':
                    input.Append(numberFormat.NativeDigits[1]);
                    break;
                case '2':
                    input.Append(numberFormat.NativeDigits[2]);
                    break;
                case '3':
                   input.Append(numberFormat.NativeDigits[3]);
                   break;
                case '4':
                    input.Append(numberFormat.NativeDigits[4]);
                 	break;
                case '5':
                    input.Append(numberFormat.NativeDigits[5]);
                 	break;
                case '6':
                    input.Append(numberFormat.NativeDigits[6]);
                 	break;
                case '7':
                    input.Append(numberFormat.NativeDigits[7]);
                    break;
                case '8':
                    input.Append(numberFormat.NativeDigits[8]);
                    break;
                case '9':
                    input.Append(numberFormat.NativeDigits[9]);
                    break;
                default :
                    input.Append(digit);
		            break;
            }//end switch
            return input;
        }
        
        /// <summary>
        /// Expands one placeholder character into the culture string it stands for, which can be
        /// longer than one character. Characters that are not placeholders, such as spaces or
        /// parentheses, pass through unchanged.
        /// </summary>
        private static StringBuilder HandleNumericSymbol(char symbol,StringBuilder input, NumberFormatInfo numberFormat)
        {
            switch(symbol)
            {
                case NUMBER_CURRENCY_DECIMAL_SEPARATOR:
                    input.Append(numberFormat.CurrencyDecimalSeparator);
                    break;
                case NUMBER_CURRENCY_GROUP_SEPARATOR :
                    input.Append(numberFormat.CurrencyGroupSeparator);
		            break;
                case  NUMBER_CURRENCY_SYMBOL : 
                    input.Append(numberFormat.CurrencySymbol);
                 	break;
                case NUMBER_DECIMAL_SEPARATOR :
                    input.Append(numberFormat.NumberDecimalSeparator);
                 	break;
                case  NUMBER_GROUP_SEPARATOR  :
                    input.Append(numberFormat.NumberGroupSeparator);
                 	break;
                case  NUMBER_NEGATIVE_SIGN  :
                    input.Append(numberFormat.NegativeSign);
                 	break;
                case NUMBER_PERCENT_DECIMAL_SEPARATOR :
                    input.Append(numberFormat.PercentDecimalSeparator);
                    break;
                case NUMBER_PERCENT_GROUP_SEPARATOR:
                    input.Append(numberFormat.PercentGroupSeparator);
                    break;
                case NUMBER_PERCENT_SYMBOL:
                    input.Append(numberFormat.PercentSymbol);
                    break;
                case NUMBER_POSITIVE_SIGN:
                    input.Append(numberFormat.PositiveSign);
                    break;
                default:
                    input.Append(symbol);
                    break;
            }//end switch
            return input;
        }

        /// <summary>
        /// Finds a sign at the start and/or end and narrows the scan window to [index, totalLength)
        /// so that window excludes the sign. Both signs are tested at both ends, and a match at the
        /// start adds to index rather than setting it. With "-" as NegativeSign, "-123" gives index
        /// 1, totalLength 4, isPositive false; "123-" gives index 0, totalLength 3. A lone "-"
        /// matches at both ends, giving index 1, totalLength 0 and an empty window. Comparisons are
        /// ordinal.
        /// </summary>
        private static void HandleSignSymbol(string input, NumberFormatInfo formatInfo, 
                                                out int index, out int totalLength, out bool isPositive, out bool signAtBegin, out bool signAtEnd)
        {
            isPositive = true; 
            totalLength = input.Length;
            index = 0;
            signAtBegin = false;
            signAtEnd = false;

            //Scan for sign at begin 
            if(input.StartsWith(formatInfo.NegativeSign,StringComparison.Ordinal))
            {
                isPositive = false;
                index += formatInfo.NegativeSign.Length; 
                signAtBegin = true;
            }

            //Scan for sign at end
            if(input.EndsWith(formatInfo.NegativeSign,StringComparison.Ordinal))
            {
                isPositive = false; 
                totalLength = input.Length - formatInfo.NegativeSign.Length;
                signAtEnd = true;
            }

            if(input.StartsWith(formatInfo.PositiveSign,StringComparison.Ordinal))
            {
                index += formatInfo.PositiveSign.Length;
                signAtBegin = true;
            }
            if(input.EndsWith(formatInfo.PositiveSign,StringComparison.Ordinal))
            {
                totalLength = input.Length - formatInfo.PositiveSign.Length;
                signAtEnd = true;
            }
        }//end HandleSignSymbol

        /// <summary>
        /// If <c>appendZeros</c> is true then it will add <c>countZeros</c> amount of zeroes to the end of strBuilder.  
        /// If <c>appendZeros</c> is false then it will insert <c>countZeros</c> amount of zeroes at <c>startPos</c> in strBuilder.
        /// </summary>
        /// <param name="strBuilder">The StringBuilder to add zeroes to</param>
        /// <param name="appendZeros">True if we are appending, false if we are inserting zeroes .</param>
        /// <param name="startPos">If inserting zeroes being inserted into <c>strBuilder</c></param>
        /// <param name="countZeros">The amount of zeros to add</param>
        public static void AddZeros(StringBuilder strBuilder,bool appendZeros, int startPos, int countZeros)
        {
            // A null builder is a no-op, and a zero or negative count adds nothing.
            if (null == strBuilder)
                return;

            if (appendZeros)
            {
                for (int i = 0; i < countZeros; ++i)                
                    strBuilder.Append('0');
            }
            else
            {
                // Every zero goes in at the same startPos, so they form one run before the
                // character that was there: inserting 2 zeros at 0 into "5" gives "005".
                for (int i = 0; i < countZeros; ++i)                
                    strBuilder.Insert(startPos,'0');
            }
        }

        /// <summary>
        /// Appends precisionSpecifier minus scale zeros, for example 3 zeros for scale 2 and
        /// precisionSpecifier 5. When precisionSpecifier is not greater than scale, nothing
        /// changes, because this method never removes characters.
        /// </summary>
        public static void AddZeros(StringBuilder strBuilder, int precisionSpecifier, byte scale)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "NumericConversion", "public static void AddZeros(StringBuilder strBuilder, Int32 precisionSpecifier, Byte scale)", 0, "strBuilder = {0}, precisionSpecifier = {1}, scale = {2}", strBuilder.ToString(), precisionSpecifier, scale); ;
            if (precisionSpecifier > scale)
            {
                for (int i = scale; i < precisionSpecifier; ++i)
                    strBuilder.Append('0');
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "NumericConversion", "public static void AddZeros(StringBuilder strBuilder, Int32 precisionSpecifier, Byte scale)", 0, "void");
        }

        /// <summary>
        /// Builds a new string by passing each character of the neutral-format builder through
        /// HandleDigits or HandleNumericSymbol; the input builder is left as it was.
        /// </summary>
        public static string ConvertToCultureFormat(StringBuilder strBuilder, IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "NumericConversion", "internal static String ConvertToCultureFormat(StringBuilder strBuilder, IFormatProvider formatProvider)", 0, "strBuilder = {0}, formatProvider = {1}", (strBuilder.ToString()), (formatProvider.GetHashCode())); ;
            // This is a direct cast, so formatProvider must itself be a NumberFormatInfo; a
            // CultureInfo or any other provider throws InvalidCastException here.
            NumberFormatInfo numberFormat = (NumberFormatInfo) formatProvider;
            StringBuilder sb = new StringBuilder();
            
            for(int i = 0; i < strBuilder.Length; ++i)
            {
                // Char.IsDigit also accepts non-ASCII decimal digits. Those reach HandleDigits,
                // fall to its default case and are copied as they are.
                if (Char.IsDigit(strBuilder[i]) == true)
                {
                    sb = NumericConversion.HandleDigits(strBuilder[i],sb,numberFormat);
                }
                else
                {
                    sb = NumericConversion.HandleNumericSymbol(strBuilder[i],sb,numberFormat);
                }
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "NumericUtilities", "internal static String ConvertToCultureFormat(StringBuilder strBuilder, IFormatProvider formatProvider)", 0, "result = {0}", (sb)); ;

            return sb.ToString();
        }

        /// <summary>
        /// Reduces a culture-formatted number of the shape [sign]digits[group digits...][decimal
        /// digits][sign] to its bare digit characters, with no sign or separators. parseScale
        /// counts the digits after the decimal separator. charsInArray tells how many leading
        /// entries of the returned array are filled, and the array can be longer. Any character
        /// outside that shape throws FormatException. With en-US settings, "-1,234.56" returns
        /// digits 123456, charsInArray 6, parseScale 2 and isPositive false.
        /// </summary>
        public static char[] FilterNumericString(string input,NumberFormatInfo formatInfo,
                                                    out bool isPositive, out short parseScale, 
                                                    out int charsInArray, out bool signAtBegin, out bool signAtEnd)
        {
            /* Properties of all implementers of NumberFormatInfo that make up all valid string formats :
             * CurrencyDecimalDigits          | Currency decimal digits to use for currency formatting              | Byte
             * CurrencySymbol                 | String that represents the currency symbol $,Euro,Yen etc...        | String
             * NegativeSign                   | String that represents the Negative symbol                          | String
             * NumberDecimalDigits            | Default number of decimal places                                    | int
             * NumberGroupSeparator           | Group separator of numbers                                          | string 
             * PercentSymbol                  | String representing the Percentage symbol                           | String
             * PositiveSign                   | String representing the Positive symbol                             | String
             * 
             */
            
            if(formatInfo.NumberGroupSeparator.LastIndexOf(formatInfo.NumberDecimalSeparator,StringComparison.Ordinal)!= -1
                && input.IndexOf(formatInfo.NumberGroupSeparator,0,StringComparison.Ordinal) != -1)
            {
                // When the decimal separator occurs inside the group separator, the later search
                // for the decimal separator would also match group separators. For such a culture,
                // any input containing the group separator is rejected outright.
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumerics_InvalidStringFormat")));
            }
            int index;
            int totalLength;
          
            NumericConversion.HandleSignSymbol(input,formatInfo,out index,out totalLength, out isPositive, 
                out signAtBegin, out signAtEnd);
            
            // totalLength is an upper bound on the digit count, since each stored digit uses one
            // input character before totalLength. Entries past charsInArray stay '\0'.
            char[] digitsArray = new char[totalLength]; 
            int digitCount = 0;
            // parseScale stays 0 unless a decimal separator followed by digits is found.
            parseScale = 0;

            //Starting to scan - expected scan is 
            //     [sign]{digit}[groupseparator{digit}[decimalseparator[{digit}]]]

            //sequence of digits
            while(index < totalLength && Char.IsDigit(input[index]) == true)
            {
                digitsArray[digitCount] = input[index];
                ++index;
                ++digitCount;               
            }

            //If we have not reached the end of the totalLength then there are more symbols to process
            if(index < totalLength)
            {
                // The last decimal separator in the whole string marks where the fraction starts.
                // Without one, scaleIndex is totalLength, so group scanning can run to the end. An
                // earlier, second decimal separator stops the integral scan before scaleIndex and
                // leads to the FormatException below, as in "1.2.3".
                int indexOfDecimal = input.LastIndexOf(formatInfo.NumberDecimalSeparator,StringComparison.Ordinal);
                int scaleIndex = indexOfDecimal == -1 ? totalLength : indexOfDecimal;

                //       Process groups    and Process scanning of decimals
                if (input.IndexOf(formatInfo.NumberGroupSeparator, index, formatInfo.NumberGroupSeparator.Length, StringComparison.Ordinal) == index)
                {
                    // A group separator right after the leading digits switches to group mode. The
                    // scan skips it, then alternately copies digits and skips separators until it
                    // reaches the decimal separator, the end, or a character that is neither.
                    index = index + formatInfo.NumberGroupSeparator.Length;
                    for ( ; ; ) 
                    {
                        // A group separator that ends the window, as in "1,", has no digits after
                        // it and is rejected.
                        if (index >= totalLength)
                        {
                            throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumerics_InvalidStringFormat")));
                        }

                        // Copying stops at scaleIndex so fractional digits are not stored as
                        // integral ones.
                        while (index < totalLength && Char.IsDigit(input[index]) == true && index < scaleIndex)
                        {
                            digitsArray[digitCount] = input[index];
                            ++index;
                            ++digitCount;
                        }

                        if (index >= totalLength || (input.IndexOf(formatInfo.NumberGroupSeparator, index, formatInfo.NumberGroupSeparator.Length, StringComparison.Ordinal) != index)
                            || index >= scaleIndex)
                            break;
                        index = index + formatInfo.NumberGroupSeparator.Length;
                    }
                }

                // Places index on the decimal separator when the scan already stands on or past
                // it, so the fraction check below starts from the separator.
                if (indexOfDecimal != -1 && scaleIndex<=index)
                {
                    index = scaleIndex; 
                }

                if (index < totalLength && scaleIndex == index)
                {
                    //Process  deciaml separator
                    index = index + formatInfo.NumberDecimalSeparator.Length;
                    // A trailing separator with nothing after it, as in "5.", is accepted with
                    // parseScale 0.
                    if(index != totalLength)
                    {
                        //   Process decimal 
                        for (; index < totalLength; )
                        {
                            // Every character between the decimal separator and totalLength must
                            // be a digit, and each one adds 1 to parseScale.
                            if (Char.IsDigit(input[index]) == true)
                            {
                                digitsArray[digitCount] = input[index];
                                ++index;
                                ++digitCount;
                                ++parseScale;
                            }
                            else
                            {
                                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumerics_InvalidStringFormat")));
                            }
                        }// End Process Decimal
                    }
                }
                else if(index < totalLength)
                {
                    // Anything left that is neither a group-separated run nor the decimal
                    // separator, such as a letter or an earlier second decimal separator, is a
                    // format error.
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumerics_InvalidStringFormat")));
                }
            }
            charsInArray = digitCount;
            return digitsArray;
        }

        /// <summary>
        /// Sets startingNonZeroIndex to the position of the first non-'0' among the first
        /// charsInArray entries, or to charsInArray when there is none. Returns true in exactly
        /// that all-zero case, which includes charsInArray 0.
        /// </summary>
        private static bool FindFirstNonZeroDigit(char[] digitsArray, int charsInArray, out int startingNonZeroIndex)
        {
            int nonZeroIndex = 0;

            for (; nonZeroIndex < charsInArray && digitsArray[nonZeroIndex] == '0'; ++nonZeroIndex)
                ;

            startingNonZeroIndex = nonZeroIndex;
            if (charsInArray == nonZeroIndex)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the binary integer for the digits from nonZeroIndex up to charsInArray. It parses
        /// them in chunks of at most 19 decimal digits, which always fit a ulong, then scales and
        /// adds the chunks. The three branches handle up to 19, up to 38 and more than 38
        /// significant digits. Both callers here pass at most 57 significant digits, which three
        /// chunks cover.
        /// </summary>
        private static TeraInt320 ConvertToNumeric(char[] digitsArray, int charsInArray, int nonZeroIndex, IFormatProvider format)
        {
            TeraInt320 result;
            if (charsInArray - nonZeroIndex <= 19)
            {
                ulong num1 = ulong.Parse(new string(digitsArray, nonZeroIndex, charsInArray - nonZeroIndex), format);
                // The ulong is split into its low and high 32-bit words, which become the two
                // lowest components.
                result = new TeraInt320((uint)num1, (uint)(num1 >> 32), 0, 0, 0, 0, 0, 0, 0, 0);                
            }
            else if (charsInArray - nonZeroIndex <= 38)
            {
                // Splits the digits into the leading n−19 and the last 19: with 25 significant
                // digits, digit1 holds the first 6 and digit2 the last 19. digit1 is multiplied by
                // the _digits1to19[18] table entry as a 64-by-64-bit product in four 32-bit words,
                // and digit2 is then added.
                ulong digit1 = ulong.Parse(new string(digitsArray, nonZeroIndex, charsInArray - nonZeroIndex - 19), format);
                ulong digit2 = ulong.Parse(new String(digitsArray, charsInArray - 19, 19), format);
                uint[] tmp = NumericUtilities.Multiply64BitInteger((uint)digit1, (uint)(digit1>>32),(uint)NumericUtilities._digits1to19[18],(uint)(NumericUtilities._digits1to19[18]>>32));
                TeraInt160 num1 = new TeraInt160(tmp[0],tmp[1],tmp[2],tmp[3],0);
                TeraInt160 num2 = new TeraInt160((uint)digit2, (uint)(digit2 >> 32),0,0,0);
                result = (TeraInt320)TeraInt160.AddComponents(num1,num2);                                
            }
            else
            {
                // The top chunk takes the digits before the last 38, capped at 19; with 45
                // significant digits it holds 7.
                int remainingLength = charsInArray - nonZeroIndex - 38;
                remainingLength = remainingLength > 19 ? 19 : remainingLength;
                ulong digit1 = ulong.Parse(new string(digitsArray, charsInArray - 19, 19),format);
                ulong digit2 = ulong.Parse(new string(digitsArray, charsInArray - 38, 19),format);
                ulong digit3 = ulong.Parse(new string(digitsArray, nonZeroIndex, remainingLength),format);
                // The top chunk is scaled by the _digits20to96[18] table entry in 320-bit
                // arithmetic. The middle chunk is scaled by the same _digits1to19[18] factor as in
                // the two-chunk case.
                TeraInt320 lHigh = TeraInt320.Multiply320BitInteger(new TeraInt320((uint)digit3, (uint)(digit3 >> 32),0,0,0,0,0,0,0,0), NumericUtilities._digits20to96[18]);
                uint[] tmp;
                tmp = NumericUtilities.Multiply64BitInteger((uint)digit2, (uint)(digit2 >> 32), (uint)NumericUtilities._digits1to19[18], (uint)(NumericUtilities._digits1to19[18] >> 32));
                TeraInt320 lMid = new TeraInt320(tmp[0],tmp[1],tmp[2],tmp[3],0,0,0,0,0,0);
                TeraInt320 lLow = new TeraInt320((uint)digit1,(uint)(digit1>>32),0,0,0,0,0,0,0,0);
                // Only the seven lowest 32-bit components of the scaled top chunk are kept before
                // the three parts are summed.
                TeraInt320 lUnBound = new TeraInt320(lHigh.Data1,lHigh.Data2,lHigh.Data3,lHigh.Data4,lHigh.Data5,lHigh.Data6,lHigh.Data7,0,0,0);
                result = TeraInt320.AddComponents(TeraInt320.AddComponents(lMid,lLow),lUnBound); 
            }
            return result;
        }

        /// <summary>
        /// Turns the digits from FilterNumericString into an unsigned TeraInt160 with its precision
        /// and scale; no sign is applied. numberOfDecimal counts the trailing entries that are
        /// fractional. Leading integral zeros are dropped, and more than maxPrecision remaining
        /// integral digits throws OverflowException. The total is cut to MAX_DIGITS_PARSED by
        /// dropping fractional digits from the right. Digits "005" with numberOfDecimal 2 (from
        /// "0.05") give value 5, precision 2, scale 2.
        /// </summary>
        public static TeraInt160 CharArrayToNumeric(char[] digitsArray, byte numberOfDecimal, int charsInArray,byte maxPrecision, IFormatProvider format, out byte precision, out byte scale)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "NumericConversions", "internal static UInt32 [] CharArrayToNumeric(Char[] digitsArray, byte numberOfDecimal, Int32 charsInArray)", 0, "digitsArray = {0}, numberOfDecimal = {1}, charsInArray = {2}", (digitsArray.ToString()), (numberOfDecimal), (charsInArray)); ;
            scale = 0;
            int digitCount = charsInArray - numberOfDecimal;
            char[] integralPart = new char[digitCount];
            char[] decimalPart = new char[numberOfDecimal];
            int numberOfLeadingZeros = 0;
            // flag becomes true at the first non-zero integral digit, so only the leading run of
            // zeros is counted.
            bool flag = false;
            char[] actualCharArrayDigits;
            int nonZeroIndex;

            for (int i = 0; i < digitCount; ++i)
            {
                integralPart[i] = digitsArray[i];
                if (integralPart[i] == '0' && flag == false)
                    ++numberOfLeadingZeros;
                else
                    flag = true;
            }

            for (int i = 0; i < numberOfDecimal; ++i)
            {
                decimalPart[i] = digitsArray[digitCount + i];
            }
            digitCount -= numberOfLeadingZeros;
            
            // Only the integral digits, after leading zeros are removed, are checked against
            // maxPrecision; fractional digits never cause this exception.
            if(digitCount > maxPrecision )
                throw UtlTrace.TraceException(new System.OverflowException(StringTable.Instance.GetString("TdNumerics_InvalidStringFormat")));

            byte trucnatedCount = (byte)(((digitCount + numberOfDecimal) > MAX_DIGITS_PARSED) ? MAX_DIGITS_PARSED : (digitCount + numberOfDecimal));
            actualCharArrayDigits = new char[trucnatedCount];

            for (int i = 0; i < digitCount; ++i)
            {
                actualCharArrayDigits[i] = integralPart[(i + numberOfLeadingZeros)];
            }
            // Fractional digits fill only the room left under the cap, and scale counts just the
            // ones kept: 35 integral and 6 fractional digits keep 4 fractional digits, giving
            // scale 4.
            for (int i = 0; i < numberOfDecimal && i < (trucnatedCount - digitCount); ++i)
            {
                actualCharArrayDigits[digitCount + i] = decimalPart[i];
                ++scale;
            }                              

            //Obtain first non ZERO digit first for calculated optimization
            if (FindFirstNonZeroDigit(actualCharArrayDigits, trucnatedCount, out nonZeroIndex))
            {
                // All kept digits are zero. The result is zero, and precision and scale come from
                // numberOfDecimal capped at maxPrecision: "0.000" gives precision 3 and scale 3,
                // while "0" gives precision 1 and scale 0.
                TeraInt160 frontZeroResult = new TeraInt160(0,0,0,0,0);
                precision = Math.Max((byte)1, Math.Min(numberOfDecimal, maxPrecision));
                scale = (byte)Math.Min(numberOfDecimal, maxPrecision);                
                return frontZeroResult;
            }

            TeraInt320 result = ConvertToNumeric(actualCharArrayDigits, trucnatedCount, nonZeroIndex, format);
            // Precision counts every kept digit, including fractional zeros before the first
            // non-zero digit.
            precision = (byte)(trucnatedCount);
            if (precision == 0)
                precision = 1;
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "NumericUtilities", "internal static UInt32 [] CharArrayToNumeric(Char[] digitsArray, byte numberOfDecimal, Int32 charsInArray)", 0, "result = {0}", (result.ToDebugString())); ;

            return (TeraInt160)result; 
        }

        /// <summary>
        /// Signed variant. Instead of rejecting long inputs, it keeps up to
        /// LENGTH_SIGNIFICANT_DIGIT_PARSED significant digits and reports the count of dropped
        /// trailing digits in digitsTruncated. It negates the result when isPositive is false.
        /// numberOfDecimal is not adjusted, so digitsTruncated is the only record of the dropped
        /// digits.
        /// </summary>
        public static TeraInt320 CharArrayToNumeric(char[] digitsArray, byte numberOfDecimal,bool isPositive, int charsInArray, IFormatProvider format, out byte precision, out byte digitsTruncated)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "NumericConversions", "internal static UInt32 [] CharArrayToNumeric(Char[] digitsArray, byte numberOfDecimal, bool isPositive, out Byte precision, out Byte scale)", 0, "digitsArray = {0}, numberOfDecimal = {1}, isPositive = {2}", (digitsArray.ToString()), (numberOfDecimal), (isPositive)); ;
            digitsTruncated = 0;
            int digitCount = charsInArray - numberOfDecimal;
            int numberOfLeadingZeros = 0;
            // Only zeros in the integral part count as leading zeros; the loop stops at the first
            // non-zero digit or where the fractional part begins.
            for (int i = 0; i < digitCount; ++i)
            {
                if (digitsArray[i] != '0')
                    break;                
                ++numberOfLeadingZeros;
            }
            digitCount -= numberOfLeadingZeros;
            char[] actualCharArrayDigits;            

            if (digitCount + numberOfDecimal > LENGTH_SIGNIFICANT_DIGIT_PARSED)
            {
                // For example, 50 significant integral digits plus 10 fractional make 60, so 3 are
                // truncated. The first 57 digits after the leading zeros are kept and the last 3
                // dropped, without rounding.
                digitsTruncated = (byte)(digitCount + numberOfDecimal - LENGTH_SIGNIFICANT_DIGIT_PARSED);
                actualCharArrayDigits = new char[LENGTH_SIGNIFICANT_DIGIT_PARSED];
                for (int i = 0; i < LENGTH_SIGNIFICANT_DIGIT_PARSED; ++i)
                {                    
                    actualCharArrayDigits[i] = digitsArray[i + numberOfLeadingZeros];
                }
                charsInArray = LENGTH_SIGNIFICANT_DIGIT_PARSED;
            }
            else
            {
                // Under the limit, the original array is used with its leading zeros still in
                // place; FindFirstNonZeroDigit skips them next.
                actualCharArrayDigits = digitsArray;
            }
          
            int nonZeroIndex;
            //Obtain first non ZERO digit first for calculated optimization
            if (FindFirstNonZeroDigit(actualCharArrayDigits, charsInArray, out nonZeroIndex))
            {
                // For a zero result, precision is the fractional digit count with a minimum of 1,
                // and isPositive is not applied.
                TeraInt160 zeroResult = new TeraInt160(0,0,0,0,0);
                precision = Math.Max((byte)1, numberOfDecimal);
                return (TeraInt320)zeroResult;
            }

            TeraInt320 result = ConvertToNumeric(actualCharArrayDigits, charsInArray, nonZeroIndex, format);

            // Precision is the number of significant digits, raised to numberOfDecimal when the
            // fraction starts with zeros. For "0.05" as digits "005" with numberOfDecimal 2, there
            // is 1 significant digit, so precision becomes 2.
            byte total = (byte)(charsInArray - nonZeroIndex);
            if (total == 0)
                total = 1;
            if (total < numberOfDecimal)
                total = numberOfDecimal;

            // The sign is applied last, after precision has been taken from the unsigned digit
            // count.
            if (!isPositive)
                result.Negate();
            
            precision = total;
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "NumericUtilities", "internal static UInt32 [] CharArrayToNumeric(Char[] digitsArray, byte numberOfDecimal, bool isPositive)", 0, "result = {0}", (result.ToDebugString())); ;

            return result;
        }

        /// <summary>
        /// Writes the digits of input × 10^(inputExponent − (Precision − 1)), so inputExponent is
        /// the power of ten of the leading digit. Zeros are added so the fractional part has the
        /// width precisionSpecifier asks for. The result holds digits only, with no sign or decimal
        /// separator.
        /// </summary>
        public static StringBuilder GenerateNumberString(TeraInt160 input,int inputExponent,int precisionSpecifier, IFormatProvider format)
        {
            //This calculation is for a pure decimal conversion from the binary primitive representation. 
            //We ignore the uniqueness of the number representation and return the equivelant number(decimal-wise) for that number;
            StringBuilder sb;
            if (input.IsZero == true)
            {
                // Zero is written as "0" followed by precisionSpecifier zeros; precisionSpecifier
                // 2 gives "000".
                sb = new StringBuilder("0");
                //Number must always have have whatever precision
                AddZeros(sb, true, 0, precisionSpecifier);
                return sb;
            }

            int precision = input.Precision;
            int count = precision - 1;
            // lostScale is the power of ten that turns the integer input into the value: input
            // 1234 with inputExponent −2 has precision 4, count 3 and lostScale −5, which means
            // 0.01234.
            int lostScale = inputExponent - count;
            int negativeExponent = Math.Abs(lostScale);
           
            int leftZeros = 0;
            int rightZeros = 0;
            int precisionMax = 0;            
            bool isPrecisionTrucated = false;
            
            //Number Represents Less Than 0
            if (lostScale < 0)
            {
                // negativeExponent is the number of fractional digits. When it exceeds precision,
                // the gap becomes leftZeros between the point and the first digit, 1 for 0.01234.
                // In both branches precisionMax ends up equal to negativeExponent.
                if (lostScale < 0 && negativeExponent > precision)
                {
                    leftZeros = negativeExponent - precision;         // ex) 0.01234                    
                    precisionMax = leftZeros + precision;
                }
                else
                {
                    precisionMax = negativeExponent;
                }

                //Determine required Zeroes for Less Than 0
                if (precisionSpecifier < leftZeros)
                {
                    // When fewer fractional digits are asked for than there are leading fractional
                    // zeros, every shown digit is zero, so the output is only zeros. For example,
                    // 0.01234 with precisionSpecifier 0 gives "0".
                    rightZeros = precisionSpecifier;
                    isPrecisionTrucated = true;
                }
                else
                {
                    //Precision can only be increased in this case
                    rightZeros += precisionSpecifier - precisionMax;
                }
            }
            else
            {
                //Number Represents Greater Than 0
                //Only Right Side can be drifted
                if (lostScale > 0)
                {
                    // For integers, the lostScale trailing zeros are real digits of the value, and
                    // precisionSpecifier more zeros are added for the fraction. Input 12 with
                    // inputExponent 3 is 1200, and precisionSpecifier 2 makes rightZeros 4.
                    rightZeros =  lostScale;
                }

                //NO Left Zeroes In this case
                precisionMax = 0;

                if (precisionSpecifier > precisionMax)
                {
                    rightZeros += precisionSpecifier - precisionMax;
                }
            }
            //Now that we have determined the precision for this number we equate the the number to a base ten representation and return it
            if (isPrecisionTrucated  == true)            
            {
                if (rightZeros > 0)
                {
                    // StringBuilder(int) only sets capacity, so the builder stays empty until
                    // AddZeros fills it with rightZeros zeros.
                    sb = new StringBuilder(rightZeros);
                    AddZeros(sb, true, 0, rightZeros);
                }
                else
                {
                    sb = new StringBuilder("0");
                }
            }
            else
            {
                TeraInt160 remainingValue = input; 

                // When fewer fractional digits are wanted than precisionMax, ReducePrecision
                // receives the surplus count with midpoint rounding away from zero; 0.01234 with
                // precisionSpecifier 3 passes 2.
                if (precisionSpecifier > 0 && precisionSpecifier < precisionMax)
                {
                   byte reductionPrecsion = (byte)(precisionMax - precisionSpecifier);
                   remainingValue.ReducePrecision(reductionPrecsion, false, MidpointRounding.AwayFromZero);
                }
                else if (precisionSpecifier == 0 && precisionMax > 0 && lostScale < 0 && precision > negativeExponent)                
                {
                   // With precisionSpecifier 0 and a value that has integral digits, all
                   // negativeExponent fractional digits are removed: 12.34 (input 1234,
                   // inputExponent 1, lostScale −2) passes 2.
                   byte reductionPrecsion =  (byte)negativeExponent;
                   remainingValue.ReducePrecision(reductionPrecsion, false, MidpointRounding.AwayFromZero);
                }

                sb = remainingValue.ConvertNumberComponentsToString(0,0, format);

                if (leftZeros > 0)
                {
                    // Inserting at position 0 puts the left zeros in front of the significant
                    // digits; for 0.01234 one zero is inserted.
                    AddZeros(sb, false, 0, leftZeros);
                }
                // rightZeros is negative when precisionSpecifier is below precisionMax.
                // ReducePrecision has already handled that surplus, so only a positive count adds
                // padding.
                if (rightZeros > 0)
                {
                    AddZeros(sb, true, 0, rightZeros);
                }
            }
            return sb;
        }
    }//end NumericConversion
}//end Teradata.Client.Provider
