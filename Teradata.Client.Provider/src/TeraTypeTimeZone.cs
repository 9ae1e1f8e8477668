/*
 * Shared base for the time-zone types. Precision is the number of characters in the ANSI text, and
 * scale is the count of fractional-second digits. Precision equal to MinimumPrecision means no
 * fraction; otherwise scale is precision minus MinimumPrecision minus 1, and SetPrecision rejects
 * MinimumPrecision + 1. One constructor derives precision from the column's metadata length for
 * reading. The other takes a parameter value and works out precision from explicit settings, the
 * value's own scale or its text length. Subclasses provide the per-scale sample texts and
 * GenerateString, which BeginWrite and Write use to size and emit the value.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

namespace Teradata.Client.Provider
{
    #region TeraTypeTimeZone

    internal abstract class TeraTypeTimeZone : TeraTypeBase
    {   
        #region Fields

        private Byte _minPrecision;
        private Byte _maxPrecision;
        private Byte _precision;
        private Byte _scale;
        private Object _value;
        private Boolean _enableTdDateTime;

        #endregion

        #region Properties

        /// <summary>
        /// There is one sample per scale from 0 to 6. Its encoded length sets the field size, and
        /// Write also sends it in place of a null.
        /// </summary>
        protected abstract String[] SampleTimeZone { get; }

        #endregion

        #region Constructors

        protected TeraTypeTimeZone(UInt64 maxLength, Boolean enableTdDateTime, Byte minPrecision, Byte maxPrecision, Boolean isNullable)
            : base(maxLength, isNullable)
        {
            _minPrecision = minPrecision;
            _maxPrecision = maxPrecision;

            // A length between twice the minimum and twice the maximum is halved; with limits 25
            // and 32, a length of 58 gives precision 29 and scale 3. A length already within the
            // limits is used directly, and anything else throws.
            if ((maxLength >= (UInt64)(minPrecision * 2)) && (maxLength <= (UInt64)(maxPrecision * 2)))
            {
                SetPrecision((Byte)(maxLength / 2));
            }
            else if ((maxLength >= minPrecision) && (maxLength <= maxPrecision))
            {
                SetPrecision((Byte)maxLength);
            }
            else
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("maxLength"));
            }
            _enableTdDateTime = enableTdDateTime;
        }

        protected TeraTypeTimeZone(Object value, Int32 size, Byte precision, Byte scale, bool nullable, Byte minPrecision, Byte maxPrecision, string tdTypeName, ParameterDirection direction)
            : base(nullable, direction)
        {
            SetSizePrecisionScaleIndicators(size, precision, scale);
            _minPrecision = minPrecision;
            _maxPrecision = maxPrecision;

            // value must not be null; DBNull.Value marks a SQL null.
            Type valueType = value.GetType();

            if ((typeof(TdTimestampWithTimeZone) == valueType) || (typeof(TdTimeWithTimeZone) == valueType))
            {
                // With no size, precision or scale given, precision follows the value's own scale:
                // minimum 25 with internal scale 3 gives 25 + 3 + 1 = 29.
                if ((size == 0) && (precision == 0) && (scale == 0))
                {
                    if (typeof(TdTimestampWithTimeZone) == valueType)
                        scale = (Byte)((TdTimestampWithTimeZone)value).InternalScale;
                    else
                        scale = (Byte)((TdTimeWithTimeZone)value).InternalScale;
                    if (scale > 0)
                        SetPrecision((Byte)(minPrecision + scale + 1));
                    else
                        SetPrecision(minPrecision);
                }
                else
                {
                    SetPrecisionAndScale(size, precision, scale);
                }
                _value = value;
                IsNull = ((INullable)value).IsNull;
            }
            else
            {
                // Precision is set from the explicit settings first; for a string with no settings
                // it is replaced below from the text length.
                SetPrecisionAndScale(size, precision, scale);

                if (typeof(DBNull) == valueType)
                {
                    IsNull = true;
                }
                else if ((typeof(string) == valueType) || (typeof(char[]) == valueType))
                {
                    if (typeof(char[]) == valueType)
                        _value = (char[])value;
                    else
                        _value = ((string)value).ToCharArray();

                    if (size == 0 && precision == 0 && scale == 0)
                    {
                        // Text longer than the maximum is capped. Text shorter than
                        // MinimumPrecision, or exactly one character longer, makes SetPrecision
                        // throw.
                        if (((char[])_value).Length >= MaximumPrecision)
                            SetPrecision(MaximumPrecision);
                        else
                            SetPrecision((Byte)((char[])_value).Length);
                    }
                }
                else if (typeof(DateTimeOffset) == value.GetType())
                {
                    // A DateTimeOffset is converted up front, so GenerateString later receives a
                    // TdTimestampWithTimeZone.
                    _value = (TdTimestampWithTimeZone)(DateTimeOffset)value;
                }
                else
                {
                    // Any other type is rejected with a message that names the type, such as
                    // "Timestamp With Time Zone".
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.
                        Instance.GetString("TeraTypeCannotConvert", tdTypeName)));
                }
            }
        }

        /// <summary>
        /// With no scale, an explicit precision wins, then a size within range, and otherwise
        /// MinimumPrecision. A nonzero scale gives MinimumPrecision + scale + 1.
        /// </summary>
        void SetPrecisionAndScale(int size, Byte precision, Byte scale)
        {
            if (scale == 0)
            {
                if (precision == 0)
                {
                    if ((size == 0) ||
                        (size > MaximumPrecision) ||
                        (size < MinimumPrecision))
                    {
                        SetPrecision(MinimumPrecision);
                    }
                    else
                    {
                        SetPrecision((Byte)size);
                    }
                }
                else
                {
                    SetPrecision(precision);
                }
            }
            else
            {
                SetPrecision((Byte)(MinimumPrecision + scale + 1));
            }
        }

        /// <summary>
        /// Validates and stores precision and derives scale from it, so the two always stay
        /// consistent; for example, with minimum 25, precision 31 gives scale 5.
        /// </summary>
        void SetPrecision(Byte value)
        {
            if ((value < MinimumPrecision) ||
                (value > MaximumPrecision) ||
                (value == (MinimumPrecision + 1)))
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
            }

            _precision = value;

            if (value == MinimumPrecision)
            {
                _scale = 0;
            }
            else
            {
                _scale = (Byte)(value - (MinimumPrecision + 1));
            }
        }

        #endregion


        #region Public Methods

        public override void BeginWrite(ParcelWriter writer)
        {
            // Scale picks the sample, so the reserved length matches a value with that many
            // fractional digits.
            MaxByteLength = writer.GetByteLength(SampleTimeZone[_scale]);
            ActualByteLength = MaxByteLength;
            BytesRemaining = ActualByteLength;
        }

        public override UInt32 Write(ParcelWriter writer)
        {
            if (IsNull)
            {
                writer.WriteChars(SampleTimeZone[_scale].ToCharArray());
            }
            else
            {
                // Text parameters are sent as given but cut or space-padded to exactly _precision
                // characters; with precision 29 and 25 characters, four spaces follow.
                Char[] charValue = _value as Char[];
                if (charValue != null)
                {
                    writer.WriteChars(charValue, 0, _precision > charValue.Length ? charValue.Length : _precision);
                    if (charValue.Length < _precision)
                    {
                        char[] spaces = new char[_precision - charValue.Length];
                        for (int i = 0; i < spaces.Length; i++)
                            spaces[i] = ' ';

                        writer.WriteChars(spaces);
                    }
                }
                else
                {
                    // Other values are formatted by the subclass at the current scale.
                    writer.WriteString(GenerateString(_scale, _value));
                }
            }

            CurrentLength = 0;
            return (UInt32)ActualByteLength;
        }

        public override string GetString(ParcelReader reader)
        {
            return reader.ReadString(PositionWithinParcel, CurrentLength);
        }

        public override Object GetValue(ParcelReader reader)
        {
            if(!IsNull)
                return GetString(reader);
            return DBNull.Value;
        }

        public override Type NetType
        {
            get { return typeof(String); }
        }

        public override Byte Precision
        {
            get { return _precision; }
            // Derives scale the same way as SetPrecision, checking only the minimum and maximum.
            set
            {
                if ((value < MinimumPrecision) || (value > MaximumPrecision))
                    throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));

                _precision = value;

                if (value == MinimumPrecision)
                    _scale = 0;
                else
                    _scale = (Byte)(value - (MinimumPrecision + 1));
            }
        }

        public override Byte Scale
        {
            get { return _scale; }
        }

        protected Byte MaximumPrecision
        {
            get { return _maxPrecision; }
        }

        protected Byte MinimumPrecision
        {
            get { return _minPrecision; }
        }

        protected Boolean EnableTdDateTime
        {
            get { return _enableTdDateTime; }
        }

        /// <summary>
        /// Must return the text for value with exactly scale fractional digits. Write passes it
        /// whatever _value holds when that is not a char array.
        /// </summary>
        protected abstract string GenerateString(byte scale, object value);

        #endregion
    }

    #endregion
}
