using System;
using System.Text;
using System.Globalization;
using System.Data.SqlTypes; // we need to implement INullable
using System.Xml; // we need to import this to include serialization
using System.Xml.Serialization; // Xml Serialization is needed for class to be serializable
using System.Xml.Schema;

namespace Teradata.Client.Provider
{
    [Serializable]
    [XmlSchemaProvider("GetXmlSchema")]
	public struct TdNumber : IComparable<TdNumber>, IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IEquatable<TdNumber>
    {
        private int _objectId;
        private static int _objectCounter = 0;
        internal TeraInt160 _dataComponents;
		private static readonly Int32[] _maxData = new Int32[] { -1, -1175101185, 1554300843, 1663693251, 29 };
		private static readonly Int32[] _minData = new Int32[] { 1, 1175101184, -1554300844, -1663693252, -30 };
        private short _exponent;
        private bool _isNull;
        internal const byte MaxNumberComponents = 5;
        internal const Int16 MaxExponent = 125;
        internal const Int16 MinExponent = -130;
        internal const byte MaxPrecision = 40;
        /// <summary>
        /// The first five arguments are 32-bit words, least significant first, so 16 in the fifth
        /// word is 16 × 2^128 = 2^132. CalculateNumberFromDoubleComponents uses it as one step of
        /// 132 binary places when a power of two is too large to shift into a single TeraInt160.
        /// </summary>
        private static readonly TdNumber _shiftedRight133digits = new TdNumber(0,0,0,0,16,0);
        /// <summary>
        /// Each struct copy keeps its own _objectId, so two copies may log under different ids.
        /// </summary>
        internal Int32 ObjectId
        {
            get
            {
                // The id is assigned lazily on first use. Interlocked keeps the ids distinct when
                // several threads ask at once.
                if (_objectId == 0)
                {
                    _objectId = System.Threading.Interlocked.Increment(ref TdNumber._objectCounter);
                }

                return _objectId;
            }
        }
        /// <summary>
        /// MaxValue and MinValue are built from fixed words with exponent 86. The int[] constructor
        /// normalizes them and checks that they fit 40 digits and the exponent range.
        /// </summary>
        public static readonly TdNumber MaxValue = new TdNumber(_maxData,(short) 86);
        public static readonly TdNumber MinValue = new TdNumber(_minData,(short) 86);
        /// <summary>
        /// Null is the only way a null value is made here; default(TdNumber) is zero, not null.
        /// </summary>
        public static readonly TdNumber Null = new TdNumber(true);
        #region Constructors

        private TdNumber(bool isNull)
        {
            _dataComponents = new TeraInt160();
            _objectId = 0;
            _exponent = 0;
            _isNull = isNull;
        }
        /// <summary>
        /// Create a TdNumber from an exponent and an array of unsigned 32 bit integers.
        /// </summary>
        /// <param name="input">The numeric components in an array of ints</param>
        /// <param name="exponent">The exponent of the TdNumber</param>
        internal TdNumber(UInt32[] input, Int16 exponent)
        {
            // More than five words would not fit the 160-bit mantissa.
            if (input.Length > MaxNumberComponents)
            {
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdNumericInvalidNumberOfComponents", typeof(TdNumber).Name, MaxNumberComponents)));
            }

            _dataComponents = new TeraInt160(input);
            // The caller's exponent is added to the exponent that comes from normalizing the
            // integer words.
            Int16 internalExponent= _dataComponents.NormalizeMantissa(0);

            _exponent = (Int16)(internalExponent+ exponent);
            _objectId = 0;
            _isNull = false;
        }

        /// <summary>
        /// Create a TdNumber from an exponent and a TeraInt160.
        /// </summary>
        /// <param name="input">The numeric components stored in a TeraInt160</param>
        /// <param name="exponent">The exponent of the TdNumber</param>
        internal TdNumber(TeraInt160 input, Int16 exponent)
        {
            _dataComponents = input;
            _objectId = 0;
            _exponent = exponent;
            _isNull = false;
        }

        /// <summary>
        ///  This method determines the place to start looking for an exponent in a number string.  The exponent does not appear until after the decimal
        ///     separator, and if there is any of the positive or negative sign symbols, the search for the decimal separator must be after it.
        /// </summary>
        /// <param name="input"> the string to check</param>
        /// <param name="format"> number format to use</param>
        /// <returns> the place to start looking for the number exponent</returns>
        private static int WhereToStartExponentSearch(string input, NumberFormatInfo format)
        {
            int startIndex = 0;

            // A leading sign is skipped, so the decimal separator is searched for only after it.
            if (input.StartsWith(format.PositiveSign, StringComparison.CurrentCulture))
            {
                startIndex = format.PositiveSign.Length;
            }
            else if (input.StartsWith(format.NegativeSign, StringComparison.CurrentCulture))
            {
                startIndex = format.NegativeSign.Length;
            }

            int decimalIndex = input.IndexOf(format.NumberDecimalSeparator, startIndex, StringComparison.CurrentCulture);

            // With no decimal separator, the exponent search starts at the beginning. With one, it
            // starts just past it. For example, "-1.5E3" gives start 1, separator index 2, and a
            // result of 3.
            if (decimalIndex == -1)
            {
                return 0;
            }

            return decimalIndex + 1;
        }

        /// <summary>
        /// This method splits the string into the number data component and the exponent component, if it exists.
        /// </summary>
        /// <param name="input">the number string to be split</param>
        /// <param name="format">number format to use</param>
        /// <returns>an array with a string of the number data components (not including the exponent symbol), and
        ///     a second string with the number of the exponent.  If the exponent symbol is not in the input string,
        ///     the second string is empty.</returns>
        private static string[] SplitNumber(string input, NumberFormatInfo format)
        {
            int searchStart = WhereToStartExponentSearch(input, format);
            // Everything after the first exponent symbol is the exponent text. For example,
            // "1.5E3" splits into "1.5" and "3".
            int exponentIndex = input.IndexOfAny(NumericConversion.exponentSymbol, searchStart);

            string[] data = new string[2];

            if (exponentIndex == -1)
            {
                data[0] = input;
                data[1] = String.Empty;
            }
            else
            {
                data[0] = input.Substring(0, exponentIndex);
                data[1] = input.Substring(exponentIndex + 1);
            }

            return data;
        }


        /// <summary>
        /// Gets the number of digits in the number
        /// </summary>
        internal UInt16 NumberOfDigits
        {
            // The digit count is worked out from the mantissa scale and the exponent, so zeros
            // between the point and the mantissa are included.
            get { return _dataComponents.NumberOfDigits(MantissaScale, _exponent); }
        }

        /// <summary>
        /// Gets the scale of the mantissa (the data components)
        /// </summary>
        internal byte MantissaScale
        {
            // MantissaScale is the number of mantissa digits after the leading one. For example,
            // 15 gives 1.
            get { return (byte)(_dataComponents.Precision-1); }
        }

        /// <summary>
        /// Gets whether the number is zero or not.
        /// </summary>
        internal bool IsZero
        {
            get { return _dataComponents.IsZero; }
        }

        /// <summary>
        /// Gets the exponent of the number. 
        /// </summary>
        internal Int32 Exponent
        {
            get { return _exponent; }
        }
        #endregion

        private static void VerifyExponent(Int32 exponent)
        {
            // The valid scientific exponent range is MinExponent (-130) to MaxExponent (125),
            // inclusive. Callers that want tiny values to become zero check MinExponent before
            // calling this.
            if ((exponent > 0 && exponent > MaxExponent) || (exponent < 0 && exponent < MinExponent))
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsUnableToConvert", typeof(TdNumber).Name)));
            }
        }

        /// <summary>
        /// Builds a TdNumber from the power of two and the mantissa of a binary floating point value.
        /// </summary>
        /// <param name="powerTwo">the power of two</param>
        /// <param name="mantissa">the mantissa</param>
        /// <returns>the resulting TdNumber</returns>
        private static TdNumber CalculateNumberFromDoubleComponents(int powerTwo, ulong mantissa)
        {
            // Only the magnitude of the power of two is built here. A negative power is turned
            // into a reciprocal further down by dividing 1 by the result.
            int compareValue = Math.Abs(powerTwo);
            TdNumber result;

            if (powerTwo == 0)
            {
                result = new TdNumber(1);
            }
            else if (compareValue <= 132)
            {
                // if the power of two can be shifted into a TeraInt160, then just to that, but remember to max the exponent at 125
                TeraInt160 temp = new TeraInt160(2, 0, 0, 0, 0);
                temp.ShiftLeft((uint)(compareValue - 1));  

                // normalize the mantissa
                Int16 exponent = temp.NormalizeMantissa(0);

                result = new TdNumber(temp, exponent);
            }
            else
            {
                // otherwise do the multiplication in comparison

                int divisor = compareValue / 132;
                if((compareValue % 132) > 0)
                {
                    divisor ++;
                }

                TdNumber[] values = new TdNumber[divisor];

                for(int i= 0; i< divisor ; i++)
                {
                    if(compareValue >= 132)
                    {
                        values[i] = _shiftedRight133digits;
                        compareValue = compareValue - 132;
                    }
                    else
                    {
                        TeraInt160 temp = new TeraInt160(1, 0, 0, 0, 0);
                        temp.ShiftLeft((uint)(compareValue));  
                        // normalize the mantissa
                        Int16 exponent = temp.NormalizeMantissa(0);

                        values[i] = new TdNumber(temp, exponent);

                    }

                }

                result = values[0];
                for (int i = 1; i < divisor; i++)
                {
                    // Intermediate products are not exponent-checked, because a partial power of
                    // two may leave the valid range even when the final value is back inside it.
                    result = MultiplyInternal(values[i], result, false);
                }

            }
            // if the power of two is less than zero, then the result will be less than 1, so do a division
            //   to get the correct value.

            if (powerTwo < 0)
            {
                // verifyExponent is false here as well. Only the finished value, after multiplying
                // by the mantissa, is range-checked below.
                result = DivideInternal((TdNumber)1, result, false);
            }

            result = MultiplyInternal(result, (TdNumber)mantissa, false);
                       
            // A result below MinExponent is too small to hold and becomes zero instead of failing.
            // A result above MaxExponent throws OverflowException through VerifyExponent.
            if(result._exponent < TdNumber.MinExponent)
            {
                return new TdNumber(0);
            }
            else
            {
                VerifyExponent(result._exponent);
                return result;
            }
        }
        #region static methods
        /// <summary> This routine computes (left * right), and returns the result.
        /// The result is stored as the return value.</summary>
        /// <param name="left">The left operand.</param>
        /// <param name="right">The right operand.</param>
        /// <param name="verifyExponent">  if true, will not allow an exponent larger than MaxExponent to be returned. If
        /// false, it will return whatever exponent is returned.</param>
        /// <returns> the result of the multiplication.</returns>
        internal static TdNumber MultiplyInternal(TdNumber left, TdNumber right, bool verifyExponent)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "internal static " + nameof(TdNumber) + " " + nameof(MultiplyInternal) + "(TdNumber left, TdNumber right)", 0, "left = {0}, right = {1}", left, right);
            if (left._isNull || right._isNull)
            {
                return TdNumber.Null;
            }

            if (left.IsZero || right.IsZero)
            {
                return new TdNumber(0);
            }

            // This is a pre-check on the sum of the scientific exponents. It rejects products that
            // are clearly out of range before the 320-bit multiply is done.
            int exponent = left._exponent + right._exponent;

            if(verifyExponent)
            {
                if (exponent < MinExponent)
                    {   
                        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "internal static " + nameof(TdNumber) + " " + nameof(MultiplyInternal) + "(TdNumber left, TdNumber right)", 0, "return value = 0}");
                        return new TdNumber(0);
                    }
                
                VerifyExponent(exponent);
            }

            // The signs are combined here and the mantissas are multiplied as magnitudes. The sign
            // is put back by negating the final mantissa.
            bool positive = (left.IsPositive && right.IsPositive) || (!left.IsPositive && !right.IsPositive);

            TeraInt160 canonicalLeft = left._dataComponents;
            if (!left.IsPositive)
            {
                canonicalLeft.Negate();
            }

            TeraInt160 canonicalRight = right._dataComponents;
            if (!right.IsPositive)
            {
                canonicalRight.Negate();
            }

            // The product of the two integer mantissas is scaled by the sum of the units-digit
            // exponents. For example, 1.5 × 2.5 becomes 15 × 25 = 375 with exponent -1 + -1 = -2,
            // which is 3.75.
            Int16 expandedExponent = (Int16)(left.ExpandExponent() + right.ExpandExponent());

            // Two 40-digit mantissas can produce up to 80 digits, so the product is held in 320
            // bits before any reduction.
            TeraInt320 result = TeraInt160.Multiply160BitInteger(canonicalLeft, canonicalRight);

            int internalPrecision = result.Precision;

            if (internalPrecision <= MaxPrecision)
            {
                TeraInt160 final = (TeraInt160)result;

                Int16 normalizedExponent = final.NormalizeMantissa(0);

                normalizedExponent += expandedExponent;

                if (!positive)
                    final.Negate();

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "internal static " + nameof(TdNumber) + " " + nameof(MultiplyInternal) + "(TdNumber left, TdNumber right)", 0, "return value = {0}, exponent = {1}", final.ToDebugString(), normalizedExponent);
                return new TdNumber(final, normalizedExponent);
            }
            else
            {
                #region reduce larger TeraInt320 into less than 160 bits
                // Digits beyond 40 are rounded off, half away from zero. Each dropped digit adds
                // one to the exponent, so the value keeps its magnitude.
                Int16 extraDigits = (Int16)(internalPrecision - MaxPrecision);
                result.ReducePrecision((UInt16)extraDigits, false, System.MidpointRounding.AwayFromZero);

                TeraInt160 final = (TeraInt160)result;
                Int16 normalizedExponent = final.NormalizeMantissa(0);

                normalizedExponent += (Int16)(extraDigits + expandedExponent);

                if(verifyExponent)
                    {
                        if (normalizedExponent < MinExponent)
                        {
                            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "internal static " + nameof(TdNumber) + " " + nameof(MultiplyInternal) + "(TdNumber left, TdNumber right)", 0, "return value = 0}");
                            return new TdNumber(0);
                        }
                
                        VerifyExponent(normalizedExponent);
                    }

                if(!positive)
                    final.Negate();
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "internal static " + nameof(TdNumber) + " " + nameof(MultiplyInternal) + "(TdNumber left, TdNumber right)", 0, "return value = {0}, exponent = {1}", final.ToDebugString(), normalizedExponent);
                return new TdNumber(final, normalizedExponent);
                #endregion
            }
        }

        /// <summary> This routine computes (enumerator/denominator), and returns the result.  The input to the division
        /// is scaled into a TeraInt320 for greater precision</summary>
        /// <param name="enumerator"> dividend.</param>
        /// <param name="denominator"> The divisor.</param>
        /// <param name="verifyExponent"> if true, will not allow an exponent larger than MaxExponent to be returned. If
        /// false, it will return whatever exponent is returned.</param>
        /// <returns> The result of the division</returns>
        internal static TdNumber DivideInternal(TdNumber enumerator, TdNumber denominator, bool verifyExponent)
        {
            // The log texts name operator / even when this is reached from Divide or from the
            // double constructor.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " operator / (TdNumber left, TdNumber right)", 0, "left = {0}, right = {1}", enumerator, denominator);
            if (enumerator._isNull || denominator._isNull)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " operator / (TdNumber enumerator, TdNumber denominator)", 0, "return value is null");
                return TdNumber.Null;
            }

            if (denominator.IsZero)
            {
                throw UtlTrace.TraceException(new DivideByZeroException());
            }

            if (enumerator.IsZero)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " operator / (TdNumber enumerator, TdNumber denominator)", 0, "return value is 0");
                return new TdNumber(0);
            }

            // This early range test uses the difference of the leading-digit exponents. It only
            // applies when verifyExponent is true; the internal callers pass false.
            int exponent = enumerator._exponent - denominator._exponent;

            if(verifyExponent)
            { 
                if (exponent < MinExponent)
	            {                          
                    return new TdNumber(0);
	            }
                else if(exponent > MaxExponent)
                {
                    throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumerics_ArithmeticOpsOverflow", "Divide")));
                }
            }

            bool isPositive = (enumerator.IsPositive && denominator.IsPositive) || (!enumerator.IsPositive && !denominator.IsPositive);

            TeraInt160 canonicalLeft = enumerator._dataComponents;
            if (!enumerator.IsPositive)
            {
                canonicalLeft.Negate();
            }

            TeraInt160 canonicalRight = denominator._dataComponents;
            if (!denominator.IsPositive)
            {
                canonicalRight.Negate();
            }

            // The numerator is widened to 96 digits before an integer division, so the quotient
            // keeps enough significant digits. The widening power is taken back out of the
            // exponent.
            Int16 expandedExponentEnumerator = enumerator.ExpandExponent();
            Int16 adjustedExponent;
            TeraInt320 adjustedNumerator = AdjustEnumeratorForDiv(canonicalLeft, out adjustedExponent);

            // The result exponent is the numerator's units exponent, minus the widening power,
            // minus the denominator's units exponent. For example, 1 / 4 gives 10^95 / 4 with an
            // exponent of 0 - 95 - 0; the quotient 25 × 10^93 times 10^-95 is 0.25.
            Int16 expandedExponent = (Int16)(expandedExponentEnumerator - adjustedExponent - denominator.ExpandExponent());

            TeraInt320 remainder;
            TeraInt320 result = TeraInt320.Divide(adjustedNumerator, (TeraInt320)canonicalRight, out  remainder);

            var precision = result.Precision;
            // If the quotient has more than 40 digits, it is rounded half away from zero, and the
            // dropped digits are added back to the exponent.
            if (precision > MaxPrecision)
            {
                Int16 numExtraDigits = (Int16)(precision - MaxPrecision);
                result.ReducePrecision((byte)numExtraDigits, false, MidpointRounding.AwayFromZero);
                expandedExponent += numExtraDigits;
            }
            
            TeraInt160 finalValue = (TeraInt160)result;
            var normalizedExponent = finalValue.NormalizeMantissa(0);
            normalizedExponent += expandedExponent;

            if (verifyExponent && normalizedExponent < TdNumber.MinExponent)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " operator / (TdNumber left, TdNumber right)", 0, "return value is 0, exponent is less than 130, resulting exponent = {0}", normalizedExponent);
                return new TdNumber(0);
            }

            if (!isPositive)
            {
                finalValue.Negate();
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " operator / (TdNumber left, TdNumber right)", 0, "return value = {0}, exponent = {1}", finalValue.ToDebugString(), normalizedExponent);
            return new TdNumber(finalValue, normalizedExponent);
        }
        #endregion

        /// <summary> A constructor to construct TdNumbers from an integer.  The integer becomes the numeric.</summary>
        /// <param name="input">the integer value</param>
        public TdNumber(int input)
        {
            _objectId = 0;
            _isNull = false;

            if (input == 0)
            {
                _dataComponents = new TeraInt160(0, 0, 0, 0, 0);
                _exponent = 0;
            }
            else
            {
                if (input > 0)
                {
                    _dataComponents = new TeraInt160((UInt32)input, 0, 0, 0, 0);
                }
                else
                {
                    // A negative int is sign-extended: the four upper words are set to all ones,
                    // so the 160-bit value stays two's complement. For example, -1 becomes five
                    // words of UInt32.MaxValue.
                    _dataComponents = new TeraInt160((UInt32)input, UInt32.MaxValue, UInt32.MaxValue, UInt32.MaxValue, UInt32.MaxValue);
                }

                // NormalizeMantissa returns the scientific exponent of the integer it was given.
                // Called with 0, it gives the digit count minus one.
                _exponent = _dataComponents.NormalizeMantissa(0);
            }
        }

        /// <summary>  A constructor to construct TdNumbers from a long.  The long becomes the numeric.</summary>
        /// <param name="input">the long value</param>
        public TdNumber(long input)
        {
            _objectId = 0;
            _isNull = false;

            if (input == 0)
            {
                _dataComponents = new TeraInt160(0, 0, 0, 0, 0);
                _exponent = 0;
            }
            else
            {
                if (input > 0)
                {
                    _dataComponents = new TeraInt160((UInt32)input, (UInt32)(input >> 32), 0, 0, 0);
                }
                else
                {
                    // input >> 32 is an arithmetic shift, so the second word keeps the sign bits.
                    // The three upper words are filled with ones to extend the sign to 160 bits.
                    _dataComponents = new TeraInt160((UInt32)input, (UInt32)(input >> 32), UInt32.MaxValue, UInt32.MaxValue, UInt32.MaxValue);
                }

                _exponent = _dataComponents.NormalizeMantissa(0);
            }
        }

        /// <summary>  A constructor to construct TdNumbers from an unsigned long.  The unsigned long becomes the numeric.</summary>
        /// <param name="input">the unsigned long value</param>
        [CLSCompliant(false)]
        public TdNumber(UInt64 input)
        {
            _objectId = 0;
            _isNull = false;

            if (input == 0)
            {
                _dataComponents = new TeraInt160(0, 0, 0, 0, 0);
                _exponent = 0;
            }
            else
            {
                // There is no sign to extend here. A ulong always fills only the two low words.
                _dataComponents = new TeraInt160((uint)input, (uint)(input >> 32), 0, 0, 0);
            
                _exponent = _dataComponents.NormalizeMantissa(0);
            }
        }

        /// <summary>
        /// Create a TdNumber using a floating type passed as a single numeric argument. The value passed becomes
        /// the value stored in the TdNumber.
        /// </summary>
        /// <param name="input">the float value to store into TdNumber</param>
        public TdNumber(float input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public " + nameof(TdNumber) + "(" + nameof(Double) + " value)", 0, "value = {0}", input);

            _objectId = 0;
            _isNull = false;

            if (float.IsInfinity(input) || float.IsNaN(input))
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsUnableToConvert", typeof(TdNumber).Name)));
            }

            _isNull = false;
            int powerTwo;
            ulong mantissa;
            bool positive;
            NumericUtilities.DecomposeSingle(input, out powerTwo, out mantissa, out positive);
            if (mantissa == 0)
            {
                _dataComponents = new TeraInt160(0, 0, 0, 0, 0);
                _exponent = 0;
            }
            else
            {
                // The 24-bit float significand is read as a whole number, so its 23 fraction bits
                // are taken off the power of two. The value is then mantissa × 2^powerTwo.
                powerTwo -= 23;
                TdNumber ret = CalculateNumberFromDoubleComponents(powerTwo, mantissa);
                _dataComponents = ret._dataComponents;
                _exponent = ret._exponent;
                int precision = _dataComponents.Precision;
                // A float holds only about 7 significant decimal digits, so the exact binary
                // expansion is rounded to 7 digits, half away from zero. The argument 6 passed to
                // NormalizeMantissa is the scale of that 7-digit mantissa.
                if (precision > 7)
                {
                    _dataComponents.ReducePrecision((uint)(precision - 7), false, MidpointRounding.AwayFromZero);
                    _exponent += _dataComponents.NormalizeMantissa(6);
                }

                Logger.Instance?.LogDebug(LogComponent.TdTypes, "exponent after mantissa has been normalized = {0}", _exponent);
                // The sign is applied only after rounding, so the rounding always works on the
                // magnitude.
                if (!positive)
                {
                    _dataComponents.Negate();
                }

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public " + nameof(TdNumber) + "(" + nameof(Double) + " value)", 0, "no return values");
            }
        }

        /// <summary>
        /// Create a TdNumber using a floating type passed as a single numeric argument. The value passed becomes
        /// the value stored in the TdNumber.
        /// </summary>
        /// <param name="input">the double value to store into TdNumber</param>
        public TdNumber(double input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public " + nameof(TdNumber) + "(" + nameof(Double) + " value)", 0, "value = {0}", input);

            _objectId = 0;
            _isNull = false;

            if (Double.IsInfinity(input) || Double.IsNaN(input))
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsUnableToConvert", typeof(TdNumber).Name)));
            }
            
            _isNull = false;
            int powerTwo;
            ulong mantissa;
            bool positive;
            NumericUtilities.DecomposeDouble(input, out powerTwo, out mantissa, out positive);
            if (mantissa == 0)
            {
                _dataComponents = new TeraInt160(0, 0, 0, 0, 0);
                _exponent = 0;
            }
            else
            {
                // The 53-bit double significand is read as a whole number, so its 52 fraction bits
                // are taken off the power of two.
                powerTwo -= 52;
                TdNumber ret = CalculateNumberFromDoubleComponents(powerTwo, mantissa);
                _dataComponents = ret._dataComponents;
                _exponent = ret._exponent;
                int precision = _dataComponents.Precision;
                // A double is limited to 15 significant decimal digits, rounded half away from
                // zero. The argument 14 is the scale of that 15-digit mantissa.
                if (precision > 15)
                {
                    _dataComponents.ReducePrecision((uint)(precision - 15), false, MidpointRounding.AwayFromZero);
                    _exponent += _dataComponents.NormalizeMantissa(14);
                }

                Logger.Instance?.LogDebug(LogComponent.TdTypes, 
                    "exponent after mantissa has been normalized = {0}", _exponent);
                if (!positive)
                {
                    _dataComponents.Negate();
                }

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public " + nameof(TdNumber) + "(" + nameof(Double) + " value)", 0, "no return values");
            }
        }

		/// <summary>
		/// TdNumber constructor convert an array of ints into TdNumber.
        /// The NamedValueCache stores the value in an integer array.
		/// </summary>
		/// <param name="input">the int array to store into TdNumber</param>
		/// <param name="exponent">the exponent to store into TdNumber</param>
		public TdNumber(int[] input, Int16 exponent)
		{
			// Exactly five words are required, matching the layout that GetBits produces.
			if(input == null || input.Length != MaxNumberComponents)
			{
				throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdNumericInvalidNumberOfComponents", "numeric", MaxNumberComponents)));
			} 

			_dataComponents = new TeraInt160((UInt32)input[0], (UInt32)input[1], (UInt32)input[2], (UInt32)input[3], (UInt32)input[4]);
            // A mantissa of more than 40 digits is rejected, as is an exponent outside MinExponent
            // to MaxExponent. Neither is silently rounded.
            if (_dataComponents.Precision > MaxPrecision)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsUnableToConvert", typeof(TdNumber).Name)));
            }

			_objectId = 0;
			Int16 internalExponent = _dataComponents.NormalizeMantissa(0);
			_exponent = (Int16)(internalExponent + exponent);

			if (_exponent > MaxExponent || _exponent < MinExponent)
			{
				throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsUnableToConvert", typeof(TdNumber).Name)));
			}

			_isNull = false;
		}

		public TdNumber(int data1, int data2, int data3, int data4, int data5, Int16 exponent)
		{
			// The words are given least significant first and are reinterpreted bit for bit as
			// unsigned. A negative data5 therefore makes a negative two's-complement value.
			_dataComponents = new TeraInt160((UInt32)data1, (UInt32)data2, (UInt32)data3, (UInt32)data4, (UInt32)data5);
            if (_dataComponents.Precision > MaxPrecision)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsUnableToConvert", typeof(TdNumber).Name)));
            }

			_objectId = 0;
			Int16 internalExponent = _dataComponents.NormalizeMantissa(0);
			_exponent = (Int16)(internalExponent + exponent);

			if (_exponent > MaxExponent || _exponent < MinExponent)
			{
				throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsUnableToConvert", typeof(TdNumber).Name)));
			}
			
			_isNull = false;
		}
        #region Public Accessor Methods
        /// <summary> Determines if the TdNumber is positive.</summary>
        public bool IsPositive
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "Boolean get_" + nameof(IsPositive) + "()", ObjectId);
                bool ret = !_isNull && _dataComponents.IsPositive;
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "Boolean get_" + nameof(IsPositive) + "()", ObjectId, "RETURN_VALUE={0}", ret);
                return ret;
            }
        }
        /// <summary> Determines if the TdNumber is null.</summary>
        public bool IsNull
        {
            get { return _isNull; }
        }
        /// <summary>Determines the value of the TdNumber.</summary>
        public double Value
        {
            get { return ToDouble(this); }
        }

        /// <summary>
        /// Any overflow while expanding is rethrown with the name of the target type the caller is
        /// converting to.
        /// </summary>
        private TeraInt160 ExpandNumber(string numericType, out byte precision, out byte scale)
        {
            try
            {
                return ExpandNumberToTeraUInt160(out precision, out scale);
            }
            catch (OverflowException ex)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsBadConversion", numericType), ex));
            }
        }

        internal TeraInt160 ExpandNumberToTeraUInt160(out byte precision, out byte scale)
        {
            TdNumber numberToConvert = this;
            precision = 1;
            scale = 0;

            if (numberToConvert.IsZero)
            {
                return new TeraInt160(0, 0, 0, 0, 0);
            }

            int adjustedMaxPrecision;
	        if (numberToConvert.Exponent < 0)
	        { 
                // For a negative exponent, the fractional digit count is the leading zeros after
                // the point plus the mantissa digits. For example, 0.015 is mantissa 15 with
                // exponent -2, giving a scale of 2 - 1 + 2 = 3.
                adjustedMaxPrecision = (Math.Abs(numberToConvert.Exponent) - 1 + numberToConvert._dataComponents.Precision);
	        }
            else if (numberToConvert.MantissaScale > numberToConvert.Exponent)
	        {
                // For a number with an integer part, the scale is the mantissa digits that fall
                // after the point. For example, 1.5 (15, exponent 0) gives 1, while 1500 (15,
                // exponent 3) gives 0.
                adjustedMaxPrecision = numberToConvert.MantissaScale - numberToConvert.Exponent;
	        }
	        else
	        {
                adjustedMaxPrecision = 0;
	        }

            int bestResultingPrecision;
            int originalNumberOfDigits = numberToConvert.NumberOfDigits;
            // This throws when more than 40 digits would remain once the fraction is taken off.
            if (originalNumberOfDigits - adjustedMaxPrecision > MaxPrecision)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsBadConversion", typeof(TdNumber).Name)));
            }


            TeraInt160 mantissa;
            // A value whose leading digit is more than 40 places below the point cannot appear in
            // a 40-digit fixed-point result, so it becomes zero with scale 0.
            if (numberToConvert._exponent < 0 && Math.Abs(numberToConvert._exponent) > MaxPrecision)
            {
                mantissa = new TeraInt160(0, 0, 0, 0, 0);
                adjustedMaxPrecision = 0;
                bestResultingPrecision = 1;
            }
            else
            {
                int originalScale = numberToConvert.MantissaScale;
                int adjustedExponent = numberToConvert.Exponent;
                int calculatedPrecision;
                if (originalNumberOfDigits > MaxPrecision)
                {
                    // if the number of digits is more than 40 then we need to scale in the reduction of the mantissa
                    int extraDigits = originalNumberOfDigits - MaxPrecision;
                    // Digits beyond 40 are rounded off the mantissa so that the total integer and
                    // fractional digits fit in 40.
                    int amountToReduceMantissaBy = numberToConvert._dataComponents.Precision - (adjustedMaxPrecision - extraDigits);

                    mantissa = numberToConvert._dataComponents;
                    mantissa.ReducePrecision((byte)amountToReduceMantissaBy, false, MidpointRounding.AwayFromZero);
                    calculatedPrecision = mantissa.Precision - 1;
                }
                else
                {
                    mantissa = numberToConvert._dataComponents;
                    calculatedPrecision = originalScale;
                }

                if (adjustedExponent < calculatedPrecision)
                {
                    if (adjustedExponent > 0)
                    {
                        adjustedMaxPrecision = calculatedPrecision - numberToConvert.Exponent;
                    }
                    else
                    {
                        adjustedMaxPrecision = calculatedPrecision + Math.Abs(numberToConvert.Exponent);
                    }
                }
                else if (adjustedExponent > calculatedPrecision)
                {
                    adjustedExponent = adjustedExponent - calculatedPrecision;
                    bool wasNegative = false;
                    // The power of ten is applied to the magnitude, and the sign is restored
                    // afterwards.
                    if (!mantissa.IsPositive)
                    {
                        mantissa.Negate();
                        wasNegative = true;
                    }

                    mantissa.PowerOf10(adjustedExponent);
                    adjustedMaxPrecision = 0;
                    if (wasNegative)
                    {
                        mantissa.Negate();
                    }
                }

                // The precision reported is at least the scale, so a value such as 0.015 gets
                // precision 3, not 2.
                bestResultingPrecision = mantissa.Precision;
                if (bestResultingPrecision < adjustedMaxPrecision)
                {
                    bestResultingPrecision = adjustedMaxPrecision;
                }
            }

            precision = (byte)bestResultingPrecision;
            scale = (byte)adjustedMaxPrecision;
            return mantissa;
        }

	    private Int16 ExpandExponent()
        {
            // This converts the scientific exponent, which belongs to the leading digit, into the
            // exponent of the units digit of the integer mantissa. For example, 1.5 is stored as
            // mantissa 15 with _exponent 0, so MantissaScale is 1 and the expanded exponent is -1
            // (15 × 10^-1).
            return (Int16)(_exponent - MantissaScale);
        }

        /// <summary> Utility to assert if TdNumber is null</summary>
        /// <param name="input"> TdNumber to assert </param>
		private static void AssertNull(TdNumber input)
		{
            if (input._isNull)
            {
                throw UtlTrace.TraceException(new TdException("TdNumericsNull"));
            }
        }

		private Int32 HandleComparisonOfZero(TdNumber other)
		{
			Int32 result = 0;
			if(IsZero)
			{
				if(other.IsPositive)
					result = -1;
				else
					result = 1;
			}
			else
			{
				if(IsPositive)
					result = 1;
				else
					result = -1;
			}
			return result;
		}
        internal UInt16 GetByteCountOfMantissa()
        {
			return _dataComponents.GetByteCountOfMantissa();
        }
        #endregion

        private bool RoundsToZeroOrOne(out TdNumber result)
        {
            // These are -0.5 and 0.5: decimal(5, 0, 0, sign, scale 1) is 5 × 10^-1.
            TdNumber negativeFive = (TdNumber)(new decimal(5, 0, 0, true, (byte)1));
            TdNumber fivePointOh = (TdNumber)(new decimal(5, 0, 0, false, (byte)1));

            result = Null;

            // Only values with a magnitude below 1 are handled. For those, result holds the
            // rounded integer and true is returned.
            if (Abs(this) >= (TdNumber)1) // if the fractional amount was doubled it would be greater than 1
            {
                return false;
            }

            // -0.5 ≤ x < 0.5 maps to 0, x ≥ 0.5 maps to 1, and x < -0.5 maps to -1. So 0.5 rounds
            // up while -0.5 rounds to 0.
            if(this >= negativeFive && this < fivePointOh) // important: it ends at five point oh
            {
                result = (TdNumber)0;
            }
            else if (this >= fivePointOh)
            {
                result = (TdNumber)1;
            } 
            else if (this < negativeFive)
            {
                result = (TdNumber)(-1);
            }

            return true;
        }

        #region IComparable Members

        /// <summary>
        /// Compares two TdNumber objects to determine equality, but physical layout isn't an issue.
        /// </summary>
        /// <param name="obj">Object to compare this instance against</param>
        /// <returns>True if the given instance is equal to this instance, else false</returns>
        public override bool Equals(System.Object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "Boolean " + nameof(Equals) + "(Object obj)", ObjectId, "obj={0}", obj);
            bool ret;

            if (obj is TdNumber)
            {
                TdNumber other = (TdNumber)obj;
                // Equality is numeric through CompareTo, so two values with different mantissa
                // lengths but the same value are equal.
                ret = (CompareTo(other) == 0);
            }
            else
            {
                ret = false;
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "Boolean " + nameof(Equals) + "(Object obj)", ObjectId, "RETURN_VALUE={0}", ret);
            return ret;
        }
        public bool Equals(TdNumber other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "Boolean " + nameof(Equals) + "(" + nameof(TdNumber) + " other)", ObjectId, "other={0}", other);
            var result = CompareTo(other) == 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "Boolean " + nameof(Equals) + "(" + nameof(TdNumber) + " other)", ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>Generic function to compare two TdNumber objects</summary>
        /// <param name="obj">Value to compare against</param>
        /// <returns>int greater than zero if greater than the given value, -1 if the given value is greater, or 0 if they're equal</returns>
        public int CompareTo(System.Object obj)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "Int32 " + nameof(CompareTo) + "(Object obj)", ObjectId, "obj={0}", obj);
            int ret;
            
            // A null reference sorts before any TdNumber. Any other type throws ArgumentException.
            if( obj == null )
            {
                ret = 1;
            }
            else if (obj is TdNumber)
            {
                TdNumber other = (TdNumber)obj;
                ret = CompareTo(other);
            }
            else
            {
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdNumericsInvalidType", typeof(TdNumber).Name)));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "Int32 " + nameof(CompareTo) + "(Object obj)", ObjectId, "RETURN_VALUE={0}", ret);

            return ret;
        }

        ///<summary>Function to compare two TdNumber objects</summary>
        /// <param name="other">the TdNumber object to compare this object against.</param>
        /// <returns>LessThan zero if it's less then value, 0 if it's equal or greater then zero if it' bigger</returns>
        public int CompareTo(TdNumber other)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "Int32 " + nameof(CompareTo) + "(" + nameof(TdNumber) + " other)", ObjectId, "other={0}", other);
            int ret = 0;
            // The signs are read before the null checks. IsPositive returns false for Null without
            // throwing.
            bool isThisPositive = IsPositive;
            bool isOtherPositive = other.IsPositive;
            // Null orders below every non-null value, and two Nulls compare equal. This is why ==
            // treats Null == Null as true, while the relational operators return false for any
            // Null.
            if (IsNull && other.IsNull)
            {
                ret = 0;
            }
            else if (IsNull)
            {
                ret = -1;
            }
            else if (other.IsNull)
            {
                ret = 1;
            }
            else if (isThisPositive && !isOtherPositive)
            {
                ret = 1;
            }
            else if (!isThisPositive && isOtherPositive)
            {
                ret = -1;
            }
            else if (IsZero && other.IsZero)
            {
                ret = 0;
            }
            else if (IsZero || other.IsZero)
            {
                ret = HandleComparisonOfZero(other);
            } 
            else
            {
                int thisPrecision= _dataComponents.Precision;
                int otherPrecision = other._dataComponents.Precision;
                
                TeraInt160 adjustedThis;
                TeraInt160 adjustedOther;
                int adjustedThisExponent = 0;
                int adjustedOtherExponent = 0;

                // The shorter mantissa is widened to the digit count of the longer one. Equal
                // leading-digit exponents then compare correctly word by word; for example, 15 and
                // 2 become 15 and 20.
                if (thisPrecision != otherPrecision)
                {
                    if (thisPrecision > otherPrecision)
                    {
                        adjustedThis = _dataComponents;
                        adjustedThisExponent = _exponent;
                        int diff = thisPrecision - otherPrecision;
                        adjustedOther= TeraInt160.AdjustNumber(other._dataComponents, diff, MaxPrecision,false);
                        adjustedOtherExponent =  other._exponent;
                    }
                    else
                    {
                        adjustedOther = other._dataComponents;
                        adjustedOtherExponent = other._exponent;
                        int diff = otherPrecision - thisPrecision;
                        adjustedThis= TeraInt160.AdjustNumber(_dataComponents, diff, MaxPrecision,false);
                        adjustedThisExponent = _exponent;
                    }
                }
                else
                {
                    adjustedThis = _dataComponents;
                    adjustedOther = other._dataComponents;
                    adjustedThisExponent = _exponent;
                    adjustedOtherExponent = other._exponent;
                }

                // Among positive values, the larger scientific exponent is the larger number. The
                // mantissas are only compared when the exponents are equal.
                if (isThisPositive)
                {
                    if (adjustedThisExponent > adjustedOtherExponent)
                    {
                        ret = 1;
                    }
                    else if (adjustedThisExponent < adjustedOtherExponent)
                    {
                        ret = -1;
                    }
                    else
                    {
                        ret = TeraInt160.CompareTo(adjustedThis, adjustedOther);
                    }
                }
                else
                {
                    // Among negative values, a larger exponent means a larger magnitude, and so a
                    // smaller number.
                    if ((adjustedThisExponent >= 0 && adjustedOtherExponent >= 0) || (adjustedThisExponent < 0 && adjustedOtherExponent < 0))
                    {
                        if (adjustedThisExponent > adjustedOtherExponent)
                        {
                            ret = -1;
                        }
                        else if (adjustedThisExponent < adjustedOtherExponent)
                        {
                            ret = 1;
                        }
                        else
                        {
                            ret = TeraInt160.CompareTo(adjustedThis, adjustedOther);
                        }
                    }
                    else if (adjustedThisExponent < 0)
                    {
                        ret = 1; // this is a smaller number because its exponent is negative
                    }
                    else
                    {
                        ret = -1; // other is the smaller number, it has the negative exponent
                    }
                }
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "Int32 " + nameof(CompareTo) + "(" + nameof(TdNumber) + " other)", ObjectId, "RETURN_VALUE={0}", ret);

            return ret;
        }        
        #endregion

        #region IConvertible Members
        /// <summary>
        /// Returns the TypeCode used by the ADO.NET Data Provider when creating the parameter.
        /// </summary>
        /// <returns>TypeCode.Object</returns>
        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        /// <summary>
        /// Converts the value to a Boolean.
        /// </summary>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>TRUE or FALSE</returns>
        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            return ToBoolean(this);
        }

        /// <summary>
        /// Converts the value to a byte.
        /// </summary>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>byte</returns>
        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return ToByte(this);
        }

        /// <summary>
        /// Converts the value to a char through its 16-bit unsigned value.
        /// </summary>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>char</returns>
        char IConvertible.ToChar(IFormatProvider provider)
        {
            // The value is converted through UInt16, so negative values and values above 65535
            // throw OverflowException.
            return (char)ToUInt16(this);
        }

        /// <summary>
        /// Converts the value to a DateTime. TdNumber does not support this type and an exception will be raised if this method is called.
        /// </summary>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>DateTime</returns>
        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(
                new InvalidCastException(        
                    StringTable.Instance.GetString(
                        "TdDateAndTimeBadConversion", "TdNumber", "DateTime")));
        }

        /// <summary>
        /// Converts the value to a decimal.
        /// </summary>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>decimal</returns>
        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return ToDecimal(this);
        }        
        
        /// <summary>
        /// Converts the value to a double.
        /// </summary>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>double</returns>
        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return ToDouble(this);
        }

        /// <summary>
        /// Converts the value to a short.
        /// </summary>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>short</returns>
        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return ToInt16(this);
        }

        /// <summary>
        /// Converts the value to a int.
        /// </summary>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>int</returns>
        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return ToInt32(this);
        }

        /// <summary>
        /// Converts the value to a long.
        /// </summary>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>long</returns>
        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return ToInt64(this);
        }

        /// <summary>
        /// Converts the value to a sbyte.
        /// </summary>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>sbyte</returns>
        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return ToSByte(this);
        }

        /// <summary>
        /// Converts the value to a float.
        /// </summary>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>float</returns>
        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return ToSingle(this);
        }

        /// <summary>
        /// Converts the value to another type. THere are some types that are not supported, specially with conversions that lose data. This
        /// method will raise an exception when it cannot do the conversion.
        /// </summary>
        /// <param name="conversionType">Type to convert the data into.</param>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>an object containing the converted data</returns>
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            // A request for TdNumber returns this value itself. Unsupported types throw
            // InvalidCastException.
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("conversionType"));
            }

            if (conversionType == typeof(TdNumber))
            {
                return this;
            }

            IConvertible iConvertible = (IConvertible)this;
            if (conversionType == typeof(Int16))
            {
                return iConvertible.ToInt16(provider);
            }
            else if (conversionType == typeof(Int32))
            {
                return iConvertible.ToInt32(provider);
            }
            else if (conversionType == typeof(Int64))
            {
                return iConvertible.ToInt64(provider);
            }
            else if (conversionType == typeof(bool))
            {
                return iConvertible.ToBoolean(provider);
            }
            else if (conversionType == typeof(byte))
            {
                return iConvertible.ToByte(provider);
            }
            else if (conversionType == typeof(char))
            {
                return iConvertible.ToChar(provider);
            }
            else if (conversionType == typeof(decimal))
            {
                return iConvertible.ToDecimal(provider);
            }
            else if (conversionType == typeof(double))
            {
                return iConvertible.ToDouble(provider);
            }
            else if (conversionType == typeof(sbyte))
            {
                return iConvertible.ToSByte(provider);
            }
            else if (conversionType == typeof(float))
            {
                return iConvertible.ToSingle(provider);
            }
            else if (conversionType == typeof(UInt16))
            {
                return iConvertible.ToUInt16(provider);
            }
            else if (conversionType == typeof(UInt32))
            {
                return iConvertible.ToUInt32(provider);
            }
            else if (conversionType == typeof(UInt64))
            {
                return iConvertible.ToUInt64(provider);
            }
            else if (conversionType == typeof(string))
            {
                return ToString(provider);
            }
            else if (conversionType == typeof(TdDecimal))
            {
                return (TdDecimal)this;
            }

            throw UtlTrace.TraceException(
                new InvalidCastException(
                    StringTable.Instance.GetString(
                        "TdDateAndTimeBadConversion", "TdNumber", conversionType.FullName)));
        }


        /// <summary>
        /// Converts the value to a unsigned short.
        /// </summary>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>unsigned short</returns>
        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return ToUInt16(this);
        }
        
        /// <summary>
        /// Converts the value to a unsigned int.
        /// </summary>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>unsigned int</returns>
        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return ToUInt32(this);
        }

        /// <summary>
        /// Converts the value to a unsigned long.
        /// </summary>
        /// <param name="provider">Information used to perform the conversion.</param>
        /// <returns>unsigned long</returns>
        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return ToUInt64(this);
        }
        #endregion

        #region IXmlSerializable Members

        private static System.Xml.Schema.XmlSchemaComplexType DefineXmlSchema(XmlSchemaSet xs)
        {
            XmlSchema schema = new XmlSchema();
            XmlSchemaComplexType root = new XmlSchemaComplexType();
            root.Name = "Teradata.Client.Provider.TdNumber";

            XmlSchemaSequence xmlSchemaSequence = new XmlSchemaSequence();

            xmlSchemaSequence.Items.Add(new XmlSchemaElement
            {
                Name = "Data1",
                SchemaTypeName = new XmlQualifiedName("unsignedInt", "http://www.w3.org/2001/XMLSchema")
            });
            xmlSchemaSequence.Items.Add(new XmlSchemaElement
            {
                Name = "Data2",
                SchemaTypeName = new XmlQualifiedName("unsignedInt", "http://www.w3.org/2001/XMLSchema")
            });
            xmlSchemaSequence.Items.Add(new XmlSchemaElement
            {
                Name = "Data3",
                SchemaTypeName = new XmlQualifiedName("unsignedInt", "http://www.w3.org/2001/XMLSchema")
            });
            xmlSchemaSequence.Items.Add(new XmlSchemaElement
            {
                Name = "Data4",
                SchemaTypeName = new XmlQualifiedName("unsignedInt", "http://www.w3.org/2001/XMLSchema")
            });
            xmlSchemaSequence.Items.Add(new XmlSchemaElement
            {
                Name = "Data5",
                SchemaTypeName = new XmlQualifiedName("unsignedInt", "http://www.w3.org/2001/XMLSchema")
            });
            xmlSchemaSequence.Items.Add(new XmlSchemaElement
            {
                Name = "Exponent",
                SchemaTypeName = new XmlQualifiedName("unsignedInt", "http://www.w3.org/2001/XMLSchema")
            });
            root.Particle = xmlSchemaSequence;


            schema.Items.Add(root);
            xs.Add(schema);
            return root;
        }

        /// <summary>Generates a compiled schema.</summary>
        /// <param name="xmlSchemaSet">the schema set to add the schema to</param>
        /// <returns> XmlSchemaComplexType </returns>
        public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet xmlSchemaSet)
        {
            // A null schema set returns null rather than throwing.
            if (xmlSchemaSet == null)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), "public static " + nameof(XmlSchemaComplexType) +" "+ nameof(GetXmlSchema) + "(" + nameof(XmlSchemaSet) + " xmlSchemaSet)", 0,"return value = null");
                return null;
            }
            
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdPeriodDate), "public static " + nameof(XmlSchemaComplexType) + " " + nameof(GetXmlSchema) + "(" + nameof(XmlSchemaSet) + " xmlSchemaSet)", 0, "xmlSchemaSet = {0}", xmlSchemaSet.GetHashCode());

            XmlSchemaComplexType ret = DefineXmlSchema(xmlSchemaSet);
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdPeriodDate), "public static " + nameof(XmlSchemaComplexType) + " " + nameof(GetXmlSchema) + "(" + nameof(XmlSchemaSet) + " xmlSchemaSet)", 0, "return value = null");

            return ret;
        }

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "XmlSchema IXmlSerializable.GetSchema()", 0);
            throw UtlTrace.TraceException(new System.NotImplementedException());
        }

        void IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            if (reader == null)
            {
                return;
            }

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, "reader = {0}", reader.GetHashCode());

            String nilString = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");

            // The first element is read before the nil attribute is checked.
            string data1 = reader.ReadElementString();
            if (!String.IsNullOrEmpty(nilString) && XmlConvert.ToBoolean(nilString))
            {
                // A nil element yields Null, with the mantissa and exponent cleared.
                this._dataComponents = new TeraInt160();
                this._exponent = 0;
                this._isNull = true;
            }
            else
            {
                string data2 = reader.ReadElementString("Data2");
                string data3 = reader.ReadElementString("Data3");
                string data4 = reader.ReadElementString("Data4");
                string data5 = reader.ReadElementString("Data5");
                string exponent = reader.ReadElementString("Exponent");

                // Words are parsed with the invariant culture, matching WriteXml.
                _dataComponents = new TeraInt160(
                    Convert.ToUInt32(data1, System.Globalization.CultureInfo.InvariantCulture),
                    Convert.ToUInt32(data2, System.Globalization.CultureInfo.InvariantCulture),
                    Convert.ToUInt32(data3, System.Globalization.CultureInfo.InvariantCulture),
                    Convert.ToUInt32(data4, System.Globalization.CultureInfo.InvariantCulture),
                    Convert.ToUInt32(data5, System.Globalization.CultureInfo.InvariantCulture)
                    
                    );
                reader.Read();

                _exponent = Convert.ToInt16(exponent, System.Globalization.CultureInfo.InvariantCulture);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "void IXmlSerializable.ReadXml(XmlReader reader)", ObjectId, "no return value");
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            if(writer == null)
            {
                return;
            }
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId, "writer = {0}", writer.GetHashCode());
            

            if (this.IsNull)
            {
                // A Null value writes only xsi:nil="true" and no child elements.
                writer.WriteAttributeString("xsi", "nil",
                                            "http://www.w3.org/2001/XMLSchema-instance", "true");
            }
            else
            {
                writer.WriteStartElement("Data1");
                // Each word is written with the invariant culture, least significant first. The
                // exponent written is the scientific exponent, not the expanded one.
                writer.WriteString(_dataComponents.Data1.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteEndElement();

                writer.WriteStartElement("Data2");
                writer.WriteString(_dataComponents.Data2.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteEndElement();

                writer.WriteStartElement("Data3");
                writer.WriteString(_dataComponents.Data3.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteEndElement();

                writer.WriteStartElement("Data4");
                writer.WriteString(_dataComponents.Data4.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteEndElement();

                writer.WriteStartElement("Data5");
                writer.WriteString(_dataComponents.Data5.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteEndElement();

                writer.WriteStartElement("Exponent");
                writer.WriteString(_exponent.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "void IXmlSerializable.WriteXml(XmlWriter writer)", ObjectId, "no return value");

        }

        #endregion

        #region static operators

        #region comparison methods

        /// <summary> Compares two TdNumber values. </summary>
        /// <param name="left"> left side of the operator. </param>
        /// <param name="right"> right side of the operator. </param>
        /// <returns> the result of comparing 'left' with 'right'. </returns>
        public static int Compare(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static Int32 "+nameof(Compare)+"(TdNumber left, TdNumber right)", 0, "left={0} right={1}",left,right);
            var result = left.CompareTo(right);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static Int32 " + nameof(Compare) + "(" + nameof(TdNumber) + " left, " + nameof(TdNumber) + " right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }
        /// <summary> Relational operator == on two TdNumber values. </summary>
        /// <param name="left"> left side of the operator. </param>
        /// <param name="right"> right side of the operator. </param>
        /// <returns> TdNumber 'left' == TdNumber 'right'. </returns>
        public static bool Equals(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean "+nameof(Equals)+"(TdNumber left, TdNumber right)", 0, "left={0} right={1}", left, right);
            bool result = left.CompareTo(right) == 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean "+nameof(Equals)+"(TdNumber left, TdNumber right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }
        /// <summary> Relational operator != on two TdNumber values. </summary>
        /// <param name="left"> left side of the operator. </param>
        /// <param name="right"> right side of the operator. </param>
        /// <returns> TdNumber 'left' != TdNumber 'right'. </returns>
        public static bool NotEquals(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean "+nameof(NotEquals)+"(TdNumber left, TdNumber right)", 0, "left={0} right={1}", left, right);
            bool result = left.CompareTo(right) != 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean "+nameof(NotEquals)+"(TdNumber left, TdNumber right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary> Relational operator > on two TdNumber values. </summary>
        /// <param name="left"> left side of the operator. </param>
        /// <param name="right"> right side of the operator. </param>
        /// <returns> TdNumber 'left' > TdNumber 'right'. </returns>
        public static bool GreaterThan(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean "+nameof(GreaterThan)+"(TdNumber left, TdNumber right)", 0, "left={0} right={1}", left, right);
            bool result = left > right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean "+nameof(GreaterThan)+"(TdNumber left, TdNumber right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary> Relational operator >= on two TdNumber values. </summary>
        /// <param name="left"> left side of the operator. </param>
        /// <param name="right"> right side of the operator. </param>
        /// <returns> TdNumber 'left' >= TdNumber 'right'. </returns>
        public static bool GreaterThanOrEqual(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean "+nameof(GreaterThanOrEqual)+"(TdNumber left, TdNumber right)", 0, "left={0} right={1}", left, right);
            bool result = left >= right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean "+nameof(GreaterThanOrEqual)+"(TdNumber left, TdNumber right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary> Relational operator &lt; on two TdNumber values. </summary>
        /// <param name="left"> left side of the operator. </param>
        /// <param name="right"> right side of the operator. </param>
        /// <returns> TdNumber 'left' &lt; TdNumber 'right'. </returns>
        public static bool LessThan(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean "+nameof(LessThan)+"(TdNumber left, TdNumber right)", 0, "left={0} right={1}", left, right);
            bool result = left < right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean "+nameof(LessThan)+"(TdNumber left, TdNumber right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary> Relational operator &lt;= on two TdNumber values. </summary>
        /// <param name="left"> left side of the operator. </param>
        /// <param name="right"> right side of the operator. </param>
        /// <returns> TdNumber 'left' &lt;= TdNumber 'right'. </returns>
        public static bool LessThanOrEqual(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean "+nameof(LessThanOrEqual)+"(TdNumber left, TdNumber right)", 0, "left={0} right={1}", left, right);
            bool result = left <= right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean "+nameof(LessThanOrEqual)+"(TdNumber left, TdNumber right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary> Relational operator == on two TdNumber values. </summary>
        /// <param name="left"> left side of the operator. </param>
        /// <param name="right"> right side of the operator. </param>
        /// <returns> TdNumber 'left' == TdNumber 'right'. </returns>
        public static bool operator ==(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean operator ==(TdNumber left, TdNumber right)", 0, "left={0} right={1}", left, right);
            bool result = left.CompareTo(right) == 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean operator ==(TdNumber left, TdNumber right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary> Relational operator != on two TdNumber values. </summary>
        /// <param name="left"> left side of the operator. </param>
        /// <param name="right"> right side of the operator. </param>
        /// <returns> TdNumber 'left' != TdNumber 'right'. </returns>
        public static bool operator !=(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean operator !=(TdNumber left, TdNumber right)", 0, "left={0} right={1}", left, right);
            bool result = left.CompareTo(right) != 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean operator !=(TdNumber left, TdNumber right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary> Relational operator > on two TdNumber values. </summary>
        /// <param name="left"> left side of the operator. </param>
        /// <param name="right"> right side of the operator. </param>
        /// <returns> TdNumber 'left' > TdNumber 'right'. </returns>
        public static bool operator >(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean operator >(TdNumber left, TdNumber right)", 0, "left={0} right={1}", left, right);
            bool result;
            // When either operand is Null, every ordering operator returns false, unlike
            // CompareTo.
            if (left.IsNull || right.IsNull)
            {
                result = false;
            }
            else
            {
                // These operators use CompareTo and rely on it returning exactly 1 or -1, not just
                // any positive or negative value.
                result = (1 == left.CompareTo(right));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean operator >(TdNumber left, TdNumber right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary> Relational operator >= on two TdNumber values. </summary>
        /// <param name="left"> left side of the operator. </param>
        /// <param name="right"> right side of the operator. </param>
        /// <returns> TdNumber 'left' >= TdNumber 'right'. </returns>
        public static bool operator >=(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean operator >=(TdNumber left, TdNumber right)", 0, "left={0} right={1}", left, right);
            bool result;
            if (left.IsNull || right.IsNull)
            {
                result = false;
            }
            else
            {
                result = !(-1 == left.CompareTo(right));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean operator >=(TdNumber left, TdNumber right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary> Relational operator &lt; on two TdNumber values. </summary>
        /// <param name="left"> left side of the operator. </param>
        /// <param name="right"> right side of the operator. </param>
        /// <returns> TdNumber 'left' &lt; TdNumber 'right'. </returns>
        public static bool operator <(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean operator <(TdNumber left, TdNumber right)", 0, "left={0} right={1}", left, right);
            bool result;
            if (left.IsNull || right.IsNull)
            {
                result = false;
            }
            else
            {
                result = (-1 == left.CompareTo(right));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean operator <(TdNumber left, TdNumber right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary> Relational operator &lt;= on two TdNumber values. </summary>
        /// <param name="left"> left side of the operator. </param>
        /// <param name="right"> right side of the operator. </param>
        /// <returns> TdNumber 'left' &lt;= TdNumber 'right'. </returns>
        public static bool operator <=(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean operator <=(TdNumber left, TdNumber right)", 0, "left={0} right={1}", left, right);
            bool result;
            if (left.IsNull || right.IsNull)
            {
                result = false;
            }
            else
            {
                result = !(1 == left.CompareTo(right));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static Boolean operator <=(TdNumber left, TdNumber right)", 0, "RETURN_VALUE={0}", result);
            return result;
        }
        #endregion

        #region math operators

        private static TdNumber AddNumberOperands(TdNumber left, TdNumber right)
        {
            Int16 leftExponent = left.ExpandExponent();
            Int16 rightExponent = right.ExpandExponent();
            Int16 exponent = 0;
            TeraInt320 temp;
            TeraInt160 integerResult;
            UInt16 precision = 0;

            // When both mantissas already share the same units exponent, they can be added
            // directly without any alignment.
            if (leftExponent == rightExponent)
            {
                temp = (TeraInt320)(left._dataComponents) + (TeraInt320)(right._dataComponents);
                if (temp.IsZero())
                {
                    // default(TdNumber) is a non-null zero, because _isNull defaults to false and
                    // the mantissa words default to zero.
                    return default(TdNumber);
                }
                precision = temp.Precision;
                // The scientific exponent of the sum is its digit count minus one, plus the shared
                // units exponent. For example, 15 + 25 with exponent -1 gives 40, precision 2,
                // exponent 0, which is 4.
                exponent = (Int16)((precision - 1) + leftExponent);
                if (exponent < MinExponent)
                {
                    return new TdNumber(0);
                }
                else
                {
                    VerifyExponent(exponent);
                    if (precision > MaxPrecision)
                    {
                        temp.ReducePrecision((UInt16)(precision - MaxPrecision), true, MidpointRounding.AwayFromZero);
                    }

                    integerResult = (TeraInt160)temp;
                    integerResult.NormalizeMantissa(0);
                    return new TdNumber(integerResult, exponent);
                }
            }
            else
            {
                TeraInt160 first = left._dataComponents;
                TeraInt160 second = right._dataComponents;

                int firstPrecision = first.Precision;
                int secondPrecision = second.Precision;

                int precisionOfExponents = 0;

                if (firstPrecision != secondPrecision)
                {
                    // this is really incorrect because once the precision building up the first greater than
                    //  the second, we get something with limited precision
                    if (firstPrecision > secondPrecision)
                    {
                        precisionOfExponents = leftExponent - (rightExponent - (firstPrecision - secondPrecision));
                    }
                    else
                    {
                        precisionOfExponents = rightExponent - (leftExponent - (secondPrecision - firstPrecision));
                    }
                }
                else
                {
                    precisionOfExponents = leftExponent - rightExponent;
                }

                TdNumber greaterValue;
                if(TdNumber.Abs(left) > TdNumber.Abs(right))
                {
                    greaterValue = left;
                }
                else
                {
                    greaterValue = right;
                }

                // if the precision of the difference between the exponents is greater than 40, then just return 
                //  the higher of the two values
                if(Math.Abs(precisionOfExponents) > MaxPrecision)
                {
                    return greaterValue;
                }

                short lowerExponent = Math.Min(leftExponent, rightExponent);

                int deltaExponent;
                TeraInt160 smally;
                int bigExponent;
                TeraInt160 bigly;

                // smally always takes the operand with the larger units exponent, which is the one
                // scaled up by 10^delta, and bigly the other. The names do not describe magnitude.
                if (lowerExponent == leftExponent)
                {
                    smally = second;
                    bigExponent = rightExponent;
                    bigly = first;
                }
                else
                {
                    smally = first;
                    bigExponent = leftExponent;
                    bigly = second;
                }

                deltaExponent = bigExponent - lowerExponent;

                // adjust the integers to one has a smaller exponent and add those integers together
                temp = TeraInt320.PowerOf10((TeraInt320)smally, deltaExponent) + (TeraInt320) bigly;

                precision = temp.Precision;

                exponent = lowerExponent;

                if (precision > MaxPrecision)
                {
                    int numExtraDigits = precision - MaxPrecision;
                    temp.ReducePrecision((UInt16)(precision - MaxPrecision), false, MidpointRounding.AwayFromZero);
                    int endPrecision = temp.Precision;
                    // After rounding to 40 digits, the exponent is the lower units exponent, plus
                    // the final digit count minus one, plus the digits that were dropped.
                    exponent += (short)((endPrecision - 1) + numExtraDigits);

                    if (endPrecision > MaxPrecision && exponent > MaxExponent)
                    {
                        throw UtlTrace.TraceException( new OverflowException());
                    }
                }
                else
                {
                    exponent += (short)(precision - 1);
                }

                // A sum too small for MinExponent becomes zero. One beyond MaxExponent throws
                // through VerifyExponent, and operator + rethrows that with an addition-specific
                // message.
                if (exponent < MinExponent)
                {
                    return new TdNumber(0);
                }
                else
                {
                    VerifyExponent(exponent);

                    integerResult =  (TeraInt160)temp;
                    
                    integerResult.NormalizeMantissa(0);

                    return new TdNumber(integerResult, exponent);
                }

            }
        }

        /// <summary>
        /// The mantissa is scaled by 10^(96 - precision), so the result always has 96 digits. For
        /// example, a 3-digit numerator is multiplied by 10^93 and adjustedExponent is 93.
        /// </summary>
        private static TeraInt320 AdjustEnumeratorForDiv(TeraInt160 enumerator160, out Int16 adjustedExponent)
        {
            UInt16 precisionEnum= enumerator160.Precision;
            Int16 adjustByPower = (Int16)(96 - precisionEnum);
            TeraInt320 retVal = TeraInt320.Multiply320BitInteger(NumericUtilities.GetScaleFactor(adjustByPower), (TeraInt320)enumerator160);
            adjustedExponent = adjustByPower;
            return retVal;
        }

        /// <summary>
        /// Returns the absolute value of a TdNumber object.
        /// </summary>
        /// <param name="value">A TdNumber value.</param>
        /// <returns>TdNumber: the absolute value of the parameter.</returns>
        public static TdNumber Abs(TdNumber value)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static "+nameof(TdNumber)+" "+nameof(Abs)+"(TdNumber value)", 0, "value = {0}", value._dataComponents.ToDebugString());

            TdNumber ret;
            if (value._isNull)
            {
                ret = Null;
            }
            else if (!value.IsPositive)
            {
                // The struct is copied and its two's-complement mantissa is negated. The exponent
                // is unchanged because it does not depend on the sign.
                ret = value;
                ret._dataComponents.Negate();
            }
            else
            {
                ret = value;
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static "+nameof(TdNumber)+" "+nameof(Abs)+"(TdNumber value)", 0, "result = {0}", ret.ToString());

            return ret;
        }

        /// <summary>
        /// Adds two TdNumber objects and returns the result.
        /// </summary>
        /// <param name="left">The first value to add. </param>
        /// <param name="right">The second value to add. </param>
        /// <returns>TdNumber: left + right </returns>
        public static TdNumber Add(
            TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static "+nameof(TdNumber)+" "+nameof(Add)+" (TdNumber left, TdNumber right)", 0,"left = {0}, right = {1}", left, right);
            TdNumber ret = left + right;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static "+nameof(TdNumber)+" "+nameof(Add)+"(TdNumber left, TdNumber right)", 0,"return value = {0}", ret);
            return ret;
        }

        /// <summary>
        /// Adds two TdNumber objects and returns the result.
        /// </summary>
        /// <param name="left">The first value to add. </param>
        /// <param name="right">The second value to add. </param>
        /// <returns>TdNumber: left + right </returns>
        public static TdNumber operator +(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " operator + (TdNumber left, TdNumber right)", 0, "left = {0}, right = {1}", left, right);
            TdNumber ret;
            if (left._isNull || right._isNull)
            {
                ret = Null;
            }
            else if (left.IsZero)
            {
                ret = right;
            }
            else if (right.IsZero)
            {
                ret = left;
            }
            else
            {
                try
                {
                    ret = AddNumberOperands(left, right);
                }
                catch (OverflowException)
                {
                    throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumerics_ArithmeticOpsOverflow", "Addition")));
                }
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " operator + (TdNumber left, TdNumber right)", 0, "result = {0}", ret);
            return ret;
        }

        /// <summary>
        /// Subtracts two TdNumber objects and returns the result.
        /// </summary>
        /// <param name="left">The first value to subtract from</param>
        /// <param name="right">The second value to subtract</param>
        /// <returns>TdNumber:left - right </returns>
        public static TdNumber Subtract(
            TdNumber left, TdNumber right)
        {

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static "+nameof(TdNumber)+" "+nameof(Subtract)+" (TdNumber left, TdNumber right)", 0,"left = {0}, right = {1}", left, right);

            TdNumber ret = left - right;
            
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static "+nameof(TdNumber)+" "+nameof(Subtract)+"(TdNumber left, TdNumber right)", 0,"return value = {0}", ret.ToString());
            return ret;
        }

        /// <summary>
        /// Subtracts two TdNumber objects and returns the result.
        /// </summary>
        /// <param name="left">The first value to subtract from</param>
        /// <param name="right">The second value to subtract</param>
        /// <returns>TdNumber:left - right </returns>
        public static TdNumber operator -(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " operator - (TdNumber left, TdNumber right)", 0, "left = {0}, right = {1}", left, right);
            TdNumber ret;
            try
            {
                // Subtraction is addition of the negated right operand, so it shares all of
                // addition's rounding and range rules. A null operand still gives Null.
                ret = left + (-right);
            }
            catch (OverflowException)
            {
                throw UtlTrace.TraceException(
                    new OverflowException(
                        StringTable.Instance.GetString("TdNumerics_ArithmeticOpsOverflow", "Subtract")));
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " operator - (TdNumber left, TdNumber right)", 0, "return value = {0}", ret.ToString());
            return ret;        
        }
        /// <summary>
        /// Returns a new TdNumber that is the opposite sign of the parameter.
        /// </summary>
        /// <param name="input">The value to negate.</param>
        /// <returns>TdNumber: the negation of the parameter</returns>
        public static TdNumber Negate(TdNumber input)
        {
            return -input;
        }

        /// <summary>
        /// Returns a new TdNumber that is the opposite sign of the parameter.
        /// </summary>
        /// <param name="value">The value to negate.</param>
        /// <returns>the negation of the parameter</returns>
        public static TdNumber operator -(TdNumber value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static "+nameof(TdNumber)+" operator - (TdNumber value)", 0,"value = {0}", value._dataComponents.ToDebugString());
            TdNumber retValue;

            if (value.IsNull)
            {
                retValue = Null;
            }
            else
            {
                // Negation flips only the mantissa's sign. Zero stays zero, and Null stays Null.
                retValue = value;
                retValue._dataComponents.Negate();
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static "+nameof(TdNumber)+" operator - (TdNumber value)", 0,"return value = {0}", retValue);

            return retValue;
        }

        /// <summary> 
        /// Returns the result of dividing a TdNumber by a TdNumber.
        /// </summary>
        /// <param name="enumerator">The numerator.</param>
        /// <param name="denominator">The denominator.</param>
        /// <returns>TdNumber: the result of dividing the two parameters</returns>
        public static TdNumber Divide(TdNumber enumerator, TdNumber denominator)
        {
            return DivideInternal(enumerator, denominator, true);
        }

        /// <summary> This routine computes (enumerator/denominator), and returns the result.
        /// A DivideByZeroException is raised when the denominator is zero.
        ///</summary>
        /// <param name="enumerator"> dividend.</param>
        /// <param name="denominator"> The divisor.</param>
        /// <returns> The result of the division.</returns>
        public static TdNumber operator /(TdNumber enumerator, TdNumber denominator)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " operator / (TdNumber left, TdNumber right)", 0, "left = {0}, right = {1}", enumerator, denominator);
            TdNumber result = DivideInternal(enumerator, denominator, true);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " operator / (TdNumber left, TdNumber right)", 0, "return value = {0}", result.ToString());
            return result;
        }

        /// <summary>
        /// Returns the result of multiplying a TdNumber by a TdNumber.
        /// </summary>
        /// <param name="left">A TdNumber.</param>
        /// <param name="right">A TdNumber.</param>
        /// <returns>TdNumber: the result of multiplying the two parameters together</returns>
        public static TdNumber Multiply(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static "+nameof(TdNumber)+" "+nameof(Multiply)+" (TdNumber left, TdNumber right)", 0, "left = {0}, right = {1}", left, right);
            TdNumber result = MultiplyInternal(left, right, true);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static "+nameof(TdNumber)+" "+nameof(Multiply)+"(TdNumber left, TdNumber right)", 0, "return value = {0}", result);
            return result;
        }

        /// <summary>   
        /// Multiplies two TdNumbers. An OverflowException is raised when the exponent of the result is too large.
        /// </summary>
        /// <param name="left"> Left operand </param>
        /// <param name="right"> Right operand </param>
        /// <returns> The result of left * right</returns>
        public static TdNumber operator *(TdNumber left, TdNumber right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " operator * (TdNumber left, TdNumber right)", 0, "left = {0}, right = {1}", left, right);
            TdNumber result = MultiplyInternal(left, right, true);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " operator * (TdNumber left, TdNumber right)", 0, "return value = {0}", result.ToString());
            return result;
        }
        #endregion

        #region conversion methods
        /// <summary>
        /// Explicit conversion from TdNumber to TdDecimal
        /// </summary>
        /// <param name="input">The TdNumber to convert to a TdDecimal.</param>
        /// <returns> the result of the conversion</returns>
        public static explicit operator TdDecimal(TdNumber input)
        {
            // Null converts to TdDecimal.Null without going through the overflow check.
            if(input.IsNull)
            {
                return TdDecimal.Null;
            }

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(TdDecimal)+"(TdNumber input)", 0, "input={0}",input);
            byte precision;
            byte scale;
            TeraInt160 value;
            try
            {
                value = input.ExpandNumberToTeraUInt160(out precision, out scale);
                // Only four words fit a TdDecimal, so a value needing the fifth word is reported
                // as an overflow.
                value.CheckForOverflow(TdDecimal.MaxNumberComponents);
            }
            catch
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsBadConversion", typeof(TdDecimal).Name)));
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(TdDecimal)+"(TdNumber input)", 0, "result = {0}", value.ToDebugString());
            // Only the four low words are passed, which CheckForOverflow has confirmed hold the
            // value.
            return new TdDecimal(value.Data1, value.Data2, value.Data3, value.Data4, precision, scale);
        }

        /// <summary>
        /// Explicit conversion from TdNumber to Char.
        /// </summary>
        public static explicit operator char(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator " + nameof(Char) + "(TdNumber input)", 0, "input={0}", input);
            char ret = (char)ToUInt16(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator " + nameof(Char) + "(TdNumber input)", 0, "result = {0}", ret);
            return ret;
        }

        /// <summary>Gets the value of a TdNumber rounded to the nearest double.</summary>
        /// <param name="input"> The TdNumber to be converted to a double.</param>
        /// <returns>A double approximating the value of TdNumber rounded to the nearest double.</returns>
        public static explicit operator double(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator " + nameof(Double) + "("+nameof(TdNumber)+" input)", 0, "input={0}", input);
            double ret = ToDouble(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator " + nameof(Double) + "(" + nameof(TdNumber) + " input)", 0, "result = {0}", ret);
            return ret;
        }

        /// <summary>
        /// Explicit conversion from TdNumber to Int16.
        /// </summary>
        /// <param name="input">The value to convert to a 16-bit signed integer.</param>
        /// <returns>short</returns>
        public static explicit operator short(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator " + nameof(Int16) + "(TdNumber input)", 0, "input={0}", input);
            short ret = ToInt16(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator " + nameof(Int16) + "(TdNumber input)", 0, "result = {0}", ret);
            return ret;
        }

        /// <summary>Explicit conversion from TdNumber to Int32.</summary>
        /// <param name="input">The value to convert to a 32-bit signed integer</param>
        /// <returns>A 32-bit signed integer equal to the value of the current object.</returns>
        public static explicit operator int(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator " + nameof(Int32) + "(TdNumber input)", 0, "input={0}", input);
            int ret = ToInt32(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator " + nameof(Int32) + "(TdNumber input)", 0, "result = {0}", ret);
            return ret;
        }

        /// <summary>
        /// Explicit conversion from TdNumber to Int64.
        /// </summary>
        /// <param name="input">The value to convert to a 64-bit signed integer.</param>
        /// <returns>long</returns>
        public static explicit operator long(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator " + nameof(Int64) + "(TdNumber value)", 0, "input={0}", input);
            long ret = ToInt64(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator " + nameof(Int64) + "(TdNumber input)", 0, "result = {0}", ret);
            return ret;
        }
                        
        /// <summary>
        /// Explicit conversion from TdNumber to Decimal.
        /// </summary>
        /// <param name="input">The value to convert to a decimal value.</param>
        /// <returns>A decimal</returns>
        public static explicit operator decimal(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator " + nameof(Decimal) + "(TdNumber input)", 0, "input={0}", input);
            decimal ret = ToDecimal(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator " + nameof(Decimal) + "(TdNumber input)", 0, "result = {0}", ret);
            return ret;
        }

        /// <summary>
        /// Explicit conversion from TdNumber to SByte.
        /// </summary>
        /// <param name="input">The value to convert to a 8-bit signed integer.</param>
        /// <returns>sbyte</returns>
        [CLSCompliant(false)]
        public static explicit operator sbyte(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(SByte)+"(TdNumber input)", 0, "input={0}",input);
            sbyte ret = ToSByte(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(SByte)+"(TdNumber value)", 0, "result = {0}",ret);
            return ret;
        }

        /// <summary>
        /// Explicit conversion from TdNumber to Float.
        /// </summary>
        /// <param name="input">The value to convert to a 32-bit single-precision floating point.</param>
        /// <returns>float</returns>
        public static explicit operator float(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(Single)+"(TdNumber input)", 0, "input={0}",input);
            float ret = ToSingle(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(Single)+"(TdNumber input)", 0, "result = {0}",ret);
            return ret;
        }
        /// <summary>
        /// Explicit conversion from TdNumber to UInt16.
        /// </summary>
        /// <param name="input">The value to convert to a 16-bit unsigned integer.</param>
        /// <returns>unsigned short</returns>
        [CLSCompliant(false)]
        public static explicit operator ushort(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(UInt16)+"(TdNumber value)", 0, "input={0}",input);
            ushort ret = ToUInt16(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(UInt16)+"(TdNumber input)", 0, "result = {0}",ret);
            return ret;
        }

        /// <summary>
        /// Explicit conversion from TdNumber to UInt32.
        /// </summary>
        /// <param name="input">The value to convert to a 32-bit unsigned integer.</param>
        /// <returns>unsigned int</returns>
        [CLSCompliant(false)]
        public static explicit operator uint(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(UInt32)+"(TdNumber input)", 0, "input={0}",input);
            uint ret = ToUInt32(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(UInt32)+"(TdNumber input)", 0, "result = {0}",ret);
            return ret;
        }

        /// <summary>
        /// Explicit conversion from TdNumber to UInt64.
        /// </summary>
        /// <param name="input">The value to convert to a 64-bit unsigned integer.</param>
        /// <returns>unsigned long</returns>
        [CLSCompliant(false)]
        public static explicit operator ulong(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(UInt64)+"(TdNumber input)", 0, "input={0}",input);
            ulong ret = ToUInt64(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(UInt64)+"(TdNumber input)", 0, "result = {0}",ret);
            return ret;
        }

        /// <summary>
        /// Explicit conversion from Double to TdNumber.
        /// </summary>
        /// <param name="input">The double value to convert.</param>
        /// <returns>TdNumber</returns>
        public static explicit operator TdNumber(double input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(TdNumber)+"("+ nameof(Double)+" input)", 0, "input={0}",input);
            TdNumber ret = new TdNumber(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(TdNumber)+"("+ nameof(Double)+" input)", 0, "result = {0}",ret);
            return ret;
        }

        /// <summary>
        /// Explicit conversion from Float to TdNumber.
        /// </summary>
        /// <param name="input">The float value to convert.</param>
        /// <returns>TdNumber</returns>
        public static explicit operator TdNumber(float input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(TdNumber)+"("+nameof(Single)+" input)", 0, "input={0}",input);
            TdNumber ret = new TdNumber(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(TdNumber)+"("+nameof(Single)+" input)", 0, "result = {0}",ret);
            return ret;
        }


        /// <summary>
        /// Implicit conversion from Byte to TdNumber.
        /// </summary>
        /// <param name="input">The 8-bit unsigned integer to convert.</param>
        /// <returns>TdNumber</returns>
        public static implicit operator TdNumber(byte input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(Byte)+" input)", 0, "input={0}",input);
            TdNumber ret = new TdNumber(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(Byte)+" input)", 0, "result = {0}",ret);
            return ret;
        }

        /// <summary>
        /// Implicit conversion from Char to TdNumber.
        /// </summary>
        /// <param name="input">The character to convert.</param>
        /// <returns>TdNumber</returns>
        public static implicit operator TdNumber(char input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(Char)+" input)", 0, "input={0}",input);
            TdNumber ret = new TdNumber(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(Char)+" input)", 0, "result = {0}",ret);
            return ret;
        }
        /// <summary>
        /// Implicit conversion from Short to TdNumber.
        /// </summary>
        /// <param name="input">The 16-bit signed integer to convert.</param>
        /// <returns>A TdNumber containing the value of the input.</returns>
        public static implicit operator TdNumber(short input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(Int16)+" input)", 0, "input={0}",input);
            TdNumber ret =  new TdNumber(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(Int16)+" input)", 0, "result = {0}",ret);
            return ret;
        }
        /// <summary>
        /// Implicit conversion from Int to TdNumber.
        /// </summary>
        /// <param name="input">The 32-bit signed integer to convert.</param>
        /// <returns> TdNumber object containing the value of the input.</returns>
        public static implicit operator TdNumber(int input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(Int32)+" input)", 0, "input={0}",input);
            TdNumber ret = new TdNumber(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(Int32)+" input)", 0, "result = {0}",ret);
            return ret;
        }
        /// <summary>
        /// Implicit conversion from Long to TdNumber.
        /// </summary>
        /// <param name="input">The 64-bit signed integer to convert.</param>
        /// <returns>TdNumber containing the value of the input.</returns>
        public static implicit operator TdNumber( long input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(Int64)+" input)", 0, "input={0}",input);
            TdNumber ret = new TdNumber(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(Int64)+" input)", 0, "result = {0}",ret);
            return ret;
        }
        /// <summary>
        /// Implicit conversion from Decimal to TdNumber.
        /// </summary>
        /// <param name="input">The decimal value to convert.</param>
        /// <returns>TdNumber containing the value of the input.</returns>
        public static implicit operator TdNumber(decimal input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(TdNumber)+"("+nameof(Decimal)+" input)", 0, "input={0}",input);

            int[] bits = Decimal.GetBits(input);
            int exponentMantissa = (int) bits[3];
            bool isPositive = true;
            if (exponentMantissa < 0 ) isPositive = false;
            // In decimal's fourth word, bits 16 to 23 hold the scale and bit 31 the sign. For
            // example, 1.25m gives words {125, 0, 0, 2 << 16}, so the scale is 2.
            byte precisionExp = (byte)((exponentMantissa & 0x00FFFFFF & Int32.MaxValue) >> 16);

            // decimal is 96 bits, so the two upper words start at zero. The sign is applied by
            // two's-complement negation before normalizing.
            TeraInt160 value = new TeraInt160((uint)bits[0],(uint) bits[1],(uint)bits[2],0,0);
            if (!isPositive)
            {
                value.Negate();
            }
            // Passing the decimal's scale means the returned exponent accounts for it. For 1.25m,
            // mantissa 125 with scale 2 gives exponent 0.
            Int16 exponent= value.NormalizeMantissa(precisionExp);

            TdNumber result = new TdNumber(value,exponent);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(TdNumber)+"("+nameof(Decimal)+" input)", 0, "result = {0}",result);
            return result;
        }
        /// <summary>
        /// Implicit conversion from SByte to TdNumber.
        /// </summary>
        /// <param name="input">The 8-bit signed integer to convert.</param>
        /// <returns>A TdNumber containing the value of the input.</returns>
        [CLSCompliant(false)]
        public static implicit operator TdNumber(sbyte input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(SByte)+" input)", 0, "input={0}",input);

            TdNumber result =  new TdNumber(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(SByte)+" input)", 0, "result = {0}",result);
            return result;
        }
        /// <summary>
        /// Implicit conversion from UShort to TdNumber.
        /// </summary>
        /// <param name="input">The 16-bit unsigned integer to convert.</param>
        /// <returns>A new TdNumber containing the value of the input. </returns>
        [CLSCompliant(false)]
        public static implicit operator TdNumber(ushort input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(UInt16)+" input)", 0, "input={0}",input);

            // This goes through the uint[] constructor, which normalizes and allows no more than
            // five words.
            uint[] numbers = {input, 0, 0, 0, 0};
            TdNumber result = new TdNumber(numbers, 0);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(UInt16)+" input)", 0, "result = {0}",result);
            return result;
        }
        /// <summary>
        /// Implicit conversion from UInt to TdNumber.
        /// </summary>
        /// <param name="input">The 32-bit unsigned integer to convert.</param>
        /// <returns>A TdNumber containing the value of the input.</returns>
        [CLSCompliant(false)]
        public static implicit operator TdNumber(uint input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(UInt32)+" input)", 0, "input={0}",input);

            uint[] numbers = {input, 0, 0, 0, 0};
            TdNumber result  = new TdNumber(numbers, 0);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(UInt32)+" input)", 0, "result = {0}",result);
            return result;
        }
        /// <summary>
        /// Implicit conversion from ULong to TdNumber.
        /// </summary>
        /// <param name="input">The 64-bit unsigned integer to convert.</param>
        /// <returns>A new TdNumber containing the value of the input.</returns>
        [CLSCompliant(false)]
        public static implicit operator TdNumber(ulong input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(UInt64)+" input)", 0, "input={0}",input);

            uint[] numbers = {(uint) input, (uint) (input >> 32), 0, 0, 0};
            TdNumber result = new TdNumber(numbers, 0);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static implicit operator "+nameof(TdNumber)+"("+nameof(UInt64)+" input)", 0, "result = {0}",result);
            return result;
        }
        /// <summary>
        /// Explicit conversion from TdNumber to Byte.
        /// </summary>
        /// <param name="input">The value to convert to a 8-bit unsigned integer.</param>
        /// <returns>A 8-bit unsigned integer equal to the value of the current object.</returns>
        public static explicit operator byte(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(Byte)+"(TdNumber input)", 0, "input={0}",input);
            byte ret = ToByte(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static explicit operator "+nameof(Byte)+"(TdNumber input)", 0, "result = {0}",ret);
            return ret;

        }
        #endregion
        #endregion

        #region Overridden Object Methods
        /// <summary> Return a string representation of the TdNumber.</summary>
        /// <returns> a string representation of the TdNumber</returns>
        public override string ToString()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public override "+nameof(String)+" "+nameof(ToString)+"()", 0, "data components={0}",_dataComponents.ToDebugString());
            String ret = ToString(null, NumberFormatInfo.CurrentInfo);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public override "+nameof(String)+" "+nameof(ToString)+"()", 0, "RETURN_VALUE={0}",ret);
            return ret;
        }
        #endregion
        #region IFormattable methods

        /// <summary>
        /// Formats a number using a given format.
        /// </summary>
        /// <param name="format">The format specifier to use.</param>
        /// <returns>A formatted string containing the value of the current object.</returns>
        public string ToString(string format)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public "+nameof(String)+" "+nameof(ToString)+"("+nameof(String)+" format)", 0, "format={0}",format);
            string ret = ToString(format, NumberFormatInfo.CurrentInfo);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public "+nameof(String)+" "+nameof(ToString)+"("+nameof(String)+" format)", 0, "RETURN_VALUE={0}",ret);
            return ret;
        }

        /// <summary>
        /// Formats a number using a given format provider.
        /// </summary>
        /// <param name="provider">The format provider to use.</param>
        /// <returns> A formatted string containing the value of the current object.</returns>
        public String ToString(IFormatProvider provider)
		{
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public "+nameof(String)+" "+nameof(ToString)+"("+nameof(IFormatProvider)+" provider)", ObjectId, "formatProvider={0}",(provider == null ? 0 : provider.GetHashCode()));
            String ret = ToString(null, provider);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public "+nameof(String)+" "+nameof(ToString)+"("+nameof(IFormatProvider)+" provider)", ObjectId, "RETURN_VALUE={0}",ret);
            return ret;
        }

        /// <summary>
        /// This is the lowest level ToString method called by all the other ToString methods.
        /// </summary>
        /// <param name="format">The format specifier to use.</param>
        /// <param name="formatProvider">The format provider to use.</param>
        /// <returns>A formatted string containing the value of the current object.</returns>
        public String ToString(
            String format,
            IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public "+nameof(String)+" "+nameof(ToString)+"("+nameof(String)+" format, "+nameof(IFormatProvider)+" formatProvider)", ObjectId, "format={0}, formatProvider={1}",format,(formatProvider == null ? 0 : formatProvider.GetHashCode()));

            bool specifierPresent;
            int precisionSpecifier;
            char formatSpecifier;
            // The format must be valid even for Null values, because validation happens before the
            // Null check.
            if (!NumericUtilities.IsValidToStringFormat(format, out specifierPresent, out precisionSpecifier, out formatSpecifier))
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
            }
            // Without a precision digit in the format, the default is the mantissa's own scale, so
            // no stored digits are lost.
            if (!specifierPresent)
            {
                precisionSpecifier = this.MantissaScale;
            }

            NumberFormatInfo nfi = formatProvider as NumberFormatInfo;
            if (nfi == null)
            {
                nfi = NumberFormatInfo.GetInstance(formatProvider);
            }

            string ret;
            if (this.IsNull)
            {
                ret = StringTable.Instance.GetString("TdNumerics_NULL_String");
            }
            // decide what to do with the format string...
            // if the format string is null, continue doing things as before
            else if (string.IsNullOrEmpty(format))
            {
                // A null or empty format prints in fixed point with every stored fractional digit.
                ret = NumericConversion.ConvertToCultureFormat(ToStringGeneral(nfi, this.MantissaScale, 'F', false), nfi);
            }
            else
            {
                switch (formatSpecifier)
                {
                    case 'C':
                        ret = NumericConversion.ConvertToCultureFormat(ToStringCurrency(nfi, precisionSpecifier, specifierPresent), nfi);
                        break;
                    case 'E':
                        ret = NumericConversion.ConvertToCultureFormat(ToStringExponential(precisionSpecifier, format[0], specifierPresent, true, nfi), nfi);
                        break;
                    case 'F':
                        ret = NumericConversion.ConvertToCultureFormat(ToStringFixedPoint(nfi, precisionSpecifier, specifierPresent, nfi), nfi);
                        break;
                    case 'G':
                        ret = NumericConversion.ConvertToCultureFormat(ToStringGeneral(nfi, precisionSpecifier, format[0], specifierPresent), nfi);
                        break;
                    case 'N':
                        ret = NumericConversion.ConvertToCultureFormat(ToStringNumber(nfi, precisionSpecifier, specifierPresent), nfi);
                        break;
                    case 'P':
                        ret = NumericConversion.ConvertToCultureFormat(ToStringPercent(nfi, precisionSpecifier, specifierPresent), nfi);
                        break;
                    default:
                        throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
                }
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public " + nameof(String) + " " + nameof(ToString) + "(" + nameof(String) + " format, " + nameof(IFormatProvider) + " formatProvider)", ObjectId, "RETURN_VALUE={0}", ret);
            return ret;
        }
        #endregion

        #region parsing methods
        /// <summary>
        /// Parses a string containing the default representation of a TdNumber
        /// </summary>
        /// <param name="input">the string that contains the TdNumber</param>
        /// <returns>a TdNumber that was passed in from the string</returns>
        public static TdNumber Parse(string input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(TdNumber)+" "+nameof(Parse)+"("+nameof(String)+" value)", 0, "input={0}",input);
            TdNumber returnValue = Parse(input, NumberFormatInfo.CurrentInfo);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(TdNumber)+" "+nameof(Parse)+"("+nameof(String)+" value)", 0, "RETURN_VALUE={0}",returnValue);
            return returnValue;
        }


        /// <summary> Converts the String representation to its TdNumber equivalent. 
        /// </summary>
        /// <param name="input">The string to be converted.</param>
        /// <param name="provider">An object that supplies culture-specific information.</param>
        /// <returns>TdNumber</returns>
        public static TdNumber Parse(string input, IFormatProvider provider)
        {

            if (input == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(
                    StringTable.Instance.GetString("TdNumerics_InvalidStringFormat")));
            }

            if (input.Length == 0)
            {
                throw UtlTrace.TraceException(new FormatException(
                    StringTable.Instance.GetString("TdNumerics_InvalidStringFormat")));
            }

            
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " " + nameof(Parse) + "(String value, IFormatProvider provider)", 0, "input={0}, provider={1}",input,(provider == null ? 0 : provider.GetHashCode()));

            // The text "NULL", in any letter case, parses to Null rather than failing.
            if (input.ToUpperInvariant() == "NULL")
            {
                return TdNumber.Null;
            }

            NumberFormatInfo culture;
            if(provider != null)
            {
                culture = NumberFormatInfo.GetInstance(provider);
            }
            else
            {
                culture = NumberFormatInfo.CurrentInfo;
            }

            // Surrounding white space is ignored. An empty string is rejected before this point,
            // but one made only of spaces reaches the filter.
            input = input.Trim();
            string[] data = SplitNumber(input, culture);
            Int16 exponent = 0;

            if (!string.IsNullOrEmpty(data[1]))
            {
                try
                {
                    // The exponent must fit Int16. Anything else, including an empty exponent
                    // after the symbol being skipped, becomes a FormatException.
                    exponent = Int16.Parse(data[1], culture);
                }
                catch
                {
                    throw UtlTrace.TraceException(new FormatException(
                        StringTable.Instance.GetString("TdNumerics_InvalidStringFormat")));
                }
            }

            input = data[0];   
            bool isPositive;
            Int16 exponentFromConversion;
            Int32 decimalSeparatorIndex;
            bool unusedFlag;
            bool isInvalid;
            char[] filteredInput = NumericConversion.FilterNumericString(input, culture, out isPositive, out exponentFromConversion, out decimalSeparatorIndex, out unusedFlag, out isInvalid);
            if (isInvalid)
            {
                throw UtlTrace.TraceException(new FormatException(
                    StringTable.Instance.GetString("TdNumerics_InvalidStringFormat")));
            }

            byte precision;
            byte scale;
            TeraInt320 eightByteResult = NumericConversion.CharArrayToNumeric(
                filteredInput, (byte)exponentFromConversion, isPositive, decimalSeparatorIndex, culture, out  precision, out scale);

            exponent = (Int16)(exponent + scale);

            // Digits beyond 40 are rounded half away from zero. The exponent grows by the number
            // of digits dropped.
            if(eightByteResult.Precision > MaxPrecision)
            {
                UInt16 extraDigits = (UInt16)(eightByteResult.Precision - MaxPrecision);
                eightByteResult.ReducePrecision(extraDigits, false, MidpointRounding.AwayFromZero);
                exponent += (Int16)extraDigits;
            }

            TeraInt160 fourByteResult = (TeraInt160) eightByteResult;

            // The parsed scale and the shift reported by the filter are combined with the
            // normalized digit count. The result is the scientific exponent of the leading digit.
            exponent = (Int16)(exponent - exponentFromConversion);
            exponent = (Int16) (exponent + fourByteResult.NormalizeMantissa(0));
            // Input too small to represent parses as zero. Input too large throws
            // OverflowException through VerifyExponent.
            if (exponent < MinExponent)
            {
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " " + nameof(Parse) + "(String value, IFormatProvider provider)", 0, "RETURN_VALUE=0");
                return new TdNumber(0);
            }

            VerifyExponent(exponent);

            TdNumber returnValue = new TdNumber(fourByteResult, exponent);

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static " + nameof(TdNumber) + " " + nameof(Parse) + "(String value, IFormatProvider provider)", 0, "RETURN_VALUE={0}",returnValue.ToString());

            return returnValue;
        }
        
        /// <summary> Converts the string representation to its TdNumber equivalent. 
        /// A return value indicates whether the conversion succeeded or failed.
        /// </summary>
        /// <param name="input">The string to be converted.</param>
        /// <param name="result">TdNumber to receive the converted result. If false is returned, result 
        /// will be set to Zero.</param>
        /// <returns>TRUE if Parse succeeds, FALSE otherwise.</returns>
        public static bool TryParse(String input, out TdNumber result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static "+nameof(Boolean)+" "+nameof(TryParse)+"("+nameof(String)+" value, out "+nameof(TdNumber)+" result)", 0, "input={0}",input);
            bool ret = TryParse(input, NumberFormatInfo.CurrentInfo, out result);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static "+nameof(Boolean)+" "+nameof(TryParse)+"("+nameof(String)+" value, out "+nameof(TdNumber)+" result)", 0, "result = {0}, RETURN_VALUE={1}",result, ret);
            return ret;
        }
        /// <summary> Converts the string representation to its TdNumber equivalent. 
        /// A return value indicates whether the conversion succeeded or failed.
        /// </summary>
        /// <param name="input">The string to be converted.</param>
        /// <param name="provider"> An object that supplies parsing information about a string.</param>
        /// <param name="result">TdNumber to receive the converted result. If false is returned, result 
        /// will be set to Zero.</param>
        /// <returns>TRUE if Parse succeeds, FALSE otherwise.</returns>
        public static bool TryParse(String input, IFormatProvider provider, out TdNumber result)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public static "+nameof(Boolean)+" "+nameof(TryParse)+"(String input, IFormatProvider provider, out "+nameof(TdNumber)+" result)", 0, "input={0}, provider={1}",input, (provider == null ? 0 : provider.GetHashCode()));

            bool retValue = false;
            if (input == null)
            {
                // For null input, result is zero rather than Null.
                result = new TdNumber(0);
                retValue = false;
            }
            else
            {
                // Only overflow, argument and format errors are turned into a false return with a
                // zero result. Any other exception still propagates.
                try
                {
                    result = Parse(input, provider);
                    retValue = true;
                }
                catch(OverflowException)
                {
                    result = new TdNumber(0);
                }
                catch(ArgumentException)
                {
                    result = new TdNumber(0);
                }
                catch(FormatException)
                {
                    result = new TdNumber(0);
                }
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public static "+nameof(Boolean)+" "+nameof(TryParse)+"(String input, "+nameof(NumberStyles)+" style, IFormatProvider provider, out TdNumber result)", 0, "result = {0}, RETURN_VALUE={1}",result,retValue);

            return retValue;
        }
        #endregion

        #region other methods

        /// <summary> Returns the hash code of this TdNumber instance.</summary>
        /// <returns>int hash of the contents of the class</returns>

        public override Int32 GetHashCode()
        {
            // Null hashes to 0, consistent with Null == Null.
            if (this._isNull)
            {
                // Null equals null, remember.
                return 0;
            }
	        
	        // The mantissa is widened to a fixed digit count before hashing. This keeps the hash
	        // tied to the value rather than to how many digits happen to be stored.
	        sbyte precision = (sbyte)(_dataComponents.Precision-1);
	        byte multExp = (byte)(40 - precision);
	        if (!this.IsZero)
	        {
                TeraInt160 adjustedNumber = TeraInt160.AdjustNumber(this._dataComponents, multExp, MaxPrecision,false);
		        return (Int32)(adjustedNumber.Data1 ^ adjustedNumber.Data2 ^ adjustedNumber.Data3 ^ adjustedNumber.Data4 ^ adjustedNumber.Data5)
							^ (precision + this.Exponent + multExp);
	        }
	        return 0 + precision + multExp;
        }
        #endregion
        #region Utilities
        /// <summary> Converts a TdNumber to a float.  Rounds the TdNumber to the closest number to the representable float.</summary>
        /// <param name="input"> The TdNumber to convert.</param>
        /// <returns> A float approximating to the TdNumber, rounded to the nearest float.</returns>
        public static Single ToSingle(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Single)+" "+nameof(ToSingle)+"(TdNumber value)", 0, "value={0}",input);
            AssertNull(input);

            // A float is produced by narrowing the double result, so it is rounded twice.
            float ret = (float) ToDouble(input);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Single)+" "+nameof(ToSingle)+"(TdNumber value)", 0, "RETURN_VALUE={0}",ret);
            return ret;
        }

        /// <summary> Converts a TdNumber to a double.  Rounds the TdNumber to the closest number.</summary>
        /// <param name="input"> The TdNumber to convert.</param>
        /// <returns> A double approximating the numeric in the TdNumber, rounded to the nearest double.</returns>
        public static Double ToDouble(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Double)+" "+nameof(ToDouble)+"(TdNumber value)", 0, "value={0}",input);
            AssertNull(input);

            Boolean isTrue = true;
            TeraInt160 canonicalComponents = input._dataComponents;
            // The double is built from the magnitude, and the sign is applied at the end.
            if(!canonicalComponents.IsPositive)
            {
                canonicalComponents.Negate();
                isTrue = false;
            }
            
            // The five 32-bit words are folded in from most significant to least, each step
            // multiplying by 2^32. This gives the integer mantissa as a double.
            Double ret = (Double)canonicalComponents.Data5;
            ret = ret * ((Double)UtlConstants.TWO_POW_32) + (Double) canonicalComponents.Data4;
            ret = ret * ((Double)UtlConstants.TWO_POW_32) + (Double) canonicalComponents.Data3;
            ret = ret * ((Double)UtlConstants.TWO_POW_32) + (Double) canonicalComponents.Data2;
            ret = ret * ((Double)UtlConstants.TWO_POW_32) + (Double) canonicalComponents.Data1;

            Int32 expandedExponent = input.ExpandExponent();
            // The integer mantissa is scaled by 10 to the units exponent. For example, 15 × 10^-1
            // = 1.5. A negative exponent divides by the exact power of ten, because 10^-n has no
            // exact double and multiplying by it is off by one unit (3 × 0.1 is not 0.3).
            ret = expandedExponent < 0 ? ret / Math.Pow(10, -expandedExponent) : ret * Math.Pow(10, expandedExponent);

            if (!isTrue)
            {
                ret = ret * (-1);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Double)+" "+nameof(ToDouble)+"(TdNumber value)", 0, "RETURN_VALUE={0}",ret);

            return ret;
        }

        /// <summary> Converts a TdNumber to an Int16</summary>
        /// <param name="input"> The TdNumber to convert.</param>
        /// <returns> A Int16 equivalent to the value of the TdNumber.</returns>
        public static Int16 ToInt16(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Int16)+" "+nameof(ToInt16)+"(TdNumber value)", 0,"value={0}",input);
            AssertNull(input);

            byte exponent;
            byte precision;

            // The out values arrive in the order precision, then scale. Here they land in
            // variables named exponent and precision, so "precision" actually holds the scale.
            TeraInt160 numeric = input.ExpandNumber("Int16", out exponent, out precision);

            if (precision > 0)
            {
                // Passing the negative scale shifts the fractional digits out, so the range check
                // and the cast work on the integer part.
                numeric = TeraInt160.AdjustNumber(numeric, -precision, MaxPrecision,false);
            }

            // The full 160-bit value is range-checked first, so taking only Data1 afterwards is
            // exact.
            if (numeric.CompareTo((TeraInt160)Int16.MaxValue) == 1 || numeric.CompareTo((TeraInt160)Int16.MinValue) == -1)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsBadConversion", "Int16")));
            }
            Int16 result = (Int16)numeric.Data1;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Int16)+" "+nameof(ToInt16)+"(TdNumber value)", 0, "RETURN_VALUE={0}",result);
            return result;
        }
        /// <summary> Converts a TdNumber to an Uint16</summary>
        /// <param name="input"> The TdNumber to convert.</param>
        /// <returns> A UInt16 equivalent to the value of the TdNumber.</returns>
        [CLSCompliant(false)]
        public static UInt16 ToUInt16(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(UInt16)+" "+nameof(ToUInt16)+"(TdNumber value)", 0, "value={0}",input);
            AssertNull(input);
            byte exponent;
            byte precision;

            TeraInt160 numeric = input.ExpandNumber("UInt16", out exponent, out precision);

            if (precision > 0)
            {
                numeric = TeraInt160.AdjustNumber(numeric, -precision, MaxPrecision,false);
            }

            // Negative values are rejected before the upper bound is checked.
            if (!numeric.IsPositive || numeric.CompareTo((TeraInt160)(long)UInt16.MaxValue) == 1)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsBadConversion", "UInt16")));
            }
            UInt16 result = (UInt16)numeric.Data1;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(UInt16)+" "+nameof(ToUInt16)+"(TdNumber value)", 0, "RETURN_VALUE={0}",result);
            return result;
        }
        /// <summary> Converts a TdNumber to an Int32</summary>
        ///<param name="input"> The TdNumber to convert.</param>
        /// <returns> A Int32 containing the value of the TdNumber.</returns>
        public static Int32 ToInt32(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Int32)+" "+nameof(ToInt32)+"(TdNumber value)", 0, "value={0}",input);
            AssertNull(input);

            byte exponent;
            byte precision;

            TeraInt160 numeric = input.ExpandNumber("Int32", out exponent, out precision);
            
            if (precision > 0)
            {
                numeric = TeraInt160.AdjustNumber(numeric, -precision, MaxPrecision,false);
            }

            if (numeric.CompareTo((TeraInt160)(long)Int32.MaxValue) == 1 || numeric.CompareTo((TeraInt160)(long)Int32.MinValue) == -1)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsBadConversion", "Int32")));
            }
            Int32 result = (Int32)numeric.Data1;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Int32)+" "+nameof(ToInt32)+"(TdNumber value)", 0, "RETURN_VALUE={0}",result);
            return result;
        }
        /// <summary> Converts a TdNumber to an uint32</summary>
        /// <param name="input"> The TdNumber to convert</param>
        /// <returns> A uint32 containing the value of the TdNumber.</returns>
        [CLSCompliant(false)]
        public static UInt32 ToUInt32(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(UInt32)+" "+nameof(ToUInt32)+"(TdNumber value)", 0, "value={0}", input);
            AssertNull(input);
            
            byte exponent;
            byte precision;

            TeraInt160 numeric = input.ExpandNumber("UInt32", out exponent, out precision);

            if (precision > 0)
            {
                numeric = TeraInt160.AdjustNumber(numeric, -precision, MaxPrecision,false);
            }

            if (!numeric.IsPositive || numeric.CompareTo((TeraInt160)(long)UInt32.MaxValue) == 1)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsBadConversion", "UInt32")));
            }

            // This rejects any bits set above the low word, on top of the comparison against
            // UInt32.MaxValue.
            if (numeric.Data2 > 0 || numeric.Data3 > 0 || numeric.Data4 > 0 || numeric.Data5 > 0)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsBadConversion", "UInt32")));
            }

            UInt32 result = numeric.Data1;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(UInt32)+" "+nameof(ToUInt32)+"(TdNumber value)", 0, "RETURN_VALUE={0}",result);
            return result;
        }
        /// <summary> Converts a TdNumber to a boolean</summary>
        /// <param name="value"> The TdNumber to convert</param>
        /// <returns> A boolean containing the value of the TdNumber.</returns>
        public static Boolean ToBoolean(TdNumber value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Boolean)+" "+nameof(ToBoolean)+"(TdNumber value)", 0, "value={0}",value);
            AssertNull(value);
            bool result;
            // Any non-zero value, positive or negative, converts to true.
            if(value.IsZero)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Boolean)+" "+nameof(ToBoolean)+"(TdNumber value)", 0, "RETURN_VALUE={0}",result);

            return result;
        }

        /// <summary> Converts a TdNumber to a Byte</summary>
        /// <param name="input">  The TdNumber to convert.</param>
        /// <returns> A Byte equivalent to the value of the TdNumber.</returns>
        public static Byte ToByte(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Byte)+" "+nameof(ToByte)+"(TdNumber value)", 0, "value={0}",input);
            AssertNull(input);

            byte precision;
            byte truePrecision;

            // truePrecision receives the precision and precision receives the scale, which is the
            // reverse of the names.
            TeraInt160 numeric = input.ExpandNumber("Byte", out truePrecision, out precision);
            
            if (precision > 0)
            {
                numeric = TeraInt160.AdjustNumber(numeric, -precision, MaxPrecision,false);
            }

            if (!numeric.IsPositive || numeric.CompareTo((TeraInt160)(long)Byte.MaxValue) == 1)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsBadConversion", "Byte")));
            }
            Byte result = (Byte)numeric.Data1;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Byte)+" "+nameof(ToByte)+"(TdNumber value)", 0, "RETURN_VALUE={0}",result);
            
            return result;
        }

        /// <summary> Converts an Object to a TdNumber while performing a precision validation.</summary>
        /// <param name="value">The Object to convert.</param>
        /// <returns> TdNumber containing the value of the TdNumber.</returns>
        internal static TdNumber ConvertFrom(object value)
        {
            // DBNull becomes Null. Other values are matched by the upper-cased name of their
            // runtime type.
            if (value is System.DBNull)
            {
                return new TdNumber(true); // DbNull is a null value set the flag accordingly.
            }
            else
            {
                string type = value.GetType().Name.ToUpper(CultureInfo.InvariantCulture);

                switch (type)
                {
                    case "INT16":
                        // Errors relating to range, precision, etc., will be thrown in the conversion constructor, below.
                        return new TdNumber((Int16)value);
                    case "INT32":
                        // Errors relating to range, precision, etc., will be thrown in the conversion constructor, below.
                        return new TdNumber((Int32)value);
                    case "INT64":
                        // Errors relating to range, precision, etc., will be thrown in the conversion constructor, below.
                        return new TdNumber((Int64)value);
                    case "SINGLE":
                        return new TdNumber((Single)value);
                    case "DOUBLE":
                        return new TdNumber((Double)value);
                    case "BYTE":
                        // Errors relating to range, precision, etc., will be thrown in the conversion constructor, below.
                        return new TdNumber((Byte)value);
                    case "DECIMAL":
                        return (TdNumber)new TdDecimal((Decimal)value);
                    case "TDDECIMAL":
                        return (TdNumber)(TdDecimal)value;
                    case "STRING":
                        // Strings are parsed with the invariant culture, regardless of the current
                        // culture.
                        return TdNumber.Parse((string)value, CultureInfo.InvariantCulture);
                    default:
                        // This exception does not go through UtlTrace, unlike the other failures.
                        throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, typeof(TdNumber).Name));
                }
            }
        }

        /// <summary> Converts a TdNumber to a Sbyte</summary>
        /// <param name="input"> The TdNumber to convert.</param>
        /// <returns> A Sbyte equivalent to the value of the TdNumber.</returns>
        [CLSCompliant(false)]
        public static SByte ToSByte(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(SByte)+" "+nameof(ToSByte)+"(TdNumber value)", 0, "value={0}",input);
            AssertNull(input);

            byte exponent;
            byte precision;

            TeraInt160 numeric = input.ExpandNumber("SByte", out exponent, out precision);
            
            if (precision > 0)
            {
                numeric = TeraInt160.AdjustNumber(numeric, -precision, MaxPrecision,false);
            }

            if (numeric.CompareTo((TeraInt160)SByte.MaxValue) == 1 || numeric.CompareTo((TeraInt160)SByte.MinValue) == -1)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsBadConversion", "SByte")));
            }
            SByte result = (SByte)numeric.Data1;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(SByte)+" "+nameof(ToSByte)+"(TdNumber value)", 0, "RETURN_VALUE={0}",result);
            return result;
        }
        /// <summary> Converts a TdNumber to an Int64</summary>
        /// <param name="input"> The TdNumber to convert.</param>
        /// <returns> An Int64 equivalent to the value of the TdNumber.</returns>
        public static Int64 ToInt64(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Int64)+" "+nameof(ToInt64)+"(TdNumber value)", 0, "value={0}",input);
            AssertNull(input);

            byte exponent;
            byte precision;

            TeraInt160 numeric = input.ExpandNumber("Int64", out exponent, out precision);
            
            if (precision > 0)
            {
                numeric = TeraInt160.AdjustNumber(numeric, -precision, MaxPrecision,false);
            }

            if (numeric.CompareTo((TeraInt160)Int64.MaxValue) == 1 || numeric.CompareTo((TeraInt160)Int64.MinValue) == -1)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsBadConversion", "Int64")));
            }

            // The value has already been range-checked against Int64, so joining Data2 and Data1
            // gives the exact 64-bit two's-complement value.
            Int64 result = numeric.Data2;
            result = result << 32;
            result = result + numeric.Data1;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Int64)+" "+nameof(ToInt64)+"(TdNumber value)", 0, "RETURN_VALUE={0}",result);

            return result;
        }
        /// <summary> Converts a TdNumber to a UInt64</summary>
        /// <param name="input"> The TdNumber to convert.</param>
        /// <returns> A UInt64 equivalent to the value of the TdNumber.</returns>
        [CLSCompliant(false)]
        public static UInt64 ToUInt64(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(UInt64)+" "+nameof(ToUInt64)+"(TdNumber value)", 0, "value={0}",input);
            AssertNull(input);

            byte exponent;
            byte precision;
            
            TeraInt160 numeric = input.ExpandNumber("UInt64", out exponent, out precision);
            
            if (precision > 0)
            {
                numeric = TeraInt160.AdjustNumber(numeric, -precision, MaxPrecision,false);
            }

            if (!numeric.IsPositive || numeric.CompareTo((TeraInt160)UInt64.MaxValue) == 1)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsBadConversion", "UInt64")));
            }
            // The value has already been checked to be non-negative and no larger than
            // UInt64.MaxValue, so the two low words hold all of it.
            UInt64 result = numeric.Data2;
            result <<= 32;
            result += numeric.Data1;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(UInt64)+" "+nameof(ToUInt64)+"(TdNumber value)", 0, "RETURN_VALUE={0}",result);
            return result;
        }

        public static decimal ToDecimal(TdNumber input)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Decimal)+" "+nameof(ToDecimal)+"(TdNumber value)", 0, "value={0}",input);
            AssertNull(input);
            decimal result;
            try
            {
                // Conversion goes through TdDecimal. Any failure along the way is reported as an
                // overflow for decimal.
                result = TdDecimal.ToDecimal((TdDecimal)input);
            }
                catch 
                {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsBadConversion", typeof(Decimal).Name)));
                    }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdNumber), "static "+nameof(Decimal)+" "+nameof(ToDecimal)+"(TdNumber value)", 0, "RETURN_VALUE={0}",result);
            return result;
        }

        /// <summary>
        /// This method returns a byte array that contains the mantissa and then the exponent of the TdNumber. The array is always 22 bytes long. The first 20 bytes
        /// are the mantissa, in little endian order, most significant byte last. The next 2 bytes are the exponent, also in little endian order. The exponent is not canonical,
        /// 10**exponent is NOT the same as 256**exponent. TdNumber avoids byte swapping on wintel machines, so the bytes are in the canonical order for an Intel machine.
        /// </summary>
        /// <returns>the mantissa and exponent bytes</returns>
        public byte[] GetBytes()
        {
            AssertNull(this);
            // The array holds five 4-byte words and a 2-byte exponent, 22 bytes in all.
            byte[] bytes = new byte[MaxNumberComponents*4 + 2];

            _dataComponents.ToByteArray(MaxNumberComponents,bytes);

            // GetBytes and GetBits both store the expanded units exponent, not _exponent.
            Int16 exponent = ExpandExponent();

            bytes[20] =  (byte)(exponent & Byte.MaxValue);
            bytes[21] =  (byte)((exponent >> 16) & Byte.MaxValue);

            return bytes;
        }

        
        public Int32[] GetBits()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, nameof(TdNumber), "public "+nameof(Int32)+"[] "+nameof(GetBits)+"()", ObjectId);
            AssertNull(this);

            // The words are placed least significant first, with the expanded exponent in the
            // sixth slot.
            Int32[] result = new Int32[] { (Int32)_dataComponents.Data1, (Int32)_dataComponents.Data2, (Int32)_dataComponents.Data3, (Int32)_dataComponents.Data4, (Int32)_dataComponents.Data5, 0 };

            Int16 exponent = ExpandExponent();
            result[5] = exponent;
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, nameof(TdNumber), "public "+nameof(Int32)+"[] "+nameof(GetBits)+"()", ObjectId, "result = {0:X}, {1:X}, {2:X}, {3:X} {3:X}", result[0], result[1], result[2], result[3], result[4]);

            return result;

        }
        #endregion

        #region Private Member Functions
        private StringBuilder ToStringGeneral(System.IFormatProvider formatProvider, int precisionSpecifier, char formatSpecifier, bool specifierPresent)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, nameof(NumericConversion), "StringBuilder " + nameof(ToStringGeneral) + "(TdNumber value, IFormatProvider formatProvider, Int32 precisionSpecifier, Char formatSpecifier, Boolean specifierPresent)", 0, "value = {0}, formatProvider={1}, precisionSpecifier={2}, formatSpecifier={3}, specifierPresent={4}", _dataComponents.ToDebugString(),(formatProvider == null ? 0 : formatProvider.GetHashCode()), precisionSpecifier, formatSpecifier, specifierPresent);

            TeraInt160 integralValue = _dataComponents;
            Int32 exp = _exponent;

            StringBuilder result;
            if (integralValue.IsZero)
            {
                result = new System.Text.StringBuilder("0");
                Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "NumericConversions", "StringBuilder " + nameof(ToStringGeneral) + "(TdNumber value, IFormatProvider formatProvider, Int32 precisionSpecifier, Char formatSpecifier, Boolean specifierPresent)", 0, "RETURN_VALUE={0}", result);
                return result;
            }

            char expSavedFormat;
            if ('g' == formatSpecifier)
            {
                expSavedFormat = 'e';
            }
            else
            {
                expSavedFormat = 'E';
            }

            TeraInt160 temp = integralValue;
            Int32 precision  = temp.Precision;
            int scaleFromExponent = precision - 1;
            Int32 digits = integralValue.NumberOfDigits((byte) scaleFromExponent, exp);
            int numericalScale = exp - scaleFromExponent;
            int numZeros = 0;
            if (numericalScale < 0)
            {
                numZeros = Math.Abs(numericalScale);
            }
            int intDigitsBeforePoint = digits - numZeros;

            // Fixed point is used when the integer digits fit within the requested precision and
            // the value has at most 40 digits. Otherwise exponential notation is used.
            if (!specifierPresent || (specifierPresent && precisionSpecifier >= intDigitsBeforePoint && (precisionSpecifier == 0 || precisionSpecifier > precision || digits <= MaxPrecision)))
            {
                if (digits <= MaxPrecision)
                {
                    int actualPrecision;
                    if (!specifierPresent || (specifierPresent && (precisionSpecifier == 0 || precisionSpecifier > precision)))
                    {
                        actualPrecision = numZeros;
                    }
                    else
                    {
                        // Fractional digits are reduced so that the total shown equals the
                        // precision specifier.
                        actualPrecision = numZeros - (digits - precisionSpecifier);
                    }
                    result = ToStringFixedPoint(formatProvider, actualPrecision, true, formatProvider);
                }
                else
                {
                    precisionSpecifier = precision - 1;
                    result = ToStringExponential(precisionSpecifier, expSavedFormat, true, false, formatProvider);

                }
            }
            else
            {
                // The exponential precision counts the digits after the point, so it is one less
                // than the significant digit count. It is capped at the mantissa's own digits.
                precisionSpecifier = precisionSpecifier > precision ? precision - 1 : precisionSpecifier - 1;
                result = ToStringExponential(precisionSpecifier, expSavedFormat, true, false, formatProvider);
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, nameof(NumericConversion), "StringBuilder " + nameof(ToStringGeneral) + "(TdNumber value, IFormatProvider formatProvider, Int32 precisionSpecifier, Char formatSpecifier, Boolean specifierPresent)", 0, "RETURN_VALUE={0}", result);

            return result;
        }

        private StringBuilder ToStringFixedPoint(IFormatProvider formatProvider,
            Int32 precisionSpecifier, Boolean specifierPresent, IFormatProvider format)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, nameof(NumericConversion), "StringBuilder "+nameof(ToStringFixedPoint)+"(TdNumber value, "+nameof(IFormatProvider)+", Int32 precisionSpecifier, Boolean specifierPresent)", 0, "value = {0}, formatProvider={1}, precisionSpecifier={2}, specifierPresent={3}", _dataComponents.ToString(),(formatProvider == null ? 0 : formatProvider.GetHashCode()), precisionSpecifier, specifierPresent);

            TeraInt160 integralValue = _dataComponents;
            Int32 exp = _exponent;
            bool needAnotherZero = false;
            NumberFormatInfo nfi = (NumberFormatInfo)formatProvider;
            bool returnNegative = integralValue.AdjustForNegativeInput();
            if (!specifierPresent)
            {
                precisionSpecifier = nfi.NumberDecimalDigits;
            }

            StringBuilder result = NumericConversion.GenerateNumberString(integralValue, exp, precisionSpecifier, format);

            if (precisionSpecifier > 0)
            {
                // When every generated digit is fractional, a leading 0 is added so the output
                // starts with "0.".
                needAnotherZero = (result.Length - precisionSpecifier) == 0;
                result.Insert(result.Length - precisionSpecifier, '.');
            }
            if (needAnotherZero)
            {
                result.Insert(0, '0');
            }
            // Negative zero prints without a minus sign.
            if (returnNegative && !integralValue.IsZero)
            {
                result.Insert(0, '-');
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, nameof(NumericConversion), "StringBuilder "+nameof(ToStringFixedPoint)+"("+nameof(IFormatProvider)+", Int32 precisionSpecifier, Boolean specifierPresent)", 0, "RETURN_VALUE={0}", result);

            return result;
        }

        private StringBuilder ToStringCurrency(IFormatProvider formatProvider,
            Int32 precisionSpecifier, Boolean specifierPresent)
        {
            TeraInt160 integralValue = _dataComponents;
            Int32 exp = _exponent;
            bool returnNegative = integralValue.AdjustForNegativeInput();
            NumberFormatInfo nfi = (NumberFormatInfo)formatProvider;
            bool needAnotherZero = false;
            if (!specifierPresent)
            {
                precisionSpecifier = nfi.CurrencyDecimalDigits;
            }
            StringBuilder sb;

            StringBuilder result = NumericConversion.GenerateNumberString(integralValue, exp, precisionSpecifier, formatProvider);
            // Group positions are counted from the decimal point leftwards. The loop inserts '~'
            // placeholders, and the fixed '<' marks the decimal point; both reach
            // ConvertToCultureFormat in that form.
            int curGroup = result.Length - precisionSpecifier;

            // For ICU, make use of the group sizes
            for (int i = 0; i < nfi.CurrencyGroupSizes.Length; i++)
            {
                curGroup -= nfi.CurrencyGroupSizes[i];
                // A group size of 0 ends grouping, leaving the remaining digits ungrouped.
                if (nfi.CurrencyGroupSizes[i] == 0)
                {
                    break;
                }
                if (curGroup > 0)
                {
                    result.Insert(curGroup, '~');
                }
            }

            // The last group size repeats for all remaining digits to the left. For example, sizes
            // {3} on 1234567 give 1~234~567.
            if (nfi.CurrencyGroupSizes[nfi.CurrencyGroupSizes.Length - 1] > 0)
            {
                int size = nfi.CurrencyGroupSizes[nfi.CurrencyGroupSizes.Length - 1];
                curGroup -= size;
                while (curGroup > 0)
                {
                    result.Insert(curGroup, '~');
                    curGroup -= size;
                }
            }

            if (precisionSpecifier > 0)
            {
                needAnotherZero = (result.Length - precisionSpecifier) == 0;
                result.Insert(result.Length - precisionSpecifier, '<');
            }
            if (needAnotherZero)
            {
                result.Insert(0, '0');
            }
            if (!returnNegative || integralValue.IsZero)
            {
                // The pattern index comes from the culture. '$' and '-' are fixed placeholder
                // symbols passed into the pattern.
                sb = new StringBuilder().AppendFormat(NumericConversion.s_CurrencyPositivePattern[nfi.CurrencyPositivePattern], '$', result.ToString());
            }
            else
            {
                sb = new StringBuilder().AppendFormat(NumericConversion.s_CurrencyNegativePattern[nfi.CurrencyNegativePattern], '$', result.ToString(), '-');
            }

            return sb;
        }

        private StringBuilder ToStringExponential(Int32 precisionSpecifier,
            Char formatSpecifier, Boolean specifierPresent, Boolean needThreeDigits, IFormatProvider format)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, nameof(NumericConversion), "StringBuilder "+nameof(ToStringExponential)+"(TdNumber value, Int32 precisionSpecifier, Char formatSpecifier, Boolean specifierPresent)", 0, "value = {0}, precisionSpecifier={1}, formatSpecifier={2}, specifierPresent={3}", _dataComponents.ToDebugString(),precisionSpecifier, formatSpecifier, specifierPresent);

            TeraInt160 integralValue = _dataComponents;
            Int16 exp = _exponent;
            bool returnNegative = integralValue.AdjustForNegativeInput();
            UInt32 digTemp;
            // Without an explicit precision, exponential output shows 6 digits after the point.
            UInt32 precisionTemp = (UInt32) (specifierPresent ? precisionSpecifier : 6);

            UInt16 precision = integralValue.Precision;
            int scaleFromExponent;
            if (precision == 0)
            {
                scaleFromExponent = 1;
            }
            else
            {
                scaleFromExponent = precision;
            }

            int scaleFromValue = scaleFromExponent - 1;
            int exponent = exp;

            digTemp = precisionTemp + 1;
            StringBuilder sb;

            // When the mantissa has more digits than will be shown, it is rounded first.
            if (digTemp < precision)
            {
                TeraInt160 temporary = integralValue;
                digTemp = precision - digTemp;
                UInt16 oldPrecision = temporary.Precision;
                temporary.ReducePrecision(digTemp, false, MidpointRounding.AwayFromZero);
                // If rounding carries into a new digit, for example 9.99 becoming 10.0, the
                // exponent is raised by one.
                if (oldPrecision - digTemp < temporary.Precision)
                {
                    exponent++;
                }
                sb = temporary.ConvertNumberComponentsToString(0, 0, format);
            }
            else
            {
                sb = integralValue.ConvertNumberComponentsToString((byte)scaleFromValue, 0, format);
            }

            // The digit string is cut or zero-padded to exactly 1 + precision digits.
            if ((1 + precisionTemp) < sb.Length)
            {
                sb.Remove(1 + (int)precisionTemp, (sb.Length - (1 + (int)precisionTemp)));
            }
            else if ((1 + precisionTemp) > sb.Length)
            {
                sb.Append('0', (int)precisionTemp - (sb.Length - 1));    
            }
            if (precisionTemp != 0)
            {
                sb.Insert(1, '.');
            }
            if (formatSpecifier == 'e')
            {
                sb.Append('e');
            }
            else
            {
                sb.Append('E');
            }
            if (exponent < 0 && !integralValue.IsZero)
            {
                sb.Append('-');
            }
            else
            {
                sb.Append('+');
            }
            // Explicit 'E' formats use a three-digit exponent, while internal use from 'G' uses
            // two. For example, 1.5E+003 compared with 1.5E+03.
            if (needThreeDigits)
            {
                if (integralValue.IsZero)
                {
                    sb.Append("000");
                }
                else
                {
                    sb.Append(((int)Math.Abs(exponent)).ToString("d3", CultureInfo.InvariantCulture));
                }
            }
            else
            {
                 sb.Append(((int)Math.Abs(exponent)).ToString("d2", CultureInfo.InvariantCulture));
            }
            if (returnNegative)
            {
                sb.Insert(0, '-');
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "NumericConversions", "StringBuilder "+nameof(ToStringExponential)+"(TdNumber value, Int32 precisionSpecifier, Char formatSpecifier, Boolean specifierPresent)", 0, "RETURN_VALUE={0}", sb);

            return sb;
        }

        private StringBuilder ToStringNumber(IFormatProvider formatProvider,
            Int32 precisionSpecifier, Boolean specifierPresent)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "NumericConversions", "StringBuilder "+nameof(ToStringNumber)+"(TdNumber value, IFormatProvider formatProvider, Int32 precisionSpecifier, Boolean specifierPresent)", 0, "value = {0}, formatProvider={1}, precisionSpecifier={2}, specifierPresent{3}", _dataComponents.ToDebugString(),(formatProvider == null ? 0 : formatProvider.GetHashCode()),  precisionSpecifier, specifierPresent);

            TeraInt160 integralValue = _dataComponents;
            Int32 exp = _exponent;
            StringBuilder sb;
            NumberFormatInfo nfi = (NumberFormatInfo)formatProvider;
            bool needAnotherZero = false;
            bool returnNegative = integralValue.AdjustForNegativeInput();
            if (!specifierPresent)
            {
                precisionSpecifier = nfi.NumberDecimalDigits;
            }

            StringBuilder result = NumericConversion.GenerateNumberString(integralValue, exp, precisionSpecifier, formatProvider);
            // Same grouping rule as currency, with '^' as the group placeholder and '.' for the
            // point.
            int curGroup = result.Length - precisionSpecifier;

            // For ICU, make use of the group sizes
            for (int i = 0; i < nfi.NumberGroupSizes.Length; i++)
            {
                curGroup -= nfi.NumberGroupSizes[i];
                if (nfi.NumberGroupSizes[i] == 0)
                {
                    break;
                }
                if (curGroup > 0)
                {
                    result.Insert(curGroup, '^');
                }
            }

            if (nfi.NumberGroupSizes[nfi.NumberGroupSizes.Length - 1] > 0)
            {
                int size = nfi.NumberGroupSizes[nfi.NumberGroupSizes.Length - 1];
                curGroup -= size;
                while (curGroup > 0)
                {
                    result.Insert(curGroup, '^');
                    curGroup -= size;
                }
            }

            if (precisionSpecifier > 0)
            {
                needAnotherZero = (result.Length - precisionSpecifier) == 0;
                result.Insert(result.Length - precisionSpecifier, '.');
            }

            if (needAnotherZero)
            {
                result.Insert(0, '0');
            }

            if (returnNegative && !integralValue.IsZero)
            {
                sb = new StringBuilder().AppendFormat(NumericConversion.s_NumberNegativePattern[nfi.NumberNegativePattern], (object)result.ToString(), (object)'-');
            }
            else
            {
                sb = result;
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, nameof(NumericConversion), "StringBuilder "+nameof(ToStringExponential)+"(TdNumber value, Int32 precisionSpecifier, Char formatSpecifier, Boolean specifierPresent)", 0, "RETURN_VALUE={0}", sb);

            return sb;
        }

        private StringBuilder ToStringPercent(IFormatProvider formatProvider,
            Int32 precisionSpecifier, Boolean specifierPresent)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "NumericConversions", "StringBuilder "+nameof(ToStringPercent)+"(TdNumber value, IFormatProvider formatProvider, Int32 precisionSpecifier, Boolean specifierPresent)", 0, "value = {0}, formatProvider={1}, precisionSpecifier={2}, specifierPresent={3}", _dataComponents.ToDebugString(),(formatProvider == null ? 0 : formatProvider.GetHashCode()),  precisionSpecifier, specifierPresent);

            TeraInt160 integralValue = _dataComponents;
            Int32 exp = _exponent;
            StringBuilder sb;
            NumberFormatInfo nfi = (NumberFormatInfo)formatProvider;
            bool returnNegative = integralValue.AdjustForNegativeInput();
            bool needAnotherZero = false;
            if (!specifierPresent)
            {
                precisionSpecifier = nfi.PercentDecimalDigits;
            }
            // Adding 2 to the exponent multiplies the value by 100 for percent display.
            exp += 2;
            StringBuilder result = NumericConversion.GenerateNumberString(integralValue, exp, precisionSpecifier, formatProvider);
            // Grouping uses '!' placeholders and '>' for the point, with the same rules as
            // currency.
            int curGroup = result.Length - precisionSpecifier;

            // For ICU, make use of the group sizes
            for (int i = 0; i < nfi.PercentGroupSizes.Length; i++)
            {
                curGroup -= nfi.PercentGroupSizes[i];
                if (nfi.PercentGroupSizes[i] == 0)
                {
                    break;
                }
                if (curGroup > 0)
                {
                    result.Insert(curGroup, '!');
                }
            }

            if (nfi.PercentGroupSizes[nfi.PercentGroupSizes.Length - 1] > 0)
            {
                int size = nfi.PercentGroupSizes[nfi.PercentGroupSizes.Length - 1];
                curGroup -= size;
                while (curGroup > 0)
                {
                    result.Insert(curGroup, '!');
                    curGroup -= size;
                }
            }

            if (precisionSpecifier > 0)
            {
                needAnotherZero = (result.Length - precisionSpecifier) == 0;
                result.Insert(result.Length - precisionSpecifier, '>');
            }

            if (needAnotherZero)
            {

                result.Insert(0, '0');
            }

            if (!returnNegative || integralValue.IsZero)
            {
                sb = new StringBuilder().AppendFormat(NumericConversion.s_PercentPositivePattern[nfi.PercentPositivePattern], '%', result.ToString());
            }
            else
            {
                sb = new StringBuilder().AppendFormat(NumericConversion.s_PercentNegativePattern[nfi.PercentNegativePattern], '%', '-', result.ToString());
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "NumericConversions", "StringBuilder "+nameof(ToStringPercent)+"(TdNumber value, IFormatProvider formatProvider, Int32 precisionSpecifier, Boolean specifierPresent)", 0, "RETURN_VALUE={0}", sb);

            return sb;
        }

        #endregion
    }
}
