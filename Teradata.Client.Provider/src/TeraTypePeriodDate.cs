using System;
using System.Data;

namespace Teradata.Client.Provider
{
   /// <summary>
   /// Derives from TeraTypeBase and provides read/write methods and helpers for PeriodDate.
   /// </summary> 
   sealed internal class TeraTypePeriodDate : TeraTypeBase
   {
      private object _value;
      /// <summary>
      ///  A constructor for PERIOD(DATE) from the value returned by TPT (setting the null indicator in the constructor).
      /// </summary>
      /// <param name="maxLength">total length</param>
      /// <param name="isNullable">it is indeed nullable</param>
      internal TeraTypePeriodDate(ulong maxLength, bool isNullable)
         : base(isNullable)
      {
         // Values from the server are read at their full metadata length.
         MaxByteLength = maxLength;
         ActualByteLength = MaxByteLength;
         CurrentLength = (uint)MaxByteLength;
      }

      /// <summary>
      /// A Constructor for Period Date.
      /// </summary>
      /// <param name="value">A Period Date, Period Timestamp, empty string or null value</param>
      /// <param name="sessionContext">The session information which contains UTC and session character set.</param>
      /// <param name="nullable">Indicates if the value can be null.</param>
      /// <param name="direction">parameter direction</param>
      /// <remarks>
      /// Period Date Ansi Format = (begin, end) Where begin and end are in ANSI formatted DATEs.
      /// Period Timestamp (downcasts to PERIOD(DATE)
      /// </remarks>
      internal TeraTypePeriodDate(object value, WpSessionContext sessionContext, bool nullable, ParameterDirection direction)
         : base(nullable, direction)
      {
         // Binding a period value needs a database that supports period types; this is checked
         // before the value is examined.
         if (((bool)sessionContext[WpSessionContext.DbsFeatures.PeriodTypes]) == false)
            throw UtlTrace.TraceException(new TdException("TdPeriodNotSupported"));

         TdPeriodDate periodDate = TdPeriodDate.Null;
         IsNull = false;
         // value is dereferenced here, so a null reference throws; DBNull is the accepted null.
         Type type = value.GetType();

         // TdPeriodTimestamp goes through the cast defined between the period types; the CLR type
         // is tested exactly, so subclasses do not match.
         if (type == typeof(TdPeriodDate))
            periodDate = (TdPeriodDate)value;

         //Note this should only be done for binding or insert as follows.
         // create table with (date2, date3)
         // insert into with period_timestamp_ansistr2
         else if (type == typeof(TdPeriodTimestamp))
            periodDate = (TdPeriodDate)(TdPeriodTimestamp)value;

         // depending on the value passed in we will set the value of the period
         // create table test (date1 date, period_date_col1 period(date)
         // update test set period_date_col1 = period(date1, date1 + 3)
         // insert into test values (date '2007-01-01', period(date'2007-01-01', date'2007-01-04'));
         else if (type == typeof(String))
            periodDate = TdPeriodDate.Parse((String)value);

         else if (type == typeof(DBNull))
            IsNull = true;

         else
            throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdPeriodUnableToConvert", "TdPeriodDate")));

         // set isNull based on if period is empty.
         if (periodDate.IsNull)
         {
            // DBNull leaves periodDate at TdPeriodDate.Null, so it also ends here.
            IsNull = true;
            return;
         }

         _value = periodDate;
         IsNull = false;
      }

      /// <summary>
      /// Is being called before writing value to bytes when binding.
      /// </summary>
      /// <param name="writer">Parcel Writer</param>
      override public void BeginWrite(ParcelWriter writer)
      {
         // Fixed 8 bytes: begin and end dates as two 32-bit integers.
         MaxByteLength = 8;
         ActualByteLength = 8;
         CurrentLength = 0;
         BytesRemaining = 8;
      }

      /// <summary>
      /// Writes the value to the ParcelWriter when binding.
      /// </summary>
      /// <param name="writer">Parcel Writer</param>
      /// <returns>Number of bytes that were written</returns>
      override public uint Write(ParcelWriter writer)
      {
         // A null period is still written as 8 zero bytes to keep the fixed length.
         if (IsNull)
            writer.WriteInt64(0);
         else
         {
            // Begin is written before End; GetTdPeriodDate reads them back in the same order.
            writer.WriteInt32(TdDate.ToInt32(((TdPeriodDate)_value).Begin));
            writer.WriteInt32(TdDate.ToInt32(((TdPeriodDate)_value).End));
         }

         CurrentLength = 0;
         return (uint)ActualByteLength;
      }

      /// <summary>
      /// Returns the base .NET type to represent value read from or written to the database.
      /// </summary>
      override public Type NetType
      {
         get
         {
            return typeof(String);
         }
      }

      /// <summary>
      /// Returns an instance of the provider type that this instance represents.
      /// </summary>
      /// <remarks>Returns TdPeriodDate.</remarks>
      override public Type ProviderSpecificType
      {
         get
         {
            return typeof(TdPeriodDate);
         }
      }

      /// <summary>
      /// Returns the data base type specified by TD.
      /// </summary>
      override public TdType TdType
      {
         get
         {
            return TdType.PeriodDate;
         }
      }

      /// <summary>
      /// Returns the data base type name known by TD.
      /// </summary>
      override public string TdTypeName
      {
         get
         {
            return "PeriodDate";
         }
      }

      /// <summary>
      /// Returns all type definitions for the TERADATA .NET data provider's TeraType enumerator. 
      /// Required to send data to TPT.
      /// </summary>
      override public TeraType TeraType
      {
         get
         {
            if (IsNullable == true)
               return TeraType.PeriodDateNull;

            return TeraType.PeriodDate;
         }
      }

      /// <summary>
      /// Returns the length of the the PeriodDate in bytes.
      /// </summary>
      override public ulong Size
      {
         get
         {
            // Size is a fixed 24 regardless of the wire length of 8 bytes.
            return 24;
         }
      }

      /// <summary>
      /// Gets the value as a <see cref="Teradata.Client.Provider.TdPeriodDate"/>.
      /// </summary>
      /// <param name="reader">reader Channel returned by ParcelReader</param>
      /// <returns>A <see cref="Teradata.Client.Provider.TdPeriodDate"/> instance.</returns>
      override public TdPeriodDate GetTdPeriodDate(ParcelReader reader)
      {
         if (IsNull)
            return TdPeriodDate.Null;

         // The first read seeks to the column start; the second continues right after it for the
         // end date.
         return new Teradata.Client.Provider.TdPeriodDate(new TdDate(reader.ReadInt32(PositionWithinParcel)), new TdDate(reader.ReadInt32()));
      }

		/// <summary>
		/// Returns string value of the data from the reader.
		/// </summary>
		/// <param name="reader">reader Channel returned by ParcelReader</param>
		/// <returns>Converted value.</returns>
		override public string GetString(ParcelReader reader)
		{
			return GetTdPeriodDate(reader).ToString();
		}

		/// <summary>
		/// Gives the .NET object type equivalent for this teradata type.
		/// </summary>
		/// <param name="reader">TPT stream object data is stored in</param>
      /// <returns>Returns a .NET type.</returns>
      override public Object GetValue(ParcelReader reader)
      {
         if (IsNull)
            return DBNull.Value;

         return GetString(reader);
      }

      /// <summary>
      /// Returns the Provider Specific Type.
      /// </summary>
      /// <param name="reader">a Channel parcelReader</param>
      /// <returns>A <see cref="Teradata.Client.Provider.TdPeriodDate"/> object.</returns>
      override public Object GetProviderSpecificValue(ParcelReader reader)
      {
            // Never returns DBNull; a null column gives TdPeriodDate.Null.
            return GetTdPeriodDate(reader);
      }

      /// <summary>
      /// Converts TPT format to a InitializedByteValue
      /// </summary>
      /// <param name="metadata">TPT metadata</param>
      /// <param name="sessionCtx">WpSessionContext</param>
      /// <returns>a TeraTypePeriodDate</returns>
      static internal TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
      {
         // Columns from the server are always nullable.
         return new TeraTypePeriodDate(metadata.MaxDataLengthInBytes, true);
      }
      
      /// <summary>
      /// Converts TeraType to a TeraTypePeriodDate.
      /// </summary>
      /// <param name="teraType">TeraType</param>
      /// <param name="size">to support Parameter.Size</param>
      /// <param name="precision">to support Parameter.Precision</param>
      /// <param name="scale">to support Parameter.Scale</param>
      /// <param name="offset">for array binding</param>
      /// <param name="deriveTeraTypeFromDbType">whether to derive TeraType based on DbType or not</param>
      /// <param name="sizeInBytes">flag determines if size is in bytes or characters</param>
      /// <param name="sessionContext">holds session state information</param>
      /// <param name="direction">object direction</param>
      /// <param name="value">The value the parameter object contains.</param>
      /// <returns>A TeraTypePeriodDate.</returns>
      static internal TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset,
         bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
      {
         return new TeraTypePeriodDate(value, sessionContext, (teraType == TeraType.PeriodDateNull ? true : false), direction);
      }
   }
}
