using System;
using System.Globalization;
using System.Text;
using System.Threading;



namespace Teradata.Client.Provider
{
    /// <summary>
    /// 160-bit integer component storage in two's complement form. Similar to a .NET decimal, but
    /// built from five 32-bit components.
    /// </summary>
    [Serializable()]
    internal struct TeraInt160 : IComparable<TeraInt160>
    {
        /// <summary>
        /// Zero means no id has been handed out yet. ObjectId fills it in on first read, and the
        /// constructors always reset it to zero.
        /// </summary>
        private Int32 _objectId;
        private UInt32 _data1;
        private UInt32 _data2;
        private UInt32 _data3;
        private UInt32 _data4;
        private UInt32 _data5;

        public const byte MaxNumberComponents160bit = 5;
        public const byte MaxNumberComponents128bit = 4;

        public static readonly UInt32[] MaxDataValue160bit = new UInt32[MaxNumberComponents160bit]
        {0xFFFFFFFF, 0x59F560FF, 0xB9F560FF, 0x6329F9C3, 0x1D};

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="data1"></param>
        /// <param name="data2"></param>
        /// <param name="data3"></param>
        /// <param name="data4"></param>
        /// <param name="data5"></param>
        public TeraInt160(
            UInt32 data1,
            UInt32 data2,
            UInt32 data3,
            UInt32 data4,
            UInt32 data5)
        {
            _data1 = data1;
            _data2 = data2;
            _data3 = data3;
            _data4 = data4;
            _data5 = data5;

            _objectId = 0;
        }

        public TeraInt160(UInt32[] input)
        {
            _data1 = input[0];
            _data2 = input[1];
            _data3 = input[2];
            _data4 = input[3];
            _data5 = input[4];

            _objectId = 0;
        }

        public UInt32 Data1
        {
            get { return _data1; }
        }

        public UInt32 Data2
        {
            get { return _data2; }
        }

        public UInt32 Data3
        {
            get { return _data3; }
        }

        public UInt32 Data4
        {
            get { return _data4; }
        }

        public UInt32 Data5
        {
            get { return _data5; }
        }

        public Int32 ObjectId
        {
            get
            {
                if (_objectId == 0)
                {
                    // Interlocked keeps ids unique across threads. The id lives in this struct
                    // instance, so a copy taken before the first read gets a separate id of its
                    // own.
                    _objectId = Interlocked.Increment(ref _objectCounter);
                }
                return _objectId;
            }
        }

        public UInt16 Precision
        {
            get
            {
                UInt16 precision;

                precision = TeraInt320.CalculatePrecision(this);

                // A zero value counts as one digit, so callers never see precision 0.
                return precision == 0 ? (UInt16) 1 : precision;
            }
        }

        /// <summary>
        /// Test if remains zero.
        /// </summary>
        /// <returns></returns>
        public Boolean IsZero
        {
            get { return _data1 == 0 && _data2 == 0 && _data3 == 0 && _data4 == 0 && _data5 == 0; }
        }

        /// <summary>
        /// Get a boolean value that indicates if the value is positive. If so, the
        /// highest bit is zero.
        /// </summary>
        public Boolean IsPositive
        {
            // The sign is the top bit of _data5. A set bit means the two's complement value is
            // negative, so zero counts as positive.
            get { return _data5 <= 0x7FFFFFFF; }
        }


        /// <summary>
        /// Private shift of this value 1 bit left.
        /// </summary>
        private void ShiftLeftOne()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "NumericUtilities",
                "public void ShiftLeftOne()", 0);
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", ToDebugString());
            // Words are shifted from the most significant down. Each word takes its carried-in bit
            // from the lower word before that lower word is itself shifted. Reversing the order
            // would carry in bits that were already shifted.
            _data5 = NumericUtilities.ShiftLeftOne(_data5, _data4);
            _data4 = NumericUtilities.ShiftLeftOne(_data4, _data3);
            _data3 = NumericUtilities.ShiftLeftOne(_data3, _data2);
            _data2 = NumericUtilities.ShiftLeftOne(_data2, _data1);
            // The lowest word has nothing below it, so a plain shift fills bit 0 with zero.
            _data1 <<= 1;
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", ToDebugString());
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes,
                "TeraUInt160",
                "public void ShiftLeftOne()", 0, "void");
        } // end of private void ShiftLeftOne()


        /// <summary>
        /// Shift this value right by the specified number of shifts.   
        /// </summary>
        /// <param name="numberOfShift"></param>
        public void ShiftRight(uint numberOfShift)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "NumericUtilities",
                "public UInt32 [] ShiftRight(UInt32 numberOfShift)",
                0, "numberOfShift = {0}", numberOfShift);
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", ToDebugString());

            // Easy way out --- shift whole UInt32 array segments 32 bits, and reduce the
            // number of shifts by 32.
            while (numberOfShift >= 32)
            {
                // Words move downward, the old _data1 is dropped, and zero fills the top word.
                _data1 = _data2;
                _data2 = _data3;
                _data3 = _data4;
                _data4 = _data5;
                _data5 = 0;

                numberOfShift -= 32;
            }

            // Hard way out --- do any to the remainder of the uncompleted bits by shifting 1 bit at a time.
            for (uint k = 0; k < numberOfShift; ++k)
            {
                ShiftRightOne();
            }

            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", ToDebugString());
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes,
                "TeraUInt160",
                "public void ShiftRight(UInt32 numberOfShift)", 0, "void");
        } // end of public void ShiftRight(uint numberOfShift)


        /// <summary>
        /// Shift of this value 1 bit right.
        /// </summary>
        public void ShiftRightOne()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "NumericUtilities",
                "public void ShiftRightOne()", 0);
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", ToDebugString());
            // For a right shift the order runs from the least significant word up. Each word takes
            // the low bit of the next higher word before that word changes.
            _data1 = NumericUtilities.ShiftRightOne(_data1, _data2);
            _data2 = NumericUtilities.ShiftRightOne(_data2, _data3);
            _data3 = NumericUtilities.ShiftRightOne(_data3, _data4);
            _data4 = NumericUtilities.ShiftRightOne(_data4, _data5);
            // This is an unsigned shift on UInt32, so the vacated top bit is always zero and the
            // sign bit is not copied down.
            _data5 >>= 1;
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", ToDebugString());
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes,
                "TeraUInt160",
                "public void ShiftRightOne()", 0, "void");
        } // end of public void ShiftRightOne()

        
        /// <summary>
        /// Shift this value left by the specified number of shifts.   
        /// </summary>
        /// <param name="numberOfShift"></param>
        public void ShiftLeft(uint numberOfShift)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "NumericUtilities",
                "public UInt32 [] ShiftLeft(UInt32 numberOfShift)",
                0, "numberOfShift = {0}", numberOfShift);
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", ToDebugString());

            // Easy way out --- shift whole UInt32 array segments 32 bits, and reduce the
            // number of shifts by 32.
            while (numberOfShift >= 32)
            {
                // Words move upward, and the old _data5 is dropped off the top.
                _data5 = _data4;
                _data4 = _data3;
                _data3 = _data2;
                _data2 = _data1;
                _data1 = 0;

                numberOfShift -= 32;
            }

            // Hard way out --- do any to the remainder of the uncompleted bits by shifting 1 bit at a time.
            for (uint k = 0; k < numberOfShift; ++k)
            {
                ShiftLeftOne();
            }

            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", ToDebugString());
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes,
                "TeraUInt160",
                "public void ShiftLeft(UInt32 numberOfShift)", 0, "void");
        } // end of public void ShiftLeft(UInt32 numberOfShift)

        /// <summary>
        /// Private method to determine if one more byte is needed to fully render 
        /// the most significant component.
        /// </summary>
        /// <param name="comp">the 32-bit component</param>
        /// <returns>true if one more byte is needed, false otherwise</returns>
        private static Boolean DetermineWhetherToAddOneMoreByte(uint comp)
        {
            bool result = false;
            // This checks the top bit of the highest non-zero byte of the component. If that bit
            // is set, a signed reader would see the stored bytes as negative, so one more byte is
            // needed. For example, 0x7F fits in 1 byte but 0x80 needs 2.
            if (comp > 0x00FFFFFF)
            {
                if ((comp & 0x80000000) > 0)
                    result = true;
            }
            else if (comp > 0x0000FFFF)
            {
                if ((comp & 0x00800000) > 0)
                    result = true;
            }
            else if (comp > 0x000000FF)
            {
                if ((comp & 0x00008000) > 0)
                    result = true;
            }
            else
            {
                if ((comp & 0x00000080) > 0)
                    result = true;
            }

            return result;
        }


        private static int _objectCounter = 0;


        private static readonly UInt32[] BYTES = {0xFFFFFF, 0xFFFF, 0xFF, 0x0};

        /// <summary>
        /// Method to determine the number of bytes required to store the value.
        /// </summary>
        /// <param name="components"></param>
        /// <returns></returns>
        public static UInt16 GetByteCount(UInt32[] components)
        {
            // Iterate over the components descending by significance.
            byte numSignificantComponents = (byte) components.Length;

            UInt16 significantBytes = 0;

            // Check for false rounding. Even if rounding is not set, the most-significant
            // remaining bit could be high. If so, then another byte must be allocated
            // for the component, even though the specifier that results tells it to
            // round down.
            Boolean needsOneMore = false;
            Boolean alreadyFoundSignificant = false;
            // Leading zero components each lower numSignificantComponents, so they add nothing to
            // the total.
            foreach (var currentComponent in components)
            {
                if (currentComponent > 0)
                {
                    // In the double-WORD or less
                    // Compare with 0000FFFF, if it exceeds that value, then 24 bits are significant
                    byte currentByte = 4;
                    // The cutoffs run from high to low. The first one the component exceeds tells
                    // how many of its 4 bytes are used: above 0xFFFFFF means 4 bytes, and anything
                    // non-zero at or below 0xFF means 1 byte.
                    foreach (var cuttoff in BYTES)
                    {
                        if (currentComponent > cuttoff)
                        {
                            significantBytes = currentByte;
                            break;
                        }

                        --currentByte;
                    }

                    if (!alreadyFoundSignificant && currentComponent != 0)
                    {
                        alreadyFoundSignificant = true;
                        needsOneMore = DetermineWhetherToAddOneMoreByte(currentComponent);
                    }

                    // This component's bytes are already counted, so it is taken out of the count
                    // of full 4-byte components that follow.
                    --numSignificantComponents;

                    break;
                } // end if

                --numSignificantComponents;
            } // end foreach

            // Check if it appear to be zero because it never found any significant bits
            // in the SW.
            if (significantBytes == 0)
            {
                if (components[0] > 0)
                {
                    significantBytes = 1;
                }
                else
                {
                    significantBytes = 0;
                }
            }

            // Add one more byte if needed.
            if (needsOneMore)
                ++significantBytes;

            // Count up the rest
            significantBytes += (UInt16) (4 * numSignificantComponents);
            return significantBytes;
        } // end of public static int GetByteCount(UInt32 [] components)


        /// <summary>
        /// Method to determine the number of bytes required to store the value.
        /// </summary>
        /// <returns></returns>
        public UInt16 GetByteCountOfMantissa()
        {
            // The count is taken on a negated copy, so this value is left unchanged.
            TeraInt160 input = this;

            // The byte count is determined on the absolute value.
            if (!IsPositive)
            {
                input.Negate();
            }

            return GetByteCount(new uint[] {input._data5, input._data4, input._data3, input._data2, input._data1});
        } // end of public int GetByteCountOfMantissa()


        /// <summary>
        /// Checks to if any overflow condition exists with regard to the current
        /// value. Negative values are checked by their absolute value.
        /// </summary>
        /// <param name="maxComponents"></param>
        public void CheckForOverflow(byte maxComponents)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "NumericUtilities",
                "internal static void CheckOverflow(UInt32 [] input)",
                0, "input = {0}", ToDebugString());
            // The check runs on a copy, so a negative value is compared by its magnitude and this
            // value is left unchanged.
            TeraInt160 input = this;

            if (!input.IsPositive)
            {
                input.Negate();
            }

            // Only the two component counts tested here have a limit. Any other maxComponents
            // passes without a check.
            if (maxComponents == MaxNumberComponents160bit && !(input <= NumericUtilities.MaxValue160))
            {
                throw UtlTrace.TraceException(new OverflowException());
            }

            if (maxComponents == TdDecimal.MaxNumberComponents && !(input <= NumericUtilities.MaxValue128))
            {
                throw UtlTrace.TraceException(new OverflowException(
                    string.Format(CultureInfo.InvariantCulture, "XXXX input={0}", input.ToDebugString())));
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes,
                "NumericUtilities",
                "internal static void CheckOverflow(UInt32 [] input)", 0, "void");
        } // end of public void CheckForOverflow(byte maxComponents)

        /// <summary>
        /// UInt16 NumberOfDigits(
        /// Byte inputScale,
        /// Int32 inputExponent)
        /// Get the number of digits.
        /// </summary>
        /// <param name="inputScale"></param>
        /// <param name="inputExponent"></param>
        /// <returns></returns>
        public UInt16 NumberOfDigits(Byte inputScale, int inputExponent)
        {
            // Digits are counted on the magnitude, so a copy is negated rather than this value.
            TeraInt160 input = this;

            if (!IsPositive)
            {
                input.Negate();
            }

            UInt16 precision = input.Precision;

            // With no exponent, a scale larger than the digit count adds leading fractional zeros.
            // For example, precision 3 with scale 5 (0.00123) gives 5.
            if (inputExponent == 0)
            {
                if (precision < inputScale)
                {
                    precision = (ushort) (precision + (inputScale - precision));
                }
            }
            else if (inputExponent > 0)
            {
                // The input exponent is the number of factors of ten multiplying the input value. 
                if (inputScale < inputExponent)
                {
                    precision = (ushort) (precision + (inputExponent - inputScale));
                }
            }
            else
            {
                // A negative exponent ignores the digit count. For example, scale 2 with exponent
                // -3 gives 5.
                precision = (ushort) (inputScale + Math.Abs(inputExponent));
            }

            return precision;
        }


        /// <summary>
        /// This replaces the value with its magnitude in place and reports whether it was negative,
        /// so the caller can restore the sign afterwards.
        /// </summary>
        public Boolean AdjustForNegativeInput()
        {
            Boolean negativeInput = false;
            if (!IsPositive)
            {
                Negate();
                negativeInput = true;
            }

            return negativeInput;
        } // end of public Bool AdjustForNegativeInput()

        /// <summary>
        /// Compare this value with the operand: -1 = operand is larger, 0 = equal,
        /// +1 = this value is larger.
        /// </summary>
        /// <param name="operand"></param>
        /// <returns></returns>
        public Int32 CompareTo(TeraInt160 operand)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, 
                "TeraUInt160",
                "public Int32 CompareTo(TeraUInt160 other)", ObjectId, operand.ToDebugString());
            var result = CompareTo(this, operand);
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", 
                "public Int32 CompareTo(TeraUInt160 other)", ObjectId, "result = {0}", 0);
            return result;
        } // end of public int CompareTo(TeraUInt160 operand)
        
        public string ToDebugString()
        {
            return String.Format(CultureInfo.InvariantCulture, "[0x{0:X8}]  [0x{1:X8}]  [0x{2:X8}]  [0x{3:X8}]  [0x{4:X8}]",
                _data1, _data2, _data3, _data4, _data5);
        }
        
        
       
        /// <summary>
        /// Reduce the precision of the value by rounding or truncating.
        /// </summary>
        /// <param name="position">specifies the maximum number of usable positions in the value storage.</param>
        /// <param name="truncate">if true, causes rounding towards zero. If false, rounds using mode argument.</param>
        /// <param name="mode">specifies midpoint rounding preference</param>
        public void ReducePrecision(uint position, Boolean truncate, MidpointRounding mode)
        {
            // This divides by 10 to the power of position and keeps the quotient. The remainder
            // decides rounding by comparing it with half the divisor, which is 5 times 10 to the
            // power of position - 1.
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "TeraUInt160",
                "public void ReducePrecision(UInt32 position, Boolean truncate, MidpointRounding mode)",
                ObjectId,
                "position = {0}, truncate = {1}, mode = {2}",
                position, truncate, mode);

            // A position of zero leaves the value as it is.
            if (position == 0)
                return;

            var divisor = NumericUtilities.GetScaleFactor((int) position);
            
            TeraInt320 quotient;
            TeraInt320 remainder;

            quotient = TeraInt320.Divide(
                this, divisor,
                out remainder);

            TeraInt160 decremented = new TeraInt160(
                remainder.Data1,
                remainder.Data2,
                remainder.Data3,
                remainder.Data4,
                remainder.Data5);

            // With position 1 the threshold stays 5. With position 2 and above it becomes 5
            // followed by position - 1 zeros, for example 50 when position is 2.
            TeraInt160 significantTest = new TeraInt160(5, 0, 0, 0, 0);

            if (position >= (uint) 2)
            {
                divisor = NumericUtilities.GetScaleFactor((int) position - 1);
                TeraInt320 result = TeraInt320.Multiply320BitInteger(significantTest, divisor);

                significantTest._data1 = result.Data1;
                significantTest._data2 = result.Data2;
                significantTest._data3 = result.Data3;
                significantTest._data4 = result.Data4;
                significantTest._data5 = result.Data5;
            }

            // Example with position 2 and value 1250: the quotient is 12 and the remainder is 50,
            // exactly on the threshold. AwayFromZero gives 13, and ToEven keeps 12 because 12 is
            // even. Truncation, or any other mode, always keeps the plain quotient.
            if (!truncate && remainder >= significantTest)
            {
                if (mode == MidpointRounding.AwayFromZero)
                {
                    quotient.IncreaseByOne();
                }
                else if (mode == MidpointRounding.ToEven)
                {
                    // An exact midpoint goes to the even neighbour. Data1 is the lowest word, so
                    // its parity is the parity of the whole quotient.
                    if (CompareTo(decremented, significantTest) == 0)
                    {
                        if (quotient.Data1 % 2 == 1)
                            quotient.IncreaseByOne();
                    }
                    else if (CompareTo(decremented, significantTest) > 0)
                    {
                        quotient.IncreaseByOne();
                    }
                }
            }

            _data1 = quotient.Data1;
            _data2 = quotient.Data2;
            _data3 = quotient.Data3;
            _data4 = quotient.Data4;
            _data5 = quotient.Data5;


            Logger.Instance?.LogDebug(LogComponent.TdTypes,
                "result = {0}", quotient.ToDebugString());

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes,
                "TeraUInt160",
                "public void ReducePrecision(UInt32 position, Boolean truncate, MidpointRounding mode)",
                ObjectId,
                "void");
        } // end of public void ReducePrecision(UInt32 position, Boolean truncate, MidpointRounding mode)


        /// <summary>
        /// Round at the specified position.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="maxPrecision"></param>
        /// <param name="truncate"></param>
        /// <param name="mode"></param>
        public void Round(uint position, int maxPrecision, Boolean truncate, MidpointRounding mode)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "TeraUInt160",
                "public void Round(UInt32 position, Boolean truncate, MidpointRounding mode)",
                ObjectId,
                "position = {0}, truncate = {1}, mode = {2}",
                position, truncate, mode);

            // This drops the digits below position and then multiplies back by the same power of
            // ten, so those digits come back as zeros. For example, 1250 at position 2 becomes
            // 1300. The second step can throw OverflowException.
            ReducePrecision(position, truncate, mode);

            IncreasePrecision(position, maxPrecision);

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes,
                "TeraUInt160",
                "public void Round(UInt32 position, Boolean truncate, MidpointRounding mode)",
                ObjectId, "void");
        }

        public void IncreasePrecision(UInt32 precisionIncrease, int maxPrecision)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "TeraUInt160",
                "public void IncreasePrecision(UInt32 precisionIncrease)",
                ObjectId, "precisionIncrease = {0}", precisionIncrease);

            // The product is formed in 320 bits so that an overflow past 160 bits can be detected
            // instead of wrapping.
            TeraInt320 result = TeraInt320.Multiply320BitInteger(NumericUtilities.GetScaleFactor((int) precisionIncrease),
                this);

            // The value is only written after both checks pass. If either one throws, this value
            // is unchanged.
            if (((result.Data10 | result.Data9 | result.Data8 | result.Data7 | result.Data6) != 0)|| result.Precision > maxPrecision)
            {
                throw UtlTrace.TraceException(new OverflowException());
            }

            _data1 = result.Data1;
            _data2 = result.Data2;
            _data3 = result.Data3;
            _data4 = result.Data4;
            _data5 = result.Data5;

            Logger.Instance?.LogDebug(LogComponent.TdTypes, "result = {0}", result.ToDebugString());

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes,
                "TeraUInt160",
                "public void IncreasePrecision(UInt32 precisionIncrease)",
                ObjectId, "void");
        }

        /// <summary>
        /// Adjust scale based on the input. If digits is positive, increase scale, if negative, decrease scale.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="digits"></param>
        /// <param name="maxPrecision"></param>
        /// <param name="round"></param>
        /// <returns></returns>
        public static TeraInt160 AdjustNumber(TeraInt160 input, Int32 digits, int maxPrecision, Boolean round)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TdDecimal",
                "private static TeraUInt160 AdjustScaleInternal(TdDecimal value, Int32 digits, bool round)",
                0, "value = {0}, digits = {1}, round = {2}", input.ToDebugString(), digits, round);

            Boolean positive = true;
            TeraInt160 newValue;
            if (digits == 0)
            {
                newValue = input;
            }
            else
            {
                // Scaling works on the magnitude, so rounding is symmetric about zero and the sign
                // is put back afterwards.
                int shiftDigits = Math.Abs(digits);

                TeraInt160 mantissa = input;
                if (!input.IsPositive)
                {
                    // Need to negate the twos complement
                    mantissa.Negate();
                    positive = false;
                }

                if (digits > 0)
                {
                    // A positive digits multiplies by 10 to the power of digits and throws if the
                    // result exceeds maxPrecision.
                    mantissa.IncreasePrecision((uint) shiftDigits, maxPrecision);
                }
                else
                {
                    // A negative digits divides, and round is inverted because ReducePrecision
                    // takes a truncate flag.
                    mantissa.ReducePrecision((uint) shiftDigits, !round, MidpointRounding.AwayFromZero);
                }

                newValue = mantissa;

                if (!positive)
                {
                    newValue.Negate();
                }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TdDecimal",
                "private static TeraUInt160 AdjustScaleInternal(TdDecimal value, Int32 digits, bool round)",
                0, "components = {0}", newValue.ToDebugString());

            return newValue;
        } // end of public static TeraInt160 AdjustNumber(TeraInt160 input, Int32 digits, int maxPrecision, Boolean round)

        /// <summary>
        /// Reduces the precision of the value if 10 divides against it. Also, returns the exponent.
        /// </summary>
        public int SimplifyMantissa()
        {
            int exponent = 0;
            // Zero has to return early. Zero divided by 10 always leaves remainder 0, so the loop
            // below would never end.
            if (IsZero)
            {
                return exponent;
            }

            // Coerce to positive number
            Boolean isNegative = false;
            TeraInt160 mutable = this;
            int i = 0;
            if (!mutable.IsPositive)
            {
                mutable.Negate();
                isNegative = true;
            }

            // reversionPoint keeps the last value that divided by 10 exactly. The trial division
            // that leaves a remainder has already changed mutable, so that result is thrown away.
            TeraInt160 reversionPoint = mutable;
            while (true)
            {
                if (mutable.DivideByUInt64(10) != 0)
                    break;

                ++i;
                reversionPoint = mutable;
            }

            // Example: 12000 becomes 12 and the method returns 3.
            exponent = i;

            // Restore value to == reversion point
            if (isNegative)
                reversionPoint.Negate();

            // With no trailing zeros the stored value is not touched.
            if (exponent > 0)
            {
                // Update input to be == to reversion point
                _data1 = reversionPoint._data1;
                _data2 = reversionPoint._data2;
                _data3 = reversionPoint._data3;
                _data4 = reversionPoint._data4;
                _data5 = reversionPoint._data5;
            }

            return exponent;
        } // end of public int SimplifyMantissa()

        /// <summary>
        /// Combine the exponent with a precision specifier for the passed value.
        /// </summary>
        /// <param name="existingScale"></param>
        /// <returns></returns>
        public short NormalizeMantissa(byte existingScale)
        {
            // This strips trailing zeros first, then returns the power of ten of the leading
            // digit. Example: 12000 at scale 0 becomes 12 with exponent 3 and precision 2, giving
            // 2 - 1 + 3 = 4, which is 1.2E4.
            int exponent = SimplifyMantissa();
            var precision = Precision;

            if (existingScale == 0)
            {
                return (Int16) (precision - 1 + exponent);
            }
            else if (precision > existingScale)
            {
                Int32 digits = precision - existingScale;

                if (digits == 1)
                {
                    return (short) exponent;
                }
                else
                {
                    return (Int16) (digits - 1 + exponent);
                }
            }
            else
            {
                // negative scale
                return (Int16) (((Int16) (-(existingScale - precision + 1))) + exponent);
            }
        } // end of public short NormalizeMantissa(byte existingScale)


        public void ToByteArray(Int32 numberOfComponents, Byte[] binaryBytes)
        {
            // Output is little-endian: _data1 comes first and each word is written low byte first.
            // numberOfComponents may be at most 5, and binaryBytes must hold at least 4 times that
            // many bytes.
            UInt32[] components = new UInt32[5] {_data1, _data2, _data3, _data4, _data5};
            Int32 k = 0;
            for (Int32 j = 0; j < numberOfComponents; ++j)
            {
                UInt32 working = components[j];
                for (Int32 shiftByte = 0; shiftByte < 4; ++shiftByte)
                {
                    binaryBytes[k] = (Byte) working;
                    ++k;
                    working >>= 8;
                }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TdDecimal",
                "public byte[] GetBytes()",
                ObjectId, "Bytes = {0}", UtlTrace.ToString(binaryBytes, 0, 0));
        }


        /// <summary>
        /// Subtracts the components with borrow propagation between the 32-bit words.
        /// The left and right operands are twos complement numbers.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns>result of subtraction</returns>
        private static TeraInt160 SubtractComponents(TeraInt160 left, TeraInt160 right)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "TeraUInt160",
                "private static TeraInt160 SubtractComponents(TeraInt160 left, TeraInt160 right)",
                0, "left = {0}, right = {1}", left.ToDebugString(), right.ToDebugString());
            uint[] result = new uint[MaxNumberComponents160bit];
            UInt32 borrowBit = 0;

            // For the lowest word, a borrow happened exactly when the unsigned difference wrapped
            // to a value above left.
            result[0] = left._data1 - right._data1;
            // See if we need to borrow a bit for the next word.
            if (result[0] > left._data1)
            {
                borrowBit = 1;
            }

            UInt32 nextCarryBit;
            result[1] = NumericUtilities.SubtractComponents(left._data2, right._data2, borrowBit, out nextCarryBit);
            borrowBit = nextCarryBit;

            result[2] = NumericUtilities.SubtractComponents(left._data3, right._data3, borrowBit, out nextCarryBit);
            borrowBit = nextCarryBit;

            result[3] = NumericUtilities.SubtractComponents(left._data4, right._data4, borrowBit, out nextCarryBit);
            borrowBit = nextCarryBit;

            // The top word is recomputed directly from the incoming borrow. Any borrow out of it
            // is dropped, so the result is taken modulo 2 to the power 160.
            result[4] = NumericUtilities.SubtractComponents(left._data5, right._data5, borrowBit, out nextCarryBit);
            result[4] = left._data5 - borrowBit;
            result[4] -= right._data5;

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes,
                "NumericUtiliies",
                "private static TeraInt160 SubtractComponents(TeraInt160 left, TeraInt160 right)",
                0, "result = {0}", NumericUtilities.ToDebugString(result));
            return new TeraInt160(result);
        } // end of private static TeraInt160 SubtractComponents(TeraInt160 left, TeraInt160 right)


        /// <summary>
        /// Adds two sets of 5 UINT32's together with carry propagation between the 32-bit words.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns>result of addition</returns>
        public static TeraInt160 AddComponents(TeraInt160 left, TeraInt160 right)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "NumericUtilities",
                "public static TeraInt160 AddComponents(TeraInt160 left, TeraInt160 right)",
                0, "left = {0}, right = {1}", left.ToDebugString(), right.ToDebugString());

            uint[] result= new uint[MaxNumberComponents160bit];

            UInt32 carryBit = 0;

            // For the lowest word, a carry happened exactly when the unsigned sum wrapped to a
            // value below left.
            result[0] = left._data1 + right._data1;
            if (result[0] < left._data1)
            {
                carryBit = 1;
            }

            var previousCarryBit = carryBit;

            result[1] = NumericUtilities.AddComponents(left._data2, right._data2, previousCarryBit, out carryBit);
            previousCarryBit = carryBit;

            result[2] = NumericUtilities.AddComponents(left._data3, right._data3, previousCarryBit, out carryBit);
            previousCarryBit = carryBit;

            result[3] = NumericUtilities.AddComponents(left._data4, right._data4, previousCarryBit, out carryBit);
            previousCarryBit = carryBit;

            // Any carry out of the top word is dropped, so the sum wraps modulo 2 to the power
            // 160.
            result[4] = left._data5 + right._data5;
            result[4] += previousCarryBit;

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes,
                "NumericUtilities",
                "public static TeraInt160 AddComponents(TeraInt160 left, TeraInt160 right)",
                0, "result = {0}", NumericUtilities.ToDebugString(result));

            return new TeraInt160(result);
        } // end of public static TeraInt160 AddComponents(TeraInt160 left, TeraInt160 right)

        /// <summary>
        /// Perform a binary add with carry by looking at what could be a carry.
        /// If there is no overflow, just increment by one and bail.
        /// </summary>
        internal void IncreaseByOne()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "NumericUtilities",
                "internal void IncreaseByOne()", 0, "input = {0}", ToDebugString());

            // A carry moves up only while a word has wrapped to zero, so most calls touch only
            // _data1.
            _data1 ++;

            // Form an addition carry operation by determinig whether or not rolling over goodness is required.
            if (_data1 == 0)
            {
                _data2 ++;

                if (_data2 == 0)
                {
                    _data3 ++;

                    if (_data3 == 0)
                    {
                        _data4 ++;

                        if (_data4 == 0)
                        {
                         _data5 ++;
                        }
                    }
                }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes,
                "NumericUtilities",
                "internal void IncreaseByOne()", 0, "void");
        } // end of internal void IncreaseByOne()

        /// <summary>
        /// Negate the twos complement value by inverting each 32 bit component
        /// and adding one to the result.
        /// </summary>
        public void Negate()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "NumericUtilities",
                "public void Negate()",
                0, "value = {0}", ToDebugString());

            // Two's complement negation is invert plus one. Zero negates back to zero.
            _data1 = ~_data1;
            _data2 = ~_data2;
            _data3 = ~_data3;
            _data4 = ~_data4;
            _data5 = ~_data5;

            IncreaseByOne();

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "NumericUtilities", " public void Negate()",
                0, "return value = {0}", ToDebugString());
        }

        public static TeraInt320 Multiply160BitInteger(TeraInt160 left, TeraInt160 right)
        {
            Logger.Instance?.LogTraceCallEnter(
                LogComponent.TdTypes,
                "TeraUInt160",
                "public static TeraUInt320 Multiply160BitInteger(TeraUInt160 left, TeraUInt160 right)", 0,
                "left = {0}, right={1}", left, right);

            // Each operand is split into 64-bit pairs (words 1 and 2, words 3 and 4, word 5 with
            // 0). The nine pair products are then placed by the sum of their pair offsets: tuple1
            // at word 0, tuples 2 and 4 at word 2, tuples 3, 5 and 7 at word 4, tuples 6 and 8 at
            // word 6, and tuple9 at word 8.
            UInt32[] tuple1 =
                NumericUtilities.Multiply64BitInteger(left._data1, left._data2, right._data1, right._data2);
            UInt32[] tuple2 =
                NumericUtilities.Multiply64BitInteger(left._data3, left._data4, right._data1, right._data2);
            UInt32[] tuple3 = NumericUtilities.Multiply64BitInteger(left._data5, 0, right._data1, right._data2);

            UInt32[] tuple4 =
                NumericUtilities.Multiply64BitInteger(left._data1, left._data2, right._data3, right._data4);
            UInt32[] tuple5 =
                NumericUtilities.Multiply64BitInteger(left._data3, left._data4, right._data3, right._data4);
            UInt32[] tuple6 = NumericUtilities.Multiply64BitInteger(left._data5, 0, right._data3, right._data4);

            UInt32[] tuple7 = NumericUtilities.Multiply64BitInteger(left._data1, left._data2, right._data5, (UInt32) 0);
            UInt32[] tuple8 = NumericUtilities.Multiply64BitInteger(left._data3, left._data4, right._data5, (UInt32) 0);
            UInt32[] tuple9 = NumericUtilities.Multiply64BitInteger(left._data5, 0, right._data5, (UInt32) 0);

            var result = new uint[10];
            result[0] = tuple1[0];
            result[1] = tuple1[1];

            // Each column sum carries its upper 32 bits into the next column.
            UInt64 column2 = (UInt64) tuple2[0] + (UInt64) tuple4[0] + tuple1[2];
            result[2] = (uint) column2;

            UInt64 column3 = (UInt64) tuple2[1] + (UInt64) tuple4[1] + tuple1[3] + (column2 >> 32);
            result[3] = (uint) column3;

            UInt64 column4 = (UInt64) tuple3[0] + (UInt64) tuple5[0] + tuple7[0] +
                             ((UInt64) tuple2[2] + (UInt64) tuple4[2]) + (column3 >> 32);
            result[4] = (uint) column4;

            UInt64 column5 = (UInt64) tuple3[1] + (UInt64) tuple5[1] + tuple7[1] +
                             ((UInt64) tuple2[3] + (UInt64) tuple4[3]) + (column4 >> 32);
            result[5] = (uint) column5;

            UInt64 column6 = (UInt64) tuple6[0] + (UInt64) tuple8[0] +
                             ((UInt64) tuple3[2] + (UInt64) tuple5[2] + tuple7[2]) + (column5 >> 32);
            result[6] = (uint) column6;

            UInt64 column7 = (UInt64) tuple6[1] + (UInt64) tuple8[1] +
                             ((UInt64) tuple3[3] + (UInt64) tuple5[3] + tuple7[3]) + (column6 >> 32);
            result[7] = (uint) column7;

            UInt64 column8 = tuple9[0] + ((UInt64) tuple6[2] + (UInt64) tuple8[2]) + (column7 >> 32);
            result[8] = (uint) column8;

            UInt64 column9 = tuple9[1] + ((UInt64) tuple6[3] + (UInt64) tuple8[3]) + (column8 >> 32);
            result[9] = (uint) column9;

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160",
                "public static TeraUInt320 Multiply160BitInteger(TeraUInt160 left, TeraUInt160 right)", 0,
                "{0}", NumericUtilities.ToDebugString(result));
            return new TeraInt320(result);
        } // end of public static TeraInt320 Multiply160BitInteger(TeraInt160 left, TeraInt160 right)

        public void PowerOf10(int exponent)
        {
            TeraInt320 result = TeraInt320.PowerOf10(this, exponent);
            var precision = result.Precision;
            // Results longer than 40 digits are rounded away from zero down to 40 digits before
            // the value is narrowed to five words.
            if (precision > 40)
            {
                result.ReducePrecision((ushort)(precision - 40), false, MidpointRounding.AwayFromZero);
            }

            _data1 = result.Data1;
            _data2 = result.Data2;
            _data3 = result.Data3;
            _data4 = result.Data4;
            _data5 = result.Data5;
        }
        
        /// <summary>
        /// internal void MultiplyUInt32(
        /// UInt32 operand)
        /// Multiply the current value by a 32-bit integer.
        /// </summary>
        /// <param name="operand"></param>
        internal void MultiplyUInt32(UInt32 operand)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "TeraUInt160",
                "internal void MultiplyUInt32(UInt32 operand)",
                ObjectId, "operand = {0}", operand);

            // The product is formed in 320 bits. Like PowerOf10, anything over 40 digits is
            // rounded to 40 before narrowing.
            TeraInt320 result = TeraInt320.MultiplyUInt32(this, operand);
            if (result.Precision > 40)
            {
                result.ReducePrecision((ushort) (result.Precision - 40), false, MidpointRounding.AwayFromZero);
            }

            _data1 = result.Data1;
            _data2 = result.Data2;
            _data3 = result.Data3;
            _data4 = result.Data4;
            _data5 = result.Data5;

            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", ToDebugString());
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes,
                "TeraUInt160",
                "internal void MultiplyUInt32(UInt32 operand)",
                ObjectId, "void");
        } // end of internal void MultiplyUInt32(UInt32 operand)


        /// <summary>
        /// DivideByUInt64(
        /// UInt64 divisor)
        /// </summary>
        /// <param name="divisor"></param>
        /// <returns>Remainder</returns>
        public UInt64 DivideByUInt64(UInt64 divisor)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "TeraUInt160",
                "public UInt64 DivideByUInt64(UInt64 divisor)",
                ObjectId, "divisor = {0}", divisor);

            UInt64 remainder;
            // The quotient replaces this value and the remainder is returned. Repeated division by
            // 10 therefore yields decimal digits from the lowest up.
            TeraInt320 result = TeraInt320.DivideByUInt64(this, divisor, out remainder);
            if (result.Precision > 40)
            {
                result.ReducePrecision((ushort) (result.Precision - 40), false, MidpointRounding.AwayFromZero);
            }

            _data1 = result.Data1;
            _data2 = result.Data2;
            _data3 = result.Data3;
            _data4 = result.Data4;
            _data5 = result.Data5;
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", ToDebugString());

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes,
                "TeraUInt160",
                "public UInt64 DivideByUInt64(UInt64 divisor)",
                ObjectId, "remainder = {0}", remainder);

            return remainder;
        }


        # region Comparison operators

        public static Int32 CompareTo(
            TeraInt160 target,
            TeraInt160 operand)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, 
                "NumericUtilities",
                "public Int32 CompareTo(UInt32 [] target, UInt32 [] operand)",
                0, target.ToDebugString(), operand.ToDebugString());

            // diff is the difference of the first differing components.
            // Positive means target is larger than operand, negative means operand is larger, 0 means they are equal.
            Int64 diff = 0;


            // Initially decide if the two values are both positive or both negative. If one is
            // positive and one is negative, the choice is made on that basis ...
            if (target.IsPositive && !operand.IsPositive)
            {
                Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", 
                    "public Int32 CompareTo(TeraUInt160 other)", 0, "result = {0}", 1);
                return 1;
            }
            else if (!target.IsPositive && operand.IsPositive)
            {
                Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", 
                    "public Int32 CompareTo(TeraUInt160 other)", 0, "result = {0}", -1);
                return -1;
            }

            // If this point is reached, then the two values are both positive or both negative. In which case,
            // each segment is compared in turn.

            if (target._data5 != operand._data5)
            {
                // Widening to Int64 keeps the difference of two UInt32 values from wrapping, so
                // its sign is reliable.
                diff = (Int64) target._data5 - (Int64) operand._data5;
            }
            else if (target._data4 != operand._data4)
            {
                diff = (Int64) target._data4 - (Int64) operand._data4;
            }
            else if (target._data3 != operand._data3)
            {
                diff = (Int64) target._data3 - (Int64) operand._data3;
            }
            else if (target._data2 != operand._data2)
            {
                diff = (Int64) target._data2 - (Int64) operand._data2;
            }
            else if (target._data1 != operand._data1)
            {
                diff = (Int64) target._data1 - (Int64) operand._data1;
            }


            Int32 result;
            if (diff == 0)
            {
                result = 0;
            }
            else
            {
                result = diff > 0 ? 1 : -1;
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", 
                "public Int32 CompareTo(TeraUInt160 other)", 0, "result = {0}", result);

            return result;
        } // end of public static Int32 CompareTo(TeraInt160 target, TeraInt160 operand)


        public static Boolean operator >=(TeraInt160 left, TeraInt160 right)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "TeraUInt160",
                "public static Boolean operator >=(TeraUInt160 left, TeraUInt160 right)",
                0, "Left = {0}, right = {1}", left.ToDebugString(), right.ToDebugString());
            var result = CompareTo(left, right) >= 0;
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, 
                "TeraUInt160",
                "public static Boolean operator >=(TeraUInt160 left, TeraUInt160 right)",
                0, 
                "result = {0}", result);
            return result;
        } // end of public static Boolean operator >=(TeraUInt160 left, TeraUInt160 right)


        public static Boolean operator <=(TeraInt160 left, TeraInt160 right)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "TeraUInt160",
                "public static Boolean operator <=(TeraUInt160 left, TeraUInt160 right)",
                0, "left = {0}, right = {1}", left.ToDebugString(), right.ToDebugString());
            var result = CompareTo(left, right) <= 0;
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, 
                "TeraUInt160",
                "public static Boolean operator <=(TeraUInt160 left, TeraUInt160 right)",
                0, 
                "result = {0}", result);
            return result;
        } // end of public static Boolean operator <=(TeraUInt160 left, TeraUInt160 right)


        public static TeraInt160 operator +(TeraInt160 left, TeraInt160 right)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, 
                "TeraUInt160",
                "public static TeraUInt160 operator + (TeraUInt160 left, TeraUInt160 right)",
                0, "left = {0}, right = {1}", left.ToDebugString(), right.ToDebugString());

            TeraInt160 result = AddComponents(left, right);

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, 
                "TeraUInt160",
                "public static TeraUInt160 operator + (TeraUInt160 left, TeraUInt160 right)",
                0, "result = {0}", result.ToDebugString());
            return result;
        } // end of public static TeraInt160 operator + (TeraInt160 left, TeraInt160 right)

        public static TeraInt160 operator -(TeraInt160 left, TeraInt160 right)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, 
                "TeraUInt160", 
                "public static TeraUInt160 operator -(TeraUInt160 left, TeraUInt160 right)",
                0, "left = {0}, right = {1}", left.ToDebugString(), right.ToDebugString());

            TeraInt160 result = SubtractComponents(left, right);

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, 
                "TeraUInt160",
                "public static TeraUInt160 operator -(TeraUInt160 left, TeraUInt160 right)",
                0, "result = {0}", result.ToDebugString());
            return result;
        } // end of public static TeraInt160 operator - (TeraInt160 left, TeraInt160 right)

        /// <summary>
        /// Sign extension: a negative value fills the upper five words with ones so the wider value
        /// is numerically the same.
        /// </summary>
        public static implicit operator TeraInt320(TeraInt160 input)
        {
            if (input.IsPositive)
            {
                return new TeraInt320(input._data1, input._data2, input._data3, input._data4, input._data5,
                    0, 0, 0, 0, 0);
            }
            else
            {
                return new TeraInt320(input._data1, input._data2, input._data3, input._data4, input._data5,
                    0xFFFFFFFF, 0xFFFFFFFF, 0xFFFFFFFF, 0xFFFFFFFF, 0xFFFFFFFF);
            }
        }

        /// <summary>
        /// Converts a signed 64-bit integer, extending its sign into the upper components.
        /// </summary>
        /// <param name="input"></param>
        public static implicit operator TeraInt160(long input) 
        {
            // A negative long fills the upper three words with ones, so for example -1 becomes all
            // words 0xFFFFFFFF.
            if (input >= 0)
            {
                return new TeraInt160((uint)input, (uint)(input >> 32), 0, 0, 0);
            }
            else
            {
                return new TeraInt160((uint)input, (uint)(input >> 32), UInt32.MaxValue, UInt32.MaxValue, UInt32.MaxValue);
            }
        }

        /// <summary>
        /// A ulong is zero-extended, so values with the top bit set stay positive.
        /// </summary>
        public static implicit operator TeraInt160(ulong input)
        {
            return new TeraInt160((UInt32)input, (UInt32)(input >> 32), 0, 0, 0);
        } // end of public implicit operator TeraInt160(ulong input)

        /// <summary>
        /// Translate the integer components to a string of decimal digits. If the
        /// number of digits is smaller than the scale, leading zeros are added.
        /// Rounding is not performed.
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="precisionSpecifier"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public StringBuilder ConvertNumberComponentsToString(
            byte scale,
            int precisionSpecifier,
            IFormatProvider format)
        {
          
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes,
                "NumericConversion",
                "public static StringBuilder ConvertNumberComponentsToString(UInt32 [] input, Byte scale, Int32 precisionSpecifier)",
                0, "input={0}, scale = {1}, precisionSpecifier={2}",
                ToDebugString(), scale, precisionSpecifier);

            TeraInt160 working = this;

            StringBuilder builder = new StringBuilder();
            // Digits come out least significant first, so each one is inserted at the front.
            while (!working.IsZero)
            {
                ulong remainder = working.DivideByUInt64(10);
                builder.Insert(0, remainder.ToString(format));
            }

            // Zero becomes scale + 1 zeros, which is one integer digit plus scale fraction digits.
            // For example, scale 2 gives "000".
            if ((builder.Length == 0))
            {
                builder.Append('0', (scale + 1));
            }
            else if (scale > builder.Length)
            {
                builder.Insert(0, "0", scale - builder.Length);

            }
            
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes,
                "NumericConversion",
                "public static StringBuilder ConvertNumberComponentsToString(UInt32 [] input, Byte scale, Int32 precisionSpecifier)",
                0, "RETURN_VALUE={0}", builder);
            
            return builder;
        } // end of public StringBuilder ConvertNumberComponentsToString(byte scale, int precisionSpecifier, IFormatProvider format)

        #endregion
    }
}
