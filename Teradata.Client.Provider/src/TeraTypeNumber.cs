/*
 * Moves Teradata NUMBER values between .NET objects and parcel bytes. The value constructor turns
 * a parameter value into a TdNumber and records its precision and mantissa byte count. BeginWrite
 * and Write then use that count to emit a length byte, a negated two-byte exponent and 1 to 17
 * mantissa bytes. On the read side, ReadActualLength takes the one-byte length, and GetTdNumber
 * seeks back to the element and rebuilds the exponent and a sign-extended five-word mantissa. Each
 * other getter calls GetTdNumber unless it has already returned for a null element, and the two
 * CreateInstance factories choose between the read-side and parameter-side constructors.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Holds either a value to send, kept in _valueNumber with its precision and byte count, or the
    /// description of a NUMBER element in a received parcel; the same instance serves
    /// BeginWrite/Write and the Get* readers.
    /// </summary>
    internal class TeraTypeNumber : TeraTypeBase
    {
        /// <summary>
        /// Value to send, set only by the value constructor; Write reads its exponent and data
        /// words through NumberComponents.
        /// </summary>
        private TdNumber _valueNumber;
        /// <summary>
        /// Precision of _valueNumber, used only in Write to shift the exponent before it is
        /// negated.
        /// </summary>
        private byte _mantissaPrecision;
        /// <summary>
        /// Number of mantissa bytes Write emits, 1 to 17 for a value it can encode.
        /// SizeOfNumberInBytes adds the two exponent bytes to it. It stays 0 for null parameters,
        /// so Write then sends a zero length.
        /// </summary>
        private byte _size;
        private const byte MaxMantissaByteCount = 17;
        /// <summary>
        /// 19 bytes: the 17-byte mantissa limit plus the 2-byte exponent, which BeginWrite reports
        /// as the maximum length. The forward use of ExponentLengthField is allowed because both
        /// are constants.
        /// </summary>
        private const byte MaxByteLengthForNumber = MaxMantissaByteCount + ExponentLengthField;
        private const byte ExponentLengthField  = 2;
        internal const short NO_PRECISION_SCALE = -128;
        
        
        /// <summary>
        /// Read-side constructor used by the metadata factory. It carries no value, so
        /// _valueNumber, _mantissaPrecision and _size keep their defaults and the data comes from
        /// the parcel through GetTdNumber.
        /// </summary>
        public TeraTypeNumber(ulong maxLength, bool isNullable)
            : base(true, maxLength, isNullable)
        {
        }

        /// <summary>
        /// Parameter-side constructor. The session must report NUMBER support, and this is checked
        /// before the value is looked at, so even DBNull fails on a server without the feature.
        /// Each accepted input ends either with IsNull true or with _valueNumber,
        /// _mantissaPrecision and _size all set.
        /// </summary>
        public TeraTypeNumber(object value, WpSessionContext sessionContext, bool nullable, ParameterDirection direction) : base(nullable, direction)
        {
            if (!sessionContext[WpSessionContext.DbsFeatures.NumberType])
                throw UtlTrace.TraceException(new TdException("TdNumericsNotSupported", "NUMBER"));

            // TdNumber and TdDecimal are matched by exact type equality; the remaining kinds go
            // through the pattern switch below.
            Type type = value.GetType();
            if (typeof(DBNull) == type)
            {
                IsNull = true;
                return; //There's nothing more to do
            }
            IsNull = false;

            // A TdNumber whose own IsNull is set becomes a null parameter instead of being kept as
            // a value.
            if (typeof(TdNumber) == type)
            {
                _valueNumber = (TdNumber)value;
                if (_valueNumber.IsNull)
                {
                    IsNull = true;
                    return;
                }

                // Precision and mantissa byte count are both narrowed to byte; _size then drives
                // SizeOfNumberInBytes and the Write switch.
                _mantissaPrecision = (byte)_valueNumber._dataComponents.Precision;
                _size = (byte)_valueNumber.GetByteCountOfMantissa();
            }
            else if (typeof(TdDecimal) == type)
            {
                // TdDecimal goes through its explicit conversion to TdNumber and then follows the
                // same null test and bookkeeping as a TdNumber.
                _valueNumber = (TdNumber)(TdDecimal)value;
                if (_valueNumber.IsNull)
                {
                    IsNull = true;
                    return;
                }

                _mantissaPrecision = (byte)_valueNumber._dataComponents.Precision;
                _size = (byte)_valueNumber.GetByteCountOfMantissa();
            }
            else
            {
                // Each numeric branch converts to TdNumber and then records the same two values. A
                // boxed value matches only its exact primitive type, so a bool or char, for
                // example, falls to the default branch.
                switch (value)
                {
                    case decimal d:
                        _valueNumber = (TdNumber)d;
                        _mantissaPrecision = (byte)_valueNumber._dataComponents.Precision;
                        _size = (byte)_valueNumber.GetByteCountOfMantissa();
                        break;
                    case string s:
                        // Strings are parsed with the current culture, so the accepted decimal
                        // separator depends on the thread's culture.
                        _valueNumber = TdNumber.Parse(s, CultureInfo.CurrentCulture);
                        _mantissaPrecision = (byte)_valueNumber._dataComponents.Precision;
                        _size = (byte)_valueNumber.GetByteCountOfMantissa();
                        break;
                    case long l:
                        _valueNumber = (TdNumber)l;
                        _mantissaPrecision = (byte)_valueNumber._dataComponents.Precision;
                        _size = (byte)_valueNumber.GetByteCountOfMantissa();
                        break;
                    case ulong ul:
                        _valueNumber = (TdNumber)ul;
                        _mantissaPrecision = (byte)_valueNumber._dataComponents.Precision;
                        _size = (byte)_valueNumber.GetByteCountOfMantissa();
                        break;
                    case int i:
                        _valueNumber = (TdNumber)i;
                        _mantissaPrecision = (byte)_valueNumber._dataComponents.Precision;
                        _size = (byte)_valueNumber.GetByteCountOfMantissa();
                        break;
                    case uint ui:
                        _valueNumber = (TdNumber)ui;
                        _mantissaPrecision = (byte)_valueNumber._dataComponents.Precision;
                        _size = (byte)_valueNumber.GetByteCountOfMantissa();
                        break;
                    case short s16:
                        _valueNumber = (TdNumber)s16;
                        _mantissaPrecision = (byte)_valueNumber._dataComponents.Precision;
                        _size = (byte)_valueNumber.GetByteCountOfMantissa();
                        break;
                    case ushort us:
                        _valueNumber = (TdNumber)us;
                        _mantissaPrecision = (byte)_valueNumber._dataComponents.Precision;
                        _size = (byte)_valueNumber.GetByteCountOfMantissa();
                        break;
                    case byte b:
                        _valueNumber = (TdNumber)b;
                        _mantissaPrecision = (byte)_valueNumber._dataComponents.Precision;
                        _size = (byte)_valueNumber.GetByteCountOfMantissa();
                        break;
                    case sbyte sb:
                        _valueNumber = (TdNumber)sb;
                        _mantissaPrecision = (byte)_valueNumber._dataComponents.Precision;
                        _size = (byte)_valueNumber.GetByteCountOfMantissa();
                        break;
                    case double dbl:
                        // double and float go through the TdNumber constructor instead of an
                        // explicit conversion operator.
                        _valueNumber = new TdNumber(dbl);
                        _mantissaPrecision = (byte)_valueNumber._dataComponents.Precision;
                        _size = (byte)_valueNumber.GetByteCountOfMantissa();
                        break;
                    case float f:
                        _valueNumber = new TdNumber(f);
                        _mantissaPrecision = (byte)_valueNumber._dataComponents.Precision;
                        _size = (byte)_valueNumber.GetByteCountOfMantissa();
                        break;
                    default:
                        // Any other type is rejected with an InvalidCastException that names its
                        // full type name.
                        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", value.GetType().FullName, "TdType.Number")));
                }
            }
        }
        
        /// <summary>
        /// This method takes a <see cref="TdNumber"/>, and extracts
        /// the components for writing.  It always returns a 6
        /// element array.  The format
        /// of the return data is as follows:
        /// retval [0] = exponent.
        /// retval [1] = data0
        /// retval [2] = data1
        /// retval [3] = data2
        /// retval [4] = data3
        /// retval [5] = data4
        ///
        /// The return value is thus (always!) exponent + 20 bytes.
        /// </summary>
        /// <returns></returns>
        private static int[] NumberComponents(TdNumber input)
        {
            // Index 0 carries the exponent and indices 1 to 5 the five data words; Write picks
            // words from this array by byte count.
            int[] noData = new int[6];
            noData [0] = input.Exponent;
            noData [1] = (int)input._dataComponents.Data1;
            noData [2] = (int)input._dataComponents.Data2;
            noData [3] = (int)input._dataComponents.Data3;
            noData [4] = (int)input._dataComponents.Data4;
            noData [5] = (int)input._dataComponents.Data5;

            return noData;
        }

        /// <summary>
        /// Produces the components for Write. A null parameter gets an all-zero array, otherwise
        /// the result comes from NumberComponents. A parameter not flagged null but holding a null
        /// TdNumber raises InvalidOperationException.
        /// </summary>
        private int[] GenerateWriteableFormat()
        {
            var retval = new int[6];
            if (!IsNull)
            {
                if (_valueNumber.IsNull)
                    throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString(
                        "TdNumericsNull")));
                else
                    retval = NumberComponents(_valueNumber);
            }

            return retval;
        }
        
        /// <summary>
        /// Sign-extends a short mantissa, stored lowest word first, into the full word array. If
        /// signedBit is set in mantissaComp[posIndex], filler sets the unused high bits of that
        /// word and the top numberComponents words become all ones. Example: a 5-word array holding
        /// the single byte 0xFE has bit 0x80 set, so word 0 becomes 0xFFFFFFFE and words 4 down to
        /// 1 become 0xFFFFFFFF. Read as a 160-bit two's-complement value with word 0 lowest, that
        /// is -2.
        /// </summary>
        private static void CheckForNegativeNumber(uint[] mantissaComp, int posIndex, uint signedBit, uint filler,
            ushort numberComponents)
        {
            int size = mantissaComp.Length;
            if ((mantissaComp[posIndex] & signedBit) != 0)
            {
                // The word's unused high bits are zero, so the addition just sets them; callers
                // pass filler 0 when the word already holds a full 32 bits.
                mantissaComp[posIndex] += filler;
                // Runs from the last word down to size - numberComponents, which each caller in
                // GetTdNumber makes equal to posIndex + 1, so only the words above the partial one
                // are filled.
                for (int i = size - 1; i >= (size - numberComponents); i--)
                {
                    mantissaComp[i] = 0xFFFFFFFF;
                }
            }
        }

        #region TeraType Overrides

        /// <summary>
        /// Plain values surface as double, which matches GetValue, while the provider-specific type
        /// stays TdNumber.
        /// </summary>
        public override Type NetType => typeof(Double);

        /// <summary>
        /// Total data size after the length byte: 2 exponent bytes plus _size mantissa bytes, so a
        /// 3-byte mantissa gives 5.
        /// </summary>
        public byte SizeOfNumberInBytes => (byte)(ExponentLengthField + _size);
        public override TdType TdType => Provider.TdType.Number;

        /// <summary>
        /// The parameter factory sets nullability from whether it was given NumberNull, so the same
        /// code comes back here.
        /// </summary>
        public override TeraType TeraType => IsNullable ? TeraType.NumberNull : TeraType.Number ;

        public override Type ProviderSpecificType => typeof(TdNumber);

        public override string TdTypeName
        {
            get { return "Number"; }
        }

        /// <summary>
        /// Reads the one-byte length that precedes a NUMBER element and moves position past it. The
        /// length counts exponent and mantissa bytes, so 5 means 2 exponent bytes and 3 mantissa
        /// bytes. Write emits 0 with nothing after it.
        /// </summary>
        protected override UInt64 ReadActualLength(ref uint position, ParcelReader reader)
        {
            UInt64 retval = reader.ReadByte(position);
            position += 1;
            return retval;
        }
      
        /// <summary>
        /// Depends on _size from the value constructor, so it must run after that. It advertises
        /// the 19-byte maximum and the actual size, and resets the progress counters so the whole
        /// value counts as remaining.
        /// </summary>
        public override void BeginWrite(ParcelWriter writer)
        {
            MaxByteLength = MaxByteLengthForNumber;
            ActualByteLength = SizeOfNumberInBytes;
            CurrentLength = 0;
            BytesRemaining = ActualByteLength;
        }

        /// <summary>
        /// This method writes a number to the supplied parcel.
        /// The format of the data is:
        /// 1) length of the following bytes (1 byte)
        /// 2) exponent (2 bytes, INT16)
        /// 3) Mantissa (1 to 17 bytes)
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        public override uint Write(ParcelWriter writer)
        {
            //This will fix the siginificand and exponent for us
            int[] numComponents = GenerateWriteableFormat();

            byte totalByteLength = SizeOfNumberInBytes;
            // Null parameters and values whose mantissa needs no bytes both go out as a lone zero
            // length byte, and Write reports 0 data bytes.
            if (IsNull || totalByteLength == ExponentLengthField)
            {
                writer.WriteByte((byte)0);
                return 0;
            }

            writer.WriteByte(totalByteLength);
            //we write the negative of the exponent because
            //the server does things backwards
            //Format is M*10^-E.  ugh.
            //write the exponent                        
            Int16 thing = (Int16)(numComponents[0] - (_mantissaPrecision - 1));
            thing *= (-1);
            writer.WriteInt16(thing);

            // Mantissa bytes go out as whole 32-bit words taken from the data words in order,
            // followed by a 1-, 2- or 3-byte tail from the next word; the switch spells out every
            // length from 1 to 17.
            switch ((byte)(totalByteLength - ExponentLengthField))
            {
                case 1:
                    writer.WriteByte((byte)(numComponents[1] & 0xFF));
                    break;

                case 2:

                    writer.WriteUInt16((ushort)(numComponents[1] & 0xFFFF));
                    break;

                case 3:
                {
                    // BitConverter returns the word's bytes in machine byte order and the first
                    // three are sent; on a little-endian machine those are the low three bytes.
                    var temp = BitConverter.GetBytes(numComponents[1]);
                    writer.WriteBytes(temp, 0, 3);
                }
                    break;

                case 4:
                    writer.WriteInt32(numComponents[1]);
                    break;

                case 5:
                    writer.WriteInt32(numComponents[1]);
                    writer.WriteByte((byte)(numComponents[2] & 0xFF));
                    break;

                case 6:
                    writer.WriteInt32(numComponents[1]);
                    writer.WriteInt16((Int16)(numComponents[2] & 0xFFFF));
                    break;

                case 7:
                {
                    var temp = BitConverter.GetBytes(numComponents[2]);
                    writer.WriteInt32(numComponents[1]);
                    writer.WriteBytes(temp, 0, 3);
                }
                    break;

                case 8:
                    writer.WriteInt32(numComponents[1]);
                    writer.WriteInt32(numComponents[2]);
                    break;

                case 9:
                    writer.WriteInt32(numComponents[1]);
                    writer.WriteInt32(numComponents[2]);
                    writer.WriteByte((byte)(numComponents[3] & 0xFF));
                    break;

                case 10:
                    writer.WriteInt32(numComponents[1]);
                    writer.WriteInt32(numComponents[2]);
                    writer.WriteUInt16((ushort)(numComponents[3] & 0xFFFF));
                    break;

                case 11:
                {
                    var temp = BitConverter.GetBytes(numComponents[3]);
                    writer.WriteInt32(numComponents[1]);
                    writer.WriteInt32(numComponents[2]);
                    writer.WriteBytes(temp, 0, 3);
                }
                    break;

                case 12:
                    writer.WriteInt32(numComponents[1]);
                    writer.WriteInt32(numComponents[2]);
                    writer.WriteInt32(numComponents[3]);
                    break;

                case 13:
                    writer.WriteInt32(numComponents[1]);
                    writer.WriteInt32(numComponents[2]);
                    writer.WriteInt32(numComponents[3]);
                    writer.WriteByte((byte)(numComponents[4] & 0xFF));
                    break;

                case 14:
                    writer.WriteInt32(numComponents[1]);
                    writer.WriteInt32(numComponents[2]);
                    writer.WriteInt32(numComponents[3]);
                    writer.WriteUInt16((ushort)(numComponents[4] & 0xFFFF));
                    break;

                case 15:
                {
                    var temp = BitConverter.GetBytes(numComponents[4]);
                    writer.WriteInt32(numComponents[1]);
                    writer.WriteInt32(numComponents[2]);
                    writer.WriteInt32(numComponents[3]);
                    writer.WriteBytes(temp, 0, 3);
                }
                    break;

                case 16:
                    writer.WriteInt32(numComponents[1]);
                    writer.WriteInt32(numComponents[2]);
                    writer.WriteInt32(numComponents[3]);
                    writer.WriteInt32(numComponents[4]);
                    break;

                case 17:
                    writer.WriteInt32(numComponents[1]);
                    writer.WriteInt32(numComponents[2]);
                    writer.WriteInt32(numComponents[3]);
                    writer.WriteInt32(numComponents[4]);
                    writer.WriteByte((byte)(numComponents[5] & 0xFF));
                    break;

                default:
                    // Mantissa sizes above 17 bytes have no encoding and stop the write here.
                    throw UtlTrace.TraceException(new InvalidOperationException());
            }

            // Returns the data length after the length byte, matching the value just written.
            return totalByteLength;
        }
        
        /// <summary>
        /// Rebuilds the value from the parcel on every call. Seeking to PositionWithinParcel first
        /// means repeated or mixed getter calls read the same bytes again. Null elements return
        /// TdNumber.Null without touching the reader.
        /// </summary>
        public override TdNumber GetTdNumber(ParcelReader reader)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.Session, nameof(TdNumber),
                "public override TdNumber GetTdNumber(ParcelReader reader)", GetHashCode());
            if (IsNull)
            {
                Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(TeraTypeNumber),
                    "public override TdNumber GetTdNumber(ParcelReader reader)", GetHashCode(),
                    "RETURN_VALUE={0}","null");
                return TdNumber.Null;
            }

            // Seek for this data element
            reader.Seek(PositionWithinParcel);

            Int16 exponent;
            byte mantissaComponents;
            // Five 32-bit words, lowest first, hold the 17-byte maximum mantissa. Unused words
            // stay zero for positive values and are set to all ones by sign extension for negative
            // ones.
            var mantissa = new uint[5];


            var actualSize = (uint)ActualByteLength;
            // A zero-length element leaves exponent 0 and an all-zero mantissa.
            if (actualSize == 0)
            {
                exponent = 0;
            }
            else
            {
                uint temp = 0;
                exponent = reader.ReadInt16();
                // Undoes the wire negation only, so for the example in Write the wire value 2
                // arrives here as -2.
                exponent *= (-1);
                
                // The mantissa byte count is the length minus the two exponent bytes. A length of
                // 1 wraps through the uint subtraction, becomes 255 after the cast and lands in
                // the default branch.
                mantissaComponents = (byte)(actualSize - 2);

                switch (mantissaComponents)
                {
                    case 0:
                        break;

                    case 1:
                        mantissa[0] = reader.ReadByte();
                        CheckForNegativeNumber(mantissa, 0, 0x80, 0xFFFFFF00, 4);
                        break;

                    case 2:
                        mantissa[0] = reader.ReadUInt16();
                        CheckForNegativeNumber(mantissa, 0, 0x8000, 0xFFFF0000, 4);
                        break;

                    case 3:
                        // For a three-byte tail, the first two bytes form bits 0 to 15, the third
                        // byte is shifted into bits 16 to 23, and bit 23 then decides the sign.
                        temp = reader.ReadUInt16();
                        mantissa[0] = reader.ReadByte();
                        mantissa[0] = (mantissa[0]) << 16;
                        mantissa[0] += temp;
                        CheckForNegativeNumber(mantissa, 0, 0x00800000, 0xFF000000, 4);
                        break;

                    case 4:
                        mantissa[0] = reader.ReadUInt32();
                        // A full 32-bit word needs no filler, so only the words above it are
                        // filled.
                        CheckForNegativeNumber(mantissa, 0, 0x80000000, 0x00000000, 4);
                        break;

                    case 5:
                        mantissa[0] = reader.ReadUInt32();

                        mantissa[1] = reader.ReadByte();
                        CheckForNegativeNumber(mantissa, 1, 0x80, 0xFFFFFF00, 3);
                        break;

                    case 6:
                        mantissa[0] = reader.ReadUInt32();
                        mantissa[1] = reader.ReadUInt16();
                        CheckForNegativeNumber(mantissa, 1, 0x8000, 0xFFFF0000, 3);
                        break;

                    case 7:
                        mantissa[0] = reader.ReadUInt32();
                        temp = reader.ReadUInt16();
                        mantissa[1] = reader.ReadByte();
                        mantissa[1] = (mantissa[1]) << 16;
                        mantissa[1] += temp;
                        CheckForNegativeNumber(mantissa, 1, 0x00800000, 0xFF000000, 3);
                        break;

                    case 8:
                        mantissa[0] = reader.ReadUInt32();
                        mantissa[1] = reader.ReadUInt32();
                        CheckForNegativeNumber(mantissa, 1, 0x80000000, 0x00000000, 3);
                        break;

                    case 9:
                        mantissa[0] = reader.ReadUInt32();
                        mantissa[1] = reader.ReadUInt32();
                        mantissa[2] = reader.ReadByte();
                        CheckForNegativeNumber(mantissa, 2, 0x80, 0xFFFFFF00, 2);
                        break;

                    case 10:
                        mantissa[0] = reader.ReadUInt32();
                        mantissa[1] = reader.ReadUInt32();
                        mantissa[2] = reader.ReadUInt16();
                        CheckForNegativeNumber(mantissa, 2, 0x8000, 0xFFFF0000, 2);
                        break;

                    case 11:
                        mantissa[0] = reader.ReadUInt32();
                        mantissa[1] = reader.ReadUInt32();
                        temp = reader.ReadUInt16();
                        mantissa[2] = reader.ReadByte();
                        mantissa[2] = (mantissa[2]) << 16;
                        mantissa[2] += temp;
                        CheckForNegativeNumber(mantissa, 2, 0x00800000, 0xFF000000, 2);
                        break;

                    case 12:
                        mantissa[0] = reader.ReadUInt32();
                        mantissa[1] = reader.ReadUInt32();
                        mantissa[2] = reader.ReadUInt32();
                        CheckForNegativeNumber(mantissa, 2, 0x80000000, 0x00000000, 2);
                        break;

                    case 13:
                        mantissa[0] = reader.ReadUInt32();
                        mantissa[1] = reader.ReadUInt32();
                        mantissa[2] = reader.ReadUInt32();
                        mantissa[3] = reader.ReadByte();
                        CheckForNegativeNumber(mantissa, 3, 0x80, 0xFFFFFF00, 1);
                        break;

                    case 14:
                        mantissa[0] = reader.ReadUInt32();
                        mantissa[1] = reader.ReadUInt32();
                        mantissa[2] = reader.ReadUInt32();
                        mantissa[3] = reader.ReadUInt16();
                        CheckForNegativeNumber(mantissa, 3, 0x8000, 0xFFFF0000, 1);
                        break;

                    case 15:
                        mantissa[0] = reader.ReadUInt32();
                        mantissa[1] = reader.ReadUInt32();
                        mantissa[2] = reader.ReadUInt32();
                        temp = reader.ReadUInt16();
                        mantissa[3] = reader.ReadByte();
                        mantissa[3] = (mantissa[3]) << 16;
                        mantissa[3] += temp;
                        CheckForNegativeNumber(mantissa, 3, 0x00800000, 0xFF000000, 1);
                        break;

                    case 16:
                        mantissa[0] = reader.ReadUInt32();
                        mantissa[1] = reader.ReadUInt32();
                        mantissa[2] = reader.ReadUInt32();
                        mantissa[3] = reader.ReadUInt32();
                        CheckForNegativeNumber(mantissa, 3, 0x80000000, 0x00000000, 1);
                        break;

                    case 17:
                        mantissa[0] = reader.ReadUInt32();
                        mantissa[1] = reader.ReadUInt32();
                        mantissa[2] = reader.ReadUInt32();
                        mantissa[3] = reader.ReadUInt32();
                        mantissa[4] = reader.ReadByte();
                        // With all five words in use there are no higher words to fill, so only
                        // the top byte is sign-extended inline.
                        if ((mantissa[4] & 0x80) != 0)
                            mantissa[4] += 0xFFFFFF00;
                        break;

                    default:
                        // Mantissa lengths above 17 bytes, and wrapped lengths, are rejected.
                        throw UtlTrace.TraceException(new InvalidOperationException());
                }
            }


            var retval = new TdNumber(mantissa, exponent);

            Logger.Instance?.LogTraceCallReturn(LogComponent.Session, nameof(TdNumber),
                "public override TdNumber GetTdNumber(ParcelReader reader)", GetHashCode(),
                "RETURN_VALUE={0}", "null");
            return retval;
        }

        /// <summary>
        /// Goes through the TdNumber conversion to decimal. Unlike GetTdDecimal there is no null
        /// check here, so a null element reaches that conversion as TdNumber.Null.
        /// </summary>
        public override decimal GetDecimal(ParcelReader reader)
        {
            var tdnum = GetTdNumber(reader);
            return (decimal)tdnum;
        }

        /// <summary>
        /// Checks IsNull first so that a null element maps straight to TdDecimal.Null.
        /// </summary>
        public override TdDecimal GetTdDecimal(ParcelReader reader)
        {
            if (IsNull)
                return TdDecimal.Null;
                
            var tdnum = GetTdNumber(reader);
            return (TdDecimal)tdnum;
        }

        public override double GetDouble(ParcelReader reader)
        {
            //We generate our double differently because we don't
            //want to get bitten by rounding from the decimal to
            //double conversion.
            return (double)GetTdNumber(reader);
        }
        /// <summary>
        /// Single and the integer getters below all pass the TdNumber to Convert with the current
        /// culture, so range and rounding follow the TdNumber conversion.
        /// </summary>
        public override float GetSingle(ParcelReader reader)
        {
            var t = GetTdNumber(reader);
            return Convert.ToSingle(t, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Text comes from TdNumber.ToString with no format or culture argument.
        /// </summary>
        public override string GetString(ParcelReader reader)
        {           
            return GetTdNumber(reader).ToString();
        }

        public override Int16 GetInt16(ParcelReader reader)
        {
            var t = GetTdNumber(reader);
            return Convert.ToInt16(t, CultureInfo.CurrentCulture);
        }

        public override Int32 GetInt32(ParcelReader reader)
        {
            var t = GetTdNumber(reader);
            return Convert.ToInt32(t, CultureInfo.CurrentCulture);
        }

        public override Int64 GetInt64(ParcelReader reader)
        {
            var t = GetTdNumber(reader);
            return Convert.ToInt64(t, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Null elements give DBNull; all others are converted to double, matching NetType.
        /// </summary>
        public override object GetValue(ParcelReader reader)
        {
            if (IsNull)
            {
                return (Object)DBNull.Value;
            }

            var tdnum = GetTdNumber(reader);
            return Convert.ToDouble(tdnum, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Returns the TdNumber itself, so a null element comes back as TdNumber.Null rather than
        /// DBNull.
        /// </summary>
        public override Object GetProviderSpecificValue(ParcelReader reader)
        {
            return GetTdNumber(reader);
        }
        
        #endregion

        /// <summary>
        /// Read-side factory: the column's maximum byte length comes from metadata, the instance is
        /// always marked nullable, and the session context is not used.
        /// </summary>
        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            return new TeraTypeNumber(metadata.MaxDataLengthInBytes, true);
        }

        /// <summary>
        /// Parameter factory: only teraType, sessionContext, direction and value are used.
        /// Nullability is true exactly when the caller passes NumberNull, and precision and byte
        /// count come from the value instead of size, precision and scale.
        /// </summary>
        public static TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale,
            int offset, bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext,
            ParameterDirection direction, object value)
        {
            return new TeraTypeNumber(value, sessionContext, teraType == TeraType.NumberNull, direction);
        }
    }
}
