/*
 * Wraps a Teradata CHAR value for both sending parameters and reading results. On the write side,
 * the constructor turns the supplied value (string, char array, direct TextReader subclass or any
 * convertible object) into either a whole string or a char array with an offset and size.
 * BeginWrite then sizes the field in bytes through the ParcelWriter's encoding, and Write emits
 * the characters and pads with spaces. On the read side, every getter reads CurrentLength bytes at
 * PositionWithinParcel and decodes them as text. _maxCharCount, taken from column metadata, both
 * trims padded strings and sets the fractional-second scale for the date, time, timestamp and
 * interval parsers.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
#pragma warning disable 1591

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Facade for a Char content type.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class TeraTypeChar : TeraTypeBase
    {
        /// <summary>
        /// Holds the value when only part of it is written (nonzero offset or size), when it
        /// arrives as a char array, or when a TextReader is read with a size. For a non-null value
        /// exactly one of _valueChars and _valueString is set; for DBNull neither is.
        /// </summary>
        protected char[] _valueChars;
        protected string _valueString;
        /// <summary>
        /// When true, _size counts bytes rather than characters. This changes how BeginWrite sizes
        /// the field and whether a partial TextReader read shrinks the size.
        /// </summary>
        protected bool _sizeInBytes;
        /// <summary>
        /// Number of characters (or bytes, see _sizeInBytes) to send. A caller size of zero means
        /// the constructor derives it from the value.
        /// </summary>
        protected int _size;
        /// <summary>
        /// Declared character count from metadata, or zero when none was supplied. The Size setter
        /// also writes it.
        /// </summary>
        protected int _maxCharCount;
        /// <summary>
        /// Start index into _valueChars. It is zero whenever _valueString holds the value.
        /// </summary>
        protected int _offset;

        /// <summary>
        /// Constructor used when reading a value from the DB.
        /// </summary>
        public TeraTypeChar(UInt64 maxLength, UInt64 maxCharCount, Boolean isNullable)
        : base(maxLength, isNullable)
        {
            // GetValueOrDefault in CreateInstance passes 0 when metadata has no character count.
            // GetString then returns untrimmed text, and the width checks in the temporal getters
            // reject the column.
            _maxCharCount = (int) maxCharCount;
        }

        /// <summary>
        /// Constructor used when reading a value from the DB.
        /// </summary>
        protected TeraTypeChar(Boolean isVarLengthType, UInt64 maxLength, UInt64 maxCharCount, Boolean isNullable)
            : base(isVarLengthType, maxLength, isNullable)
        {
            // Same role as in the public read constructor; the flag passed to the base marks the
            // derived VarChar layout.
            _maxCharCount = (int)maxCharCount;
        }

        /// <summary>
        /// Constructor used when writing a value to the DB.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public TeraTypeChar(object value,
            int size,
            int offset,
            bool sizeInBytes,
            bool nullable,
            ParameterDirection direction)
             : base(nullable, direction, size == 0)
        {
            // Checked before the DBNull test, so a negative offset is rejected even for a null
            // value.
            if (offset < 0)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("offset"));
            }

            _sizeInBytes = sizeInBytes;

            // Calling GetType on a null reference throws NullReferenceException, so SQL NULL must
            // arrive as DBNull.
            Type type = value.GetType();
            if (typeof(DBNull) == type)
            {
                // Neither value buffer is set; the caller's size and offset are kept so Size still
                // reports them.
                IsNull = true;
                _size = size;
                _offset = offset;
                return;
            }
            else
            {
                IsNull = false;
                if (typeof(string) == type)
                {
                    string s = (string)value;
                    // An offset equal to the length is allowed and leaves an empty remainder.
                    if (offset > s.Length)
                    {
                        throw UtlTrace.TraceException(new TdException("InvalidOffset"));
                    }

                    // copy the string contents to a character array if the offset is non-zero or something other than the full string is being written
                    if (((offset > 0)) ||
                        (((size != 0) && (size < s.Length)) || ((size != 0) && (_sizeInBytes != false) )))
                    {
                        // "abc" with offset 0 and size 0 keeps the string, while "abcdef" with
                        // size 3 gets a char array. Any nonzero size with _sizeInBytes true also
                        // gets a char array, so later code can bound it by bytes.
                        _valueChars = s.ToCharArray();
                    }
                    else
                    {
                        // The whole string is sent as-is by WriteString, and the size==0 branch
                        // below sets _size to its length.
                        _valueString = s;
                    }
                }
                else if (typeof(System.Char[]) == type)
                {
                    _valueChars = (char[])value;
                    if (offset > _valueChars.Length)
                    {
                        throw UtlTrace.TraceException(new TdException("InvalidOffset"));
                    }
                }
                else if (typeof(System.IO.TextReader) == type.BaseType)
                {
                    // BaseType is only the immediate base class, so this matches direct subclasses
                    // such as StringReader and StreamReader. A deeper subclass falls through to
                    // Convert.ToString.
                    System.IO.TextReader tr = (System.IO.TextReader)value;

                    // If an offset is specified, skip it.
                    if (offset > 0)
                    {
                        // Skipping consumes the reader, so the stored data already begins at the
                        // requested point and offset becomes 0.
                        TeraTypeLobUtilities.SkipPositionInTextReader(tr, offset);
                        offset = 0;
                    }

                    // Size zero means read everything left in the reader.
                    if (size == 0)
                    {
                        // Read the entire contents
                        _valueString = tr.ReadToEnd();
                    }
                    else
                    {
                        // Read partial contents
                        _valueChars = new char[size];
                        // A single TextReader.Read call may return fewer characters than
                        // requested. Only what this call returns is kept.
                        int totalCharsRead = tr.Read(_valueChars, 0, size);
                        if (totalCharsRead == 0)
                        {
                            // No data in stream
                            _valueString = string.Empty;
                            // An empty reader yields an empty string and size 0, so the branch
                            // below sets _size to 0.
                            _valueChars = null;
                            size = 0;
                        }
                        else
                        {
                            // The array is trimmed to what was read. Example: size 100 with 40
                            // characters available gives a 40-char array and size 40 when sizing
                            // in characters. When sizing in bytes, the caller's byte size stays.
                            Array.Resize(ref _valueChars, totalCharsRead);
                            if (!_sizeInBytes) { size = totalCharsRead; }
                        }
                    }
                }
                else
                {
                    // Any other object is formatted with the current culture, so a number's
                    // decimal separator follows the thread culture.
                    _valueString = System.Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
                }

                // Derives _size when none was given. A string uses its full length from offset 0;
                // a char array of 10 with offset 3 gives _size 7.
                if (size == 0)
                {
                    if (_valueString != null)
                    {
                        _size = _valueString.Length;
                        _offset = 0;
                    }
                    else
                    {
                        _offset = offset;
                        _size = _valueChars.Length - offset;
                    }
                }
                else
                {
                    // An explicit size is kept even when it exceeds the data; ActualSize bounds
                    // the char write later.
                    _size = size;
                    _offset = offset;
                }
            }
        }

        //-------------
        // Parcelable
        //-------------
        /// <summary>
        /// See <see cref="TeraTypeBase.BeginWrite"/>.
        /// </summary>
        public override void BeginWrite(ParcelWriter writer)
        {
            // The guard makes repeated calls a no-op, so the lengths from the first call stay in
            // force.
            if (this.BeginWriteHasBeenCalled == false)
            {
                this.BeginWriteHasBeenCalled = true;

                if(!_sizeInBytes)
                {
                    // The character type is fixed length so it needs to be
                    // padded to its maximum length size.
                    // The GetMaxByteCount includes an extra character length from padding.
                    // That is removed to get the correct length of the string portion.
                    this.MaxByteLength = (UInt64)(writer.GetMaxByteCount(_size) - writer.BytesPerCharacter);
                    this.ActualByteLength = this.MaxByteLength;
                }
                else
                {
                    // With a byte size the field width is simply _size bytes.
                    this.MaxByteLength = (UInt64)_size;
                    this.ActualByteLength = (UInt64)_size;
                }

                this.CurrentLength = 0;
                // The full field length starts out as still to be sent.
                this.BytesRemaining = this.ActualByteLength;
            }
        }

        /// <summary>
        /// See <see cref="TeraTypeBase.Write"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Text.Encoding.GetByteCount")]
        public override UInt32 Write(ParcelWriter writer)
        {
            UInt32 numberOfBytesWroteInMethod = writer.Position;

            if (!this.IsNull)
            {
                // The string path sends the whole string; the char path sends ActualSize
                // characters starting at _offset.
                if (_valueString != null)
                {
                    writer.WriteString(_valueString);
                }
                else
                {
                    writer.WriteChars(_valueChars, _offset, this.ActualSize);
                }
            }

            // pad the data if the caller didn't fill the entire container
            this.CurrentLength -= (UInt32)(writer.Position - numberOfBytesWroteInMethod);

            // Remaining bytes become spaces by dividing by one space's encoded length. Example: 6
            // bytes left with 2-byte spaces gives 3 spaces; integer division drops any remainder.
            if (this.CurrentLength > 0)
            {
                uint paddingLength = (uint)writer.GetByteLength(" ");
                string padding = new string(' ', (int)(this.CurrentLength / paddingLength));
                writer.WriteString(padding);
            }

            // Reset so later reads of CurrentLength see no pending padding.
            this.CurrentLength = 0;

            return writer.Position - numberOfBytesWroteInMethod;
        }

        /// <summary>
        /// For a character type, return the bounded length or the remaining length
        /// of the data, whichever is smaller.
        /// </summary>
        protected int ActualSize
        {
            get
            {
                // Returns the smaller of the characters left after _offset and _size. Example:
                // length 10, offset 4, size 8 gives 6. It reads _valueChars, so it applies only
                // when that array is set, as on Write's char path.
                Int32 actualLength = (_valueChars.Length - _offset);
                if (actualLength >= _size) { return _size; }
                return actualLength;
            }
        }

        /// <summary>
        /// The net type associated with this type wrapper.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public override Type NetType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Gets the <see cref="TdType"/> that describes the Teradata content type of the values this instance represents.
        /// </summary>
        public override TdType TdType
        {
            get { return TdType.Char; }
        }

        /// <summary>
        /// String representation of the The Teradata content type this instance represents.
        /// </summary>
        public override string TdTypeName
        {
            get { return "Char"; }
        }

        /// <summary>
        /// See <see cref="TeraTypeBase.TeraType"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public override TeraType TeraType
        {
            get { return IsNullable ? TeraType.CharNull : TeraType.Char; }
        }

        /// <summary>
        /// Gets the maximum number of characters in the data, if MaxNumberOfCharacters
        /// was specified in ColumnInfo. Otherwise the maximum byte size is returned.
        /// </summary>
        public override UInt64 Size
        {
            // Reports _maxCharCount, except when that is zero and _size is not. For example, a
            // parameter instance built with size 20 and no metadata reports 20.
            get
            {
                // The size of Char columns are specified in characters.
                return ((_maxCharCount == 0) && (_size != 0)) ? (UInt64)_size : (UInt64)_maxCharCount;
            }
            // Both fields are set so the read-side trimming and the write-side sizing agree on the
            // new value.
            set { _maxCharCount = (int)value; _size = (int)value; }
        }

        //-------------------
        // public interface
        //-------------------
        /// <summary>
        /// See <see cref="IDataRecord.GetString"/>.
        /// </summary>
        public override String GetString(ParcelReader reader)
        {
            // If the column was bounded, the declared length should be used
            if (_maxCharCount == 0)
            {
                // With no declared count, the decoded text is returned whole, including any
                // padding.
                return reader.ReadString(this.PositionWithinParcel, this.CurrentLength);
            }
            else
            {
                string rawString = reader.ReadString(this.PositionWithinParcel, this.CurrentLength);

                // Compensates for padded Char server values
                if (rawString.Length > _maxCharCount)
                {
                    // Example: with _maxCharCount 5, a decoded 8-character value returns its first
                    // 5 characters.
                    return rawString.Substring(0, _maxCharCount);
                }
                else
                {
                    return rawString;
                }
            }
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetChar"/>.
        /// </summary>
        public override Char GetChar(ParcelReader reader)
        {
            return reader.ReadChars(this.PositionWithinParcel, this.CurrentLength)[0];
        }

        /// <summary>
        /// Retrieve character array data.
        /// </summary>
        public override char[] GetChars(ParcelReader reader)
        {
            // Decodes the whole field into a new array on each call.
            return reader.ReadChars(this.PositionWithinParcel, this.CurrentLength);
        }

        /// <summary>
        /// Read a stream of characters.
        /// </summary>
        public override long GetChars(ParcelReader reader, long fieldOffset, char[] buffer, int bufferOffset, int length)
        {
            if (buffer == null)
            {
                // With a null buffer, the total character count is returned, following the
                // IDataRecord.GetChars convention.
                return reader.ReadCharCount(this.PositionWithinParcel, this.CurrentLength);
            }
            else
            {
                // The whole value is decoded on every call and only the requested slice is copied.
                char[] textContent = GetChars(reader);

                // An offset at or past the end copies nothing and returns 0.
                if (fieldOffset >= textContent.Length)
                {
                    return 0;
                }

                // Example: 10 characters at fieldOffset 4 with length 3 copies 3. With length 8,
                // the remaining 6 are copied and 6 is returned.
                if (length < (textContent.Length - fieldOffset))
                {
                    // Copy specified characters
                    Array.Copy(textContent, fieldOffset, buffer, bufferOffset, length);
                    return (long)length;
                }
                else
                {
                    // Copy all remaining characters 
                    Array.Copy(textContent, fieldOffset, buffer, bufferOffset, textContent.Length - fieldOffset);
                    return (long)textContent.Length - fieldOffset;
                }
            }
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetTdDate"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override TdDate GetTdDate(ParcelReader reader)
        {
            // Only a 10-character column is accepted. Year, month and day are read from positions
            // 0–3, 5–6 and 8–9.
            if (_maxCharCount != 10)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "Teradata.Client.Provider.TdDate")));
            }


            // The null check comes after the width check, so a null in a column of another width
            // still throws.
            if (this.IsNull)
            {
                return TdDate.Null;
            }

            try
            {
                char[] value = GetChars(reader);
                return new TdDate(TeraTypeTimestamp.ConvertToInt32(value, 0, 4), TeraTypeTimestamp.ConvertToInt32(value, 5, 2), TeraTypeTimestamp.ConvertToInt32(value, 8, 2));
            }
            catch(Exception e)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "Teradata.Client.Provider.TdDate"), e));
            }
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetDate"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override DateTime GetDate(ParcelReader reader)
        {
            // Same width rule and field positions as GetTdDate. An out-of-range month or day from
            // the DateTime constructor is rethrown as InvalidCastException.
            if (_maxCharCount != 10)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "System.Date")));
            }

            try
            { 
                char[] value = GetChars(reader);
                return new DateTime (TeraTypeTimestamp.ConvertToInt32(value, 0, 4), TeraTypeTimestamp.ConvertToInt32(value, 5, 2), TeraTypeTimestamp.ConvertToInt32(value, 8, 2));
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "System.DateTime"), e));
            }
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetTimeSpan"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override TimeSpan GetTimeSpan(ParcelReader reader)
        {
            // The raw decoded text, not trimmed to _maxCharCount, goes to TimeSpan.Parse.
            String value = reader.ReadString(this.PositionWithinParcel, this.CurrentLength);

            try
            {
                return TimeSpan.Parse(value);
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "System.TimeSpan"), e));
            }
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetDateTimeOffset"/>.
        /// </summary>
        public override DateTimeOffset GetDateTimeOffset(ParcelReader reader)
        {
            // Uses GetTdTimestampWithTimeZone, so the column must meet that method's width rule
            // before the explicit conversion applies.
            return (DateTimeOffset)GetTdTimestampWithTimeZone(reader);
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetTime"/>.
        /// </summary>
        public override TimeSpan GetTime(ParcelReader reader)
        {
            // TIME values read as TimeSpan share the text parse of GetTimeSpan.
            return GetTimeSpan(reader);
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetValue"/>.
        /// </summary>
        public override object GetValue(ParcelReader reader)
        {
            // Returns the string trimmed to the declared character count.
            return GetString(reader);
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetDateTime"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override DateTime GetDateTime(ParcelReader reader)
        {
            UInt16 fractionLength;

            String value = GetString(reader);

            // Length picks the number of fraction digits. 19 means "yyyy-mm-dd hh:mm:ss" with no
            // fraction, and 21–26 mean one to six digits after the separator at index 19. Length
            // 20 and every other length are rejected.
            switch (value.Length)
            {
                case 19:
                    fractionLength = 0;
                    break;

                case 21:
                    fractionLength = 1;
                    break;

                case 22:
                    fractionLength = 2;
                    break;

                case 23:
                    fractionLength = 3;
                    break;

                case 24:
                    fractionLength = 4;
                    break;

                case 25:
                    fractionLength = 5;
                    break;

                case 26:
                    fractionLength = 6;
                    break;

                default:
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "System.DateTime")));
            }

            try
            {
                // Fixed positions: year 0–3, month 5–6, day 8–9, hour 11–12, minute 14–15, second
                // 17–18.
                DateTime result = new DateTime(Convert.ToInt32(value.Substring(0, 4), 10),   // Year
                                                Convert.ToInt32(value.Substring(5, 2), 10),   // Month
                                                Convert.ToInt32(value.Substring(8, 2), 10),   // Day
                                                Convert.ToInt32(value.Substring(11, 2), 10),  // Hour
                                                Convert.ToInt32(value.Substring(14, 2), 10),  // Minute
                                                Convert.ToInt32(value.Substring(17, 2), 10)); // Second

                if (fractionLength == 0)
                {
                    return result;
                }
                else
                {
                    string fractionString = value.Substring(20, fractionLength);
                    // A tick is 100 ns, so digits are scaled up to seven places. Example: length
                    // 23 gives fraction "123", and 123 × 10^4 = 1,230,000 ticks = 0.123 s.
                    return result.AddTicks(Convert.ToInt32(fractionString, 10) * (long)Math.Pow(10, 7 - fractionLength));
                }
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "System.DateTime"), e));
            }
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetTdTime"/>.
        /// </summary>
        public override TdTime GetTdTime(ParcelReader reader)
        {
            // Width minus 8 for "hh:mm:ss", then one less for the separator when a fraction
            // exists. Example: width 12 gives 4, then 3; width 8 gives 0. Only scales 0–6 pass.
            int scale = _maxCharCount - 8; // "hh:mm:ss."
            if (scale > 0)
            {
                scale--;
            }

            if ((scale > 6) || (scale < 0))
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "Teradata.Client.Provider.TdTime")));
            }

            if (this.IsNull)
            {
                // The null instance still carries the derived scale.
                return new TdTime(true, scale);
            }

            try
            {
                return TdTime.ParseAnsiLiteral(GetChars(reader), scale);
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "Teradata.Client.Provider.TdTime"), e));
            }
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetTdTimeWithTimeZone"/>.
        /// </summary>
        public override TdTimeWithTimeZone GetTdTimeWithTimeZone(ParcelReader reader)
        {
            // 14 is the 8 characters of "hh:mm:ss" plus the 6 of the zone. Example: width 21 gives
            // 7, then scale 6; width 14 gives 0.
            int scale = _maxCharCount - 14;  // "hh:mm:ss.ssssss " followed by [+-hh:mm]

            if (scale > 0)
            {
                scale--;
            }

            if ((scale > 6) || (scale < 0))
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "Teradata.Client.Provider.TdTimeWithTimeZone")));
            }

            if (this.IsNull)
            {
                return new TdTimeWithTimeZone(true, scale);
            }

            try
            {
                return TdTimeWithTimeZone.ParseAnsiLiteral(GetChars(reader), scale);
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "Teradata.Client.Provider.TdTimeWithTimeZone"), e));
            }
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetTdTimestamp"/>.
        /// </summary>
        public override TdTimestamp GetTdTimestamp(ParcelReader reader)
        {
            // 19 covers "yyyy-mm-dd hh:mm:ss". Example: width 26 gives 7, then scale 6; width 19
            // gives 0.
            int scale = _maxCharCount - 19;  // "yyyy-mm-dd hh:mm:ss."

            if (scale > 0)
            {
                scale--;
            }

            if ((scale > 6) || (scale < 0))
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "Teradata.Client.Provider.TdTimestamp")));
            }

            if (this.IsNull)
            {
                return new TdTimestamp(true, scale);
            }

            try
            {
                return TdTimestamp.ParseAnsiLiteral(GetChars(reader), scale);
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "Teradata.Client.Provider.TdTimestamp"), e));
            }
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetTdTimestampWithTimeZone"/>.
        /// </summary>
        public override TdTimestampWithTimeZone GetTdTimestampWithTimeZone(ParcelReader reader)
        {
            // 25 is the 19-character timestamp plus a 6-character zone. Example: width 32 gives 7,
            // then scale 6; width 25 gives 0.
            int scale = _maxCharCount - 25;  // "yyyy-mm-dd hh:mm:ss.ssssss " followed by [+-hh:mm]

            if (scale > 0)
            {
                scale--;
            }

            if ((scale > 6) || (scale < 0))
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "Teradata.Client.Provider.TdTimestampWithTimeZone")));
            }

            if (this.IsNull)
            {
                return new TdTimestampWithTimeZone(true, scale);
            }

            try
            {
                return TdTimestampWithTimeZone.ParseAnsiLiteral(GetChars(reader), scale);
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, "Teradata.Client.Provider.TdTimestampWithTimeZone"), e));
            }
        }

        /// <summary>
        /// Each interval getter passes its type's Null value and static Parse method to
        /// GetInterval.
        /// </summary>
        public override TdIntervalSecond GetTdIntervalSecond(ParcelReader reader)
        {
            return GetInterval<TdIntervalSecond>(reader, TdIntervalSecond.Null, TdIntervalSecond.Parse);
        }

        public override TdIntervalMinute GetTdIntervalMinute(ParcelReader reader)
        {
            return GetInterval<TdIntervalMinute>(reader, TdIntervalMinute.Null, TdIntervalMinute.Parse);
        }

        public override TdIntervalMinuteToSecond GetTdIntervalMinuteToSecond(ParcelReader reader)
        {
            return GetInterval<TdIntervalMinuteToSecond>(reader, TdIntervalMinuteToSecond.Null, TdIntervalMinuteToSecond.Parse);
        }

        public override TdIntervalHour GetTdIntervalHour(ParcelReader reader)
        {
            return GetInterval<TdIntervalHour>(reader, TdIntervalHour.Null, TdIntervalHour.Parse);
        }

        public override TdIntervalHourToMinute GetTdIntervalHourToMinute(ParcelReader reader)
        {
            return GetInterval<TdIntervalHourToMinute>(reader, TdIntervalHourToMinute.Null, TdIntervalHourToMinute.Parse);
        }

        public override TdIntervalHourToSecond GetTdIntervalHourToSecond(ParcelReader reader)
        {
            return GetInterval<TdIntervalHourToSecond>(reader, TdIntervalHourToSecond.Null, TdIntervalHourToSecond.Parse);
        }

        public override TdIntervalDay GetTdIntervalDay(ParcelReader reader)
        {
            return GetInterval<TdIntervalDay>(reader, TdIntervalDay.Null, TdIntervalDay.Parse);
        }

        public override TdIntervalDayToHour GetTdIntervalDayToHour(ParcelReader reader)
        {
            return GetInterval<TdIntervalDayToHour>(reader, TdIntervalDayToHour.Null, TdIntervalDayToHour.Parse);
        }

        public override TdIntervalDayToMinute GetTdIntervalDayToMinute(ParcelReader reader)
        {
            return GetInterval<TdIntervalDayToMinute>(reader, TdIntervalDayToMinute.Null, TdIntervalDayToMinute.Parse);
        }

        public override TdIntervalDayToSecond GetTdIntervalDayToSecond(ParcelReader reader)
        {
            return GetInterval<TdIntervalDayToSecond>(reader, TdIntervalDayToSecond.Null, TdIntervalDayToSecond.Parse);
        }

        public override TdIntervalMonth GetTdIntervalMonth(ParcelReader reader)
        {
            return GetInterval<TdIntervalMonth>(reader, TdIntervalMonth.Null, TdIntervalMonth.Parse);
        }

        public override TdIntervalYear GetTdIntervalYear(ParcelReader reader)
        {
            return GetInterval<TdIntervalYear>(reader, TdIntervalYear.Null, TdIntervalYear.Parse);
        }

        public override TdIntervalYearToMonth GetTdIntervalYearToMonth(ParcelReader reader)
        {
            return GetInterval<TdIntervalYearToMonth>(reader, TdIntervalYearToMonth.Null, TdIntervalYearToMonth.Parse);
        }

        /// <summary>
        /// Create an instance of an CHAR data type wrapper.
        /// </summary>
        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // Metadata without a character count yields 0 here, which disables trimming and fails
            // the temporal width checks.
            return new TeraTypeChar(metadata.MaxDataLengthInBytes,
                         metadata.MaxNumberOfCharacters.GetValueOrDefault(),
                         true);          // Size is always specified by the DB so treat as nullable
        }

        /// <summary>
        /// Create a TeraTypeChar.
        /// </summary>
        /// This is a call back that is handed to TypeFactory and invoked
        /// for CHAR type parameters.
        public static TeraTypeBase CreateInstance(
            TeraType teraType,
            Int32 size,
            Byte precision,
            Byte scale,
            Int32 offset,
            Boolean deriveTeraTypeFromDbType,
            Boolean sizeInBytes,
            WpSessionContext sessionContext,
            ParameterDirection direction,
            object value)
        {
            // Returns a TeraTypeVarChar built with sizeInBytes false whatever the argument, so
            // CHAR parameters use the VarChar length-prefixed write path.
            TeraTypeBase typeInst = new TeraTypeVarChar(value, size, offset, false, (teraType == TeraType.CharNull), direction);
            return typeInst;
        }

        /// <summary>
        /// Matches the static Parse(string) methods of the interval types passed in by the getters
        /// above.
        /// </summary>
        private delegate T Parse<T>(string value);
        private T GetInterval<T>(ParcelReader reader, T Null, Parse<T> Parse)
            where T : struct, INullable
        {
            // Null returns the supplied Null value without reading the parcel.
            if (this.IsNull)
            {
                return Null;
            }

            try
            {
                // Parses the trimmed string; any failure becomes an InvalidCastException naming
                // the target type's full name.
                string value = this.GetString(reader);
                return Parse(value);
            }
            catch (Exception e)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", this.TdType, typeof(T).FullName), e));
            }
        }
    }
}
