/*
 * Carries a Teradata DECIMAL of up to 38 digits. The parameter constructor settles precision and
 * scale: it derives them from the value when both are zero and validates the pair through
 * TdDecimal.CheckIfDecimalPrecisionScaleValid. Size maps precision to 1, 2, 4, 8 or 16 bytes.
 * Write uses GenerateWriteableFormat to build the unscaled integer as four 32-bit words, least
 * significant first. IsOverflow rejects values whose upper words do not fit Size, and only the
 * words Size needs are emitted. Reads decode the same Size-byte integer at PositionWithinParcel
 * and apply _scale, switching to TdDecimal for 16-byte values or when the EnableTdDecimal option
 * is on.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.Data;
    using System.Data.SqlTypes;
    using System.Globalization;

    /// <summary>
    /// A single point in the class hierarchy to facilitate easier re-use of decimal logic.
    /// </summary>
    internal class TeraTypeDecimal : TeraTypeBase
    {
        /// <summary>
        /// _precision alone decides Size; the Precision and Scale setters keep _scale from
        /// exceeding it.
        /// </summary>
        private byte _precision;

        private byte _scale;
        /// <summary>
        /// For a parameter, holds the caller's value or, once precision and scale were derived, the
        /// TdDecimal built from it; GenerateWriteableFormat dispatches on its runtime type.
        /// </summary>
        private object _value;
        /// <summary>
        /// When true, even precision up to 18 is surfaced as TdDecimal by ProviderSpecificType and
        /// GetProviderSpecificValue.
        /// </summary>
        private bool _enableDecimal18ToTdDecimal;

        /// <summary>
        /// Builds a read instance; maxLength goes to the base, though the MaxByteLength override
        /// reports Size instead.
        /// </summary>
        public TeraTypeDecimal(ulong maxLength, ulong precision, ulong scale, bool enableDecimal18ToTdDecimal, bool isNullable)
            : base(isNullable)
        {
            _precision = (byte)precision;
            _scale = (byte)scale;
            this.MaxByteLength = maxLength;
            this.ActualByteLength = maxLength;
            this.CurrentLength = (UInt32)maxLength;
            _enableDecimal18ToTdDecimal = enableDecimal18ToTdDecimal;
        }

        /// <summary>
        /// value must not be null, because GetType is called first. Precision and scale are settled
        /// before being stored, and a precision still zero at the end takes the session's
        /// MaxDecimalSize.
        /// </summary>
        public TeraTypeDecimal(object value, byte precision, byte scale, WpSessionContext sessionContext, bool nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            var valueType = value.GetType();
            if (typeof(DBNull) == valueType)
            {
                IsNull = true;
            }
            else
            {
                IsNull = false;
                _value = value;

                bool derived = false;

                // Precision and scale can be entered as part of the type in the query (e.g. Decimal(4,2)), so
                // TeraTypeDecimal derives the precision and scale if they are not passed, or else the passed ones are used.
                // The code below derives the scale and precision from the value that is being passed; the check that follows
                // throws if the value passed is in a higher range.

                if (scale == 0 && precision == 0)
                {
                    // Converting to TdDecimal lets the value report its own scale and precision,
                    // which replace the zero arguments below.
                    TdDecimal dummyDecimal = TdDecimal.Null;

                    // The type name is upper-cased with the invariant culture, so matching never
                    // depends on the current culture. Int16, SByte and UInt16 are widened to int
                    // first, and UInt32 to long, before the TdDecimal is built.
                    switch (valueType.Name.ToUpper(CultureInfo.InvariantCulture))
                    {
                        case "DECIMAL":
                            dummyDecimal = new TdDecimal((decimal)this._value);
                            break;
                        case "DOUBLE":
                            dummyDecimal = new TdDecimal((double)this._value);
                            break;
                        case "SINGLE":
                            dummyDecimal = new TdDecimal((float)this._value);
                            break;
                        case "STRING":
                            dummyDecimal = TdDecimal.Parse((string)this._value, CultureInfo.CurrentCulture);
                            break;
                        case "TDDECIMAL":
                            dummyDecimal = (TdDecimal)this._value;
                            break;
                        case "TDNUMBER":
                            dummyDecimal = (TdDecimal)(TdNumber)this._value;
                            break;
                        case "BYTE":
                            dummyDecimal = (TdDecimal)(byte)this._value;
                            break;
                        case "INT16":
                            dummyDecimal = new TdDecimal((int)(short)this._value);
                            break;
                        case "INT32":
                            dummyDecimal = new TdDecimal((int)this._value);
                            break;
                        case "INT64":
                            dummyDecimal = new TdDecimal((long)this._value);
                            break;
                        case "SBYTE":
                            dummyDecimal = new TdDecimal((int)(sbyte)this._value);
                            break;
                        case "UINT16":
                            dummyDecimal = new TdDecimal((int)(ushort)this._value);
                            break;
                        case "UINT32":
                            dummyDecimal = new TdDecimal((long)(uint)this._value);
                            break;
                        case "UINT64":
                            dummyDecimal = (TdDecimal)(ulong)this._value;
                            break;
                        default:
                            // An unrecognised type keeps its raw value, takes scale 0 and later
                            // the session's maximum precision. Writing it throws
                            // InvalidCastException in GenerateWriteableFormat unless its type is
                            // one that method accepts.
                            derived = true;
                            scale = 0;
                            break;
                    }

                    if (!derived)
                    {
                        // Replacing _value with the TdDecimal sends the write through the
                        // TdDecimal branch of GenerateWriteableFormat, which rescales it to the
                        // stored scale.
                        this._value = dummyDecimal;
                        derived = true;

                        // A value that converts to a null TdDecimal turns the whole parameter into
                        // a NULL.
                        if (dummyDecimal.IsNull)
                        {
                            IsNull = true;
                        }

                        scale = dummyDecimal.Scale;
                        precision = dummyDecimal.Precision;
                    }
                }
                else
                {
                    // On the explicit precision and scale path the value is kept as given, so any
                    // INullable that reports IsNull marks the parameter NULL here instead.
                    if (this._value is INullable nullable1 && nullable1.IsNull)
                    {
                        IsNull = true;
                    }
                }

                // Integral values are sent without a scale so that no padded zeroes are added,
                // so there is no mismatch between the value fetched from the database and the value passed.
                if (!derived)
                {
                    // derived is false only on the explicit path, and GenerateWriteableFormat
                    // writes integral types as raw unscaled integers. Without forcing scale 0, an
                    // int 5 passed with Decimal(10,2) would be sent as the integer 5 at scale 2
                    // and read back as 0.05.
                    if (_value is byte || _value is sbyte || _value is short || _value is ushort || _value is int || _value is uint || _value is long || _value is ulong)
                    {
                        scale = 0;
                    }
                }
            }

            // For example, a value of unrecognised type with no precision passed ends up here with
            // precision 0 and takes the session limit. The pair is then validated before it is
            // stored in the fields.
            precision = precision == 0 ? (byte)sessionContext[WpSessionContext.SessionLimits.MaxDecimalSize] : precision;
            TdDecimal.CheckIfDecimalPrecisionScaleValid(sessionContext, precision, scale);

            _precision = precision;
            _scale = scale;
        }

        /// <summary>
        /// data is the unscaled value as four 32-bit words, least significant first. For Size 4 the
        /// upper three words must all be 0 or all -1 (a sign extension), and for Size 8 the upper
        /// two. For example, the Int64 4294967296 at precision 9 gives words 0,1,0,0, so this
        /// returns true, while -3 gives -3,-1,-1,-1 and passes. Size 16 always passes. Sizes 1 and
        /// 2 are only checked at the 4-byte level; Write's conversions catch the rest.
        /// </summary>
        private bool IsOverflow(int[] data)
        {
            if (4 >= Size)
            {
                // Some of the parts don't have 0 or -1 value, the decimal is overflowing for 4 bytes.
                if (((data[1] | data[2] | data[3]) != 0) &&
                    ((-1) != (data[1] & data[2] & data[3])))
                {
                    return true;
                }
            }
            else if (8 >= Size)
            {
                // Some of the parts don't have 0 or -1 value, the decimal is overflowing for 8 bytes.
                if (((data[2] | data[3]) != 0) &&
                    ((-1) != (data[2] & data[3])))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rescales to this instance's Scale by the difference in scales, with round false. Any
        /// OverflowException or TdException becomes an OverflowException carrying the
        /// PrecisionScaleTooLarge message. The four data components are returned as ints in the
        /// word order that IsOverflow and Write read.
        /// </summary>
        private int[] AdjustTdDecimal(TdDecimal value, bool round)
        {
            TdDecimal tempDecimal = value;

            // Adjust scale if required.
            if (value.Scale != Scale)
            {
                try
                {
                    tempDecimal = TdDecimal.AdjustScale(value, Scale - value.Scale, round);
                }
                catch (OverflowException)
                {
                    throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("PrecisionScaleTooLarge")));
                }
                catch (TdException)
                {
                    throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("PrecisionScaleTooLarge")));
                }
            }

            return new int[]
            {
                (int)tempDecimal._dataComponents.Data1,
                (int)tempDecimal._dataComponents.Data2,
                (int)tempDecimal._dataComponents.Data3,
                (int)tempDecimal._dataComponents.Data4
            };
        }

        /// <summary>
        /// The words stay zero for NULL, so a NULL parameter writes zeros. Integral types are
        /// placed straight into the words, unscaled, and sign-extended through every word when
        /// negative. Decimal, string, double, single, TdDecimal and TdNumber go through
        /// AdjustTdDecimal instead.
        /// </summary>
        private int[] GenerateWriteableFormat()
        {
            uint ffffffff = 0xFFFFFFFF;
            int[] temp = new int[4];
            temp[0] = 0;
            temp[1] = 0;
            temp[2] = 0;
            temp[3] = 0;

            if (!IsNull)
            {
                Type valueType = this._value.GetType();

                if (typeof(TdDecimal) == valueType)
                {
                    temp = AdjustTdDecimal((TdDecimal)_value, false);
                }
                else if (typeof(Decimal) == valueType)
                {
                    temp = AdjustTdDecimal((TdDecimal)(Decimal)_value, false);
                }
                else if (typeof(String) == valueType)
                {
                    temp = AdjustTdDecimal(TdDecimal.Parse((string)_value, CultureInfo.CurrentCulture), false);
                }
                else if (typeof(Int64) == valueType)
                {
                    // The low 32 bits go in word 0 and the high 32 in word 1; a negative value
                    // fills words 2 and 3 with ones so the 128-bit value stays two's complement.
                    temp[0] = (int)(Int64)_value;
                    temp[1] = (int)((Int64)_value >> 32);

                    if ((Int64)_value < 0)
                    {
                        temp[2] = (int)ffffffff;
                        temp[3] = (int)ffffffff;
                    }
                }
                else if (typeof(UInt64) == valueType)
                {
                    temp[0] = (int)(UInt64)_value;
                    temp[1] = (int)((UInt64)_value >> 32);
                }
                else if (typeof(Int32) == valueType)
                {
                    // A negative Int32 already carries its sign in word 0, so only the three upper
                    // words are set to all ones.
                    temp[0] = (int)_value;

                    if ((int)_value < 0)
                    {
                        temp[1] = (int)ffffffff;
                        temp[2] = (int)ffffffff;
                        temp[3] = (int)ffffffff;
                    }
                }
                else if (typeof(UInt32) == valueType)
                {
                    temp[0] = (int)(UInt32)_value;
                }
                else if (typeof(Int16) == valueType)
                {
                    if ((Int16)_value < 0)
                    {
                        // Builds the 32-bit sign extension by hand: for -2, 0xFFFF shifted left by
                        // 16 is 0xFFFF0000, and adding the UInt16 bit pattern 0xFFFE gives
                        // 0xFFFFFFFE, which is -2.
                        temp[0] = 0xFFFF;
                        temp[0] = temp[0] << 16;
                        temp[0] += (UInt16)(Int16)_value;
                        temp[1] = (int)ffffffff;
                        temp[2] = (int)ffffffff;
                        temp[3] = (int)ffffffff;
                    }
                    else
                    {
                        temp[0] = (Int16)_value;
                    }
                }
                else if (typeof(UInt16) == valueType)
                {
                    temp[0] = (UInt16)_value;
                }
                else if (typeof(double) == valueType)
                {
                    temp = AdjustTdDecimal((TdDecimal)(double)_value, false);
                }
                else if (typeof(TdNumber) == valueType)
                {
                    temp = AdjustTdDecimal((TdDecimal)(TdNumber)_value, false);
                }
                else if (typeof(Single) == valueType)
                {
                    temp = AdjustTdDecimal((TdDecimal)(Single)_value, false);
                }
                else if (typeof(Byte) == valueType)
                {
                    temp[0] = (Byte)_value;
                }
                else if (typeof(SByte) == valueType)
                {
                    if ((SByte)_value < 0)
                    {
                        // The same sign extension for one byte: -2 gives 0xFFFFFF00 plus 0xFE,
                        // which is 0xFFFFFFFE.
                        temp[0] = 0xFFFFFF;
                        temp[0] = temp[0] << 8;
                        temp[0] += (Byte)(SByte)_value;
                        temp[1] = (int)ffffffff;
                        temp[2] = (int)ffffffff;
                        temp[3] = (int)ffffffff;
                    }
                    else
                    {
                        temp[0] = (SByte)_value;
                    }
                }
                else
                {
                    // Any other runtime type is rejected only here at write time, including values
                    // the constructor's default case kept unchanged.
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", _value.GetType().FullName, (string)"TdType.Decimal")));
                }
            }

            return temp;
        }

        public override Type NetType => typeof(Decimal);

        public override byte Precision
        {
            get => _precision;

            // Rejects a precision below the current scale: with scale 4, setting 3 throws and 4 is
            // allowed. A new precision can change Size and therefore the byte width written.
            set
            {
                if (_scale > value)
                {
                    throw UtlTrace.TraceException(new TdException("TeraTypeDecimalInvalidPrecision", value));
                }

                _precision = value;
            }
        }

        public override byte Scale
        {
            get => _scale;

            // Rejects a scale above the current precision: with precision 5, setting 6 throws and
            // 5 is allowed.
            set
            {
                if (value > _precision)
                {
                    throw UtlTrace.TraceException(new TdException("TeraTypeDecimalInvalidScale", value));
                }

                _scale = value;
            }
        }

        public override ulong MaxByteLength
        {
            // The getter always reports Size from _precision; a set value, including the
            // constructor's maxLength, is stored in the base but not returned here.
            get => Size;

            set => base.MaxByteLength = value;
        }

        public override UInt16 MaxByteLength16 => (UInt16)Size;

        /// <summary>
        /// Maps precision to byte width: 1–2 digits take 1 byte, 3–4 take 2, 5–9 take 4, 10–18 take
        /// 8 and 19–38 take 16, so DECIMAL(12,3) uses 8 bytes. Precision 0 or above 38 throws
        /// InvalidPrecision, and so does every member that reads Size.
        /// </summary>
        public override ulong Size
        {
            get
            {
                ulong size;
                if (1 <= _precision && 2 >= _precision)
                {
                    size = 1;
                }
                else if (3 <= _precision && 4 >= _precision)
                {
                    size = 2;
                }
                else if (5 <= _precision && 9 >= _precision)
                {
                    size = 4;
                }
                else if (10 <= _precision && 18 >= _precision)
                {
                    size = 8;
                }
                else if (19 <= _precision && 38 >= _precision)
                {
                    size = 16;
                }
                else
                {
                    throw UtlTrace.TraceException(new TdException("InvalidPrecision", _precision));
                }

                return size;
            }
        }

        public override TdType TdType => TdType.Decimal;

        public override string TdTypeName => "Decimal";

        public override TeraType TeraType => IsNullable ? TeraType.DecimalNull : TeraType.Decimal;

        /// <summary>
        /// System.Decimal only when the EnableTdDecimal option is off and precision is at most 18;
        /// otherwise TdDecimal.
        /// </summary>
        public override Type ProviderSpecificType => (!_enableDecimal18ToTdDecimal && (_precision <= 18)) ? typeof(System.Decimal) : typeof(Teradata.Client.Provider.TdDecimal);

        public override void BeginWrite(ParcelWriter writer)
        {
            // The lengths follow the precision in force now, so changing Precision after this call
            // leaves them out of step with what Write emits.
            this.MaxByteLength = Size;
            ActualByteLength = Size;
            CurrentLength = 0;
            BytesRemaining = ActualByteLength;
        }

        public override uint Write(ParcelWriter writer)
        {
            var data = GenerateWriteableFormat();

            // Overflow is checked before any byte is written, so a rejected value writes nothing
            // in this call.
            if (IsOverflow(data))
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("PrecisionScaleTooLarge")));
            }

            var size = Size;

            // Only the low words that Size needs are emitted, least significant first; for Size 8
            // that is word 0 then word 1. Convert.ToSByte and Convert.ToInt16 throw
            // OverflowException when word 0 exceeds the 1- or 2-byte range.
            if (1 >= size)
            {
                writer.WriteSByte(Convert.ToSByte(data[0]));
            }
            else if (2 >= size)
            {
                writer.WriteInt16(Convert.ToInt16(data[0]));
            }
            else if (4 >= size)
            {
                writer.WriteInt32(data[0]);
            }
            else if (8 >= size)
            {
                writer.WriteInt32(data[0]);
                writer.WriteInt32(data[1]);
            }
            else
            {
                for ( var i = 0;i < 4; i++)
                {
                    writer.WriteInt32(data[i]);
                }
            }

            this.CurrentLength = 0;

            // Reports Size as the byte count written.
            return (uint)this.Size;
        }

        /// <summary>
        /// Reads the Size-byte signed integer and applies _scale as its decimal exponent: a 4-byte
        /// 1234 at scale 2 gives 12.34. The magnitude and a separate sign flag go into the Decimal
        /// constructor, and for Size 8 its low and high halves fill the first two words. A 16-byte
        /// value goes through TdDecimal. IsNull is not checked here; GetValue does that.
        /// </summary>
        public override Decimal GetDecimal(ParcelReader reader)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, "TeraTypeDecimal", "override Decimal GetDecimal(ParcelReader reader)", GetHashCode(), "reader={0}", reader.GetHashCode());
            var decimalValue = new Decimal();

            switch (this.Size)
            {
                case 1:
                    var byteValue = reader.ReadSByte(PositionWithinParcel);
                    decimalValue = new Decimal(Math.Abs(byteValue), 0, 0, byteValue < 0, (byte)_scale);
                    break;

                case 2:
                    var smallIntValue = reader.ReadInt16(PositionWithinParcel);
                    decimalValue = new Decimal(Math.Abs(smallIntValue), 0, 0, smallIntValue < 0, (byte)_scale);
                    break;

                case 4:
                    var intValue = reader.ReadInt32(PositionWithinParcel);
                    decimalValue = new Decimal(Math.Abs(intValue), 0, 0, intValue < 0, (byte)_scale);
                    break;

                case 8:
                    var bigIntValue = reader.ReadInt64(PositionWithinParcel);
                    var absValue = Math.Abs(bigIntValue);
                    decimalValue = new Decimal((int)absValue, (int)(absValue >> 32), 0, bigIntValue < 0, (byte)_scale);
                    break;

                case 16:
                    decimalValue = TdDecimal.ToDecimal(GetTdDecimal(reader));
                    break;
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, "TeraTypeDecimal", "override Decimal GetDecimal(ParcelReader reader)", GetHashCode(), "RETURN_VALUE={0}", decimalValue);
            return decimalValue;
        }

        public override TdDecimal GetTdDecimal(ParcelReader reader)
        {
            // A NULL result still carries this column's precision and scale.
            return IsNull ? new TdDecimal(true, _precision, _scale) : reader.ReadDecimal(PositionWithinParcel, _precision, _scale);
        }

        public override TdNumber GetTdNumber(ParcelReader reader)
        {
            return IsNull ? TdNumber.Null : (TdNumber)reader.ReadDecimal(PositionWithinParcel, _precision, _scale);
        }

        public override string GetString(ParcelReader reader)
        {
            // A 16-byte value of up to 38 digits is formatted from TdDecimal, since System.Decimal
            // holds only about 28 to 29 significant digits.
            return this.Size <= 8
                ? Convert.ToString(GetDecimal(reader), CultureInfo.CurrentCulture)
                : GetTdDecimal(reader).ToString();
        }

        public override Int64 GetInt64(ParcelReader reader)
        {
            // A 16-byte value is rounded to scale 0 before the cast. Smaller ones use
            // Convert.ToInt64 on the Decimal, which rounds to nearest with ties to even, so 2.5
            // gives 2.
            return this.Size <= 8
                ? Convert.ToInt64(GetDecimal(reader))
                : (Int64)TdDecimal.Round(GetTdDecimal(reader), 0);
        }

        public override object GetValue(ParcelReader reader)
        {
            // Returns DBNull for NULL; otherwise a System.Decimal even at 16 bytes, through
            // TdDecimal.ToDecimal.
            return IsNull ? DBNull.Value : (object)GetDecimal(reader);
        }

        public override object GetProviderSpecificValue(ParcelReader reader)
        {
            // Uses the same test as ProviderSpecificType, so the returned object matches the
            // advertised type.
            return (!_enableDecimal18ToTdDecimal && (_precision <= 18)) ? GetValue(reader) : GetTdDecimal(reader);
        }

        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // Precision and scale come from the metadata's digit counts; the session's
            // EnableTdDecimal option is captured once, here.
            return new TeraTypeDecimal(metadata.MaxDataLengthInBytes, metadata.TotalNumberOfDigits.Value, metadata.FractionalDigits.Value, sessionCtx[WpSessionContext.SessionOptions.EnableTdDecimal], true);
        }

        public static new TeraTypeBase CreateInstance(
            TeraType teraType,
            int size,
            byte precision,
            byte scale,
            int offset,
            bool deriveTeraTypeFromDbType,
            bool sizeInBytes,
            WpSessionContext sessionContext,
            ParameterDirection direction,
            object value)
        {
            // Only TeraType.DecimalNull yields a nullable parameter; size, offset and the flags
            // are ignored.
            return new TeraTypeDecimal(value, precision, scale, sessionContext, teraType == TeraType.DecimalNull, direction);
        }
    }
}
