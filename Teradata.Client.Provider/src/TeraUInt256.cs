/*
 * Represents an unsigned 256-bit integer as eight 32-bit words, with _data1 least significant and
 * _data8 most significant. Comparison, addition and subtraction carry from low to high word, bit
 * shifts move whole words and then single bits, and restoring long division is built on those
 * shifts and the comparison. It also offers increment, conversions to and from TeraUInt128, and
 * hex debug output. Results beyond 256 bits wrap modulo 2^256, and bits shifted out are lost.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;

namespace Teradata.Client.Provider
{
    [Serializable]
    internal struct TeraUInt256
    {
        public uint _data1;
        public uint _data2;
        public uint _data3;
        public uint _data4;
        public uint _data5;
        public uint _data6;
        public uint _data7;
        public uint _data8;

        /// <summary>
        /// Zero means no id assigned yet; ObjectId fills it on first read from the shared counter.
        /// </summary>
        private int _objectId;

        /// <summary>
        /// Shared by all values; Interlocked.Increment keeps the ids handed out distinct across
        /// threads.
        /// </summary>
        private static int _objectCounter;

        public TeraUInt256(
            uint data1,
            uint data2,
            uint data3,
            uint data4,
            uint data5,
            uint data6,
            uint data7,
            uint data8)
        {
            _data1 = data1;
            _data2 = data2;
            _data3 = data3;
            _data4 = data4;
            _data5 = data5;
            _data6 = data6;
            _data7 = data7;
            _data8 = data8;
            // A zero id stays unassigned until ObjectId is first read.
            _objectId = 0;
        }

        internal int ObjectId
        {
            get
            {
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref _objectCounter);
                }

                return _objectId;
            }
        }

        /// <summary>
        /// Compares from the most significant word down; the first differing word decides, and
        /// equal values give true.
        /// </summary>
        public static bool operator >= (TeraUInt256 left, TeraUInt256 right)
        {
            if (left._data8 != right._data8)
            {
                return left._data8 > right._data8;
            }
            else if (left._data7 != right._data7)
            {
                return left._data7 > right._data7;
            }
            else if (left._data6 != right._data6)
            {
                return left._data6 > right._data6;
            }
            else if (left._data5 != right._data5)
            {
                return left._data5 > right._data5;
            }
            else if (left._data4 != right._data4)
            {
                return left._data4 > right._data4;
            }
            else if (left._data3 != right._data3)
            {
                return left._data3 > right._data3;
            }
            else if (left._data2 != right._data2)
            {
                return left._data2 > right._data2;
            }
            else if (left._data1 != right._data1)
            {
                return left._data1 > right._data1;
            }

            else
            {
                return true;
            }
        }

        /// <summary>
        /// Equal values return true before the negation, because &gt;= is also true for equal
        /// values and would otherwise make &lt;= false.
        /// </summary>
        public static bool operator <= (TeraUInt256 left, TeraUInt256 right)
        {
            if (left._data1 == right._data1 &&
                left._data2 == right._data2 &&
                left._data3 == right._data3 &&
                left._data4 == right._data4 &&
                left._data5 == right._data5 &&
                left._data6 == right._data6 &&
                left._data7 == right._data7 &&
                left._data8 == right._data8)
            {
                return true;
            }

            return !(left >= right);
        }

        /// <summary>
        /// Subtracts word by word with a borrow: a word that comes out larger than the value it was
        /// taken from has wrapped, so a borrow passes to the next word. Each middle word subtracts
        /// the incoming borrow and then the right word, checking for a wrap after each step.
        /// Example: left 0x1_00000000, right 1: the low word 0 - 1 gives 0xFFFFFFFF with a borrow,
        /// the second word 1 - 1 gives 0, and the result is 0xFFFFFFFF.
        /// </summary>
        public static TeraUInt256 operator - (TeraUInt256 left, TeraUInt256 right)
        {
            TeraUInt256 result = new TeraUInt256();
            uint firstCarrayIn = 0;
            uint firstCarrayOut = 0;
            result._data1 = left._data1 - right._data1;
            if (result._data1 > left._data1)
            {
                firstCarrayIn = 1;
            }
            
            result._data2 = left._data2 - firstCarrayIn;
            if (result._data2 > left._data2)
            {
                firstCarrayOut = 1;
            }

            uint temp = result._data2;
            result._data2 = result._data2 - right._data2;
            if (result._data2 > temp)
            {
                firstCarrayOut = 1;
            }

            firstCarrayIn = firstCarrayOut;
            firstCarrayOut = 0;
            result._data3 = left._data3 - firstCarrayIn;
            if (result._data3 > left._data3)
            {
                firstCarrayOut = 1;
            }

            temp = result._data3;
            result._data3 = result._data3 - right._data3;
            if (result._data3 > temp)
            {
                firstCarrayOut = 1;
            }

            firstCarrayIn = firstCarrayOut;
            firstCarrayOut = 0;
            result._data4 = left._data4 - firstCarrayIn;
            if (result._data4 > left._data4)
            {
                firstCarrayOut = 1;
            }

            temp = result._data4;
            result._data4 = result._data4 - right._data4;
            if (result._data4 > temp)
            {
                firstCarrayOut = 1;
            }

            firstCarrayIn = firstCarrayOut;
            firstCarrayOut = 0;
            result._data5 = left._data5 - firstCarrayIn;
            if (result._data5 > left._data5)
            {
                firstCarrayOut = 1;
            }

            temp = result._data5;
            result._data5 = result._data5 - right._data5;
            if (result._data5 > temp)
            {
                firstCarrayOut = 1;
            }

            firstCarrayIn = firstCarrayOut;
            firstCarrayOut = 0;
            result._data6 = left._data6 - firstCarrayIn;
            if (result._data6 > left._data6)
            {
                firstCarrayOut = 1;
            }

            temp = result._data6;
            result._data6 = result._data6 - right._data6;
            if (result._data6 > temp)
            {
                firstCarrayOut = 1;
            }

            firstCarrayIn = firstCarrayOut;
            firstCarrayOut = 0;
            result._data7 = left._data7 - firstCarrayIn;
            if (result._data7 > left._data7)
            {
                firstCarrayOut = 1;
            }

            temp = result._data7;
            result._data7 = result._data7 - right._data7;
            if (result._data7 > temp)
            {
                firstCarrayOut = 1;
            }

            firstCarrayIn = firstCarrayOut;
            firstCarrayOut = 0;
            result._data8 = left._data8 - firstCarrayIn;
            // A borrow out of the top word is dropped, so a larger right operand wraps modulo
            // 2^256.
            result._data8 = result._data8 - right._data8;

            return result;
        }

        /// <summary>
        /// Adds word by word with a carry: a sum smaller than an addend has wrapped, so a carry
        /// goes to the next word. Example: 0xFFFFFFFF + 1 in the low word gives 0, which is below
        /// 0xFFFFFFFF, so the second word receives 1. A carry out of the top word is dropped.
        /// </summary>
        public static TeraUInt256 operator + (TeraUInt256 left, TeraUInt256 right)
        {
            TeraUInt256 result = new TeraUInt256();
            uint firstCarrayIn = 0;

            uint firstCarrayOut = 0;

            result._data1 = left._data1 + right._data1;
            if (result._data1 < left._data1)
            {
                firstCarrayOut = 1;
            }

            if (result._data1 < firstCarrayIn)
            {
                firstCarrayOut = 1;
            }

            firstCarrayIn = firstCarrayOut;
            firstCarrayOut = 0;

            result._data2 = left._data2 + right._data2;
            if (result._data2 < left._data2)
            {
                firstCarrayOut = 1;
            }

            // The carry is added after the two words; the sum can only fall below the carry when
            // adding it wrapped to 0.
            result._data2 = result._data2 + firstCarrayIn;
            if (result._data2 < firstCarrayIn)
            {
                firstCarrayOut = 1;
            }

            firstCarrayIn = firstCarrayOut;
            firstCarrayOut = 0;

            result._data3 = left._data3 + right._data3;
            if (result._data3 < left._data3)
            {
                firstCarrayOut = 1;
            }

            result._data3 = result._data3 + firstCarrayIn;
            if (result._data3 < firstCarrayIn)
            {
                firstCarrayOut = 1;
            }

            firstCarrayIn = firstCarrayOut;
            firstCarrayOut = 0;

            result._data4 = left._data4 + right._data4;
            if (result._data4 < left._data4)
            {
                firstCarrayOut = 1;
            }

            result._data4 = result._data4 + firstCarrayIn;
            if (result._data4 < firstCarrayIn)
            {
                firstCarrayOut = 1;
            }

            firstCarrayIn = firstCarrayOut;
            firstCarrayOut = 0;

            result._data5 = left._data5 + right._data5;
            if (result._data5 < left._data5)
            {
                firstCarrayOut = 1;
            }

            result._data5 = result._data5 + firstCarrayIn;
            if (result._data5 < firstCarrayIn)
            {
                firstCarrayOut = 1;
            }

            firstCarrayIn = firstCarrayOut;
            firstCarrayOut = 0;

            result._data6 = left._data6 + right._data6;
            if (result._data6 < left._data6)
            {
                firstCarrayOut = 1;
            }

            result._data6 = result._data6 + firstCarrayIn;
            if (result._data6 < firstCarrayIn)
            {
                firstCarrayOut = 1;
            }

            firstCarrayIn = firstCarrayOut;
            firstCarrayOut = 0;

            result._data7 = left._data7 + right._data7;
            if (result._data7 < left._data7)
            {
                firstCarrayOut = 1;
            }

            result._data7 = result._data7 + firstCarrayIn;
            if (result._data7 < firstCarrayIn)
            {
                firstCarrayOut = 1;
            }

            firstCarrayIn = firstCarrayOut;
            firstCarrayOut = 0;

            result._data8 = left._data8 + right._data8;
            result._data8 = result._data8 + firstCarrayIn;

            return result;
        }

       /// <summary>
       /// Moves whole words for each full 32 bits, then shifts the remaining bits one at a time.
       /// Example: 40 moves one word up and then shifts 8 single bits; 256 or more leaves zero.
       /// </summary>
       public void ShiftLeft(uint numberOfShift)
        {
            for (; numberOfShift >= 32; numberOfShift -= 32)
            {
                _data8 = _data7;
                _data7 = _data6;
                _data6 = _data5;
                _data5 = _data4;
                _data4 = _data3;
                _data3 = _data2;
                _data2 = _data1;
                _data1 = 0;
            }

            for (uint i = 0; i < numberOfShift; i++)
            {
                ShiftLeftOne();
            }
        }

        /// <summary>
        /// Works from the top word down, so each word takes the top bit of the next lower word
        /// before that word is shifted; a value above 0x7FFFFFFF has its top bit set. The top bit
        /// of _data8 is lost.
        /// </summary>
        public void ShiftLeftOne()
        {
            _data8 <<= 1;
            if (_data7 > 0x7FFFFFFF)
            {
                _data8 |= 1;
            }

            _data7 <<= 1;
            if (_data6 > 0x7FFFFFFF)
            {
                _data7 |= 1;
            }

            _data6 <<= 1;
            if (_data5 > 0x7FFFFFFF)
            {
                _data6 |= 1;
            }

            _data5 <<= 1;
            if (_data4 > 0x7FFFFFFF)
            {
                _data5 |= 1;
            }

            _data4 <<= 1;
            if (_data3 > 0x7FFFFFFF)
            {
                _data4 |= 1;
            }

            _data3 <<= 1;
            if (_data2 > 0x7FFFFFFF)
            {
                _data3 |= 1;
            }

            _data2 <<= 1;
            if (_data1 > 0x7FFFFFFF)
            {
                _data2 |= 1;
            }

            _data1 <<= 1;
        }

        /// <summary>
        /// Mirrors ShiftLeft: whole words first, then single bits, with bits shifted out of _data1
        /// lost.
        /// </summary>
        public void ShiftRight(uint numberOfShift)
        {
            for (; numberOfShift >= 32; numberOfShift -= 32)
            {
                _data1 = _data2;
                _data2 = _data3;
                _data3 = _data4;
                _data4 = _data5;
                _data5 = _data6;
                _data6 = _data7;
                _data7 = _data8;
                _data8 = 0;
            }

            for (uint i = 0; i < numberOfShift; i++)
            {
                ShiftRightOne();
            }
        }

        /// <summary>
        /// Works from the bottom word up, so each word takes the lowest bit of the next higher
        /// word, tested as odd, before that word is shifted.
        /// </summary>
        public void ShiftRightOne()
        {
            _data1 >>= 1;
            if (_data2 % 2 == 1)
            {
                _data1 |= 0x80000000;
            }

            _data2 >>= 1;
            if (_data3 % 2 == 1)
            {
                _data2 |= 0x80000000;
            }

            _data3 >>= 1;
            if (_data4 % 2 == 1)
            {
                _data3 |= 0x80000000;
            }

            _data4 >>= 1;
            if (_data5 % 2 == 1)
            {
                _data4 |= 0x80000000;
            }

            _data5 >>= 1;
            if (_data6 % 2 == 1)
            {
                _data5 |= 0x80000000;
            }

            _data6 >>= 1;
            if (_data7 % 2 == 1)
            {
                _data6 |= 0x80000000;
            }

            _data7 >>= 1;
            if (_data8 % 2 == 1)
            {
                _data7 |= 0x80000000;
            }

            _data8 >>= 1;
        }

        /// <summary>
        /// Restoring binary long division: the numerator is shifted left until its top bit is set,
        /// counting the shifts, and the remaining 256 minus that count bits are fed one at a time
        /// into the remainder. The denominator is subtracted, and a quotient bit set, whenever the
        /// remainder reaches it. A zero numerator returns zero quotient and zero remainder.
        /// </summary>
        public static TeraUInt256 Divide(TeraUInt256 enumerator, TeraUInt256 denominator, out TeraUInt256 remainder)
        {
            TeraUInt256 quotient = new TeraUInt256();
            quotient._data1 = 0;
            quotient._data2 = 0;
            quotient._data3 = 0;
            quotient._data4 = 0;
            quotient._data5 = 0;
            quotient._data6 = 0;
            quotient._data7 = 0;
            quotient._data8 = 0;
            remainder = new TeraUInt256();

            uint numerator_length = 0;
            // Skips all-zero leading words 32 bits at a time; a zero numerator stops at 256 after
            // eight word shifts.
            while (enumerator._data8 == 0 & numerator_length < 256)
            {
                enumerator.ShiftLeft(32);

                numerator_length += 32;
            }

            while (enumerator._data8 <= 0x7FFFFFFF && numerator_length < 256)
            {
                enumerator.ShiftLeftOne();
                numerator_length++;
            }

            // Example 10 / 3: the four significant bits 1, 0, 1, 0 are processed; the remainder
            // goes 1, 2, 5-3=2, 4-3=1 while the quotient goes 0, 0, 1, 3, giving quotient 3 and
            // remainder 1.
            while (numerator_length < 256)
            {
                remainder.ShiftLeftOne();
                // The numerator's top bit becomes the remainder's new lowest bit before the
                // numerator shifts it out.
                if (enumerator._data8 > 0x7FFFFFFF)
                {
                    remainder._data1 = remainder._data1 + 1;
                }

                enumerator.ShiftLeftOne();
                if (remainder >= denominator)
                {
                    remainder = remainder - denominator;
                    quotient.ShiftLeftOne();
                    quotient._data1 = quotient._data1 + 1;
                }
                else
                {
                    quotient.ShiftLeftOne();
                }

                numerator_length++;
            }

            return quotient;
        }

        /// <summary>
        /// Adds one with a ripple carry: a word that wraps to 0, the only value below 1, passes the
        /// carry up. The maximum value wraps to zero.
        /// </summary>
        public void Increase()
        {
            _data1++;
            if (_data1 < 1)
            {
                _data2++;
                if (_data2 < 1)
                {
                    _data3++;
                    if (_data3 < 1)
                    {
                        _data4++;
                        if (_data4 < 1)
                        {
                            _data5++;
                            if (_data5 < 1)
                            {
                                _data6++;
                                if (_data6 < 1)
                                {
                                    _data7++;
                                    if (_data7 < 1)
                                    {
                                        _data8++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prints the words most significant first, each as eight hex digits.
        /// </summary>
        internal static string ToDebugString(TeraUInt256 value)
        {
            string debugString = String.Format(
                CultureInfo.InvariantCulture,
                "[0x{0:X8}, 0x{1:X8}, 0x{2:X8}, 0x{3:X8}, 0x{4:X8}, 0x{5:X8}, 0x{6:X8}, 0x{7:X8}]",
                value._data8,
                value._data7,
                value._data6,
                value._data5,
                value._data4,
                value._data3,
                value._data2,
                value._data1);
            return debugString;
        }

        /// <summary>
        /// Reads the array least significant word first, index 0 through 7, and prints it most
        /// significant first; the array needs at least eight elements.
        /// </summary>
        internal static string ToDebugString(uint[] numberArray)
        {
            string debugString = String.Format(
                CultureInfo.InvariantCulture,
                "[0x{0:X8}, 0x{1:X8}, 0x{2:X8}, 0x{3:X8}, 0x{4:X8}, 0x{5:X8}, 0x{6:X8}, 0x{7:X8}]",
                numberArray[7],
                numberArray[6],
                numberArray[5],
                numberArray[4],
                numberArray[3],
                numberArray[2],
                numberArray[1],
                numberArray[0]);

            return debugString;
        }

        /// <summary>
        /// Widening loses no bits: the four words become the low half and the high half is zero.
        /// </summary>
        public static implicit operator TeraUInt256(TeraUInt128 value)
        {
            TeraUInt256 result = new TeraUInt256(value._data1, value._data2, value._data3, value._data4, 0, 0, 0, 0);
            return result;
        }

        /// <summary>
        /// Throws OverflowException unless the high four words are all zero, so the value fits in
        /// 128 bits.
        /// </summary>
        public static explicit operator TeraUInt128(TeraUInt256 value)
        {
            if (!value.IsHigher128Zero())
            {
                throw new OverflowException();
            }

            TeraUInt128 result = new TeraUInt128(value._data1, value._data2, value._data3, value._data4);
            return result;
        }

        public bool IsHigher128Zero()
        {
            return _data5 == 0 && _data6 == 0 && _data7 == 0 && _data8 == 0;
        }

        public bool IsZero()
        {
            return _data1 == 0 && _data2 == 0 && _data3 == 0 && _data4 == 0 && IsHigher128Zero();
        }
    }
}
