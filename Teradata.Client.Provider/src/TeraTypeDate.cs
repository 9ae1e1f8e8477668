/*
 * Maps DATE values to and from the ANSI text form yyyy-MM-dd that parcels carry. The value
 * constructor prepares a parameter for sending: BeginWrite sizes the field from the encoded length
 * of a sample date, and then Write emits the text. The metadata constructor prepares a result
 * column: the Get methods copy its characters into the shared _chrValue buffer and take year,
 * month and day from the fixed offsets 0, 5 and 8. The EnableTdDateTime session option decides
 * whether the provider-specific value is a TdDate or a DateTime.
 */
using System;
using System.Globalization;
using System.Data;
using System.Data.SqlTypes;

namespace Teradata.Client.Provider
{
    #region TeraTypeDate

    internal class TeraTypeDate : TeraTypeBase
    {
        /// <summary>
        /// After the value constructor this holds either a TdDate or a DateTime; it stays null for
        /// DBNull and for instances built from metadata.
        /// </summary>
        private object _value;
        /// <summary>
        /// Defaults to true, and the value constructor never assigns it, so parameter instances
        /// report TdDate as their provider-specific type.
        /// </summary>
        private Boolean _enableTdDateTime = true;
        // Date ~ '2000-01-01'
        char[] _chrValue = new char[10];

        #region Constructors

        public TeraTypeDate(UInt64 maxLength, Boolean enableTdDateTime, Boolean isNullable)
            : base(maxLength, isNullable)
        {            
            _enableTdDateTime = enableTdDateTime;
        }

        public TeraTypeDate(object value, bool nullable, ParameterDirection direction)
            : base(nullable, direction)
        {
            // DBNull leaves _value null; Write then looks only at IsNull and sends the placeholder
            // text.
            if(Convert.IsDBNull(value))
            {
                IsNull = true;
                return;
            }
            if(value is TdDate)
            {
                TdDate td = (TdDate)value;
                this._value = value;
                this.IsNull = td.IsNull;
            }
            else
            {
                {
                    // Any other value, strings included, goes through Convert.ToDateTime with the
                    // current culture, so text is read in the caller's locale while Write always
                    // formats in the invariant culture. A value that cannot be converted throws
                    // here.
                    this._value = Convert.ToDateTime(value, CultureInfo.CurrentCulture);
                    this.IsNull = false;
                }
            }
        }

        #endregion


        #region Public Methods

        public override void BeginWrite(ParcelWriter writer)
        {
            // The sample has the ten-character yyyy-MM-dd shape that Write produces for DateTime
            // values and for nulls, so its encoded length serves as both the maximum and the
            // actual length.
            this.MaxByteLength = writer.GetByteLength("2000-01-01");
            this.ActualByteLength = this.MaxByteLength;
            this.CurrentLength = 0;
            this.BytesRemaining = this.ActualByteLength;
        }

        public override UInt32 Write(ParcelWriter writer)
        {   
            if (this.IsNull)
            {
                // The placeholder has the same length as a real date, which keeps the bytes
                // written equal to ActualByteLength.
                writer.WriteString("0000-00-00");
            }
            else
            {
                if(_value is TdDate)
                {
                    TdDate td = (TdDate)_value;
                    writer.WriteString(td.ToString());
                }
                else
                {
                    writer.WriteString(((DateTime)this._value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                }
            }
            this.CurrentLength = 0;
            return (UInt32)this.ActualByteLength;
        }

        public override Type NetType
        { 
            get { return typeof(DateTime); } 
        }

        public override Type ProviderSpecificType
        {
            get
            {
                if (_enableTdDateTime)
                    return typeof(TdDate);
                else
                    return typeof(DateTime);
            }
        }

        public override TdType TdType
        { get { return TdType.Date; } }

        public override String TdTypeName
        { 
            get { return "Date"; }
        }

        public override TeraType TeraType
        { 
            get
            {
                if (IsNullable)
                    return TeraType.DateAnsiNull;
                else
                    return TeraType.DateAnsi;
            }
        }

		public override DateTime GetDateTime(ParcelReader reader)
		{
			// The field's characters are read into the reused ten-character buffer; for
			// "2000-01-01" the three offsets give year 2000, month 1 and day 1. This method does
			// not check IsNull; GetValue does that before calling it.
			reader.ReadChars(this.PositionWithinParcel, this.CurrentLength, _chrValue, 0);
            return new DateTime(TeraTypeTimestamp.ConvertToInt32(_chrValue, 0, 4), TeraTypeTimestamp.ConvertToInt32(_chrValue, 5, 2), TeraTypeTimestamp.ConvertToInt32(_chrValue, 8, 2));
        }

		public override DateTime GetDate(ParcelReader reader)
		{
			return GetDateTime(reader);
		}

		public override TdDate GetTdDate(ParcelReader reader)
        {
            if (this.IsNull)
            {
                return TdDate.Null;
            }
            else
            {
				// Same fixed-offset parsing as GetDateTime, but the result is a TdDate.
				reader.ReadChars(this.PositionWithinParcel, this.CurrentLength, _chrValue, 0);
                return new TdDate(TeraTypeTimestamp.ConvertToInt32(_chrValue, 0, 4), TeraTypeTimestamp.ConvertToInt32(_chrValue, 5, 2), TeraTypeTimestamp.ConvertToInt32(_chrValue, 8, 2));
            }
        }

        public override string GetString(ParcelReader reader)
        {
            return reader.ReadString(this.PositionWithinParcel, this.CurrentLength);
        }

        public override object GetValue(ParcelReader reader)
        {
            if (this.IsNull)
            {
                return DBNull.Value;
            }

            return GetDateTime(reader);
        }

        public override object GetProviderSpecificValue(ParcelReader reader)
        {
            // With the option off this falls back to GetValue, so a null comes back as DBNull
            // rather than TdDate.Null.
            if (_enableTdDateTime)
                return GetTdDate(reader);

            return GetValue(reader);
        }

        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // Columns built from metadata are always treated as nullable, and the session option
            // chooses TdDate or DateTime.
            return new TeraTypeDate(metadata.MaxDataLengthInBytes, sessionCtx[WpSessionContext.SessionOptions.EnableTdDateTime], true);
        }

        public static TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset, bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
        {
            // Only DateAnsiNull makes the parameter nullable; size, precision, scale and offset
            // play no part for dates.
            return new TeraTypeDate(value, teraType == Teradata.Client.Provider.TeraType.DateAnsiNull ? true : false, direction);
        }     

        #endregion

    }

    #endregion
}
