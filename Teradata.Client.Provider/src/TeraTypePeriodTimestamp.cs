using System;
using System.Data;

namespace Teradata.Client.Provider
{
   /// <summary>
   /// Derives from TeraTypeBase and provides read/write methods and helpers for PeriodStamp.
   /// </summary> 
   sealed internal class TeraTypePeriodTimestamp : TeraTypePeriodBase
   {
      /// <summary>
      /// Holds a TdPeriodTimestamp once bound; left null when the value is empty or null.
      /// </summary>
      private object _value;
      private byte _precision;
      /// <summary>
      ///  A constructor for PERIOD(TIMESTAMP) from the value returned by TPT (setting the null indicator in the constructor).
      /// </summary>
      /// <param name="maxLength">total length</param>
      /// <param name="scale">The number of digits to the right of the decimal point.</param>
      /// <param name="isNullable">Indicates if the value can be null.</param>
      /// <remarks>Delaying Length is not correct, should receive delayLength=false to get correct scale.</remarks>
      internal TeraTypePeriodTimestamp(ulong maxLength, byte scale, bool isNullable)
         : base(true, maxLength, scale, isNullable)
      {
      }

      /// <summary>
      /// A Constructor for Period Timestamp.
      /// </summary>
      /// <param name="value">A period value. It can be a String, Byte or DateTime.</param>
      /// <param name="sessionContext">Session Information containing Utc and session character set.</param>
      /// <param name="size">the size specified by user</param>
      /// <param name="precision">Precision of the value</param>
      /// <param name="scale">Scale for the data type</param>
      /// <param name="nullable">Indicates if the value can be null.</param>
      /// <param name="direction">parameter direction</param>
      internal TeraTypePeriodTimestamp(Object value, WpSessionContext sessionContext, int size, byte precision, byte scale, bool nullable, ParameterDirection direction)
         : base(sessionContext, scale, nullable, direction)
      {
         // default value PERIOD(TIMESTAMP) timestamp(6) or raw bytes
         TdPeriodTimestamp periodTimestamp = TdPeriodTimestamp.Null;
         // Must run before SetPrecisionScale and BeginWrite so that MaxByteLength is set first.
         SetSizePrecisionScaleIndicators(size, precision, scale); // put it here to get correct MaxByteLength

         // value is dereferenced here, so a null reference throws; DBNull is the accepted null.
         Type type = value.GetType();

         if (type == typeof(TdPeriodTimestamp))
            periodTimestamp = (TdPeriodTimestamp)value;

         else if (type == typeof(TdPeriodDate))
            periodTimestamp = (TdPeriodTimestamp)(TdPeriodDate)value;

         else if (type == typeof(String))
         {
            // Passed a Period Timestamp value back to the server.
            periodTimestamp = TdPeriodTimestamp.Parse((String)value);
         }

         else if (type == typeof(DBNull))
            IsNull = true;

         else
            throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdPeriodUnableToConvert", "TdPeriodTimestamp")));

         // If period is empty, set IsNull to true.
         if (periodTimestamp.IsNull)
         {
            // Empty or null periods still get a valid precision and scale, within 42 to 56.
            IsNull = true;
            SetPrecisionScale(size, precision, scale, 42, 56);
            return;
         }

         _value = periodTimestamp;
         IsNull = false;
         // If size, precision and scale were all left at 0, the value's own scale is used.
         SetPrecisionScale(size, precision, scale == 0 && precision == 0 && size == 0 ? periodTimestamp.Scale : scale, 42, 56);
      }

      /// <summary>
      /// Is being called before writing value to bytes when binding.
      /// </summary>
      /// <param name="writer">Parcel Writer</param>
      override public void BeginWrite(ParcelWriter writer)
      {
         // 20 bytes of payload, two 10-byte bounds; the 2-byte length prefix is not counted.
         ulong maxLength = 20;
         // An empty period sends only its 2-byte zero length.
         if (IsNull)
            ActualByteLength = 2;
         else
            ActualByteLength = 22; // 2-byte length plus two 10-byte bounds (timestamp begin and timestamp end)

         MaxByteLength = maxLength;
         CurrentLength = 0;
         BytesRemaining = ActualByteLength;
      }

      /// <summary>
      /// Writes the value to the ParcelWriter.
      /// </summary>
      /// <param name="writer"></param>
      /// <returns>Number of bytes written.</returns>
      override public uint Write(ParcelWriter writer)
      {
         if (!IsNull)
         {
            // Length prefix of 20, matching the payload of two 10-byte bounds.
            writer.WriteUInt16(20);

            // Begin must come before End; reading assumes this order.
            WriteBound(((TdPeriodTimestamp)_value).Begin, writer);
            WriteBound(((TdPeriodTimestamp)_value).End, writer);
         }
         else
         {
            WriteEmptyPeriod(writer);
         }

         CurrentLength = 0;
         // Reports the full length including the 2-byte prefix, 22 or 2.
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
      /// <remarks>TdPeriodTimestamp</remarks>
      override public Type ProviderSpecificType
      {
         get
         {
            return typeof(TdPeriodTimestamp);
         }
      }

      /// <summary>
      /// Returns the data base type specified by TD.
      /// </summary>
      override public TdType TdType
      {
         get
         {
            return TdType.PeriodTimestamp;
         }
      }

      /// <summary>
      /// Returns the data base type name known by Teradata Database.
      /// </summary>
      override public string TdTypeName
      {
         get
         {
            return "PeriodTimestamp";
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
               return TeraType.PeriodTimestampNull;

            return TeraType.PeriodTimestamp;
         }
      }

      /// <summary>
      /// Returns the length of the the PeriodTimestamp in bytes.
      /// Scale 0 = 42 bytes.
      /// Scale 6 = 56 bytes.
      /// </summary>
      override public ulong Size
      {
         get
         {
            // 42 at scale 0 and 56 - 2 * (6 - scale) otherwise, so scale 3 gives 50 and scale 1
            // gives 46; there is no 44.
            if (Scale == 0) // (42 bytes)
               return 42;
            else // 56 bytes for scale 6, two bytes less per digit below 6.
               return (ulong)(56 - (6 - Scale) * 2);
         }
      }
      
      /// <summary>
      /// Precision of a numeric type. It is the maximum number of digits of the scaled value
      /// represented by the type plus 1.
      /// </summary>
      /// <remarks>This is here to support TIME data types to a Period Timestamp conversion.</remarks>
      override public Byte Precision
      {
         get { return _precision; }
         set
         {
            // Only the precisions listed by Size are accepted; each sets Scale before _precision
            // is stored, so a bad value changes neither.
            int precision = (int)value;
            switch (precision)
            {
               case 56:
                  Scale = 6;
                  break;
               case 54:
                  Scale = 5;
                  break;
               case 52:
                  Scale = 4;
                  break;
               case 50:
                  Scale = 3;
                  break;
               case 48:
                  Scale = 2;
                  break;
               case 46:
                  Scale = 1;
                  break;
               case 42:
                  Scale = 0;
                  break;
               default:
                  throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
            }
            _precision = (byte)value;
         }
      }

      /// <summary>
      /// A method to get Period Timestamp information.
      /// </summary>
      /// <param name="reader">ParcelReader used to read values in byte form from TPT.</param>
      override public TdPeriodTimestamp GetTdPeriodTimestamp(ParcelReader reader)
      {
         if (IsNull)
            return TdPeriodTimestamp.Null;

         // Starts at the column position; all later reads are sequential.
         reader.Seek(PositionWithinParcel);

         // Each bound is seconds times one million plus microseconds (4 bytes), year (2), then
         // month, day, hour and minute (1 each), 10 bytes in all.
         Int32 bMicrosecond = reader.ReadInt32();
         Int16 bYear = reader.ReadInt16();
         Byte bMonth = reader.ReadByte();
         Byte bDay = reader.ReadByte();
         Byte bHour = reader.ReadByte();
         Byte bMinute = reader.ReadByte();

         // Create begin period
         TdTimestamp tsb = new TdTimestamp(bYear, bMonth, bDay, bHour, bMinute, bMicrosecond, Scale);

         // Create end period.

         // 11 bytes with 0 length end.
         // (byte, byte, 4 bytes date, 4 bytes time, 2 bytes length)
         if (ActualByteLength == 11)
         {
            // The flag byte is read only so the reader moves past it.
            reader.ReadByte(); // Value 0 of TimestampMaxFlag

            return new TdPeriodTimestamp(tsb, TdTimestamp.MaxValue, Scale);
         }

         Int32 cMicrosecond = reader.ReadInt32();
         Int16 cYear = reader.ReadInt16();
         Byte cMonth = reader.ReadByte();
         Byte cDay = reader.ReadByte();
         Byte cHour = reader.ReadByte();
         Byte cMinute = reader.ReadByte();

         // Create end of period.
         TdTimestamp tse = new TdTimestamp(cYear, cMonth, cDay, cHour, cMinute, cMicrosecond, Scale);

         return new TdPeriodTimestamp(tsb, tse);
      }
      
      /// <summary>
      /// Returns string value of the data from the reader.
      /// </summary>
      /// <param name="reader">reader Channel returned by ParcelReader</param>
      /// <returns>Converted value.</returns>
      override public string GetString(ParcelReader reader)
      {
         // GetValue returns this string, so NetType is String.
         return GetTdPeriodTimestamp(reader).ToString();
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
      /// <returns>A <see cref="Teradata.Client.Provider.TdPeriodTimestamp"/> object.</returns>
      override public Object GetProviderSpecificValue(ParcelReader reader)
      {
         // Never returns DBNull; a null column gives TdPeriodTimestamp.Null.
         return GetTdPeriodTimestamp(reader);
      }

      /// <summary>
      /// This is being called to write the timestamp ANSI data to TPT.
      /// </summary>
      /// <param name="value">The timestamp value to be written to begin and end.</param>
      /// <param name="writer">TPT parcel writer.</param>
      override protected void WriteBound(Object value, ParcelWriter writer)
      {
         TdTimestamp ts = (TdTimestamp)value;
         // Seconds and microseconds share one 32-bit field: 59 seconds and 999999 microseconds
         // gives 59999999, within Int32.
         int milliseconds = (ts.Second * UtlConstants.TenToPowerN_Int32[6]) + ts.Microsecond;
         // Field order must match GetTdPeriodTimestamp: time, year, month, day, hour, minute.
         writer.WriteInt32(milliseconds);
         writer.WriteInt16((Int16)ts.Year);
         writer.WriteByte((Byte)ts.Month);
         writer.WriteByte((Byte)ts.Day);
         writer.WriteByte((Byte)ts.Hour);
         writer.WriteByte((Byte)ts.Minute);
      }

      /// <summary>
      /// An empty timestamp (2 bytes).
      /// </summary>
      /// <param name="writer"></param>
      override protected void WriteEmptyPeriod(ParcelWriter writer)
      {
         // A zero length marks an empty period.
         writer.WriteUInt16(0);
      }

      /// <summary>
      /// Converts TPT format to a InitializedByteValue
      /// </summary>
      /// <param name="metadata">TPT metadata</param>
      /// <param name="sessionCtx">WpSessionContext</param>
      /// <returns>a TeraTypePeriodTimestamp</returns>
      static internal TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
      {
         // Scale comes from the server's FractionalDigits, since the length is handled by the base
         // class.
         return new TeraTypePeriodTimestamp(metadata.MaxDataLengthInBytes, (byte)metadata.FractionalDigits, true);
      }
      
      /// <summary>
      /// Converts TeraType to a TeraTypePeriodTimestamp.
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
      /// <returns>A TeraTypePeriodTimestamp.</returns>
      static internal TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset,
         bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
      {
         // Only PeriodTimestampNull makes the parameter nullable.
         return new TeraTypePeriodTimestamp(value, sessionContext, size, precision, scale, (teraType == TeraType.PeriodTimestampNull ? true : false), direction);
      }
   }
}
