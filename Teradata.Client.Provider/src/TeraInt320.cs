/*
 * Implements a fixed-width 320-bit two's-complement integer stored in ten 32-bit words, with
 * _data1 the least significant and the top bit of _data10 as the sign; it serves as the unscaled
 * value of decimal numbers whose precision and scale are changed by multiplying or dividing. The
 * shift, compare, add, subtract, division and multiplication helpers treat the words as an
 * unsigned magnitude. The precision and scaling methods first strip the sign with Negate, then
 * work on the magnitude, then restore the sign. The multiplication helpers throw OverflowException
 * when a product leaves 320 bits, while + and - wrap silently. Mutating methods change only the
 * variable they are called on, not copies passed by value.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.Globalization;
    using System.Threading;
    using Teradata.Client.Provider;

    /// <summary>
    /// IComparable ordering comes from the static CompareTo, which reads every word as unsigned, so
    /// a negative value sorts above every non-negative one; for example -1 (all words 0xFFFFFFFF)
    /// compares greater than 1.
    /// </summary>
    internal struct TeraInt320: IComparable<TeraInt320>
    {
        /// <summary>
        /// Logging tag for this instance; 0 means not yet assigned, and ObjectId replaces it with
        /// the next value of the shared counter on its first read.
        /// </summary>
        int _objectId;

        /// <summary>
        /// Shared by all instances and threads and advanced only through Interlocked.Increment, so
        /// concurrent first reads of ObjectId get distinct numbers.
        /// </summary>
        static int _objectCounter;

        /// <summary>
        /// Least significant word; the value is _data1 + _data2·2^32 + ... + _data10·2^288, taken
        /// modulo 2^320.
        /// </summary>
        uint _data1;

        uint _data2;

        uint _data3;

        uint _data4;

        uint _data5;

        uint _data6;

        uint _data7;

        uint _data8;

        uint _data9;

        /// <summary>
        /// Most significant word; its top bit is the two's-complement sign that IsPositive reads.
        /// </summary>
        uint _data10;

        public int ObjectId
        {
            get
            {
                // Because this is a struct, copies made before the first read each draw their own
                // id, while copies made afterwards share it.
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref _objectCounter);
                }

                return _objectId;
            }
        }

        public uint Data1
        {
            get { return _data1; }
        }

        public uint Data2
        {
            get { return _data2; }
        }

        public uint Data3
        {
            get { return _data3; }
        }

        public uint Data4
        {
            get { return _data4; }
        }

        public uint Data5
        {
            get { return _data5; }
        }

        public uint Data6
        {
            get { return _data6; }
        }

        public uint Data7
        {
            get { return _data7; }
        }

        public uint Data8
        {
            get { return _data8; }
        }

        public uint Data9
        {
            get { return _data9; }
        }

        public uint Data10
        {
            get { return _data10; }
        }

        public bool IsPositive
        {
            // Sign test on bit 31 of the top word: 1u << 31 is 0x80000000, so any top word below
            // it, including zero, counts as non-negative.
            get { return (_data10 < (1u << (sizeof(uint) * 8 - 1))); }
        }

        public ushort Precision
        {
            get
            {
                // CalculatePrecision counts the digits of the magnitude, and a result of 0 is
                // reported as 1, so this property is never below 1.
                ushort precision = CalculatePrecision(this);
                return (ushort)(precision == 0 ? 1 : precision);
            }
        }

        /// <summary>
        /// Words are given least significant first, and the object id starts unassigned.
        /// </summary>
        public TeraInt320(
         uint data1,
         uint data2,
         uint data3,
         uint data4,
         uint data5,
         uint data6,
         uint data7,
         uint data8,
         uint data9,
         uint data10)
        {
            _data1 = data1;
            _data2 = data2;
            _data3 = data3;
            _data4 = data4;
            _data5 = data5;
            _data6 = data6;
            _data7 = data7;
            _data8 = data8;
            _data9 = data9;
            _data10 = data10;
            _objectId = 0;
        }

        /// <summary>
        /// Reads the first ten elements, with input[0] as the least significant word. A shorter
        /// array throws IndexOutOfRangeException, a null array throws NullReferenceException, and
        /// extra elements are ignored.
        /// </summary>
        public TeraInt320(uint[] input)
            : this(input[0], input[1], input[2], input[3], input[4], input[5], input[6], input[7], input[8], input[9])
        {
        }

        /// <summary>
        /// Shift the array by the specified number of bits.
        /// </summary>
        /// <param name="numberOfShift">The shift number of bits.</param>
        public void ShiftRight(uint numberOfShift)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "NumericUtilities", "public UInt32 [] ShiftRight(UInt32 numberOfShift)", 0, "numberOfShift = {0}", numberOfShift);
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", this.ToDebugString());
            // bits are shifted one word at a time
            while (numberOfShift >= 32)
            {
                _data1 = _data2;
                _data2 = _data3;
                _data3 = _data4;
                _data4 = _data5;
                _data5 = _data6;
                _data6 = _data7;
                _data7 = _data8;
                _data8 = _data9;
                _data9 = _data10;
                _data10 = 0;

                numberOfShift -= 32;
            }

            // then bits are shifted one bit at a time
            for (uint index = 0; index < numberOfShift; ++index)
            {
                ShiftRightOne();
            }
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", this.ToDebugString());
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", "public void ShiftRight(UInt32 numberOfShift)", 0, "void");
        }

        /// <summary>
        /// Shift the array by one bit
        /// </summary>
        public void ShiftRightOne()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "NumericUtilities", "public void ShiftRightOne()", 0);
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", this.ToDebugString());

            // Words are updated from the bottom up, so each NumericUtilities.ShiftRightOne call
            // receives its word together with the still-unshifted next-higher word; reversing the
            // order would pass an already-shifted neighbour.
            _data1 = NumericUtilities.ShiftRightOne(_data1, _data2);
            _data2 = NumericUtilities.ShiftRightOne(_data2, _data3);
            _data3 = NumericUtilities.ShiftRightOne(_data3, _data4);
            _data4 = NumericUtilities.ShiftRightOne(_data4, _data5);
            _data5 = NumericUtilities.ShiftRightOne(_data5, _data6);
            _data6 = NumericUtilities.ShiftRightOne(_data6, _data7);
            _data7 = NumericUtilities.ShiftRightOne(_data7, _data8);
            _data8 = NumericUtilities.ShiftRightOne(_data8, _data9);
            _data9 = NumericUtilities.ShiftRightOne(_data9, _data10);
            // The top word shifts in zero, so the sign bit is cleared rather than copied.
            _data10 >>= 1;
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", this.ToDebugString()); 
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", "public void ShiftRightOne()", 0, "void");
        }

        /// <summary>
        /// Shift the array by the specified number of bits.
        /// </summary>
        /// <param name="numberOfShift">The shift number of bits.</param>
        public void ShiftLeft(uint numberOfShift)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "NumericUtilities", "public TeraUInt320 ShiftLeft(UInt32 numberOfShift)", 0, "numberOfShift = {0}", numberOfShift);
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", this.ToDebugString());

            // bits are shifted one word at a time
            while (numberOfShift >= 32)
            {
                _data10 = _data9;
                _data9 = _data8;
                _data8 = _data7;
                _data7 = _data6;
                _data6 = _data5;
                _data5 = _data4;
                _data4 = _data3;
                _data3 = _data2;
                _data2 = _data1;
                _data1 = 0;

                numberOfShift -= 32;
            }

            // then bits are shifted one bit at a time
            for (uint index = 0; index < numberOfShift; ++index)
            {
                ShiftLeftOne();
            }
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", this.ToDebugString()); 
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", "public void ShiftLeft(UInt32 numberOfShift)", 0, "void");
        }

        /// <summary>
        /// Shift the array by one bit
        /// </summary>
        public void ShiftLeftOne()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "NumericUtilities", "public void ShiftLeftOne()", 0);
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", this.ToDebugString());

            // Updated from the top down, so each call receives the unshifted value of the
            // next-lower word.
            _data10 = NumericUtilities.ShiftLeftOne(_data10, _data9);
            _data9 = NumericUtilities.ShiftLeftOne(_data9, _data8);
            _data8 = NumericUtilities.ShiftLeftOne(_data8, _data7);
            _data7 = NumericUtilities.ShiftLeftOne(_data7, _data6);
            _data6 = NumericUtilities.ShiftLeftOne(_data6, _data5);
            _data5 = NumericUtilities.ShiftLeftOne(_data5, _data4);
            _data4 = NumericUtilities.ShiftLeftOne(_data4, _data3);
            _data3 = NumericUtilities.ShiftLeftOne(_data3, _data2);
            _data2 = NumericUtilities.ShiftLeftOne(_data2, _data1);
            // The lowest word has no lower neighbour and simply shifts in zero.
            _data1 <<= 1;
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "components = {0}", this.ToDebugString()); 
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", "public void ShiftLeftOne()", 0, "void");
        }

        /// <summary>
        /// Returns the digit count of the magnitude by binary search over threshold tables in
        /// NumericUtilities: _digits1to19 when the value fits in 64 bits and _digits20to96
        /// otherwise. input is a by-value copy, so the Negate below does not change the caller's
        /// value.
        /// </summary>
        public static byte CalculatePrecision(TeraInt320 input)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "NumericUtilities", "internal static Byte CalculatePrecision(UInt32 [] dataComponents, Boolean positiveOnly)", 0, "dataComponents={0}", input.ToDebugString());

            byte precision;
            if (!input.IsPositive)
            {
                input.Negate();
            }

            // When the upper eight words are zero, the magnitude fits in _data1 and _data2, so a
            // 64-bit comparison is enough.
            if (input._data3 == 0
                && input._data4 == 0
                && input._data5 == 0
                && input._data6 == 0
                && input._data7 == 0
                && input._data8 == 0
                && input._data9 == 0
                && input._data10 == 0)
            {
                // Rebuilds the 64-bit value as _data2·2^32 + _data1.
                ulong data64 = input._data2;
                data64 <<= 32;
                data64 += input._data1;

                int left = 0;
                int right = NumericUtilities._digits1to19.Length - 1;
                int middle = (right + left) / 2;
                // The loop stops when middle equals left, which happens once right - left is 0 or
                // 1. This leaves the value bracketed between two adjacent table indices.
                while (middle > left)
                {
                    if (data64 >= NumericUtilities._digits1to19[middle])
                    {
                        left = middle;
                    }
                    else
                    {
                        right = middle;
                    }

                    middle = (right + left) / 2;
                }

                // The final bracket maps to a digit count as follows: at or above the entry at
                // right gives right + 2; at or above left but below right gives right + 1; below
                // left gives left + 1. For example, with left 3 and right 4, a value at or above
                // entry 3 but below entry 4 gives precision 5.
                if (data64 >= NumericUtilities._digits1to19[left])
                {
                    if (data64 >= NumericUtilities._digits1to19[right])
                    {
                        precision = (byte)(right + 1 + 1);
                    }
                    else
                    {
                        precision = (byte)(right + 1);
                    }
                }
                else
                {
                    precision = (byte)(left + 1);
                }
            }
            else
            {
                // Same search over the wider table, using the 320-bit >= operator. That operator
                // compares words as unsigned, which matches the magnitude produced above.
                int left = 0;
                int right = NumericUtilities._digits20to96.Length - 1;
                int middle = (right + left) / 2;
                // Ends when left and right are adjacent or equal; this search tests that gap
                // directly instead of comparing middle with left.
                while (right - left > 1)
                {
                    if (input >= NumericUtilities._digits20to96[middle])
                    {
                        left = middle;
                    }
                    else
                    {
                        right = middle;
                    }

                    middle = (right + left) / 2;
                }

                // Digit counts here start at 20: at or above right gives right + 21; between left
                // and right gives right + 20; below left gives left + 20. With left 0 and right 1,
                // a value at or above entry 0 but below entry 1 gives 21.
                if (input >= NumericUtilities._digits20to96[left])
                {
                    if (input >= NumericUtilities._digits20to96[right])
                    {
                        precision = (byte)(right + 1 + 20);
                    }
                    else
                    {
                        precision = (byte)(right + 20);
                    }
                }
                else
                {
                    precision = (byte)(left + 20);
                }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "NumericUtilities", "internal static Byte CalculatePrecision(UInt32 [] dataComponents, Boolean positiveOnly)", 0, "result = {0}", precision); return precision;
        }

        /// <summary>
        /// Divides the target by the specified number and returns the
        /// quotient.
        /// </summary>
        /// <param name="target">The dividend.</param>
        /// <param name="divisor">The divisor value.</param>
        /// <param name="remainder">The remainder of the division.</param>
        /// <returns>The quotient.</returns>
        public static TeraInt320 DivideByUInt64(TeraInt320 target, ulong divisor, out ulong remainder)
        {
            // target is divided as an unsigned 320-bit number, so callers with a negative value,
            // such as PowerOf10, negate it first.
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TeraUInt160", "public UInt64 DivideByUInt64(UInt64 divisor)", 0, "divisor = {0}", divisor);

            if (divisor == 0)
            {
                throw UtlTrace.TraceException(new DivideByZeroException());
            }

            // Working copy of the words with index 0 least significant; the loop overwrites each
            // word with its quotient word.
            uint[] result = new uint[] {
                target._data1,
                target._data2,
                target._data3,
                target._data4,
                target._data5,
                target._data6,
                target._data7,
                target._data8,
                target._data9,
                target._data10 };

            ulong remain = 0;
            // 2^32, the weight of one word relative to the next lower one.
            ulong baseValue = (((ulong)0x1) << 32);


            for (int index = result.Length - 1; index >= 0; index--)
            {
                // Long division by one 64-bit divisor, working from the most significant word
                // down. Each step divides remain * 2^32 plus the next word, in 128 bits so that a
                // divisor above 2^32 cannot overflow it.
                UInt128 temp = ((UInt128)remain * baseValue) + result[index];
                UInt128 quotient = temp / divisor;
                // The cast loses no bits: remain is below divisor, so temp is below divisor·2^32
                // and every quotient word is below 2^32. Example: 100 / 7 leaves the nine upper
                // words at 0 with remain 0, then the lowest step gives quotient word 14 and remain
                // 2.
                result[index] = (uint)quotient;
                remain = (ulong)(temp % divisor);
            }

            TeraInt320 resultObj = new TeraInt320(result);
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", "public UInt64 DivideByUInt64(UInt64 divisor)", 0, "return value = {0}, remainder = {1}", resultObj.ToDebugString(), remain);
            // The out remainder is set only on success, since a zero divisor throws before the
            // loop.
            remainder = remain;
            return resultObj;
        }

        /// <summary>
        /// Multiplies the target with the specified operand and returns 
        /// the result.
        /// </summary>
        /// <param name="target">The value to multiply.</param>
        /// <param name="operand">The specified operand.</param>
        public static TeraInt320 MultiplyUInt32(TeraInt320 target, UInt32 operand)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TeraUInt160", "internal void MultiplyUInt32(TeraUInt32 target, UInt32 operand)", 0, "operand = {0}", operand);

            // pre carries the high 32 bits of each word product into the next word up.
            ulong pre = 0;
            ulong current;
            ulong multi;

            uint[] result = new uint[] {
                target._data1,
                target._data2,
                target._data3,
                target._data4,
                target._data5,
                target._data6,
                target._data7,
                target._data8,
                target._data9,
                target._data10 };


            int index = 0;
            for (; index < result.Length; ++index)
            {
                // operand·word + carry is at most (2^32-1)^2 + (2^32-1) = 2^64 - 2^32, so the
                // ulong sum cannot overflow. Example: a low word of 0x80000000 times 2 gives
                // 0x100000000, which stores 0 and carries 1 into the next word.
                multi = ((ulong)operand) * result[index];
                current = pre + multi;
                result[index] = (uint)(current);
                pre = current >> 32;
            }

            // A carry left over after the tenth word means the product needs more than 320 bits.
            // Words are multiplied as an unsigned magnitude, so callers pass non-negative values.
            if (pre != 0)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumerics_ArithmeticOpsOverflow", "Multiply")));
            }

            TeraInt320 resultObj = new TeraInt320(result);
            
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", "internal void MultiplyUInt32(UInt32 operand)", 0, "return value = {0}", resultObj.ToDebugString());
            
            return resultObj;
        }

        /// <summary>
        /// True when the upper five words are zero, which is the form a non-negative value takes
        /// when it fits in 160 bits.
        /// </summary>
        public bool IsHigher160Zero()
        {
            return _data6 == 0 &&
                _data7 == 0 &&
                _data8 == 0 &&
                _data9 == 0 &&
                _data10 == 0;
        }

        /// <summary>
        /// True when the upper five words are all ones, which is the sign extension of a negative
        /// value that fits in 160 bits; the TeraInt160 conversion uses it.
        /// </summary>
        public bool IsHigher160Negative()
        {
            return _data6 == uint.MaxValue &&
                _data7 == uint.MaxValue &&
                _data8 == uint.MaxValue &&
                _data9 == uint.MaxValue &&
                _data10 == uint.MaxValue;
        }

        /// <summary>
        /// Two's complement has a single zero pattern, so this is true only when all ten words are
        /// zero.
        /// </summary>
        public bool IsZero()
        {
            return _data1 == 0
                   && _data2 == 0
                   && _data3 == 0
                   && _data4 == 0
                   && _data5 == 0 && IsHigher160Zero();
        }

        /// <summary>
        /// Compares this instance to a specified integer and returns an 
        /// indication of their relative values.
        /// <returns>-1 if this instance is less than value, 0 if this instance 
        /// is the same as value, and 1 if this instance is greater than value.</returns>
        /// </summary>
        public int CompareTo(TeraInt320 operand)
        {
            // Delegates to the static CompareTo, so the ordering is unsigned word by word. Reading
            // ObjectId here can assign this instance an id as a side effect.
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TeraUInt320", "public Int32 CompareTo(TeraUInt320 other)", this.ObjectId, operand.ToDebugString());
            int result = CompareTo(this, operand);
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt320", "public Int32 CompareTo(TeraUInt320 other)", this.ObjectId, "result = {0}", 0);
            return result;
        }

        /// <summary>
        /// Multiply two 320 bit integers together and get a 320 bit result
        /// </summary>
        /// <param name="left">The left operand</param>
        /// <param name="right">The right operand</param>
        /// <returns>The multiplication result</returns>
        public static TeraInt320 Multiply320BitInteger(TeraInt320 left, TeraInt320 right)
        {
            // With left = H1·2^160 + L1 and right = H2·2^160 + L2, the product is L1L2 + (H1L2 +
            // H2L1)·2^160 + H1H2·2^320. Only the terms below 2^320 are kept, and any part that
            // would reach beyond raises OverflowException; both operands are treated as unsigned
            // magnitudes.
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TeraUInt160", "public static TeraUInt320 Multiply256BitInteger(TeraUInt320 left, TeraUInt320 right)", 0);
            Logger.Instance?.LogDebug(LogComponent.TdTypes, left.ToDebugString());
            Logger.Instance?.LogDebug(LogComponent.TdTypes, right.ToDebugString());

            // Each operand is split into 160-bit halves: the low half from words 1 to 5 and the
            // high half from words 6 to 10.
            TeraInt160 lower1 = new TeraInt160(left._data1, left._data2, left._data3, left._data4, left._data5);
            TeraInt160 higher1 = new TeraInt160(left._data6, left._data7, left._data8, left._data9, left._data10);
            TeraInt160 lower2 = new TeraInt160(right._data1, right._data2, right._data3, right._data4, right._data5);
            TeraInt160 higher2 = new TeraInt160(right._data6, right._data7, right._data8, right._data9, right._data10);

            TeraInt320 result1 = TeraInt160.Multiply160BitInteger(lower2, lower1);
            TeraInt320 result2 = TeraInt160.Multiply160BitInteger(higher1, lower2);
            TeraInt320 result3 = TeraInt160.Multiply160BitInteger(higher2, lower1);
            TeraInt320 result4 = TeraInt160.Multiply160BitInteger(higher2, higher1);

            // H1H2 lies entirely at or above bit 320, so it must be zero. Each cross product is
            // shifted up by 160 bits, so its own upper 160 bits must be zero.
            if (!result2.IsHigher160Zero() || !result3.IsHigher160Zero() || !result4.IsZero())
            {
                throw new OverflowException();
            }

            // The low 160 bits of the result are exactly the low half of L1L2, because no other
            // term contributes below bit 160.
            TeraInt320 result = new TeraInt320()
            {
                _data1 = result1._data1,
                _data2 = result1._data2,
                _data3 = result1._data3,
                _data4 = result1._data4,
                _data5 = result1._data5
            };

            // The high half of the result is the high half of L1L2 plus the low halves of H1L2 and
            // H2L1, summed in 160 bits. Casting result2 and result3 succeeds because their upper
            // halves were already checked to be zero, which also makes them non-negative.
            TeraInt160 tempResult1 = new TeraInt160(result1._data6, result1._data7, result1._data8, result1._data9, result1._data10);
            TeraInt160 tempResult2 = (TeraInt160)result2;
            TeraInt160 tempResult3 = (TeraInt160)result3;

            TeraInt160 tempResult = tempResult1 + tempResult2;
            // A carry out of the 160-bit addition would leave the sum below tempResult1, so that
            // case is reported as overflow; the same test against tempResult3 follows the second
            // addition.
            if (!(tempResult >= tempResult1))
            {
                throw new OverflowException();
            }

            tempResult += tempResult3;
            if (!(tempResult >= tempResult3))
            {
                throw new OverflowException();
            }
            result._data6 = tempResult.Data1;
            result._data7 = tempResult.Data2;
            result._data8 = tempResult.Data3;
            result._data9 = tempResult.Data4;
            result._data10 = tempResult.Data5;
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", "public static TeraUInt320 Multiply320BitInteger(TeraUInt320 left, TeraUInt320 right)", 0, result.ToDebugString());
            return result;
        }

        /// <summary>
        /// Multiplies this value in place by NumericUtilities.GetScaleFactor(precisionIncrease). It
        /// works on the magnitude so the unsigned Multiply320BitInteger applies, then restores the
        /// sign on the product.
        /// </summary>
        public void IncreasePrecision(uint precisionIncrease)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TeraUInt320", "public void IncreasePrecision(UInt32 precisionIncrease)", this.ObjectId, "precisionIncrease = {0}", precisionIncrease);
            bool isPositive = IsPositive;
            if (!isPositive)
            {
                Negate();
            }

            TeraInt320 scaleFactor = NumericUtilities.GetScaleFactor((int)precisionIncrease);
            TeraInt320 result = Multiply320BitInteger(scaleFactor, this);

            if (!isPositive)
            {
                result.Negate();
            }

            // Copied back word by word; _objectId is left untouched, so the logging id survives
            // the update.
            _data1 = result._data1;
            _data2 = result._data2;
            _data3 = result._data3;
            _data4 = result._data4;
            _data5 = result._data5;
            _data6 = result._data6;
            _data7 = result._data7;
            _data8 = result._data8;
            _data9 = result._data9;
            _data10 = result._data10;
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "result = {0}", result.ToDebugString());
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", "public void IncreasePrecision(UInt32 precisionIncrease)", this.ObjectId, "void");
        }

        /// <summary>
        /// Divides this value in place by GetScaleFactor(position), rounding on the magnitude and
        /// then restoring the sign, so rounding is symmetric about zero. position 0 returns at once
        /// with no change. When truncate is true the remainder is dropped. Otherwise AwayFromZero
        /// rounds up when the remainder reaches the half border, and ToEven rounds up above the
        /// border, or at it when the quotient is odd. Any other mode leaves the truncated quotient.
        /// </summary>
        public void ReducePrecision(ushort position, bool truncate, MidpointRounding mode)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TeraUInt160", "public void ReducePrecision(UInt32 position, Boolean truncate, MidpointRounding mode)", 0, "position = {0}, truncate = {1}, mode = {2}", position, truncate, mode);
            if (position == 0)
            {
                return;
            }

            bool isPositive = IsPositive;

            if (!isPositive)
            {
                Negate();
            }

            TeraInt320 scaleFactor = NumericUtilities.GetScaleFactor(position);
            TeraInt320 result, remain;
            result = TeraInt320.Divide(this, scaleFactor, out remain);

            // The half border is 5 for one digit; for a position n of 2 or more it is 5 times
            // GetScaleFactor(n - 1).
            TeraInt320 halfUpBorder = new TeraInt320(5, 0, 0, 0, 0, 0, 0, 0, 0, 0);
            if (position >= 2)
            {
                scaleFactor = NumericUtilities.GetScaleFactor(position - 1);
                halfUpBorder = TeraInt320.Multiply320BitInteger(halfUpBorder, scaleFactor);
            }

            // Both the remainder and the border are non-negative magnitudes here, so the unsigned
            // comparison orders them numerically.
            if (!truncate
                && remain >= halfUpBorder)
            {
                if (mode == MidpointRounding.AwayFromZero)
                {
                    result.IncreaseByOne();
                }
                else if (mode == MidpointRounding.ToEven)
                {
                    // An exact tie (compare 0) rounds up only when the quotient's lowest bit is 1:
                    // quotient 12 with a tie stays 12, while quotient 13 becomes 14. Checking
                    // _data1 is enough because parity is the lowest bit.
                    int compare = CompareTo(remain, halfUpBorder);
                    if (compare == 0 && result._data1 % 2 > 0)
                    {
                        result.IncreaseByOne();
                    }
                    else if (compare > 0)
                    {
                        result.IncreaseByOne();
                    }
                }
            }

            // The sign is restored after rounding, so under AwayFromZero a negative value moves
            // further from zero just as a positive one does.
            if (!isPositive)
            {
                result.Negate();
            }

            _data1 = result._data1;
            _data2 = result._data2;
            _data3 = result._data3;
            _data4 = result._data4;
            _data5 = result._data5;
            _data6 = result._data6;
            _data7 = result._data7;
            _data8 = result._data8;
            _data9 = result._data9;
            _data10 = result._data10;
            Logger.Instance?.LogDebug(LogComponent.TdTypes, "result = {0}", result.ToDebugString());
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", "public void ReducePrecision(UInt32 position, Boolean truncate, MidpointRounding mode)", this.ObjectId, "void");
        }

        /// <summary>
        /// Rescales an unscaled decimal value by digits places, multiplying for positive digits and
        /// dividing with optional rounding for negative ones. It reports the new declared precision
        /// and scale through the out parameters after checking them against maxPrecision and
        /// maxScale.
        /// </summary>
        public static TeraInt320 AdjustDecimal(
            TeraInt320 input,
            sbyte inputPrecision,
            sbyte inputScale,
            byte maxPrecision,
            byte maxScale,
            Int32 digits,
            bool round,
            out sbyte newPrecision,
            out sbyte newScale)
        {
            newPrecision = 0;
            newScale = 0;

            // digits 0 returns input unchanged, with both out values left at 0 rather than set to
            // the input's precision and scale.
            if (digits == 0)
            {
                return input;
            }

            Int32 newTypeScale;
            Int32 newTypePrecision;

            // Zero needs no arithmetic, only the metadata. The scale inputScale + digits is
            // checked against maxScale and against 0. The precision inputPrecision + digits is
            // clamped so 0 becomes 1 and anything above maxPrecision becomes maxPrecision.
            // Example: precision 1, scale 1 and digits -1 give scale 0 and precision 1.
            if (input.IsZero())
            {
                newTypeScale = inputScale + digits;

                if (newTypeScale > maxScale)
                {
                    throw UtlTrace.TraceException(new System.OverflowException(StringTable.Instance.GetString("TdNumerics_AdjustScaleOverflow", digits)));
                }

                if (newTypeScale < 0)
                {
                    throw UtlTrace.TraceException(new TdException("TdNumericsBadTruncation"));
                }

                newTypePrecision = inputPrecision + digits;
                if (newTypePrecision == 0)
                {
                    newTypePrecision = 1;
                }
                else if (newTypePrecision > maxPrecision)
                {
                    newTypePrecision = maxPrecision;
                }

                newPrecision = (sbyte)newTypePrecision;
                newScale = (sbyte)newTypeScale;

                return (TeraInt320)new TeraInt160(0, 0, 0, 0, 0);
            }

            // The overflow test uses the larger of the value's actual digit count and inputScale,
            // so a value with fewer digits than its scale still reserves room for that scale.
            // Example: digits 2 on a 3-digit value with scale 5 is checked as 5 + 2 against
            // maxPrecision.
            byte temp = (byte)input.Precision;
            temp = temp > inputScale ? temp : (byte)inputScale;
            if ((temp + digits > maxPrecision) || (inputScale + digits > maxScale))
            {
                throw UtlTrace.TraceException(new System.OverflowException(StringTable.Instance.GetString("TdNumerics_AdjustScaleOverflow", digits)));
            }

            // A negative new scale means more digits would be removed than the scale holds.
            newTypeScale = (sbyte)(inputScale + digits);
            if (newTypeScale < 0)
            {
                throw UtlTrace.TraceException(new TdException("TdNumericsBadTruncation"));
            }

            // A value already at maxPrecision keeps that precision when scaled up. Otherwise the
            // precision moves by digits and is clamped as in the zero case. Example: precision 5,
            // scale 2 and digits -1 give precision 4 and scale 1.
            if (inputPrecision == maxPrecision && digits > 0)
            {
                newTypePrecision = inputPrecision;
            }
            else
            {
                newTypePrecision = (sbyte)(inputPrecision + digits);
                if (newTypePrecision == 0)
                {
                    newTypePrecision = 1;
                }
                else if (newTypePrecision > maxPrecision)
                {
                    newTypePrecision = maxPrecision;
                }
            }

            // Size of the shift; the sign of digits chooses between multiplying and dividing.
            UInt16 changeFactor = (UInt16)Math.Abs(digits);
            // tInput is a copy, so the in-place scaling below leaves input untouched.
            TeraInt320 tInput = input;
            if (digits > 0)
            {
                tInput.IncreasePrecision(changeFactor);
            }
            else
            {
                // Scaling down rounds half away from zero unless round is false, in which case the
                // dropped digits are truncated.
                tInput.ReducePrecision(changeFactor, !round, MidpointRounding.AwayFromZero);
            }

            newPrecision = (sbyte)newTypePrecision;
            newScale = (sbyte)newTypeScale;

            return tInput;
        }

        /// <summary>
        /// Multiplies or divides by 10 exponent times on the magnitude, then restores the sign.
        /// Division truncates toward zero, and multiplication throws on overflow. When exponent is
        /// 0 the result is target.
        /// </summary>
        public static TeraInt320 PowerOf10(TeraInt320 target, Int32 exponent)
        {
            // The multiply and divide helpers treat words as unsigned, so the sign is stripped
            // here and restored at the end. Example: -25 with exponent -1 becomes 25, then 2, then
            // -2, truncating toward zero rather than down to -3.
            Boolean isPositive = true;
            TeraInt320 temp = target;
            if (!target.IsPositive)
            {
                isPositive = false;
                temp.Negate();
            }

            // process exponent zero case
            if (exponent == 0)
            {
                 var ResultExp0 = target; 
                return ResultExp0;
            }

            if (exponent > 0)
            {
                // One MultiplyUInt32 by 10 per step, so overflow is detected at the step whose
                // carry leaves the top word.
                for (int index = 0; index < exponent; ++index)
                {
                    temp = MultiplyUInt32(temp, 10);
                }
            }
            else
            {
                // Each step's remainder is discarded, which is what makes the result truncate.
                for (int index = 0; index < Math.Abs(exponent); ++index)
                {
                    ulong remain;
                    temp = DivideByUInt64(temp, 10, out remain);
                }
            }

            if (!isPositive)
            {
                temp.Negate();
            }

            return temp;
        }

        /// <summary>
        /// Formats the ten words as hexadecimal for trace output, least significant word first,
        /// which is the reverse of the usual written order.
        /// </summary>
        public string ToDebugString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "[0x{0:X8}]  [0x{1:X8}]  [0x{2:X8}]  [0x{3:X8}]  [0x{4:X8}]  " +
                "[0x{5:X8}]  [0x{6:X8}]  [0x{7:X8}]  [0x{8:X8}]  [0x{9:X8}]",
                _data1, _data2, _data3, _data4, _data5, _data6, _data7, _data8, _data9, _data10);
        }

        /// <summary>
        /// Orders two values by the first differing word, from the most significant down, reading
        /// each word as unsigned. This is unsigned 320-bit ordering, so a value with the sign bit
        /// set compares above any value with it clear. Only the sign of diff is used, and
        /// subtracting two uints in a long cannot overflow.
        /// </summary>
        public static int CompareTo(TeraInt320 target, TeraInt320 operand)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "NumericUtilities", "public Int32 CompareTo(UInt32 [] target, UInt32 [] operand)", 0, target.ToDebugString(), operand.ToDebugString());
            long diff = 0;
            if (target.Data10 != operand.Data10)
            {
                diff = (long)target.Data10 - operand.Data10;
            }
            else if (target.Data9 != operand.Data9)
            {
                diff = (long)target.Data9 - operand.Data9;
            }
            else if (target.Data8 != operand.Data8)
            {
                diff = (long)target.Data8 - operand.Data8;
            }
            else if (target.Data7 != operand.Data7)
            {
                diff = (long)target.Data7 - operand.Data7;
            }
            else if (target.Data6 != operand.Data6)
            {
                diff = (long)target.Data6 - operand.Data6;
            }
            else if (target.Data5 != operand.Data5)
            {
                diff = (long)target.Data5 - operand.Data5;
            }
            else if (target.Data4 != operand.Data4)
            {
                diff = (long)target.Data4 - operand.Data4;
            }
            else if (target.Data3 != operand.Data3)
            {
                diff = (long)target.Data3 - operand.Data3;
            }
            else if (target.Data2 != operand.Data2)
            {
                diff = (long)target.Data2 - operand.Data2;
            }
            else if (target.Data1 != operand.Data1)
            {
                diff = (long)target.Data1 - operand.Data1;
            }
            int result;
            if (diff == 0)
            {
                result = 0;
            }
            else
            {
                result = diff > 0 ? 1 : -1;
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", "public Int32 CompareTo(TeraUInt160 other)", 0, "result = {0}", 0);
            return result;
        }

        /// <summary>
        /// Compare the left and right operand to see if left operand is larger or equal to the right operand
        /// </summary>
        /// <param name="left">The left operand</param>
        /// <param name="right">The right operand</param>
        /// <returns>Flag indicates if left operand is larger or equal to the right one</returns>
        public static bool operator >=(TeraInt320 left, TeraInt320 right)
        {
            // Unsigned because it goes through CompareTo; Divide and ReducePrecision rely on it
            // with non-negative operands.
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TeraUInt320", "public static Boolean operator >= (TeraUInt320 left, TeraUInt320 right)", 0);
            Logger.Instance?.LogDebug(LogComponent.TdTypes, left.ToDebugString());
            Logger.Instance?.LogDebug(LogComponent.TdTypes, right.ToDebugString());
            bool result = CompareTo(left, right) >= 0;
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt320", "public static Boolean operator >= (TeraUInt320 left, TeraUInt320 right)", 0, "result = {0}", result);
            return result;
        }

        public static bool operator <=(TeraInt320 left, TeraInt320 right)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TeraUInt320", "public static Boolean operator <=(TeraUInt320 left, TeraUInt320 right)", 0, "left={0}, right={1}", left, right);
            // Also unsigned, through CompareTo.
            bool result = CompareTo(left, right) <= 0;
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInit320", "public static Boolean operator <=(TeraUInit320 left, TeraUInit320 right)", 0, "result = {0}", result);
            return result;
        }

        public static TeraInt320 operator -(TeraInt320 left, TeraInt320 right)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TeraUInit320", "public static TeraUInit320 operator -(TeraUInit320 left, TeraUInit320 right)", 0, "left={0}, right={1}", left, right);
            // Wrapping two's-complement subtraction; a result outside the 320-bit range is not
            // reported.
            TeraInt320 result = SubtractComponents(left, right);
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt320", "public static TeraUInt320 operator -(TeraUInt320 left, TeraUInt320 right)", 0, "result = {0}", result.ToDebugString());
            return result;
        }

        public static TeraInt320 operator +(TeraInt320 left, TeraInt320 right)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TeraUInt320", "public static TeraUInt320 operator +(TeraUInt320 left, TeraUInt320 right)", 0, "left={0}, right={1}", left, right);
            // Wrapping addition; a carry out of the top word is discarded.
            var result = AddComponents(left, right);
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt320", "public static TeraUInt320 operator +(TeraUInt320 left, TeraUInt320 right)", 0, "result = {0}", result);
            return result;
        }
        /// <summary>
        /// Subtracts word by word from the least significant up, passing each borrow to the next
        /// word through NumericUtilities.SubtractComponents; the result is taken modulo 2^320.
        /// </summary>
        public static TeraInt320 SubtractComponents(TeraInt320 left, TeraInt320 right)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TeraUInt160", "public static TeraInt320 SubtractComponents(TeraInt320 left, TeraInt320 right)", 0, "left = {0}, right = {1}", left.ToDebugString(), right.ToDebugString());

            uint[] container = new uint[10];
            uint temp = 0;
            uint topBorrow;

            // For the lowest word, a borrow happened exactly when the wrapped difference exceeds
            // left: 5 - 7 wraps to 0xFFFFFFFE, which is above 5, so temp becomes 1.
            container[0] = left._data1 - right._data1;
            if (container[0] > left._data1)
            {
                temp = 1;
            }

            container[1] = NumericUtilities.SubtractComponents(left._data2, right._data2, temp, out temp);
            container[2] = NumericUtilities.SubtractComponents(left._data3, right._data3, temp, out temp);
            container[3] = NumericUtilities.SubtractComponents(left._data4, right._data4, temp, out temp);
            container[4] = NumericUtilities.SubtractComponents(left._data5, right._data5, temp, out temp);
            container[5] = NumericUtilities.SubtractComponents(left._data6, right._data6, temp, out temp);
            container[6] = NumericUtilities.SubtractComponents(left._data7, right._data7, temp, out temp);
            container[7] = NumericUtilities.SubtractComponents(left._data8, right._data8, temp, out temp);
            container[8] = NumericUtilities.SubtractComponents(left._data9, right._data9, temp, out temp);
            container[9] = NumericUtilities.SubtractComponents(left._data10, right._data10, temp, out topBorrow);

            // The final top word is left minus the incoming borrow minus right, with uint
            // wraparound and no borrow out of the top.
            container[9] = left._data10 - (uint)temp;
            container[9] = container[9] - right._data10;

            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "NumericUtiliies", " public static TeraInt320 SubtractComponents(TeraInt320 left, TeraInt320 right)", 0, "result = {0}", NumericUtilities.ToDebugString(container));
            return new TeraInt320(container);
        }

        /// <summary>
        /// Adds word by word with carry, from the least significant up; the result is taken modulo
        /// 2^320.
        /// </summary>
        public static TeraInt320 AddComponents(TeraInt320 left, TeraInt320 right)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "NumericUtilities", "public static TeraInt320 AddComponents(TeraInt320 left, TeraInt320 right)", 0, "left = {0}, right = {1}", left.ToDebugString(), right.ToDebugString());
            uint[] container = new uint[10];
            uint pre = 0;
            uint cur = 0;

            // For the lowest word, a wrapped sum is smaller than left: 0xFFFFFFFF + 2 = 1, which
            // is below 0xFFFFFFFF, so pre becomes 1.
            container[0] = left._data1 + right._data1;
            if (container[0] < left._data1)
            {
                pre = 1;
            }

            container[1] = NumericUtilities.AddComponents(left._data2, right._data2, pre, out cur);
            pre = cur;
            container[2] = NumericUtilities.AddComponents(left._data3, right._data3, pre, out cur);
            pre = cur;
            container[3] = NumericUtilities.AddComponents(left._data4, right._data4, pre, out cur);
            pre = cur;
            container[4] = NumericUtilities.AddComponents(left._data5, right._data5, pre, out cur);
            pre = cur;
            container[5] = NumericUtilities.AddComponents(left._data6, right._data6, pre, out cur);
            pre = cur;
            container[6] = NumericUtilities.AddComponents(left._data7, right._data7, pre, out cur);
            pre = cur;
            container[7] = NumericUtilities.AddComponents(left._data8, right._data8, pre, out cur);
            pre = cur;
            container[8] = NumericUtilities.AddComponents(left._data9, right._data9, pre, out cur);
            pre = cur;

            // The top word adds the final carry with wraparound, and any carry out of it is lost.
            container[9] = left._data10 + right._data10;

            container[9] += pre;
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "NumericUtilities", "public static TeraInt320 AddComponents(TeraInt320 left, TeraInt320 right)", 0, "result = {0}", NumericUtilities.ToDebugString(container));
            return new TeraInt320(container);
        }

        /// <summary>
        /// Adds one with ripple carry: each word is incremented only if every lower word wrapped to
        /// zero. All ones, which is -1, becomes zero.
        /// </summary>
        public void IncreaseByOne()
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TeraUInt320", "public void IncreaseByOne()", 0, "input = {0}", ToDebugString());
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
                        if (_data4 == 0)
                        {
                            _data5++;
                            if (_data5 == 0)
                            {
                                _data6++;
                                if (_data6 == 0)
                                {
                                    _data7++;
                                    if (_data7 == 0)
                                    {
                                        _data8++;
                                        if (_data8 == 0)
                                        {
                                            _data9++;
                                            if (_data9 == 0)
                                            {
                                                _data10++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } 
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt320", "public void IncreaseByOne()", 0, "void");
        }

        /// <summary>
        /// Two's-complement negation: every word is inverted and then one is added. Example: 1
        /// becomes all ones, which is -1, and -1 becomes 1.
        /// </summary>
        public void Negate()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, "NumericUtilities", "public static UINt32 [] Negate(UInt32 [] input)", 0, "value = {0}", ToDebugString());
            this._data1 = ~this._data1;
            this._data2 = ~this._data2;
            this._data3 = ~this._data3;
            this._data4 = ~this._data4;
            this._data5 = ~this._data5;
            this._data6 = ~this._data6;
            this._data7 = ~this._data7;
            this._data8 = ~this._data8;
            this._data9 = ~this._data9;
            this._data10 = ~this._data10;
            this.IncreaseByOne();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, "NumericUtilities", "public static UInt32 [] Negate(UInt32 [] dataComponents)", 0, "return value = {0}", this.ToDebugString());
        }

        public static TeraInt320 Divide(TeraInt320 enumerator, TeraInt320 denominator, out TeraInt320 remainder)
        {
            // Unsigned binary long division returning quotient and remainder, so callers pass
            // magnitudes. enumerator is a by-value copy, so shifting it does not affect the
            // caller.
            Logger.Instance?.LogTraceCallEnter(LogComponent.TdTypes, "TeraUInt320", "public static TeraUInt320 Divide(TeraUInt320 enumerator, TeraUInt320 denominator, out TeraUInt320 remain)", 0, "enumerator={0}, denominator={1}", enumerator, denominator);

            // numBit counts the bits consumed: first the leading zero bits skipped, then each bit
            // brought down. The loops end when it reaches 320.
            uint numBit = 0;
            TeraInt320 quotient = new TeraInt320();
            TeraInt320 remain = new TeraInt320();

            // A zero dividend is shifted here ten times, reaching 320 and leaving both quotient
            // and remainder zero.
            while (enumerator._data10 == 0 && numBit < 320)
            {
                // shift the enumerator to left quickly by 32 bits
                enumerator.ShiftLeft(32);
                numBit += 32;
            }

            // Moves the highest set bit up to bit 319, which is bit 31 of _data10, so the main
            // loop starts at the first significant bit.
            while (enumerator._data10 <= Int32.MaxValue && numBit < 320)
            {
                // shift the enumerator bit by bit
                enumerator.ShiftLeftOne();
                numBit++;
            }

            // Each step brings the next dividend bit into the remainder and sets the next quotient
            // bit when the denominator fits. Example: 13 / 4 skips 316 leading zeros; bits 1, 1,
            // 0, 1 then give remainders 1, 3, 6-4 = 2 and 5-4 = 1, with quotient bits 0, 0, 1, 1,
            // so the quotient is 3 and the remainder 1.
            while (numBit < 320)
            {
                remain.ShiftLeftOne();
                // The dividend's top bit is tested before the dividend shifts, and it fills the
                // low bit that the remainder's shift just cleared.
                if (enumerator._data10 > Int32.MaxValue)
                {
                    remain._data1++;
                }

                // shift the first one to remainder, left by 1 bit
                enumerator.ShiftLeftOne();
                if (remain >= denominator)
                {
                    remain = remain - denominator;
                    quotient.ShiftLeftOne();
                    quotient._data1++;
                }
                else
                {
                    quotient.ShiftLeftOne();
                }

                numBit++;
            }

            remainder = remain;
            Logger.Instance?.LogDebug(LogComponent.TdTypes, quotient.ToDebugString());
            Logger.Instance?.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt320", "public static TeraUInt320 Divide(TeraUInt320 enumerator, TeraUInt320 denominator, out TeraUInt320 remain)", 0, "remainder={0} ", remainder);

            return quotient;
        }


        /// <summary>
        /// Narrows to 160 bits only when the upper five words are a pure sign extension: zeros for
        /// a non-negative value, all ones for a negative one. Anything else throws
        /// OverflowException, and the low five words are kept as they are.
        /// </summary>
        public static explicit operator TeraInt160(TeraInt320 input)
        {
            if (input.IsPositive)
            {
                if (!input.IsHigher160Zero())
                {
                    // overflow.
                    throw new System.OverflowException();
                }
            }
            else if (!input.IsHigher160Negative())
            {
                throw new OverflowException();
            }

            return new TeraInt160(input.Data1, input.Data2, input.Data3, input.Data4, input.Data5);
        }
    }
}
