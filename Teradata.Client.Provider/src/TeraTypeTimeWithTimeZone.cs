using System;
using System.Data;

namespace Teradata.Client.Provider
{
   /// <summary>
   /// Derives from TeraTypeTimeZone and parses TIME WITH TIME ZONE. Provides methods to get the String.
   /// </summary> 
   internal class TeraTypeTimeWithTimeZone : TeraTypeTimeZone
   {
      #region Private

      /// <summary>
      /// One sample literal per scale 0 to 6, indexed by scale; the base class reaches them through
      /// SampleTimeZone to size the written value.
      /// </summary>
      static private string[] _sampleTimeWithTimeZone = {
                "00:00:00+00:00"
              , "00:00:00.0+00:00"
              , "00:00:00.00+00:00"
              , "00:00:00.000+00:00"
              , "00:00:00.0000+00:00"
              , "00:00:00.00000+00:00"
              , "00:00:00.000000+00:00" };

      /// <summary>
      /// Shared by the parameter constructor and TdTypeName so error messages and metadata report
      /// the same name.
      /// </summary>
      const string _tdTypeName = "Time With Time Zone";

      #endregion

      #region Constructor

      /// <summary>
      ///  A constructor for TIME WITH TIME ZONE from the value returned by TPT (setting the null indicator in the constructor).
      /// </summary>
      /// <param name="maxLength">total length of the packed bytes for a TIME WITH TIME ZONE, with the max precision byte included</param>
      /// <param name="enableTdDateTime">indicate if TdDateTime is enabled </param>
      /// <param name="nullable">it is indeed nullable</param>
      /// <remarks>The precision for TIME is multiplied from TIME(0) to TIME(6).</remarks> 
      internal TeraTypeTimeWithTimeZone(ulong maxLength
                                       , bool enableTdDateTime
                                       , bool nullable)
         : base(maxLength, enableTdDateTime, 14, 21 /*DBS_TODTZ_MAX_LEN*/, nullable)
      {
      }

      /// <summary>
      /// A constructor for TIME WITH TIME ZONE
      /// </summary>
      /// <param name="value">the value associated with a TIME WITH TIME ZONE</param> 
      /// <param name="size">the size specified by user</param>
      /// <param name="precision">the precision specified by user</param>
      /// <param name="scale">he scale specified by user</param>
      /// <param name="nullable">it is indeed nullable</param>
      /// <param name="direction">parameter direction</param>
      /// <remarks>The precision for TIME is multiplied from TIME(0) to TIME(6).</remarks> 
      internal TeraTypeTimeWithTimeZone(Object value, int size, byte precision, byte scale, bool nullable, ParameterDirection direction)
         : base(value, size, precision, scale, nullable, 14, 21 /*DBS_TODTZ_LEN*/, _tdTypeName, direction)
      {
         // if originally user sets the precision as user might extend the TIME(0) to TIME(6)
         if (precision > 21)   // DBS_TODTZ_LEN
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimePrecision", precision)));

         // Only fractional-second digits 0 to 6 are accepted; a larger scale would index past the
         // end of the sample table.
         if (scale > 6)
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimeScale", scale)));
      }

      #endregion

      #region Properties

      /// <summary>
      /// Returns the data base type specified by TD.
      /// </summary>
      override public TdType TdType
      {
         get
         {
            return TdType.TimeWithZone;
         }
      }

      /// <summary>
      /// Returns the data base type name known by TD.
      /// </summary>
      override public string TdTypeName
      {
         get
         {
            return _tdTypeName;
         }
      }

      /// <summary>
      /// Gets the type for TIME WITH TIME ZONE
      /// </summary>
      override public TeraType TeraType
      {
         get
         {
            if (IsNullable == true)
               return TeraType.TimeWithZoneNull;

            return TeraType.TimeWithZone;
         }
      }

      /// <summary>
      /// Returns an instance of the unified SQL type that this instance represents.
      /// </summary>
      override public Type ProviderSpecificType
      {
         get
         {
            // When TdDateTime is off the provider-specific type falls back to NetType, so callers
            // see the same type either way.
            return (EnableTdDateTime == true) ? typeof(TdTimeWithTimeZone) : NetType;
         }
      }
      #endregion

      /// <summary>
      /// Returns the Provider Specific Type.
      /// </summary>
      /// <param name="reader">a Channel parcelReader</param>
      /// <returns> EnableTdDateTime == true ? TdTimeWithTimeZone : the value returned by GetValue</returns>
      override public object GetProviderSpecificValue(ParcelReader reader)
      {
         // Must stay in step with ProviderSpecificType: the value returned has to be of the type
         // that property reports.
         return (EnableTdDateTime == true) ? GetTdTimeWithTimeZone(reader) : GetValue(reader);
      }

      override public TdTimeWithTimeZone GetTdTimeWithTimeZone(ParcelReader reader)
      {
         // A null column still yields a TdTimeWithTimeZone carrying the column scale, never
         // DBNull.
         if (IsNull == true)
            return new TdTimeWithTimeZone(true, Scale);

         // 21 characters is the longest literal, HH:MM:SS.ffffff followed by +HH:MM, the same
         // limit passed to the base constructor.
         char[] chars = new char[21];
         reader.ReadChars(PositionWithinParcel, base.CurrentLength, chars, 0);
         return TdTimeWithTimeZone.ParseAnsiLiteral(chars, Scale);
      }

      override protected string[] SampleTimeZone
      {
         get
         {
            return _sampleTimeWithTimeZone;
         }
      }

      /// <summary>
      /// Returns the string representation of the TdType using the scale.
      /// </summary>
      /// <param name="scale">the number of digits after the decimal</param>
      /// <param name="value">the value of the the data being written</param>
      /// <returns>A string representation of the type</returns>
      override protected string GenerateString(byte scale, object value)
      {
         // A DateTimeOffset reaches here as the TdTimestampWithTimeZone the base class made of it,
         // and its time part is sent. Any other value type raises InvalidCastException.
         if (value is TdTimestampWithTimeZone timestamp)
            value = (TdTimeWithTimeZone)timestamp;
         if (value is TdTimeWithTimeZone)
         {
            return ((TdTimeWithTimeZone)value).ToStringInternal(scale);
         }
         else
         {
            throw UtlTrace.TraceException(new InvalidCastException());
         }
      }

      /// <summary>
      /// Instantiates the TeraTypeTimeWithTimeZone object from a non-named expression metadata element received from the server.
      /// </summary>
      /// <param name="metadata">metadata element received from the server</param>
      /// <param name="sessionCtx">holds session state information</param>
      /// <returns>TeraTypeTimeWithTimeZone object</returns>
      static internal TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
      {
         // Columns read from the server are always treated as nullable; the real null state is set
         // per row.
         return new TeraTypeTimeWithTimeZone(metadata.MaxDataLengthInBytes,
                                    (bool)sessionCtx[WpSessionContext.SessionOptions.EnableTdDateTime],
                                    true);
      }

      /// <summary>
      /// Instantiates the TeraTypeTimeWithTimeZone object from a managed data type.
      /// </summary>
      /// <param name="teraType">the internal representation of the data type</param>
      /// <param name="size">to support Parameter.Size</param>
      /// <param name="precision">to support Parameter.Precision</param>
      /// <param name="scale">to support Parameter.Scale</param>
      /// <param name="offset">for array binding</param>
      /// <param name="deriveTeraTypeFromDbType">whether to derive TeraType based on DbType or not</param>
      /// <param name="sizeInBytes">flag determines if size is in bytes or characters</param>
      /// <param name="sessionContext">holds session state information</param>
      /// <param name="direction">parameter direction</param>
      /// <param name="value">the actual value</param>
      /// <returns>TeraTypeTimeWithTimeZone object</returns>
      static internal TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset,
                                                  bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
      {
         // Only TimeWithZoneNull makes the parameter nullable; every other TeraType maps to
         // non-nullable.
         return new TeraTypeTimeWithTimeZone(value,
                                    size,
                                    precision,
                                    scale,
                                    ((teraType == TeraType.TimeWithZoneNull) ? true : false), direction);
      }
   }
}
