using System;
using System.Data;



namespace Teradata.Client.Provider
{
	/// <summary>
	/// Derives from TeraTypeBase and provides read/write methods and helpers for TIME.
	/// </summary>
	/// <remarks> This object represents a time</remarks>
	internal class TeraTypeTime : TeraTypeBase
	{
		#region Private

      /// <summary>
      /// One literal per scale 0 to 6, indexed by _scale, used to size the value and to fill the
      /// slot of a null value. Scale 3 gives "12:00:00.000", 12 characters.
      /// </summary>
      static private string[] _sampleTimeSpan = {
           "12:00:00"
         , "12:00:00.0"
         , "12:00:00.00"
         , "12:00:00.000"
         , "12:00:00.0000"
         , "12:00:00.00000"
         , "12:00:00.000000" };

		/// <summary>
		/// Decides whether the provider-specific value is TdTime or TimeSpan; set only by the
		/// server-side constructor.
		/// </summary>
		private bool _enableTdDateTime = false;
		private byte _precision;
		private byte _scale;
		private System.Object _value;

		#endregion

		#region Constructor
		/// <summary>
		///  A constructor for TIME from the value returned by TPT (setting the null indicator in the constructor).
		/// </summary>
		/// <param name="maxLength">Max bytes of TIME</param>
		/// <param name="enableTdDateTime">indicate if TdDateTime is enabled </param>
      /// <param name="isNullable">nullable indicator</param>
		/// <remarks> The precision for TIME is multiplied from TIME(0) to TIME(6).</remarks> 
		internal TeraTypeTime(ulong maxLength, bool enableTdDateTime, bool isNullable)
         : base(maxLength, isNullable)
		{
         // remaining bytes (% 2) == 0 and is greater than 16 should be dealed with
         if (maxLength >= 16 && maxLength <= 30
            && maxLength != 17
            && maxLength != 18
            && maxLength != 19)
            maxLength = maxLength / 2;

         // Accepted character lengths are 8 (HH:MM:SS) and 10 to 15 (a dot plus 1 to 6 digits); 9
         // would be a dot with no digits. Lengths 16 to 30 except 17 to 19 are halved first, so 24
         // becomes 12, which is scale 3.
         if (maxLength >= 8 && maxLength <= 15 && maxLength != 9)
         {
				// Scale is the length less the 9 characters of HH:MM:SS and the dot, so 15 gives
				// scale 6; at length 8 _scale stays 0.
				_precision = (byte)maxLength;
				if (_precision >= 10)
					_scale = (byte)((byte)maxLength - 9);
			}
			else
				throw UtlTrace.TraceException(new ArgumentOutOfRangeException("maxLength"));

			_enableTdDateTime = enableTdDateTime;
		}

		/// <summary>
		/// A constructor for TIME
		/// </summary>
		/// <param name="value"> the value associated with a TIME</param> 
		/// <param name="size">the size specified by user</param>
		/// <param name="precision">the precision specified by user</param>
		/// <param name="scale">he scale specified by user</param>
      /// <param name="nullable">nullable indicator</param>
      /// <param name="direction">parameter object direction</param>
		/// <remarks> The precision for TIME is multiplied from TIME(0) to TIME(6).</remarks> 
      internal TeraTypeTime(Object value, int size, byte precision, byte scale, bool nullable, ParameterDirection direction) : base(nullable, direction)
		{
         // if originally user sets the precision as user might extend the TIME(0) to TIME(6)
         if (precision > 15)  // max extended precision can exceed 6 to 15
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimePrecision", precision)));
         
         // if originally user sets the scale as user might extend the TIME(0) to TIME(6)
         if (scale > 6)
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimeScale", scale)));

         // sets SizePrecisionScaleIndicators
         SetSizePrecisionScaleIndicators(size, precision, scale);

         // The TdTime branch keeps its own scale only when size, precision and scale were all left
         // at 0; otherwise the user's values win.
         TdTime tdTime;

         if (value is TdTime)
         {
            tdTime = (TdTime)value;
            // check extended scale, precision and size for TdTime value
            if (scale == 0 && precision == 0 && size == 0)
               SetPrecisionAndScale(0, 0, (byte)tdTime.InternalScale);
            else
               SetPrecisionAndScale(size, precision, scale);
         }
         else
            SetPrecisionAndScale(size, precision, scale);

         // value is dereferenced here, so a null reference throws before any type check; DBNull is
         // the only accepted way to pass a null.
         Type type = value.GetType();
			if (typeof(System.DBNull) == type)
			{
				IsNull = true;
				return;
			}

         if (typeof(TdTime) == type)
         {
            _value = value;
            // A TdTime carries its own null flag, so IsNull follows it rather than being forced to
            // false.
            IsNull = ((TdTime)value).IsNull;
            return;
         }

			IsNull = false;
			if (typeof(System.TimeSpan) == type)
			{
				_value = value;
			}
			else if (typeof(System.DateTime) == type)
			{
				// Only the time of day is kept; the date part of a DateTime is dropped.
				_value = ((System.DateTime)value).TimeOfDay;
			}
			else if (typeof(System.String) == type)
			{
				// Format errors from TimeSpan.Parse propagate to the caller unchanged.
				_value = System.TimeSpan.Parse((String)value);
			}
			else
			{
				throw UtlTrace.TraceException(new System.InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", "Time")));
			}

			// From here on _value is always a TimeSpan; TdTime and DBNull returned earlier.
			TimeSpan timeSpanValue = (TimeSpan)_value;
			// Negative spans cannot be sent as a time of day and are rejected.
			if(timeSpanValue.Ticks < 0)
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", "Time")));

         // One full day or more overflows TIME; 1.02:00:00 has Days 1 and is rejected.
         if (timeSpanValue.Days > 0)
				throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTimeOverflow")));
		}
		#endregion

      #region Public

		/// <summary>
		/// Is being called before writing value to bytes
		/// </summary>
		/// <param name="writer"></param>
		override public void BeginWrite(ParcelWriter writer)
		{
			// Byte length comes from the sample literal for the current scale, so it depends on
			// the session character set through the writer.
			MaxByteLength = writer.GetByteLength(_sampleTimeSpan[(int)_scale]);
			ActualByteLength = MaxByteLength;
			CurrentLength = 0;
			BytesRemaining = ActualByteLength;
		}

		/// <summary>
		/// Writes the value to the ParcelWriter
		/// </summary>
		/// <param name="writer">Parcel Writer</param>
		/// <returns>Number of bytes that were written</returns>
		override public uint Write(ParcelWriter writer)
		{
			// A null value still fills its fixed-length slot with the sample literal, keeping the
			// record layout intact.
			if (IsNull == true)
				writer.WriteChars(_sampleTimeSpan[(int)_scale].ToCharArray());
			else
			{
				if (_value is TimeSpan)
				{
					// TimeSpan.ToString gives HH:MM:SS and appends seven fraction digits only when
					// there are sub-second ticks.
					char[] chars = ((TimeSpan)_value).ToString().ToCharArray();
					//DR145709 Fix to pass TIME value with precision(1-6) size is same as specified.
					if (chars.Length < _precision)
					{
						// Shorter text is padded to _precision characters, for example "10:15:00"
						// at precision 12 becomes "10:15:00.000".
						char[] charToWrite = new char[_precision];
						// BlockCopy counts bytes, and each char is 2 bytes, hence the doubling.
						System.Buffer.BlockCopy(chars, 0, charToWrite, 0, chars.Length * 2);
						// add '.' if only have HH:MM:SS
						if (chars.Length == 8 && _precision > 8)
							charToWrite[8] = '.';
                  // Zero filling starts after the added dot when the text was only HH:MM:SS,
                  // otherwise right after the existing characters.
                  for (int i = (chars.Length == 8 ? 8 + 1 : chars.Length); i < _precision; i++)
							charToWrite[i] = '0';
						writer.WriteChars(charToWrite, 0, (int)_precision);
					}
					else if (chars.Length >= _precision) {
						// Longer text is cut to _precision characters, so fraction digits past the
						// scale are dropped, not rounded.
						writer.WriteChars(chars, 0, (int)_precision);
					}
				}
				else  // if TdTime - negative time is handled here as well
					writer.WriteString(((TdTime)_value).ToStringInternal(_scale));
			}

			// Reset after each write so the next value starts counting from zero.
			CurrentLength = 0;
			return (uint)ActualByteLength;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Returns the base .NET type to represent value read from or written to the database
		/// </summary>
		override public Type NetType
		{
			get
			{
				return typeof(System.TimeSpan);
			}
		}
		/// <summary>
		/// Precision of a numeric type. It is the maximum number of digits of the scaled value
		/// represented by the type plus 1.
		/// </summary>
		override public byte Precision
		{
			get { return _precision; }
			set { SetPrecision(value); }
		}

		/// <summary>
		/// Scale of a numeric. It is the number of digits after the decimal point.
		/// </summary>
		override public byte Scale
		{
         get { return _scale; }
         // Scale is read-only here; it changes only through Precision, which keeps the two
         // consistent.
         set { }
		}

		/// <summary>
		/// Returns the data base type specified by TD. 
		/// </summary>
		override public TdType TdType
		{
			get
			{
				return TdType.Time;
			}
		}

		/// <summary>
		/// Returns the data base type name known by TD.
		/// </summary>
		override public string TdTypeName
		{
			get
			{
				return "Time";
			}
		}

		/// <summary>
		/// Returns all type definitions for the TERADATA .NET data provider. 
		/// </summary>
		override public TeraType TeraType
		{
			get
			{
				if (IsNullable == true)
					return TeraType.TimeNull;

				return TeraType.Time;
			}
		}

		/// <summary>
		/// Returns the Provider Specific Type.
		/// </summary>
		override public Type ProviderSpecificType
		{
			get
			{
				return (_enableTdDateTime == true) ? typeof(TdTime) : NetType;
			}
		}

		#endregion

      #region GetValue overrides

		/// <summary>
		/// Returns the TimeSpan value.
		/// </summary>
		/// <param name="reader">a Channel ParcelReader</param>
		/// <returns>.NET TimeSpan</returns>
		/// <remarks>TeraType class expects caller have moved the ParcelReader postion to the next value</remarks>
		override public TimeSpan GetTimeSpan(ParcelReader reader)
		{
			// The server sends TIME as text, so it is parsed as a TimeSpan; formatting errors
			// propagate.
			return TimeSpan.Parse(reader.ReadString(PositionWithinParcel, CurrentLength));
		}

		/// <summary>
		/// Returns the TIME value as a TimeSpan.
		/// </summary>
		/// <param name="reader">reader Channel returned by ParcelReader</param>
		/// <returns>.NET NetType time.</returns>
		override public TimeSpan GetTime(ParcelReader reader)
		{
			return GetTimeSpan(reader);
		}
		/// <summary>
		/// Returns string value of the data from the reader.
		/// </summary>
		/// <param name="reader">reader Channel returned by ParcelReader</param>
		/// <returns>Converted value.</returns>
		override public string GetString(ParcelReader reader)
		{
			return reader.ReadString(PositionWithinParcel, CurrentLength);
		}
		/// <summary>
		/// Returns the typed value.
		/// </summary>
		/// <param name="reader">a Channel ParcelReader</param>
		/// <returns>A TimeSpan value or DBNull</returns>
		override public Object GetValue(ParcelReader reader)
		{
			if (IsNull)
				return System.DBNull.Value;

			return GetTimeSpan(reader);
		}

      /// <summary>
      /// Gets the value as a <see cref="Teradata.Client.Provider.TdTime"/>.
      /// </summary>
      /// <param name="reader">reader Channel returned by ParcelReader</param>
      /// <returns>A <see cref="Teradata.Client.Provider.TdTime"/> instance.</returns>
      override public TdTime GetTdTime(ParcelReader reader)
      {
         if (IsNull == true)
            return new TdTime(true, Scale);

         // 15 characters is the longest TIME literal, HH:MM:SS.ffffff.
         char[] chars = new char[15];
         reader.ReadChars(PositionWithinParcel, CurrentLength, chars, 0);
         return TdTime.ParseAnsiLiteral(chars, Scale);
      }

		/// <summary>
		/// Returns the Provider Specific Type.
		/// </summary>
		/// <param name="reader">a Channel parcelReader</param>
      /// <returns> _enableTdDateTime== true ? new System.Object[] {TdTime} : TimeSpan</returns>
		override public object GetProviderSpecificValue(ParcelReader reader)
		{
			return (_enableTdDateTime == true) ? GetTdTime(reader) : GetValue(reader);
		}
		#endregion

		#region Helpers

		/// <summary>
		/// Converts TPT format to a InitializedByteValue
		/// </summary>
		/// <param name="metadata">TPT metadata</param>
      /// <param name="sessionCtx">WpSessionContext</param>
		/// <returns>a TeraTypeTime</returns>
      static internal TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
		{
         // Columns from the server are always nullable; the per-row null flag comes later.
         return new TeraTypeTime(metadata.MaxDataLengthInBytes,
            (bool)sessionCtx[WpSessionContext.SessionOptions.EnableTdDateTime],
            true);
		}

      /// <summary>
      /// Converts TeraType to a TeraTypeTime.
      /// </summary>
      /// <param name="teraType">TeraType</param>
      /// <param name="size">to support Parameter.Size</param>
      /// <param name="precision">to support Parameter.Precision</param>
      /// <param name="scale">to support Parameter.Scale</param>
      /// <param name="offset">for array binding</param>
      /// <param name="deriveTeraTypeFromDbType">whether to derive TeraType based on DbType or not</param>
      /// <param name="sizeInBytes">length indicator</param>
      /// <param name="sessionContext">holds session state information</param>
      /// <param name="direction">object direction</param>
      /// <param name="value">The value the parameter object contains.</param>
      /// <returns>a TeraTypeTime</returns>
      static internal TeraTypeBase CreateInstance(TeraType teraType, int size, byte precision, byte scale, int offset,
         bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
		{
         return new TeraTypeTime(value,
            size, precision, scale, ((teraType == TeraType.TimeNull) ? true : false), direction);
		}

      /// <summary>
      /// Calculates the precision and scale for TIME types based.
      /// </summary>
      /// <param name="size">to support Parameter.Size</param>
      /// <param name="precision">to support Parameter.Precision</param>
      /// <param name="scale">to support Parameter.Scale</param>
      private void SetPrecisionAndScale(int size, byte precision, byte scale)
      {
         // When both precision and scale are 0, size picks the precision; sizes outside 8 to 15
         // fall back to TIME(0).
         if (scale == 0 && precision == 0)
         {
            if (size == 0 || size > 15 || size < 8)
               SetPrecision(8);  // TIME(0)
            else
               SetPrecision((byte)size);
         }
         else if (scale == 0)
            SetPrecision(precision);
         else
            SetPrecision((byte)(8 + scale + 1)); // HH:MM:SS plus '.' and the fraction digits
      }

      /// <summary>
      /// Only precisions 8 and 10 to 15 are valid and each fixes its scale; 9 and anything else
      /// throw.
      /// </summary>
      private void SetPrecision(byte value)
      {
         switch (value)
         {
            case 8:
               _precision = 8;
               _scale = 0;
               return;
            case 10:
               _precision = 10;
               _scale = 1;
               return;
            case 11:
               _precision = 11;
               _scale = 2;
               return;
            case 12:
               _precision = 12;
               _scale = 3;
               return;
            case 13:
               _precision = 13;
               _scale = 4;
               return;
            case 14:
               _precision = 14;
               _scale = 5;
               return;
            case 15:
               _precision = 15;
               _scale = 6;
               return;
            default:
               throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidTimePrecision", value)));
         }
      }

		#endregion
	}
}
