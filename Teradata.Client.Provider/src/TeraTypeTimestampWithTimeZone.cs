/*
 * Handles TIMESTAMP WITH TIME ZONE, whose text runs from 25 characters with no fraction to 32 with
 * six digits and ends in a signed hh:mm offset. The base class handles precision, scale, sizing
 * and writing; this class supplies the sample texts and formats TdTimestampWithTimeZone values.
 * Two session options decide what reading returns. EnableTdDateTime makes GetProviderSpecificValue
 * return TdTimestampWithTimeZone, and EnableDateTimeOffset makes GetValue parse a DateTimeOffset
 * instead of returning the raw text.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

namespace Teradata.Client.Provider
{
    internal class TeraTypeTimestampWithTimeZone : TeraTypeTimeZone
    {
        /// <summary>
        /// Each sample is 25 characters plus the point and digits for its scale, matching the
        /// precision the base derives for that scale; scale 3 gives 29.
        /// </summary>
        private static string[] _sampleTimestampWithTimeZone = new String[] { "0001-01-01 00:00:00+00:00", "0001-01-01 00:00:00.0+00:00", "0001-01-01 00:00:00.00+00:00", "0001-01-01 00:00:00.000+00:00", "0001-01-01 00:00:00.0000+00:00", "0001-01-01 00:00:00.00000+00:00", "0001-01-01 00:00:00.000000+00:00" };
        private Boolean _enableDateTimeOffset;
        private const string _tdTypeName = "Timestamp With Time Zone";

        #region Constructors

        public TeraTypeTimestampWithTimeZone(UInt64 maxLength, Boolean enableTdDateTime, Boolean enabeDateTimeOffset, Boolean isNullable)
            : base(maxLength, enableTdDateTime, (Byte)25, (Byte)32, isNullable)
        {
            _enableDateTimeOffset = enabeDateTimeOffset;
        }

        public TeraTypeTimestampWithTimeZone(object value, Int32 size, Byte precision, Byte scale, bool nullable, ParameterDirection direction)
            : base(value, size, precision, scale, nullable, (Byte)25, (Byte)32, _tdTypeName, direction)
        {

            // These checks run after the base constructor has already applied size, precision and
            // scale.
            if (precision > 32)
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimePrecision", precision)));
            if (scale > 6)
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimeScale", scale)));
        }

        #endregion

        #region Public Methods

        public override TdType TdType
        {
            get { return TdType.TimestampWithZone; }
        }

        public override String TdTypeName
        {
            get { return _tdTypeName; }
        }

        public override TeraType TeraType
        {
            get
            {
                if (IsNullable)
                    return TeraType.TimestampWithZoneNull;
                else
                    return TeraType.TimestampWithZone;
            }
        }

        public override Type ProviderSpecificType
        {
            get
            {
                // With EnableTdDateTime off this follows NetType, so the result also depends on
                // the DateTimeOffset option.
                if (EnableTdDateTime)
                    return typeof(TdTimestampWithTimeZone);
                else
                    return NetType;
            }
        }

        public override Type NetType
        {
            get
            {
                if (_enableDateTimeOffset)
                    return typeof(DateTimeOffset);
                else
                    return typeof(String);
            }
        }

        protected override string[] SampleTimeZone
        {
            get { return _sampleTimestampWithTimeZone; }
        }

        protected Boolean EnableDateTimeOffset
        {
            get { return _enableDateTimeOffset; }
        }

        protected override string GenerateString(byte scale, object value)
        {
            return ((TdTimestampWithTimeZone)value).ToStringInternal(scale);
        }

        public override DateTimeOffset GetDateTimeOffset(ParcelReader reader)
        {
            // 32 characters hold the longest form, which has scale 6.
            char[] twzTimestampBytes = new char[32];
            reader.ReadChars(PositionWithinParcel, CurrentLength, twzTimestampBytes, 0);

            // Fractional seconds
            long fractionalSeconds = 0;

            // Timezone
            int adjustForTimeZone = 0;

            // With a fraction, the sign sits after the point and the scale digits, at 20 + Scale;
            // without one it directly follows the seconds at 19. For scale 3 the sign is at 23,
            // the hours at 24 and the minutes at 27.
            if (Scale > 0)
            {
                fractionalSeconds = TeraTypeTimestamp.ConvertToInt32(twzTimestampBytes, 20, Scale) * UtlConstants.TenToPowerN_Int64[7 - Scale];
                adjustForTimeZone = 20 + Scale;
            }
            else
            {
                adjustForTimeZone = 19;
            }

            // The sign is applied to both hours and minutes, so "-05:30" gives an offset of minus
            // 5 hours and minus 30 minutes rather than a mix of signs.
            int sign = twzTimestampBytes[adjustForTimeZone] == '-' ? -1 : 1;
            int hour = TeraTypeTimestamp.ConvertToInt32(twzTimestampBytes, adjustForTimeZone + 1, 2) * sign;
            int minutes = TeraTypeTimestamp.ConvertToInt32(twzTimestampBytes, adjustForTimeZone + 4, 2) * sign;

            // The DateTimeOffset is built to whole seconds, and the fraction is added afterwards
            // as ticks.
            DateTimeOffset dateTime = new DateTimeOffset(
                TeraTypeTimestamp.ConvertToInt32(twzTimestampBytes, 0, 4),
                TeraTypeTimestamp.ConvertToInt32(twzTimestampBytes, 5, 2),
                TeraTypeTimestamp.ConvertToInt32(twzTimestampBytes, 8, 2),
                TeraTypeTimestamp.ConvertToInt32(twzTimestampBytes, 11, 2),
                TeraTypeTimestamp.ConvertToInt32(twzTimestampBytes, 14, 2),
                TeraTypeTimestamp.ConvertToInt32(twzTimestampBytes, 17, 2),
                new TimeSpan(hour, minutes, 0));

            if (Scale > 0)
                return dateTime.AddTicks(fractionalSeconds);

            return dateTime;
        }

        public override TdTimestampWithTimeZone GetTdTimestampWithTimeZone(ParcelReader reader)
        {
            if (this.IsNull)
                return new TdTimestampWithTimeZone(true, Scale);

            char[] buffer = new char[32];
            reader.ReadChars(PositionWithinParcel, CurrentLength, buffer, 0);
            return TdTimestampWithTimeZone.ParseAnsiLiteral(buffer, Scale);
        }

        public override Object GetProviderSpecificValue(ParcelReader reader)
        {
            if (EnableTdDateTime)
                return GetTdTimestampWithTimeZone(reader);
            else
                return GetValue(reader);
        }

        public override Object GetValue(ParcelReader reader)
        {
            if (this.IsNull)
                return DBNull.Value;

            // Null is handled before either option, so both paths return DBNull.Value for a null.
            if (_enableDateTimeOffset)
                return GetDateTimeOffset(reader);
            else
                return GetString(reader);
        }

        public static new TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            return new TeraTypeTimestampWithTimeZone(metadata.MaxDataLengthInBytes, sessionCtx[WpSessionContext.SessionOptions.EnableTdDateTime], sessionCtx[WpSessionContext.SessionOptions.EnableDateTimeOffset], true);
        }

        public static new TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset, bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
        {
            // Only TimestampWithZoneNull makes the parameter nullable. Instances built this way
            // never set the DateTimeOffset option, so NetType reports String for them.
            return new TeraTypeTimestampWithTimeZone(value, size, precision, scale, teraType == Teradata.Client.Provider.TeraType.TimestampWithZoneNull, direction);
        } 
        #endregion
    }
}
