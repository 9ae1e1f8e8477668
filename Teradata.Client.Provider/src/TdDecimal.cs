using System;
using System.Text;
using System.Globalization;
using System.Data.SqlTypes;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents a Teradata DECIMAL value of up to 38 digits. The value is held as an unscaled
    /// two's complement integer (four 32-bit words, sign extended into a fifth) together with
    /// its precision (total number of digits) and scale (number of digits after the decimal
    /// point). For example 123.45 is the integer 12345 with precision 5 and scale 2.
    /// </summary>
    [Serializable]
    [XmlSchemaProvider("GetXmlSchema")]
    public struct TdDecimal : IComparable<TdDecimal>, IComparable, INullable, IXmlSerializable, IFormattable, IConvertible, IEquatable<TdDecimal>
    {
        private int _objectId;
        private static int _objectCounter = 0;
        /// <summary>
        /// The unscaled value. Only the four low words carry digits; Data5 is the sign extension
        /// of Data4, so the TeraInt160 arithmetic sees the correct sign.
        /// </summary>
        internal TeraInt160 _dataComponents;
        private byte _precision;
        private byte _scale;
        private bool _isNull;

        /// <summary>
        /// A TdDecimal uses four 32-bit words (128 bits) for its unscaled value.
        /// </summary>
        internal const byte MaxNumberComponents = 4;
        /// <summary>
        /// The maximum number of digits of a Teradata DECIMAL.
        /// </summary>
        public const byte MaxPrecision = 38;
        /// <summary>
        /// The maximum number of digits after the decimal point.
        /// </summary>
        public const byte MaxScale = 38;

        /// <summary>
        /// 99999999999999999999999999999999999999 (38 nines), precision 38, scale 0.
        /// </summary>
        public static readonly TdDecimal MaxValue = new TdDecimal(0xFFFFFFFF, 160047679, 1518781562, 1262177448, MaxPrecision, 0);
        /// <summary>
        /// -99999999999999999999999999999999999999, precision 38, scale 0.
        /// </summary>
        public static readonly TdDecimal MinValue = new TdDecimal(1, 4134919616, 2776185733, 3032789847, MaxPrecision, 0);
        /// <summary>
        /// Represents the null value. default(TdDecimal) is zero, not null.
        /// </summary>
        public static readonly TdDecimal Null = new TdDecimal(true, 1, 0);

        #region Constructors

        /// <summary>
        /// Creates a zero or null value with the given precision and scale. Used for the null value
        /// of a column, which keeps the column's precision and scale.
        /// </summary>
        internal TdDecimal(bool isNull, byte precision, byte scale)
        {
            _dataComponents = new TeraInt160(0, 0, 0, 0, 0);
            _precision = precision;
            _scale = scale;
            _isNull = isNull;
            _objectId = 0;
        }

        /// <summary>
        /// Creates a TdDecimal from the four words of a 128-bit two's complement unscaled value,
        /// least significant first, with the given precision and scale.
        /// </summary>
        internal TdDecimal(uint data1, uint data2, uint data3, uint data4, byte precision, byte scale)
        {
            // Data5 repeats the sign of Data4, so the 160-bit value has the same sign as the
            // 128-bit one.
            _dataComponents = new TeraInt160(data1, data2, data3, data4, (data4 & 0x80000000) != 0 ? 0xFFFFFFFF : 0);
            CheckPrecisionScale(precision, scale);
            try
            {
                _dataComponents.CheckForOverflow(MaxNumberComponents);
            }
            catch (OverflowException oe)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsUnableToConvert", nameof(TdDecimal)), oe));
            }

            _precision = precision;
            _scale = scale;
            _isNull = false;
            _objectId = 0;
        }

        /// <summary>
        /// Creates a TdDecimal from the four words of a 128-bit two's complement unscaled value,
        /// least significant first, with the given precision and scale. This is the layout
        /// returned by <see cref="GetBits"/>.
        /// </summary>
        /// <param name="data1">Bits 0 to 31 of the unscaled value.</param>
        /// <param name="data2">Bits 32 to 63 of the unscaled value.</param>
        /// <param name="data3">Bits 64 to 95 of the unscaled value.</param>
        /// <param name="data4">Bits 96 to 127 of the unscaled value, including the sign bit.</param>
        /// <param name="precision">The number of digits, 1 to 38.</param>
        /// <param name="scale">The number of digits after the decimal point, 0 to precision.</param>
        public TdDecimal(int data1, int data2, int data3, int data4, byte precision, byte scale)
            : this((uint)data1, (uint)data2, (uint)data3, (uint)data4, precision, scale)
        {
        }

        /// <summary>
        /// Creates a TdDecimal with the value of a 32-bit integer; the scale is 0.
        /// </summary>
        public TdDecimal(int value)
            : this((long)value)
        {
        }

        /// <summary>
        /// Creates a TdDecimal with the value of a 64-bit integer; the scale is 0.
        /// </summary>
        public TdDecimal(long value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDecimal), "public TdDecimal(Int64 value)", 0, "value = {0}", value);
            _dataComponents = value;
            _precision = (byte)_dataComponents.Precision;
            _scale = 0;
            _isNull = false;
            _objectId = 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDecimal), "public TdDecimal(Int64 value)", 0);
        }

        /// <summary>
        /// Creates a TdDecimal with the value, scale and digits of a <see cref="Decimal"/>. For
        /// example 12.50m gives precision 4 and scale 2.
        /// </summary>
        public TdDecimal(decimal value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDecimal), "public TdDecimal(Decimal value)", 0, "value = {0}", value);
            int[] bits = Decimal.GetBits(value);
            // The fourth word holds the scale in bits 16 to 23 and the sign in bit 31.
            byte scale = (byte)((bits[3] >> 16) & 0xFF);
            TeraInt160 magnitude = new TeraInt160((uint)bits[0], (uint)bits[1], (uint)bits[2], 0, 0);
            _precision = DerivePrecision(magnitude, scale);
            if (bits[3] < 0)
            {
                magnitude.Negate();
            }
            _dataComponents = magnitude;
            _scale = scale;
            _isNull = false;
            _objectId = 0;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDecimal), "public TdDecimal(Decimal value)", 0);
        }

        /// <summary>
        /// Creates a TdDecimal from a double. The double is rounded to 15 significant digits, the
        /// same way <see cref="TdNumber"/> converts it, so 0.1 becomes 0.1 (precision 1, scale 1).
        /// </summary>
        /// <exception cref="OverflowException">The value is infinite, not a number, or needs more than 38 digits.</exception>
        public TdDecimal(double value)
        {
            this = (TdDecimal)new TdNumber(value);
        }

        /// <summary>
        /// Creates a TdDecimal from a float. The float is rounded to 7 significant digits, the same
        /// way <see cref="TdNumber"/> converts it.
        /// </summary>
        /// <exception cref="OverflowException">The value is infinite, not a number, or needs more than 38 digits.</exception>
        public TdDecimal(float value)
        {
            this = (TdDecimal)new TdNumber(value);
        }

        /// <summary>
        /// Builds a value from an unscaled 320-bit intermediate result and its scale, rounding
        /// away fractional digits (half away from zero) until the value fits 38 digits and a scale
        /// of at most 38. operation names the calculation in the overflow message.
        /// </summary>
        private static TdDecimal FromIntermediate(TeraInt320 value, int scale, string operation)
        {
            bool negative = !value.IsPositive;
            if (negative)
            {
                value.Negate();
            }

            int reduce = scale > MaxScale ? scale - MaxScale : 0;
            int digits = value.Precision;
            if (digits - reduce > MaxPrecision)
            {
                reduce = digits - MaxPrecision;
            }

            if (reduce > scale)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdDecimal_ArithmeticOpsOverflow", operation)));
            }

            value.ReducePrecision((ushort)reduce, false, MidpointRounding.AwayFromZero);
            scale -= reduce;

            // Rounding up can add a digit, for example 9.99 rounded to one place gives 10.0.
            if (value.Precision > MaxPrecision)
            {
                if (scale == 0)
                {
                    throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdDecimal_ArithmeticOpsOverflow", operation)));
                }
                value.ReducePrecision(1, false, MidpointRounding.AwayFromZero);
                scale--;
            }

            TeraInt160 result = (TeraInt160)value;
            byte precision = DerivePrecision(result, (byte)scale);
            if (negative)
            {
                result.Negate();
            }

            TdDecimal ret = new TdDecimal(false, precision, (byte)scale);
            ret._dataComponents = result;
            return ret;
        }

        #endregion

        #region Properties

        internal Int32 ObjectId
        {
            get
            {
                // The id is assigned lazily on first use. Interlocked keeps the ids distinct when
                // several threads ask at once.
                if (_objectId == 0)
                {
                    _objectId = System.Threading.Interlocked.Increment(ref TdDecimal._objectCounter);
                }

                return _objectId;
            }
        }

        /// <summary>
        /// Indicates whether this instance holds the null value.
        /// </summary>
        public bool IsNull
        {
            get { return _isNull; }
        }

        /// <summary>
        /// Indicates whether the value is greater than or equal to zero. False for Null.
        /// </summary>
        public bool IsPositive
        {
            get { return !_isNull && _dataComponents.IsPositive; }
        }

        /// <summary>
        /// The number of digits of the value, 1 to 38.
        /// </summary>
        public byte Precision
        {
            get
            {
                // default(TdDecimal) was never given a precision; it is the single digit 0.
                return _precision == 0 ? (byte)1 : _precision;
            }
        }

        /// <summary>
        /// The number of digits after the decimal point, 0 to 38.
        /// </summary>
        public byte Scale
        {
            get { return _scale; }
        }

        /// <summary>
        /// The value as a <see cref="Decimal"/>.
        /// </summary>
        /// <exception cref="TdException">The value is null.</exception>
        /// <exception cref="OverflowException">The value is outside the range of Decimal.</exception>
        public decimal Value
        {
            get { return ToDecimal(this); }
        }

        internal bool IsZero
        {
            get { return _dataComponents.IsZero; }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The precision of a value is the number of its digits, but at least the scale, so 0.05
        /// has precision 2.
        /// </summary>
        private static byte DerivePrecision(TeraInt160 value, byte scale)
        {
            int digits = value.Precision;
            return (byte)(digits > scale ? digits : scale);
        }

        /// <summary>
        /// Precision must be 1 to 38 and scale must not exceed the precision.
        /// </summary>
        private static void CheckPrecisionScale(byte precision, byte scale)
        {
            if (precision < 1 || precision > MaxPrecision || scale > precision)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString("TdNumerics_PrecisionScale_OutOfRange")));
            }
        }

        private static void AssertNull(TdDecimal input)
        {
            if (input._isNull)
            {
                throw UtlTrace.TraceException(new TdException("TdNumericsNull"));
            }
        }

        /// <summary>
        /// The absolute unscaled value.
        /// </summary>
        private TeraInt160 Magnitude
        {
            get
            {
                TeraInt160 value = _dataComponents;
                if (!value.IsPositive)
                {
                    value.Negate();
                }
                return value;
            }
        }

        /// <summary>
        /// The unscaled value widened to 320 bits and brought to the given scale, which must not
        /// be smaller than the value's own.
        /// </summary>
        private TeraInt320 ToScale(int scale)
        {
            TeraInt320 value = _dataComponents;
            if (scale > _scale)
            {
                value.IncreasePrecision((uint)(scale - _scale));
            }
            return value;
        }

        /// <summary>
        /// Checks a precision and scale given to a DECIMAL parameter against the session: the
        /// precision must lie between 1 and the largest decimal the session supports (18 or 38),
        /// and the scale must not exceed the precision.
        /// </summary>
        internal static void CheckIfDecimalPrecisionScaleValid(WpSessionContext sessionContext, byte precision, byte scale)
        {
            uint maxDecimalSize = sessionContext[WpSessionContext.SessionLimits.MaxDecimalSize];
            if (precision < 1 || precision > maxDecimalSize)
            {
                throw UtlTrace.TraceException(new TdException("TeraTypeDecimalInvalidPrecision", precision));
            }

            if (scale > precision)
            {
                throw UtlTrace.TraceException(new TdException("TeraTypeDecimalInvalidScale", scale));
            }
        }

        #endregion

        #region Scale methods

        /// <summary>
        /// Changes the scale of a value by the given number of digits. A positive digits appends
        /// zeros (1.5 with digits 2 gives 1.500); a negative digits removes fractional digits,
        /// rounding half away from zero when round is true and truncating otherwise (1.555 with
        /// digits -1 gives 1.56 or 1.55).
        /// </summary>
        /// <exception cref="OverflowException">The new precision or scale would exceed 38.</exception>
        /// <exception cref="TdException">The new scale would be negative.</exception>
        public static TdDecimal AdjustScale(TdDecimal value, int digits, bool round)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDecimal), "public static TdDecimal AdjustScale(TdDecimal value, Int32 digits, Boolean round)", 0, "value = {0}, digits = {1}, round = {2}", value, digits, round);
            if (value._isNull)
            {
                return Null;
            }

            sbyte newPrecision;
            sbyte newScale;
            TeraInt320 adjusted = TeraInt320.AdjustDecimal(value._dataComponents, (sbyte)value.Precision, (sbyte)value._scale, MaxPrecision, MaxScale, digits, round, out newPrecision, out newScale);
            if (digits == 0)
            {
                return value;
            }

            TeraInt160 components = (TeraInt160)adjusted;
            // Rounding can carry into a new digit, for example 9.96 rounded to one place is 10.0,
            // so the precision is never taken below the digits actually present.
            byte precision = DerivePrecision(components, (byte)newScale);
            if (precision < newPrecision)
            {
                precision = (byte)newPrecision;
            }
            if (precision > MaxPrecision)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumerics_AdjustScaleOverflow", digits)));
            }

            TdDecimal result = new TdDecimal(false, precision, (byte)newScale);
            result._dataComponents = components;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDecimal), "public static TdDecimal AdjustScale(TdDecimal value, Int32 digits, Boolean round)", 0, "RETURN_VALUE = {0}", result);
            return result;
        }

        /// <summary>
        /// Rounds a value to the given number of decimal places, half away from zero. A value
        /// that already has no more places is returned unchanged. For example 2.345 rounded to 2
        /// places is 2.35 and -2.5 rounded to 0 places is -3.
        /// </summary>
        public static TdDecimal Round(TdDecimal value, int position)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDecimal), "public static TdDecimal Round(TdDecimal value, Int32 position)", 0, "value = {0}, position = {1}", value, position);
            if (position < 0)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(nameof(position)));
            }

            TdDecimal result = value;
            if (!value._isNull && position < value._scale)
            {
                result = AdjustScale(value, position - value._scale, true);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDecimal), "public static TdDecimal Round(TdDecimal value, Int32 position)", 0, "RETURN_VALUE = {0}", result);
            return result;
        }

        /// <summary>
        /// Removes the decimal places beyond the given position without rounding. For example
        /// 2.349 truncated to 2 places is 2.34.
        /// </summary>
        public static TdDecimal Truncate(TdDecimal value, int position)
        {
            if (position < 0)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(nameof(position)));
            }

            if (value._isNull || position >= value._scale)
            {
                return value;
            }
            return AdjustScale(value, position - value._scale, false);
        }

        /// <summary>
        /// The absolute value.
        /// </summary>
        public static TdDecimal Abs(TdDecimal value)
        {
            if (value._isNull || value._dataComponents.IsPositive)
            {
                return value;
            }
            return -value;
        }

        #endregion

        #region Arithmetic

        /// <summary>
        /// The sum of two values. The result has the larger of the two scales, reduced (with
        /// rounding) only when more than 38 digits would be needed. Null when either is null.
        /// </summary>
        /// <exception cref="OverflowException">The integer part needs more than 38 digits.</exception>
        public static TdDecimal operator +(TdDecimal left, TdDecimal right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDecimal), "public static TdDecimal operator +(TdDecimal left, TdDecimal right)", 0, "left = {0}, right = {1}", left, right);
            TdDecimal result;
            if (left._isNull || right._isNull)
            {
                result = Null;
            }
            else
            {
                int scale = Math.Max(left._scale, right._scale);
                result = FromIntermediate(left.ToScale(scale) + right.ToScale(scale), scale, "Addition");
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDecimal), "public static TdDecimal operator +(TdDecimal left, TdDecimal right)", 0, "RETURN_VALUE = {0}", result);
            return result;
        }

        /// <summary>
        /// The difference of two values, with the same scale rules as addition.
        /// </summary>
        public static TdDecimal operator -(TdDecimal left, TdDecimal right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDecimal), "public static TdDecimal operator -(TdDecimal left, TdDecimal right)", 0, "left = {0}, right = {1}", left, right);
            TdDecimal result;
            if (left._isNull || right._isNull)
            {
                result = Null;
            }
            else
            {
                int scale = Math.Max(left._scale, right._scale);
                result = FromIntermediate(left.ToScale(scale) - right.ToScale(scale), scale, "Subtract");
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDecimal), "public static TdDecimal operator -(TdDecimal left, TdDecimal right)", 0, "RETURN_VALUE = {0}", result);
            return result;
        }

        /// <summary>
        /// The negated value, with the same precision and scale.
        /// </summary>
        public static TdDecimal operator -(TdDecimal value)
        {
            if (value._isNull)
            {
                return Null;
            }
            TdDecimal result = value;
            result._dataComponents.Negate();
            result._objectId = 0;
            return result;
        }

        /// <summary>
        /// The product of two values. The scale is the sum of the two scales, reduced (with
        /// rounding) only when more than 38 digits would be needed: 1.5 * 2.25 gives 3.375.
        /// </summary>
        /// <exception cref="OverflowException">The integer part needs more than 38 digits.</exception>
        public static TdDecimal operator *(TdDecimal left, TdDecimal right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDecimal), "public static TdDecimal operator *(TdDecimal left, TdDecimal right)", 0, "left = {0}, right = {1}", left, right);
            TdDecimal result;
            if (left._isNull || right._isNull)
            {
                result = Null;
            }
            else
            {
                // The magnitudes are multiplied and the sign is put back afterwards.
                bool negative = left._dataComponents.IsPositive != right._dataComponents.IsPositive;
                TeraInt320 product = TeraInt160.Multiply160BitInteger(left.Magnitude, right.Magnitude);
                if (negative)
                {
                    product.Negate();
                }
                result = FromIntermediate(product, left._scale + right._scale, "Multiply");
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDecimal), "public static TdDecimal operator *(TdDecimal left, TdDecimal right)", 0, "RETURN_VALUE = {0}", result);
            return result;
        }

        /// <summary>
        /// The quotient of two values, computed to 38 significant digits and rounded half away
        /// from zero. Trailing zeros are dropped down to the larger scale of the operands, so
        /// 10 / 4 gives 2.5, 1.00 / 3 gives 0.33333333333333333333333333333333333333 and 6 / 3
        /// gives 2.
        /// </summary>
        /// <exception cref="DivideByZeroException">The divisor is zero.</exception>
        /// <exception cref="OverflowException">The integer part needs more than 38 digits.</exception>
        public static TdDecimal operator /(TdDecimal left, TdDecimal right)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDecimal), "public static TdDecimal operator /(TdDecimal left, TdDecimal right)", 0, "left = {0}, right = {1}", left, right);
            TdDecimal result;
            if (left._isNull || right._isNull)
            {
                result = Null;
            }
            else if (right._dataComponents.IsZero)
            {
                throw UtlTrace.TraceException(new DivideByZeroException());
            }
            else
            {
                bool negative = left._dataComponents.IsPositive != right._dataComponents.IsPositive;
                TeraInt160 dividend = left.Magnitude;
                TeraInt160 divisor = right.Magnitude;

                // The dividend is widened by enough powers of ten that the integer quotient has at
                // least 39 significant digits, one more than can be kept, so the rounding below
                // sees the next digit. It never exceeds 77 digits, well inside 320 bits.
                int widen = MaxPrecision + 1 + divisor.Precision - dividend.Precision;
                if (widen < 0)
                {
                    widen = 0;
                }

                TeraInt320 numerator = dividend;
                numerator.IncreasePrecision((uint)widen);
                TeraInt320 remainder;
                TeraInt320 quotient = TeraInt320.Divide(numerator, (TeraInt320)divisor, out remainder);

                // quotient * 10^-scale is the result.
                int scale = left._scale + widen - right._scale;
                if (scale < 0)
                {
                    quotient.IncreasePrecision((uint)(-scale));
                    scale = 0;
                }

                if (negative)
                {
                    quotient.Negate();
                }

                result = FromIntermediate(quotient, scale, "Divide");

                // Zeros that only come from the widening are removed, but never below the scale
                // of either operand.
                int minimumScale = Math.Max(left._scale, right._scale);
                if (result._scale > minimumScale)
                {
                    TeraInt160 simplified = result._dataComponents;
                    int trailingZeros = simplified.SimplifyMantissa();
                    int removable = Math.Min(trailingZeros, result._scale - minimumScale);
                    if (removable > 0)
                    {
                        result = AdjustScale(result, -removable, false);
                    }
                }
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDecimal), "public static TdDecimal operator /(TdDecimal left, TdDecimal right)", 0, "RETURN_VALUE = {0}", result);
            return result;
        }

        /// <summary>
        /// Adds two TdDecimal values.
        /// </summary>
        public static TdDecimal Add(TdDecimal left, TdDecimal right)
        {
            return left + right;
        }

        /// <summary>
        /// Subtracts right from left.
        /// </summary>
        public static TdDecimal Subtract(TdDecimal left, TdDecimal right)
        {
            return left - right;
        }

        /// <summary>
        /// Multiplies two TdDecimal values.
        /// </summary>
        public static TdDecimal Multiply(TdDecimal left, TdDecimal right)
        {
            return left * right;
        }

        /// <summary>
        /// Divides left by right.
        /// </summary>
        public static TdDecimal Divide(TdDecimal left, TdDecimal right)
        {
            return left / right;
        }

        /// <summary>
        /// The negated value.
        /// </summary>
        public static TdDecimal Negate(TdDecimal value)
        {
            return -value;
        }

        #endregion

        #region Comparison

        /// <summary>
        /// Compares the numeric values, whatever the scales: 1.5 and 1.50 are equal. Null sorts
        /// before every value and two nulls are equal.
        /// </summary>
        public int CompareTo(TdDecimal other)
        {
            int result;
            if (_isNull && other._isNull)
            {
                result = 0;
            }
            else if (_isNull)
            {
                result = -1;
            }
            else if (other._isNull)
            {
                result = 1;
            }
            else if (_scale == other._scale)
            {
                result = TeraInt160.CompareTo(_dataComponents, other._dataComponents);
            }
            else
            {
                // Both values are brought to the larger scale in 320 bits, where the difference
                // cannot overflow, and the sign of the difference decides.
                int scale = Math.Max(_scale, other._scale);
                TeraInt320 difference = ToScale(scale) - other.ToScale(scale);
                if (difference.IsZero())
                {
                    result = 0;
                }
                else
                {
                    result = difference.IsPositive ? 1 : -1;
                }
            }
            return result;
        }

        /// <summary>
        /// Compares with a boxed TdDecimal. A null reference sorts before any value; any other
        /// type throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }
            if (obj is TdDecimal)
            {
                return CompareTo((TdDecimal)obj);
            }
            throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdNumericsInvalidType", nameof(TdDecimal))));
        }

        public bool Equals(TdDecimal other)
        {
            return CompareTo(other) == 0;
        }

        public override bool Equals(object obj)
        {
            return obj is TdDecimal && CompareTo((TdDecimal)obj) == 0;
        }

        /// <summary>
        /// Trailing fractional zeros are removed before hashing, so values that compare equal
        /// (1.5 and 1.50, or 0 and 0.00) hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            if (_isNull || _dataComponents.IsZero)
            {
                return 0;
            }
            TeraInt160 simplified = _dataComponents;
            int zeros = simplified.SimplifyMantissa();
            int scale = _scale - zeros;
            if (scale < 0)
            {
                // Only fractional zeros may be dropped; integer zeros are put back.
                simplified = _dataComponents;
                int keep = _scale;
                TeraInt320 value = simplified;
                value.ReducePrecision((ushort)keep, true, MidpointRounding.AwayFromZero);
                simplified = (TeraInt160)value;
                scale = 0;
            }
            return (int)(simplified.Data1 ^ simplified.Data2 ^ simplified.Data3 ^ simplified.Data4) ^ scale;
        }

        public static int Compare(TdDecimal left, TdDecimal right)
        {
            return left.CompareTo(right);
        }

        public static bool Equals(TdDecimal left, TdDecimal right)
        {
            return left.CompareTo(right) == 0;
        }

        public static bool NotEquals(TdDecimal left, TdDecimal right)
        {
            return left.CompareTo(right) != 0;
        }

        public static bool GreaterThan(TdDecimal left, TdDecimal right)
        {
            return left > right;
        }

        public static bool GreaterThanOrEqual(TdDecimal left, TdDecimal right)
        {
            return left >= right;
        }

        public static bool LessThan(TdDecimal left, TdDecimal right)
        {
            return left < right;
        }

        public static bool LessThanOrEqual(TdDecimal left, TdDecimal right)
        {
            return left <= right;
        }

        /// <summary>
        /// Equal numeric values; two nulls are equal.
        /// </summary>
        public static bool operator ==(TdDecimal left, TdDecimal right)
        {
            return left.CompareTo(right) == 0;
        }

        public static bool operator !=(TdDecimal left, TdDecimal right)
        {
            return left.CompareTo(right) != 0;
        }

        /// <summary>
        /// The ordering operators return false when either operand is null.
        /// </summary>
        public static bool operator >(TdDecimal left, TdDecimal right)
        {
            return !left._isNull && !right._isNull && left.CompareTo(right) > 0;
        }

        public static bool operator >=(TdDecimal left, TdDecimal right)
        {
            return !left._isNull && !right._isNull && left.CompareTo(right) >= 0;
        }

        public static bool operator <(TdDecimal left, TdDecimal right)
        {
            return !left._isNull && !right._isNull && left.CompareTo(right) < 0;
        }

        public static bool operator <=(TdDecimal left, TdDecimal right)
        {
            return !left._isNull && !right._isNull && left.CompareTo(right) <= 0;
        }

        #endregion

        #region Conversions

        /// <summary>
        /// Converts the value to a <see cref="Decimal"/>. Fractional digits beyond 28, or beyond
        /// what fits 96 bits, are rounded half away from zero.
        /// </summary>
        /// <exception cref="TdException">The value is null.</exception>
        /// <exception cref="OverflowException">The integer part is outside the range of Decimal.</exception>
        public static decimal ToDecimal(TdDecimal value)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDecimal), "public static Decimal ToDecimal(TdDecimal value)", 0, "value = {0}", value);
            AssertNull(value);

            bool negative = !value._dataComponents.IsPositive;
            TeraInt160 magnitude = value.Magnitude;
            int scale = value._scale;

            // System.Decimal holds at most 28 fractional digits.
            if (scale > 28)
            {
                magnitude.ReducePrecision((uint)(scale - 28), false, MidpointRounding.AwayFromZero);
                scale = 28;
            }

            // Fractional digits are given up one at a time until the magnitude fits 96 bits.
            while ((magnitude.Data4 != 0 || magnitude.Data5 != 0) && scale > 0)
            {
                magnitude.ReducePrecision(1, false, MidpointRounding.AwayFromZero);
                scale--;
            }

            if (magnitude.Data4 != 0 || magnitude.Data5 != 0)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdNumericsBadConversion", nameof(Decimal))));
            }

            decimal result = new decimal((int)magnitude.Data1, (int)magnitude.Data2, (int)magnitude.Data3, negative, (byte)scale);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDecimal), "public static Decimal ToDecimal(TdDecimal value)", 0, "RETURN_VALUE = {0}", result);
            return result;
        }

        /// <summary>
        /// Converts the value to the nearest double.
        /// </summary>
        public static double ToDouble(TdDecimal value)
        {
            AssertNull(value);
            return TdNumber.ToDouble(value);
        }

        /// <summary>
        /// Converts the value to a 64-bit integer; fractional digits are truncated.
        /// </summary>
        public static long ToInt64(TdDecimal value)
        {
            AssertNull(value);
            return TdNumber.ToInt64(value);
        }

        /// <summary>
        /// Converts the value to a 32-bit integer; fractional digits are truncated.
        /// </summary>
        public static int ToInt32(TdDecimal value)
        {
            AssertNull(value);
            return TdNumber.ToInt32(value);
        }

        /// <summary>
        /// The four 32-bit words of the unscaled two's complement value, least significant first.
        /// Together with Precision and Scale they rebuild the value through the
        /// TdDecimal(int, int, int, int, byte, byte) constructor.
        /// </summary>
        public int[] GetBits()
        {
            AssertNull(this);
            return new int[]
            {
                (int)_dataComponents.Data1,
                (int)_dataComponents.Data2,
                (int)_dataComponents.Data3,
                (int)_dataComponents.Data4
            };
        }

        /// <summary>
        /// Converts an object to a TdDecimal. DBNull gives Null; numeric types, strings,
        /// TdNumber and TdDecimal are converted; any other type throws InvalidCastException.
        /// </summary>
        internal static TdDecimal ConvertFrom(object value)
        {
            if (value is DBNull)
            {
                return Null;
            }

            switch (value.GetType().Name.ToUpper(CultureInfo.InvariantCulture))
            {
                case "DECIMAL":
                    return new TdDecimal((decimal)value);
                case "BYTE":
                    return (TdDecimal)(byte)value;
                case "SBYTE":
                    return new TdDecimal((int)(sbyte)value);
                case "INT16":
                    return new TdDecimal((int)(short)value);
                case "UINT16":
                    return new TdDecimal((int)(ushort)value);
                case "INT32":
                    return new TdDecimal((int)value);
                case "UINT32":
                    return new TdDecimal((long)(uint)value);
                case "INT64":
                    return new TdDecimal((long)value);
                case "UINT64":
                    return (TdDecimal)(ulong)value;
                case "SINGLE":
                    return new TdDecimal((float)value);
                case "DOUBLE":
                    return new TdDecimal((double)value);
                case "STRING":
                    return Parse((string)value, CultureInfo.InvariantCulture);
                case "TDNUMBER":
                    return (TdDecimal)(TdNumber)value;
                case "TDDECIMAL":
                    return (TdDecimal)value;
                default:
                    throw new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().Name, nameof(TdDecimal)));
            }
        }

        public static implicit operator TdDecimal(int value)
        {
            return new TdDecimal(value);
        }

        public static implicit operator TdDecimal(long value)
        {
            return new TdDecimal(value);
        }

        public static implicit operator TdDecimal(decimal value)
        {
            return new TdDecimal(value);
        }

        public static explicit operator TdDecimal(byte value)
        {
            return new TdDecimal((long)value);
        }

        [CLSCompliant(false)]
        public static explicit operator TdDecimal(ulong value)
        {
            // A ulong is zero extended, so values above long.MaxValue stay positive.
            TeraInt160 components = value;
            TdDecimal result = new TdDecimal(false, (byte)components.Precision, 0);
            result._dataComponents = components;
            return result;
        }

        public static explicit operator TdDecimal(double value)
        {
            return new TdDecimal(value);
        }

        public static explicit operator TdDecimal(float value)
        {
            return new TdDecimal(value);
        }

        /// <summary>
        /// Every TdDecimal fits a TdNumber (40 digits), so this conversion is exact. Null gives
        /// TdNumber.Null.
        /// </summary>
        public static implicit operator TdNumber(TdDecimal value)
        {
            if (value._isNull)
            {
                return TdNumber.Null;
            }

            // The same normalization as the decimal to TdNumber conversion: trailing zeros are
            // removed and the scale becomes the exponent of the leading digit.
            TeraInt160 components = value._dataComponents;
            Int16 exponent = components.NormalizeMantissa(value._scale);
            return new TdNumber(components, exponent);
        }

        public static explicit operator decimal(TdDecimal value)
        {
            return ToDecimal(value);
        }

        public static explicit operator double(TdDecimal value)
        {
            return ToDouble(value);
        }

        public static explicit operator long(TdDecimal value)
        {
            return ToInt64(value);
        }

        public static explicit operator int(TdDecimal value)
        {
            return ToInt32(value);
        }

        #endregion

        #region ToString

        /// <summary>
        /// The value in the current culture with exactly Scale fractional digits, for example
        /// "-12.50".
        /// </summary>
        public override string ToString()
        {
            return ToString(null, NumberFormatInfo.CurrentInfo);
        }

        public string ToString(string format)
        {
            return ToString(format, NumberFormatInfo.CurrentInfo);
        }

        public string ToString(IFormatProvider provider)
        {
            return ToString(null, provider);
        }

        /// <summary>
        /// Formats the value. A null or empty format, or "G" without digits, gives the value with
        /// exactly Scale fractional digits. "F" and "N" without digits also keep Scale digits.
        /// Every other standard numeric format (C, E, F, G, N, P with optional digits) is
        /// formatted as the equal TdNumber value.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDecimal), "public String ToString(String format, IFormatProvider formatProvider)", ObjectId, "format={0}", format);
            bool specifierPresent;
            int precisionSpecifier;
            char formatSpecifier;
            // The format is validated even for Null.
            if (!NumericUtilities.IsValidToStringFormat(format, out specifierPresent, out precisionSpecifier, out formatSpecifier))
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
            }

            NumberFormatInfo nfi = formatProvider as NumberFormatInfo;
            if (nfi == null)
            {
                nfi = NumberFormatInfo.GetInstance(formatProvider);
            }

            string result;
            if (_isNull)
            {
                result = StringTable.Instance.GetString("TdNumerics_NULL_String");
            }
            else if (!specifierPresent && formatSpecifier == 'G')
            {
                result = NumericConversion.ConvertToCultureFormat(ToStringFixed(), nfi);
            }
            else
            {
                if (!specifierPresent && (formatSpecifier == 'F' || formatSpecifier == 'N'))
                {
                    format = format + _scale.ToString(CultureInfo.InvariantCulture);
                }
                result = ((TdNumber)this).ToString(format, nfi);
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDecimal), "public String ToString(String format, IFormatProvider formatProvider)", ObjectId, "RETURN_VALUE={0}", result);
            return result;
        }

        /// <summary>
        /// The digits with a '.' placeholder before the last Scale digits and a '-' placeholder
        /// for negative values; NumericConversion.ConvertToCultureFormat puts in the culture's
        /// symbols.
        /// </summary>
        private StringBuilder ToStringFixed()
        {
            StringBuilder digits = Magnitude.ConvertNumberComponentsToString(_scale, 0, CultureInfo.InvariantCulture);
            // ConvertNumberComponentsToString pads to at least Scale digits; one more zero is
            // needed in front of the point when there is no integer digit.
            if (digits.Length == _scale)
            {
                digits.Insert(0, '0');
            }
            if (_scale > 0)
            {
                digits.Insert(digits.Length - _scale, NumericConversion.NUMBER_DECIMAL_SEPARATOR);
            }
            if (!_dataComponents.IsPositive)
            {
                digits.Insert(0, NumericConversion.NUMBER_NEGATIVE_SIGN);
            }
            return digits;
        }

        #endregion

        #region Parse

        public static TdDecimal Parse(string input)
        {
            return Parse(input, NumberFormatInfo.CurrentInfo);
        }

        /// <summary>
        /// Converts a string such as "-1,234.50" to a TdDecimal. Group separators, a leading sign
        /// and the culture's decimal separator are accepted; the precision and scale come from the
        /// digits written, so "12.50" gives precision 4 and scale 2 and "0.05" gives precision 2
        /// and scale 2. "NULL" in any case gives Null. Digits beyond 38 are rounded off the
        /// fraction.
        /// </summary>
        /// <exception cref="ArgumentNullException">input is null.</exception>
        /// <exception cref="FormatException">input is not a decimal number.</exception>
        /// <exception cref="OverflowException">The integer part has more than 38 digits.</exception>
        public static TdDecimal Parse(string input, IFormatProvider provider)
        {
            if (input == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(StringTable.Instance.GetString("TdNumerics_InvalidStringFormat")));
            }

            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.TdTypes, nameof(TdDecimal), "public static TdDecimal Parse(String input, IFormatProvider provider)", 0, "input={0}", input);

            input = input.Trim();
            if (input.Length == 0)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumerics_InvalidStringFormat")));
            }

            if (input.ToUpperInvariant() == "NULL")
            {
                return Null;
            }

            NumberFormatInfo culture = provider != null ? NumberFormatInfo.GetInstance(provider) : NumberFormatInfo.CurrentInfo;

            bool isPositive;
            short numberOfDecimals;
            int charsInArray;
            bool signAtBegin;
            bool signAtEnd;
            char[] digits = NumericConversion.FilterNumericString(input, culture, out isPositive, out numberOfDecimals, out charsInArray, out signAtBegin, out signAtEnd);
            // A sign is only accepted in front, and at least one digit is required.
            if (signAtEnd || charsInArray == 0)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumerics_InvalidStringFormat")));
            }

            byte precision;
            byte scale;
            // Integer digits beyond 38 throw OverflowException. The fraction is cut so that at
            // most 39 digits remain, and the 39th is rounded off below.
            TeraInt160 value = NumericConversion.CharArrayToNumeric(digits, (byte)numberOfDecimals, charsInArray, MaxPrecision, culture, out precision, out scale);

            TeraInt320 wide = value;
            if (!isPositive)
            {
                wide.Negate();
            }
            TdDecimal result = FromIntermediate(wide, scale, "Parse");
            // The digits as written decide the precision, so "0.50" keeps precision 2.
            if (precision > result._precision && precision <= MaxPrecision)
            {
                result._precision = precision;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.TdTypes, nameof(TdDecimal), "public static TdDecimal Parse(String input, IFormatProvider provider)", 0, "RETURN_VALUE={0}", result);
            return result;
        }

        public static bool TryParse(string input, out TdDecimal result)
        {
            return TryParse(input, NumberFormatInfo.CurrentInfo, out result);
        }

        /// <summary>
        /// Like Parse, but returns false instead of throwing; result is then Null.
        /// </summary>
        public static bool TryParse(string input, IFormatProvider provider, out TdDecimal result)
        {
            try
            {
                result = Parse(input, provider);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
            {
                result = Null;
                return false;
            }
        }

        #endregion

        #region IConvertible

        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            AssertNull(this);
            return !_dataComponents.IsZero;
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            AssertNull(this);
            return TdNumber.ToByte(this);
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", nameof(TdDecimal), nameof(Char))));
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", nameof(TdDecimal), nameof(DateTime))));
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return ToDecimal(this);
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return ToDouble(this);
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            AssertNull(this);
            return TdNumber.ToInt16(this);
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return ToInt32(this);
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return ToInt64(this);
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            AssertNull(this);
            return TdNumber.ToSByte(this);
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            AssertNull(this);
            return TdNumber.ToSingle(this);
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            return ToString(null, provider);
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            if (conversionType == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(conversionType)));
            }

            IConvertible convertible = this;
            if (conversionType == typeof(TdDecimal))
            {
                return this;
            }
            if (conversionType == typeof(TdNumber))
            {
                return (TdNumber)this;
            }
            if (conversionType == typeof(string))
            {
                return convertible.ToString(provider);
            }
            if (conversionType == typeof(decimal))
            {
                return convertible.ToDecimal(provider);
            }
            if (conversionType == typeof(double))
            {
                return convertible.ToDouble(provider);
            }
            if (conversionType == typeof(float))
            {
                return convertible.ToSingle(provider);
            }
            if (conversionType == typeof(long))
            {
                return convertible.ToInt64(provider);
            }
            if (conversionType == typeof(int))
            {
                return convertible.ToInt32(provider);
            }
            if (conversionType == typeof(short))
            {
                return convertible.ToInt16(provider);
            }
            if (conversionType == typeof(sbyte))
            {
                return convertible.ToSByte(provider);
            }
            if (conversionType == typeof(byte))
            {
                return convertible.ToByte(provider);
            }
            if (conversionType == typeof(ushort))
            {
                return convertible.ToUInt16(provider);
            }
            if (conversionType == typeof(uint))
            {
                return convertible.ToUInt32(provider);
            }
            if (conversionType == typeof(ulong))
            {
                return convertible.ToUInt64(provider);
            }
            if (conversionType == typeof(bool))
            {
                return convertible.ToBoolean(provider);
            }

            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDateAndTimeBadConversion", nameof(TdDecimal), conversionType.FullName)));
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            AssertNull(this);
            return TdNumber.ToUInt16(this);
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            AssertNull(this);
            return TdNumber.ToUInt32(this);
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            AssertNull(this);
            return TdNumber.ToUInt64(this);
        }

        #endregion

        #region IXmlSerializable

        /// <summary>
        /// The value is an xs:decimal; the text uses the invariant culture.
        /// </summary>
        public static XmlQualifiedName GetXmlSchema(XmlSchemaSet xmlSchemaSet)
        {
            return new XmlQualifiedName("decimal", XmlSchema.Namespace);
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            // Schema lookup goes through GetXmlSchema, named in the XmlSchemaProvider attribute.
            return null;
        }

        /// <summary>
        /// Reads the value written by WriteXml: xsi:nil="true" for Null, otherwise the invariant
        /// decimal text, whose digits give the precision and scale.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                return;
            }

            string isNull = reader.GetAttribute("nil", XmlSchema.InstanceNamespace);
            if (!string.IsNullOrEmpty(isNull) && XmlConvert.ToBoolean(isNull))
            {
                reader.Skip();
                this = Null;
            }
            else
            {
                this = Parse(reader.ReadElementString(), CultureInfo.InvariantCulture);
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                return;
            }

            if (_isNull)
            {
                writer.WriteAttributeString("xsi", "nil", XmlSchema.InstanceNamespace, "true");
            }
            else
            {
                writer.WriteString(ToString(null, CultureInfo.InvariantCulture));
            }
        }

        #endregion
    }
}
