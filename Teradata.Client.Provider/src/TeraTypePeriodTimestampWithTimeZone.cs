using System;
using System.Data;

namespace Teradata.Client.Provider
{
   /// <summary>
   /// Derives from TeraTypeBase and provides read/write methods and helpers for PeriodTimeStampWithTimeZone.
   /// </summary> 
   sealed internal class TeraTypePeriodTimestampWithTimeZone : TeraTypePeriodBase
   {
      /// <summary>
      /// Holds a TdPeriodTimestampWithTimeZone once bound; left null when empty or null.
      /// </summary>
      private object _value;
      private byte _precision;

      /// <summary>
      ///  A constructor for  PERIOD(TIMESTAMP WITH TIME ZONE) from the value returned by TPT (setting the null indicator in the constructor).
      /// </summary>
      /// <param name="maxLength">total length</param>
      /// <param name="scale">number of digits to the right of the decimal point</param>
      /// <param name="isNullable">Is it actually nullable?</param>
      /// <remarks>Delaying Length is not correct, should recieve delayLength=false to get correct scale.</remarks>
      internal TeraTypePeriodTimestampWithTimeZone(ulong maxLength, byte scale, bool isNullable)
         : base(true, maxLength, scale, isNullable)
      {
      }

      /// <summary>
      /// A Constructor for Period Timestamp With Time Zone
      /// </summary>
      /// <param name="value">A value. Byte array, or binary data are only support values.</param>
      /// <param name="sessionContext">Session Information containing Utc and session character set.</param>
      /// <param name="size">the size specified by user</param>
      /// <param name="precision">Precision of the value</param>
      /// <param name="scale">Scale for the data type</param>
      /// <param name="nullable">Indicates if the value can be null.</param>
      /// <param name="direction">parameter direction</param>
      internal TeraTypePeriodTimestampWithTimeZone(Object value, WpSessionContext sessionContext, int size, byte precision, byte scale, bool nullable, ParameterDirection direction)
      : base(sessionContext, scale, nullable, direction)
      {
         // Binding period values needs a database that supports period types; this is checked
         // before anything else.
         if (((bool)sessionContext[WpSessionContext.DbsFeatures.PeriodTypes]) == false)
            throw UtlTrace.TraceException(new TdException("TdPeriodNotSupported"));

         // Scale above 6 is rejected here, before precision derivation could fail with a less
         // specific error.
         if (scale > 6)
            throw UtlTrace.TraceException(new System.InvalidCastException(StringTable.Instance.GetString("TdPeriodInvalidScale")));

         // Default value PERIOD(TIMESTAMP WITH TIME ZONE) with timestamp(6) and raw bytes
         TdPeriodTimestampWithTimeZone periodTimestampWTZ = TdPeriodTimestampWithTimeZone.Null;

         // sets SizePrecisionScaleIndicators
         SetSizePrecisionScaleIndicators(size, precision, scale);
         // value is dereferenced here, so a null reference throws; DBNull is the accepted null.
         Type type = value.GetType();

         // The other period types convert through the casts defined between them; the CLR type is
         // matched exactly.
         if (type == typeof(TdPeriodTimestampWithTimeZone))
            //  Passed a tdPeriodTimestampWTZ value back to the server.
            periodTimestampWTZ = (TdPeriodTimestampWithTimeZone)value;
         else if (type == typeof(TdPeriodTimestamp))
            periodTimestampWTZ = (TdPeriodTimestampWithTimeZone)(TdPeriodTimestamp)value;
         else if (type == typeof(TdPeriodDate))
            periodTimestampWTZ = (TdPeriodTimestampWithTimeZone)(TdPeriodDate)value;
         else if (type == typeof(String))
            //  Passed a tdPeriodTimestampWTZ value back to the server.
            periodTimestampWTZ = TdPeriodTimestampWithTimeZone.Parse((String)value);
         else if (type == typeof(DBNull))
            IsNull = true;
         else
            throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdPeriodUnableToConvert", "TdPeriodTimestampWithTimeZone")));

         // If tdPeriodTimestampWTZ is empty, set IsNull to true.
         if (periodTimestampWTZ.IsNull)
         {
            // Empty or null periods still get a valid precision and scale, within 54 to 68.
            IsNull = true;
            SetPrecisionScale(size, precision, scale, 54, 68);
            return;
         }

         _value = periodTimestampWTZ;
         IsNull = false;
         // If size, precision and scale were all left at 0, the value's own scale is used.
         SetPrecisionScale(size, precision, scale == 0 && precision == 0 && size == 0 ? periodTimestampWTZ.Scale : scale, 54, 68);
      }

      /// <summary>
      /// Is being called before writing value to bytes when binding.
      /// </summary>
      /// <param name="writer">Parcel Writer</param>
      override public void BeginWrite(ParcelWriter writer)
      {
         // 24 bytes of payload: two 12-byte bounds, each a 10-byte timestamp plus 2 time-zone
         // bytes.
         ulong maxLength = 24;
         if (IsNull)
            // Period empty must be set to (length)
            ActualByteLength = 2;
         else // 2-byte length plus two 12-byte timestamp-with-timezone bounds
            ActualByteLength = 26;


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
            // Length prefix of 24, matching the payload; the total with the prefix is 26.
            writer.WriteUInt16(24);
            // Begin must come before End; reading assumes this order.
            WriteBound(((TdPeriodTimestampWithTimeZone)_value).Begin, writer);
            WriteBound(((TdPeriodTimestampWithTimeZone)_value).End, writer);
         }
         else
         {
            WriteEmptyPeriod(writer);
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
      /// <remarks>TdPeriodTimestampWithTimeZone.</remarks>
      override public Type ProviderSpecificType
      {
         get
         {
            return typeof(TdPeriodTimestampWithTimeZone);
         }
      }

      /// <summary>
      /// Returns the data base type specified by TD.
      /// </summary>
      override public TdType TdType
      {
         get
         {
            return TdType.PeriodTimestampWithTimeZone;
         }
      }

      /// <summary>
      /// Returns the data base type name known by Teradata Database.
      /// </summary>
      override public string TdTypeName
      {
         get
         {
            return "PeriodTimestampWithTimeZone";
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
            if (IsNullable == true) return TeraType.PeriodTimestampWithTimeZoneNull;
            else return TeraType.PeriodTimestampWithTimeZone;
         }
      }

      /// <summary>
      /// Returns the length of the the PeriodTimestampWithTimeZone in bytes.
      /// Scale 0 = 54 bytes.
      /// Scale 6 = 68 bytes.
      /// </summary>
      override public ulong Size
      {
         get
         {
            // 54 at scale 0 and 68 - 2 * (6 - scale) otherwise, so scale 2 gives 60; there is no
            // 56.
            if (Scale == 0) // (54 bytes)
               return 54;
            else // 68 bytes for scale 6, two bytes less per digit below 6.
               return (ulong)(68 - (6 - Scale) * 2);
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
            // Only the precisions listed by Size are accepted; Scale is set first, so an invalid
            // value leaves both unchanged.
            int precision = (int)value;
            switch (precision)
            {
               case 68:
                  Scale = 6;
                  break;
               case 66:
                  Scale = 5;
                  break;
               case 64:
                  Scale = 4;
                  break;
               case 62:
                  Scale = 3;
                  break;
               case 60:
                  Scale = 2;
                  break;
               case 58:
                  Scale = 1;
                  break;
               case 54:
                  Scale = 0;
                  break;
               default:
                  throw UtlTrace.TraceException(new ArgumentOutOfRangeException("value"));
            }
            _precision = (byte)value;
         }
      }

      /// <summary>
      /// A method to get Period Timestamp With Time Zone information from TPT.
      /// </summary>
      /// <param name="reader">ParcelReader used to read values in byte form from TPT.</param>
      override public TdPeriodTimestampWithTimeZone GetTdPeriodTimestampWithTimeZone(ParcelReader reader)
      {
         if (IsNull)
            return TdPeriodTimestampWithTimeZone.Null;

         // Starts at the column position; all later reads are sequential.
         reader.Seek(PositionWithinParcel);

         // Each bound is 12 bytes: the 10-byte timestamp layout followed by one byte each for
         // time-zone hour and minute.
         Int32 bMicrosecond = reader.ReadInt32();
         Int16 bYear = reader.ReadInt16();
         Byte bMonth = reader.ReadByte();
         Byte bDay = reader.ReadByte();
         Byte bHour = reader.ReadByte();
         Byte bMinute = reader.ReadByte();
         // The time-zone bytes are widened to Int16 for PeriodUtility.ReceiveUtc, which turns them
         // into the offset.
         Int16 bTimeZoneHour = reader.ReadByte();
         Int16 bTimeZoneMinute = reader.ReadByte();

         // Create begin period
         TdTimestampWithTimeZone tsb = new TdTimestampWithTimeZone(
                                           bYear,
                                           bMonth,
                                           bDay,
                                           bHour,
                                           bMinute,
                                           bMicrosecond,
                                           Scale,
                                           PeriodUtility.ReceiveUtc(bTimeZoneHour, bTimeZoneMinute));

         // Create end period.

         // 13 bytes with 0 length end.
         // (2 bytes length, 8 byte beginPeriod, 2 bytes time zone, 1 byte max, 2 bytes 0 length)
         if (ActualByteLength == 13)
         {
            // The flag byte is read only so the reader moves past it.
            reader.ReadByte();  // max flag.

            return new TdPeriodTimestampWithTimeZone(tsb, TdTimestampWithTimeZone.MaxValue, Scale);
         }

         Int32 cMicrosecond = reader.ReadInt32();
         Int16 cYear = reader.ReadInt16();
         Byte cMonth = reader.ReadByte();
         Byte cDay = reader.ReadByte();
         Byte cHour = reader.ReadByte();
         Byte cMinute = reader.ReadByte();
         Int16 cTimeZoneHour = reader.ReadByte();
         Int16 cTimeZoneMinute = reader.ReadByte();

         // Create end of period.
         TdTimestampWithTimeZone tse = new TdTimestampWithTimeZone(
                                          cYear,
                                          cMonth,
                                          cDay,
                                          cHour,
                                          cMinute,
                                          cMicrosecond,
                                          Scale,
                                          PeriodUtility.ReceiveUtc(cTimeZoneHour, cTimeZoneMinute));

         return new TdPeriodTimestampWithTimeZone(tsb, tse);
      }

      /// <summary>
      /// Returns string value of the data from the reader.
      /// </summary>
      /// <param name="reader">reader Channel returned by ParcelReader</param>
      /// <returns>Converted value.</returns>
      override public string GetString(ParcelReader reader)
      {
         return GetTdPeriodTimestampWithTimeZone(reader).ToString();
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
      /// <returns>A <see cref="Teradata.Client.Provider.TdPeriodTimestampWithTimeZone"/> object.</returns>
      override public Object GetProviderSpecificValue(ParcelReader reader)
      {
            return GetTdPeriodTimestampWithTimeZone(reader);
      }

      /// <summary>
      /// This is being called to write the timestamp ANSI data to TPT.
      /// </summary>
      /// <param name="value">The timestamp value to be written to begin and end.</param>
      /// <param name="writer">TPT parcel writer.</param>
      override protected void WriteBound(Object value, ParcelWriter writer)
      {
         TdTimestampWithTimeZone ts = (TdTimestampWithTimeZone)value;
         // Seconds times one million plus microseconds; at most 59999999, within Int32.
         int milliseconds = (ts.Second * UtlConstants.TenToPowerN_Int32[6]) + ts.Microsecond;
         writer.WriteInt32(milliseconds);
         writer.WriteInt16((Int16)ts.Year);
         writer.WriteByte((Byte)ts.Month);
         writer.WriteByte((Byte)ts.Day);
         writer.WriteByte((Byte)ts.Hour);
         writer.WriteByte((Byte)ts.Minute);
         // The offset is written last through PeriodUtility, the counterpart of ReceiveUtc on
         // reading.
         PeriodUtility.WriteUtc(ts.UtcOffset, writer);
      }

      /// <summary>
      /// An empty timestamp with time zone (2 bytes).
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
      /// <returns>a TeraTypePeriodTimestampWithTimeZone</returns>
      static internal TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
      {
         // Scale comes from the server's FractionalDigits; columns from the server are always
         // nullable.
         return new TeraTypePeriodTimestampWithTimeZone(metadata.MaxDataLengthInBytes, (byte)metadata.FractionalDigits, true);
      }

      /// <summary>
      /// Converts TeraType to a TeraTypePeriodTimestampWithTimeZone.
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
      /// <returns>A TeraTypePeriodTimestampWithTimeZone.</returns>
      static internal TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset,
         bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
      {
         // Only PeriodTimestampWithTimeZoneNull makes the parameter nullable.
         return new TeraTypePeriodTimestampWithTimeZone(value, sessionContext, size, precision, scale,
            (teraType == TeraType.PeriodTimestampWithTimeZoneNull ? true : false), direction);
      }
   }
}
