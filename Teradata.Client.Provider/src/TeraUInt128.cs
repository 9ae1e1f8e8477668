/*
 * Implements an unsigned 128-bit integer as four 32-bit words, least significant first, and uses
 * it for the magnitude of decimal values of up to 38 digits. The static precision methods find a
 * digit count by binary search over power-of-ten tables, and GetScaleFactor reads the same tables
 * to produce 10^n. ReducePrecision, IncreasePrecision and Round scale a value by 10^n. They use
 * the 128-by-128 and 256-bit multiplies here and a 256-bit divide for the wider intermediate
 * results. Sign handling is done only by callers: a set top bit is read as negative, and Negate or
 * CheckOverflow take the two's-complement magnitude. Arithmetic operators wrap silently, while the
 * multiply, precision and overflow checks raise OverflowException.
 */
using System;
using System.Threading;
using System.Text;
using System.Globalization;
using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// A value type, so assignment copies all four words, and the mutating methods change only the
    /// instance they are called on.
    /// </summary>
    [Serializable]
    internal struct TeraUInt128 : IComparable<TeraUInt128>
    {
        #region Fields

        /// <summary>
        /// The word count of a full value; MultiplyUInt32 compares NumberComponentLength with it to
        /// tell whether a carry has room in a higher word.
        /// </summary>
        private const ushort MaxOfNumberComponents = 4;
        /// <summary>
        /// These four words equal the words of MaxValueInt128; MultiplyUInt32 compares its result
        /// against them word by word from the top.
        /// </summary>
        private const uint MaxData1 = 4294967295;
        private const uint MaxData2 = 160047679;
        private const uint MaxData3 = 1518781562;
        private const uint MaxData4 = 1262177448;
        /// <summary>
        /// Zero means no id has been assigned yet; the ObjectId getter fills it in on first use.
        /// </summary>
        private int _objectId;
        private static int _objectCounter = 0;

        /// <summary>
        /// One less than the last entry of _digits20to38, which GetScaleFactor returns for index
        /// 38; CheckOverflow treats it as the largest allowed magnitude.
        /// </summary>
        internal readonly static TeraUInt128 MaxValueInt128 = new TeraUInt128(4294967295, 160047679, 1518781562, 1262177448);
        /// <summary>
        /// The two's-complement negation of MaxValueInt128: inverting its words and adding one
        /// gives exactly these words.
        /// </summary>
        internal readonly static TeraUInt128 MinValueInt128 = new TeraUInt128(1, 4134919616, 2776185733, 3032789847);

        /// <summary>
        /// Entry i holds 10^(i+1), so index 0 is 10 and index 18 is 10^19, the largest power of ten
        /// that fits in a ulong.
        /// </summary>
        internal readonly static ulong[] _digits1to19 = new ulong[]
        {
            10UL,
            100UL,
            1000UL,
            10000UL,
            100000UL,
            1000000UL,
            10000000UL,
            100000000UL,
            1000000000UL,
            10000000000UL,
            100000000000UL,
            1000000000000UL,
            10000000000000UL,
            100000000000000UL,
            1000000000000000UL,
            10000000000000000UL,
            100000000000000000UL,
            1000000000000000000UL,
            10000000000000000000UL
        };

        /// <summary>
        /// GetScaleFactor returns entry i as the scale factor for index i+20, and
        /// CalculatePrecision searches these entries when a value does not fit in 64 bits.
        /// </summary>
        internal readonly static TeraUInt128[] _digits20to38 = new TeraUInt128[]
        {
            new TeraUInt128(1661992960, 1808227885, 5, 0),
            new TeraUInt128(3735027712, 902409669, 54, 0),
            new TeraUInt128(2990538752, 434162106, 542, 0),
            new TeraUInt128(4135583744, 46653770, 5421, 0),
            new TeraUInt128(2701131776, 466537709, 54210, 0),
            new TeraUInt128(1241513984, 370409800, 542101, 0),
            new TeraUInt128(3825205248, 3704098002, 5421010, 0),
            new TeraUInt128(3892314112, 2681241660, 54210108, 0),
            new TeraUInt128(268435456, 1042612833, 542101086, 0),
            new TeraUInt128(2684354560, 1836193738, 1126043566, 1),
            new TeraUInt128(1073741824, 1182068202, 2670501072, 12),
            new TeraUInt128(2147483648, 3230747430, 935206946, 126),
            new TeraUInt128(0, 2242703233, 762134875, 1262),
            new TeraUInt128(0, 952195850, 3326381459, 12621),
            new TeraUInt128(0, 932023908, 3199043520, 126217),
            new TeraUInt128(0, 730304488, 1925664130, 1262177),
            new TeraUInt128(0, 3008077584, 2076772117, 12621774),
            new TeraUInt128(0, 16004768, 3587851993, 126217744),
            new TeraUInt128(0, 160047680, 1518781562, 1262177448)
        };

        /// <summary>
        /// The words run from least significant (_data1) to most significant (_data4); the top bit
        /// of _data4 is read as a sign only where a method checks it.
        /// </summary>
        public uint _data1;
        public uint _data2;
        public uint _data3;
        public uint _data4;
        #endregion

        #region Properties

        /// <summary>
        /// Counts the words up to the highest nonzero one, with zero counting as one word;
        /// DivideByUInt64 and MultiplyUInt32 skip the zero words above it.
        /// </summary>
        private ushort NumberComponentLength
        {
            get
            {
                if (_data4 > 0) return 4;
                if (_data3 > 0) return 3;
                if (_data2 > 0) return 2;
                return 1;
            }
        }

        /// <summary>
        /// Digit count of the absolute value, with a zero result raised to 1.
        /// </summary>
        public ushort Precision
        {
            get
            {
                ushort retVal = (ushort)CalculatePrecision();
                if (retVal == 0)
                    retVal = 1;
                return retVal;
            }
        }

        /// <summary>
        /// Lazily draws a number from a shared counter; Interlocked.Increment keeps concurrent
        /// first calls from getting the same number.
        /// </summary>
        internal int ObjectId
        {
            get
            {
                // The id is stored only in this copy of the struct, so copies taken before the
                // first call each get their own id later.
                if (_objectId == 0)
                     _objectId = Interlocked.Increment(ref _objectCounter);
                return _objectId;
            }
        }

        #endregion

        #region Ctor
        public TeraUInt128(uint data1,uint data2,uint data3,uint data4)
        {
            _data1 = data1;
            _data2 = data2;
            _data3 = data3;
            _data4 = data4;
            // A struct constructor must assign every field, so the id starts unassigned.
            _objectId = 0;
        }
        #endregion

        #region Methods

        /// <summary>
        /// calculate the Precision
        /// </summary>
        /// <returns>the count of Digits </returns>
        private byte CalculatePrecision()
        {
            byte retVal = CalculatePrecision(_data1, _data2, _data3, _data4, true);
            return retVal;
        }

        /// <summary>
        /// Expects at least four elements and copies them back, least significant word first.
        /// </summary>
        private void SetNumberComponents(uint[] numberComponentArray)
        {
            this._data1 = numberComponentArray[0];
            this._data2 = numberComponentArray[1];
            this._data3 = numberComponentArray[2];
            this._data4 = numberComponentArray[3];
        }

        /// <summary>
        /// Formats the words as hex, most significant first, so the string reads as one 128-bit
        /// number.
        /// </summary>
        internal static string ToDebugString(TeraUInt128 value)
        {
            string retVal = string.Format(CultureInfo.InvariantCulture, "[0x{0:X8}, 0x{1:X8}, 0x{2:X8}, 0x{3:X8}]", value._data4, value._data3, value._data2, value._data1);
            return retVal;
        }

        /// <summary>
        /// Reads the array in the same least-significant-first order as the fields.
        /// </summary>
        internal static string ToDebugString(uint[] numberArray)
        {
            string retVal = string.Format(CultureInfo.InvariantCulture, "[0x{0:X8}, 0x{1:X8}, 0x{2:X8}, 0x{3:X8}]", numberArray[3], numberArray[2], numberArray[1], numberArray[0]);
            return retVal;
        }

        /// <summary>
        /// Check whether the value represented by decimal components overflows
        /// </summary>
        internal static void CheckOverflow(uint data1, uint data2, uint data3, uint data4)
        {
            // Accepts a signed value: a set top bit means negative, and the magnitude is taken
            // before comparing against the maximum.
            TeraUInt128 tmpValue = new TeraUInt128(data1, data2, data3, data4);
            if (data4 > int.MaxValue)
            {
                tmpValue.Negate();
            }

            // The unsigned comparison passes MinValueInt128, because its negation is exactly
            // MaxValueInt128.
            if (!(tmpValue <= MaxValueInt128))
            {
                throw UtlTrace.TraceException(new OverflowException());
            }
        }

        /// <summary>
        /// Check whether the value is positive
        /// </summary>
        internal static bool CheckForPositive(uint value)
        {
            // True when the top bit is clear, so zero counts as positive.
            return value < 2147483648;
        }

        /// <summary>
        /// Calculate the Digits of the given value
        /// </summary>
        internal static ushort DigitsInNumberComponents(uint data1, uint data2, uint data3, uint data4)
        {
            // Unlike Precision, a zero value yields 0 here because the loop never runs.
            ushort count = 0;
            TeraUInt128 remainValue = new TeraUInt128(data1, data2, data3, data4);
            while (remainValue._data1 != 0 || remainValue._data2 != 0 || remainValue._data3 != 0 || remainValue._data4 != 0)
            {
                // Each division by 10 drops one decimal digit. For 123 the value goes to 12, 1 and
                // 0, giving a count of 3.
                remainValue.DivideByUInt64(10);
                count++;
            }
            return count;
        }

        internal static byte CalculatePrecision(ulong valueU64)
        {
            // Binary search over _digits1to19 for the largest power of ten not above the value.
            int low = 0;
            int high = _digits1to19.Length - 1;
            int guess = (high + low) / 2;

            // The loop ends once high and low are adjacent or equal, and the checks below settle
            // which side the value falls on. For 12345 the guesses are 9, 4, 2 and 3, leaving
            // low=3 (10^4) and high=4 (10^5).
            while (guess > low)
            {
                if (valueU64 >= _digits1to19[guess])
                {
                    low = guess;
                }
                else
                {
                    high = guess;
                }

                guess = (high + low) / 2;
            }

            // Three outcomes: at or above table[high] gives high+2 digits, between table[low] and
            // table[high] gives high+1, and below table[low] gives low+1. In the 12345 example
            // this returns 5, and values 0 to 9 return 1.
            byte retVal;
            if (valueU64 >= _digits1to19[low])
            {
                if (valueU64 >= _digits1to19[high])
                {
                    retVal = (byte)(high + 2);
                }
                else
                {
                    retVal = (byte)(high + 1);
                }
            }
            else
            {
                retVal = (byte)(low + 1);
            }
            return retVal;
        }

        /// <summary>
        /// Precision given the Components
        /// </summary>
        internal static byte CalculatePrecision(uint data1, uint data2, uint data3, uint data4, bool positiveOnly)
        {
            // With positiveOnly false, a value with the top bit set is measured as a large
            // unsigned number.
            byte precision = 0;
            TeraUInt128 value = new TeraUInt128(data1, data2, data3, data4);

            // take the absolute value
            if (positiveOnly && !CheckForPositive(value._data4))
            {
                // Two's-complement negation turns a negative value into its magnitude.
                value.Negate();
            }

            // When the upper 64 bits are zero, the value is packed into a ulong and measured with
            // the 64-bit table.
            if (value._data3 == 0 && value._data4 == 0)
            {
                ulong valueU64 = value._data2;
                valueU64 <<= 32;
                valueU64 += value._data1;
                return CalculatePrecision(valueU64);
            }

            // figure out the upper and lower bounds for the precision
            int low = 0;
            // Here the value is at least 2^64, so it has at least 20 digits; entry i of this table
            // stands for 10^(i+20).
            int high = _digits20to38.Length - 1;
            int guess = (high + low) / 2;

            // binary search the array
            while (guess > low)
            {
                // The comparison is unsigned, word by word from _data4 down, through CompareTo.
                if (value >= _digits20to38[guess])
                {
                    low = guess;
                }
                else
                {
                    high = guess;
                }

                guess = (high + low) / 2;
            }

            // Same three outcomes as the 64-bit search, shifted by 20 digits: a value between 2^64
            // and 10^20 falls below table[0] and gets 20.
            if (value >= _digits20to38[low])
            {
                if (value >= _digits20to38[high])
                {
                    precision = (byte)(high + 21);
                }
                else
                {
                    precision = (byte)(high + 20);
                }
            }
            else
            {
                precision = (byte)(low + 20);
            }
            return precision;
        }

        internal static TeraUInt128 GetScaleFactor(int index)
        {
            // Only exponents 0 to 38 can be produced; ReducePrecision and IncreasePrecision pass
            // their counts straight through, so larger counts throw here.
            if (index < 0 || index > 38)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            TeraUInt128 retVal;
            if (index == 0)
            {
                retVal = new TeraUInt128(1, 0, 0, 0);
            }
            else if (index <= 19)
            {
                // Splits the ulong power into its low and high 32-bit words, for example 10^10
                // becomes (1410065408, 2).
                retVal = new TeraUInt128((uint)_digits1to19[index - 1], (uint)(_digits1to19[index - 1] >> 32), 0, 0);
            }
            else
            {
                retVal = new TeraUInt128(_digits20to38[index - 20]._data1, _digits20to38[index - 20]._data2, _digits20to38[index - 20]._data3, _digits20to38[index - 20]._data4);
            }
            return retVal;
        }

        #endregion

        #region IComparable<TeraUInt128> Members
        /// <summary>
        /// Unsigned comparison from the most significant word down; the first differing word
        /// decides the result.
        /// </summary>
        public int CompareTo(TeraUInt128 operand)
        {
            long retVal;

            // The words are widened to long before subtracting, so the difference of two uints
            // cannot wrap.
            if (_data4 != operand._data4)
            {
                retVal = (long)_data4 - (long)operand._data4;
            }
            else if (_data3 != operand._data3)
            {
                retVal = (long)_data3 - (long)operand._data3;
            }
            else if (_data2 != operand._data2)
            {
                retVal = (long)_data2 - (long)operand._data2;
            }
            else
            {
                retVal = (long)_data1 - (long)operand._data1;
            }
            
            // Reduces the difference to -1, 0 or 1.
            if (retVal == 0)
                return 0;
            return retVal > 0 ? 1 : -1;
        }
        #endregion

        /// <summary>
        /// Increase the value by one
        /// </summary>
        public void Increase()
         {
             // Each carry moves up only when the lower word wrapped to zero; incrementing the
             // all-ones value wraps to zero.
             _data1++;
             if (_data1 == 0)
             {
                 _data2++;
                 if (_data2 == 0)
                 {
                     _data3++;
                     if (_data3 == 0)
                     {
                         _data4++;
                     }
                 }
             }
         }

        /// <summary>
        /// Reduce the Precision
        /// </summary>
        /// <param name="position"></param>
        /// <param name="truncate"></param> 
        /// <param name="mode"></param>
        public void ReducePrecision(uint position, bool truncate, MidpointRounding mode)
        {
            // A zero count means nothing is divided away.
            if (position == 0)
                return;

            TeraUInt128 powerValue = GetScaleFactor((int)position);
            TeraUInt256 remainder;
            TeraUInt128 remainderInInteger;
            // Dividing by 10^position in 256 bits gives the kept digits as the quotient and the
            // dropped digits as the remainder. For 12345 with position 2, that is 123 remainder
            // 45.
            TeraUInt256 dividedResult = TeraUInt256.Divide((TeraUInt256)this, (TeraUInt256)powerValue, out remainder);

            //initial the remainderInInteger
            remainderInInteger = new TeraUInt128(remainder._data1,
                                                 remainder._data2,
                                                 remainder._data3,
                                                 remainder._data4);

            // initialize divider to 5E(position-1)
            TeraUInt128 divider = new TeraUInt128(5, 0, 0, 0);
            // The divider becomes 5 × 10^(position-1), which is half of 10^position: 50 for
            // position 2, and 5 for position 1.
            if (position >= 2)
            {
                powerValue = GetScaleFactor((int)position - 1);
                TeraUInt256 tmpResult = Multiply128BitInteger(divider, powerValue);
                divider._data1 = tmpResult._data1;
                divider._data2 = tmpResult._data2;
                divider._data3 = tmpResult._data3;
                divider._data4 = tmpResult._data4;
            }

            // Check if we need to round up
            if (!truncate && remainder >= (TeraUInt256)divider )
            {
                // With AwayFromZero, any remainder of at least half rounds up; for 12350 that
                // gives 124.
                if (mode == System.MidpointRounding.AwayFromZero)
                {
                    dividedResult.Increase();
                }
                // HALF_EVEN Mode
                else if (mode == MidpointRounding.ToEven)
                {
                    // With ToEven, an exact half rounds up only when the quotient is odd: 12350
                    // gives 124, while 12250 stays 122. Any mode other than these two leaves the
                    // quotient unrounded.
                    if (remainderInInteger.CompareTo(divider) == 0 && (dividedResult._data1 % 2 > 0))
                    {
                        dividedResult.Increase();
                    }
                    else if (remainderInInteger.CompareTo(divider) > 0)
                    {
                        dividedResult.Increase();
                    }
                }
            }

            // Only the low 128 bits of the quotient are kept; the quotient is never larger than
            // the original value.
            _data1 = dividedResult._data1;
            _data2 = dividedResult._data2;
            _data3 = dividedResult._data3;
            _data4 = dividedResult._data4;
        }

        /// <summary>
        /// Increase the Precision
        /// </summary>
        /// <param name="precisionIncrease"></param>
        public void IncreasePrecision(uint precisionIncrease)
        {
            // Multiplies by 10^precisionIncrease into 256 bits, so an oversized result can be
            // detected instead of wrapping.
            TeraUInt128 powerValue = GetScaleFactor((int)precisionIncrease);
            TeraUInt256 multiplyResult = TeraUInt128.Multiply128BitInteger(powerValue, this);

            // The result overflows if anything lands above 128 bits, or if its unsigned digit
            // count exceeds TdDecimal.MaxPrecision.
            if (multiplyResult._data5 != 0 ||
                multiplyResult._data6 != 0 ||
                multiplyResult._data7 != 0 ||
                multiplyResult._data8 != 0 ||
                TeraUInt128.CalculatePrecision(multiplyResult._data1, multiplyResult._data2, multiplyResult._data3, multiplyResult._data4, false) > TdDecimal.MaxPrecision)
            {
                throw UtlTrace.TraceException(new OverflowException());
            }

            _data1 = multiplyResult._data1;
            _data2 = multiplyResult._data2;
            _data3 = multiplyResult._data3;
            _data4 = multiplyResult._data4;
        }

        /// <summary>
        /// Divides away the lowest position digits with rounding, then multiplies back, so those
        /// digits become zero. For 12345 with position 2 the result is 12300. A round-up can add a
        /// digit, so IncreasePrecision may throw.
        /// </summary>
        public void Round(uint position, bool truncate, MidpointRounding mode)
        {
            ReducePrecision(position, truncate, mode);
            IncreasePrecision(position);
        }


        /// <summary>
        /// Here position is the number of digits to keep. For 123456 with position 4, two digits
        /// are rounded away from zero, giving 123500.
        /// </summary>
        public void Round(uint position)
        {
            uint precision = TeraUInt128.CalculatePrecision(_data1, _data2, _data3, _data4, true);

            if (position < precision)
            {
                try
                {
                    this.Round(precision - position, false, System.MidpointRounding.AwayFromZero);
                }
                catch (OverflowException)
                {
                    // An overflow from the scaling is rethrown with a conversion message.
                    throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdDecimalUnableToConvertToTdDecimal")));
                }
            }
        }

        public bool IsZero()
        {
            return (_data1 == 0 && _data2 == 0 && _data3 == 0 && _data4 == 0);
        }

        #region Operators
        /// <summary>
        /// Defined through CompareTo, so the comparison is unsigned.
        /// </summary>
        public static bool operator >= (TeraUInt128 left, TeraUInt128 right)
        {
            bool retVal = left.CompareTo(right) >= 0;
            return retVal;
        }

        public static bool operator <= (TeraUInt128 left, TeraUInt128 right)
        {
            // Equality must be checked first, because !(left >= right) alone would return false
            // for equal values.
            if (left._data1 == right._data1 && left._data2 == right._data2 && left._data3 == right._data3 && left._data4 == right._data4)
            {
                return true;
            }
            return !(left >= right);
        }


        /// <summary>
        /// Adds word by word with carry. A sum smaller than its left addend means that word
        /// wrapped, which sets the carry into the next word. A carry out of _data4 is lost, so the
        /// result wraps modulo 2^128.
        /// </summary>
        public static TeraUInt128 operator +(TeraUInt128 left, TeraUInt128 right)
        {
            TeraUInt128 retVal = new TeraUInt128();
            uint carryBit = 0;
            uint tmpCarry = 0;
            retVal._data1 = left._data1 + right._data1;
            if (retVal._data1 < left._data1)
            {
                tmpCarry = 1;
            }
            carryBit = tmpCarry;
            tmpCarry = 0;

            retVal._data2 = left._data2 + right._data2;
            if (retVal._data2 < left._data2)
            {
                tmpCarry = 1;
            }
            // The incoming carry is added in a second step; that step wraps only when the partial
            // sum was all ones, which makes the result 0 and less than carryBit.
            retVal._data2 = retVal._data2 + carryBit;
            if (retVal._data2 < carryBit)
            {
                tmpCarry = 1;
            }

            carryBit = tmpCarry;
            tmpCarry = 0;

            retVal._data3 = left._data3 + right._data3;
            if (retVal._data3 < left._data3)
            {
                tmpCarry = 1;
            }
            retVal._data3 = retVal._data3 + carryBit;
            if (retVal._data3 < carryBit)
            {
                tmpCarry = 1;
            }

            carryBit = tmpCarry;
            // The top word takes the last carry, and any overflow beyond it is dropped.
            retVal._data4 = left._data4 + right._data4;
            retVal._data4 = retVal._data4 + carryBit;
            return retVal;
        }

        /// <summary>
        /// Subtracts word by word with borrow. A result larger than the word it came from means
        /// that step wrapped and borrows from the next word. If right is larger than left, the
        /// result wraps modulo 2^128.
        /// </summary>
        public static TeraUInt128 operator -(TeraUInt128 left, TeraUInt128 right)
        {
            TeraUInt128 retVal = new TeraUInt128();
            uint carryBit = 0;
            uint tmpCarry = 0;
            retVal._data1 = left._data1 - right._data1;
            if (retVal._data1 > left._data1)
            {
                carryBit = 1;
            }

            // The borrow and the right operand's word are subtracted in two steps, each checked
            // for wrap, so either step can set the borrow.
            retVal._data2 = left._data2 - carryBit;
            if (retVal._data2 > left._data2)
            {
                tmpCarry = 1;
            }

            uint tmpValue = retVal._data2;
            retVal._data2 = retVal._data2 - right._data2;
            if (retVal._data2 > tmpValue)
            {
                tmpCarry = 1;
            }

            carryBit = tmpCarry;
            tmpCarry = 0;

            retVal._data3 = left._data3 - carryBit;
            if (retVal._data3 > left._data3)
            {
                tmpCarry = 1;
            }

            tmpValue = retVal._data3;
            retVal._data3 = retVal._data3 - right._data3;
            if (retVal._data3 > tmpValue)
            {
                tmpCarry = 1;
            }

            carryBit = tmpCarry;
            tmpCarry = 0;

            // No borrow can be passed beyond the top word, so it simply wraps.
            retVal._data4 = left._data4 - carryBit;
            retVal._data4 = retVal._data4 - right._data4;
            return retVal;
        }

        /// <summary>
        /// Multiplies h1:l1 by h2:l2, each a 64-bit value split into 32-bit halves, using four
        /// 32×32 partial products. The full 128-bit product is returned, so nothing is lost.
        /// </summary>
        public static TeraUInt128 Multiply64BitInteger(uint l1, uint h1, uint l2, uint h2)
        {
            ulong l2l1 = (ulong)l2 * (ulong)l1;
            ulong h1l2 = (ulong)h1 * (ulong)l2;
            ulong l2h1 = (ulong)h2 * (ulong)l1;
            ulong h2h1 = (ulong)h2 * (ulong)h1;

            TeraUInt128 retVal = new TeraUInt128();
            retVal._data1 = (uint)l2l1;
            // The middle column adds at most three values below 2^32, so it fits in a ulong; its
            // overflow above 32 bits carries into high2.
            ulong tmp = (l2l1 >> 32) + (uint)h1l2 + (uint)l2h1;
            retVal._data2 = (uint)tmp;
            ulong high2 = (h1l2 >> 32) + (l2h1 >> 32) + (uint)h2h1 + (uint)(tmp >> 32);
            retVal._data3 = (uint)high2;
            // The highest word takes the top of h2h1 plus the carry from the column below; the
            // true product fits in 128 bits, so this cannot overflow.
            retVal._data4 = (uint)(h2h1 >> 32) + (uint)(high2 >> 32);
            return retVal;
        }

        /// <summary>
        /// Splits each operand into 64-bit halves and forms the four cross products with
        /// Multiply64BitInteger. The pieces are then summed column by column into eight 32-bit
        /// words, with each column's overflow above 32 bits carried into the next. The 256-bit
        /// result holds every bit of the product.
        /// </summary>
        public static TeraUInt256 Multiply128BitInteger(TeraUInt128 left, TeraUInt128 right)
        {
            TeraUInt128 l1xl2 = Multiply64BitInteger(left._data1, left._data2, right._data1, right._data2);
            TeraUInt128 h1xl2 = Multiply64BitInteger(left._data3, left._data4, right._data1, right._data2);
            TeraUInt128 l1xh2 = Multiply64BitInteger(left._data1, left._data2, right._data3, right._data4);
            TeraUInt128 h1xh2 = Multiply64BitInteger(left._data3, left._data4, right._data3, right._data4);

            TeraUInt256 retVal = new TeraUInt256();

            retVal._data1 = l1xl2._data1;
            retVal._data2 = l1xl2._data2;

            // Column 3 is where the low product overlaps the two cross products; at most three
            // words plus a carry are summed, which stays far below ulong overflow.
            ulong tmp = (ulong)l1xl2._data3 + (ulong)h1xl2._data1 + l1xh2._data1;
            retVal._data3 = (uint)tmp;

            ulong tmp2 = (ulong)l1xl2._data4 + (ulong)h1xl2._data2 + l1xh2._data2 + (tmp >> 32);
            retVal._data4 = (uint)tmp2;

            tmp = (ulong)h1xl2._data3 + l1xh2._data3 + h1xh2._data1 + (tmp2 >> 32);
            retVal._data5 = (uint)tmp;

            tmp2 = (ulong)h1xl2._data4 + l1xh2._data4 + h1xh2._data2 + (tmp >> 32);
            retVal._data6 = (uint)tmp2;

            // Only the high×high product and the carry remain for the top two words.
            tmp = h1xh2._data3 + (tmp2 >> 32);
            retVal._data7 = (uint)tmp;

            retVal._data8 = h1xh2._data4 + (uint)(tmp >> 32);

            return retVal;
        }

        /// <summary>
        /// Multiplies two 256-bit values and keeps a 256-bit result, throwing OverflowException if
        /// any product bit would land above bit 255.
        /// </summary>
        public static TeraUInt256 Multiply256BitInteger(TeraUInt256 left, TeraUInt256 right)
        {
            TeraUInt128 l1 = new TeraUInt128(left._data1, left._data2, left._data3, left._data4);
            TeraUInt128 h1 = new TeraUInt128(left._data5, left._data6, left._data7, left._data8);
            TeraUInt128 l2 = new TeraUInt128(right._data1, right._data2, right._data3, right._data4);
            TeraUInt128 h2 = new TeraUInt128(right._data5, right._data6, right._data7, right._data8);


            TeraUInt256 l1xl2 = TeraUInt128.Multiply128BitInteger(l2, l1);
            TeraUInt256 h1xl2 = TeraUInt128.Multiply128BitInteger(h1, l2);
            TeraUInt256 l1xh2 = TeraUInt128.Multiply128BitInteger(h2, l1);
            TeraUInt256 h1xh2 = TeraUInt128.Multiply128BitInteger(h2, h1);



            // Any nonzero upper half of a cross product, or any nonzero part of high×high, lies
            // entirely above bit 255.
            if (!h1xl2.IsHigher128Zero() || !l1xh2.IsHigher128Zero() || !h1xh2.IsZero())
            {
                throw new OverflowException();
            }

            TeraUInt256 result = new TeraUInt256();

            result._data1 = l1xl2._data1;
            result._data2 = l1xl2._data2;
            result._data3 = l1xl2._data3;
            result._data4 = l1xl2._data4;

            // The upper 128 bits of the result are the upper half of low×low plus the low halves
            // of both cross products.
            TeraUInt128 large128Number = new TeraUInt128(l1xl2._data5, l1xl2._data6, l1xl2._data7, l1xl2._data8);
            TeraUInt128 second128Number = (TeraUInt128)h1xl2;
            TeraUInt128 third128Number = (TeraUInt128)l1xh2;
            TeraUInt128 tmpResult;

            // An unsigned sum that comes out smaller than an addend has wrapped past 128 bits, so
            // it is an overflow.
            tmpResult = large128Number + second128Number;
            if (!(tmpResult >= large128Number))
            {
                throw new OverflowException();
            }
            
            tmpResult = tmpResult + third128Number;
            if (!(tmpResult >= third128Number))
            {
                throw new OverflowException();
            }

            result._data5 = tmpResult._data1;
            result._data6 = tmpResult._data2;
            result._data7 = tmpResult._data3;
            result._data8 = tmpResult._data4;

            return result;
        }
        #endregion

        #region Others

        /// <summary>
        /// Long division from the most significant nonzero word down, carrying each remainder into
        /// the next word. The value is replaced by the quotient, and the remainder is returned.
        /// </summary>
        public ulong DivideByUInt64(ulong divisor)
        {
            if (divisor == 0)
            {
                throw UtlTrace.TraceException(new DivideByZeroException());
            }

            uint[] numberComponentArray = new uint[] { this._data1, this._data2, this._data3, this._data4 };
            ulong remainder = 0;
            ulong tmpValue2 = 0;
            ulong tmpValue = 0;
            // Words above NumberComponentLength are zero and stay zero, so they are skipped. For
            // 123 with divisor 10, the single step gives 12 remainder 3.
            for (int i = this.NumberComponentLength - 1; i >= 0; i--)
            {
                tmpValue2 = (remainder << 32) + numberComponentArray[i];
                tmpValue = tmpValue2 / divisor;
                numberComponentArray[i] = (uint)tmpValue;
                remainder = tmpValue2 % divisor;
            }

            // The loop works on a copy, so the fields change only here, once the whole division is
            // done.
            SetNumberComponents(numberComponentArray);

            return remainder;
        }

        /// <summary>
        /// Multiplies in place by a 32-bit factor and throws when the product exceeds
        /// MaxValueInt128.
        /// </summary>
        internal void MultiplyUInt32(uint operand)
        {
            uint[] numberComponentArray = new uint[] { this._data1, this._data2, this._data3, this._data4 };
            ulong tmpValue = 0;
            ulong value = 0;
            ulong carry = 0;
            int i;

            // NumberComponentLength reads the unchanged fields, so it still gives the original
            // word count. Each product plus carry stays below 2^64.
            for (i = 0; i < NumberComponentLength; i++)
            {
                value = (ulong)operand * (ulong)numberComponentArray[i];
                tmpValue = carry + value;
                numberComponentArray[i] = (uint)tmpValue;
                carry = tmpValue >> 32;
            }

            // Check for total overflow
            if (carry != 0)
            {
                // A carry out of the fourth word has nowhere to go, so the product exceeds 128
                // bits.
                if (NumberComponentLength == MaxOfNumberComponents)
                {
                    throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdDecimal_ArithmeticOpsOverflow", "Multiply")));
                }

                // i equals the original word count here, so the carry becomes the next higher
                // word. For example, 0xFFFFFFFF × 2 leaves 0xFFFFFFFE and a new word of 1.
                numberComponentArray[i] = (uint)carry;
            }

            // Check for possible overflow condition
            if (numberComponentArray[3] >= MaxData4)
            {
                // Compares against the MaxData words from the top down. The lowest word needs no
                // check, because its limit, MaxData1, is the largest possible uint.
                if (numberComponentArray[3] > MaxData4 || numberComponentArray[2] > MaxData3)
                {
                    throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdDecimal_ArithmeticOpsOverflow", "Multiply")));
                }
                else if (numberComponentArray[2] == MaxData3 && numberComponentArray[1] > MaxData2)
                {
                    throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdDecimal_ArithmeticOpsOverflow", "Multiply")));
                }
            }

            // The fields are written only after every overflow check has passed.
            SetNumberComponents(numberComponentArray);
        }

        /// <summary>
        /// Make the value negative
        /// </summary>
        public void Negate()
        {
            // Two's-complement negation: invert every bit, then add one. Negating zero gives zero
            // again, because the increment wraps.
            _data1 = ~_data1;
            _data2 = ~_data2;
            _data3 = ~_data3;
            _data4 = ~_data4;
            Increase();
        }

        /// <summary>
        /// Whole 32-bit steps move words up and fill the bottom with zero; the remaining bits are
        /// then shifted one at a time. Bits pushed out of _data4 are lost, so 128 or more clears
        /// the value. A shift of 40 makes one word move and then eight single-bit shifts.
        /// </summary>
        public void ShiftLeft(uint numberOfShift)
        {
            while (numberOfShift >= 32)
            {
                this._data4 = this._data3;
                this._data3 = this._data2;
                this._data2 = this._data1;
                this._data1 = 0;
                numberOfShift = numberOfShift - 32;
            }

            for (uint i = 0; i < numberOfShift; i++)
            {
                ShiftLeftOne();
            }
        }

        /// <summary>
        /// Works from the top word down, so each word takes the old top bit of the word below it
        /// before that word is shifted.
        /// </summary>
        private void ShiftLeftOne()
        {
            this._data4 = this._data4 << 1;
            if (this._data3 > 0x7fffffff)
            {
                this._data4 |= (uint)1;
            }

            this._data3 = this._data3 << 1;
            if (this._data2 > 0x7fffffff)
            {
                this._data3 |= (uint)1;
            }

            this._data2 = this._data2 << 1;
            if (this._data1 > 0x7fffffff)
            {
                this._data2 |= (uint)1;
            }

            this._data1 = this._data1 << 1;
        }

        /// <summary>
        /// Mirror of ShiftLeft: words move down with zero filled in at the top, then the remaining
        /// bits are shifted singly.
        /// </summary>
        public void ShiftRight(uint numberOfShift)
        {
            while (numberOfShift >= 32)
            {
                this._data1 = this._data2;
                this._data2 = this._data3;
                this._data3 = this._data4;
                this._data4 = 0;
                numberOfShift = numberOfShift - 32;
            }

            for (uint i = 0; i < numberOfShift; i++)
            {
                ShiftRightOne();
            }
        }

        /// <summary>
        /// Works from the bottom word up, so each word takes the old low bit of the word above it
        /// before that word is shifted; the top word is zero-filled.
        /// </summary>
        private void ShiftRightOne()
        {
            this._data1 = this._data1 >> 1;
            if ((this._data2 & 0x01) == 1)
            {
                this._data1 |= 0x80000000;
            }

            this._data2 = this._data2 >> 1;
            if ((this._data3 & 0x01) == 1)
            {
                this._data2 |= 0x80000000;
            }

            this._data3 = this._data3 >> 1;
            if ((this._data4 & 0x01) == 1)
            {
                this._data3 |= 0x80000000;
            }

            this._data4 = this._data4 >> 1;
        }
        #endregion
    }
}
