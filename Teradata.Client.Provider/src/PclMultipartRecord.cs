/*
 * Reads one record's column values from a ParcelReader's parcels, where a record's data may span
 * several parcels. On the first parcel, BindColumns consumes the leading null-indicator bytes. It
 * then walks the columns, giving each an offset in the parcel body until the body is used up, and
 * reports the last column reached and whether that column continues into the next parcel. The
 * column array, that index range and the reader form shared state, and each typed getter passes
 * the chosen column object the same reader to decode its bytes. Explicit IGetFieldValue
 * implementations add a per-type null policy. Binding must come before any getter.
 */
using System;
using System.IO;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Listing each type as IGetFieldValue&lt;T&gt; lets a caller ask for a column as T through one
    /// generic interface. The explicit implementations fall into groups: non-nullable forms throw
    /// on a null column, nullable forms return null, object returns DBNull.Value, and the Td types
    /// plus Stream and TextReader pass straight through with no null check.
    /// </summary>
    internal class PclMultipartRecord : IGetFieldValue<short>, IGetFieldValue<int>, IGetFieldValue<long>, IGetFieldValue<decimal>, IGetFieldValue<double>, IGetFieldValue<float>, IGetFieldValue<string>, IGetFieldValue<bool>, IGetFieldValue<DateTime>, IGetFieldValue<TimeSpan>, IGetFieldValue<DateTimeOffset>, IGetFieldValue<byte>, IGetFieldValue<byte[]>, IGetFieldValue<char>, IGetFieldValue<char[]>, IGetFieldValue<short?>, IGetFieldValue<int?>, IGetFieldValue<long?>, IGetFieldValue<decimal?>, IGetFieldValue<double?>, IGetFieldValue<float?>, IGetFieldValue<bool?>, IGetFieldValue<DateTime?>, IGetFieldValue<TimeSpan?>, IGetFieldValue<DateTimeOffset?>, IGetFieldValue<byte?>, IGetFieldValue<char?>, IGetFieldValue<sbyte>, IGetFieldValue<sbyte?>, IGetFieldValue<TdDecimal>, IGetFieldValue<TdNumber>, IGetFieldValue<TdDate>, IGetFieldValue<TdTime>, IGetFieldValue<TdTimestamp>, IGetFieldValue<TdTimeWithTimeZone>, IGetFieldValue<TdTimestampWithTimeZone>, IGetFieldValue<TdPeriodDate>, IGetFieldValue<TdPeriodTime>, IGetFieldValue<TdPeriodTimestamp>, IGetFieldValue<TdPeriodTimeWithTimeZone>, IGetFieldValue<TdPeriodTimestampWithTimeZone>, IGetFieldValue<TdIntervalYear>, IGetFieldValue<TdIntervalYearToMonth>, IGetFieldValue<TdIntervalMonth>, IGetFieldValue<TdIntervalDay>, IGetFieldValue<TdIntervalDayToHour>, IGetFieldValue<TdIntervalDayToMinute>, IGetFieldValue<TdIntervalDayToSecond>, IGetFieldValue<TdIntervalHour>, IGetFieldValue<TdIntervalHourToMinute>, IGetFieldValue<TdIntervalHourToSecond>, IGetFieldValue<TdIntervalMinute>, IGetFieldValue<TdIntervalMinuteToSecond>, IGetFieldValue<TdIntervalSecond>, IGetFieldValue<Stream>, IGetFieldValue<TextReader>, IGetFieldValue<object>
    {
        // Offsets recorded by binding are measured against this reader's BodyLength, and every
        // getter passes this same reader back to the column.
        private ParcelReader _reader;

        // Holds the caller's array itself, since assigning an array does not copy it. Binding
        // writes IsNull and positions into its elements, so the caller sees those changes.
        private TeraTypeBase[] _columns;

        // First column bound for the current parcel; with _lastColumnIndex it forms an inclusive
        // range.
        private uint _firstColumnIndex;

        private uint _lastColumnIndex;

        public uint LastColumnIndex => _lastColumnIndex;

        public uint FirstColumnIndex => _firstColumnIndex;

        // No columns are bound yet, so BindColumns must run before any getter or _columns is null.
        public PclMultipartRecord(ParcelReader reader) => _reader = reader;

        // Leaves _reader and _columns null; the only shown caller is PclRecord's private
        // constructor.
        protected PclMultipartRecord()
        {
        }

        // Binds the record to one parcel. firstParcel means the body starts with null-indicator
        // bytes, and startingColumn is the first column whose data lies in this parcel. lastColumn
        // receives the last column that starts inside the body. lastColumnContinues is true when
        // that column still reports remaining bytes.
        public void BindColumns(TeraTypeBase[] columns, bool firstParcel, uint startingColumn, out uint lastColumn, out bool lastColumnContinues)
        {
            // A parcel without an indicator puts column data at offset 0 of the body.
            uint indicatorSizeInBytes = 0;
            if (firstParcel)
            {
                // The indicator precedes the data, so it is read first, and its byte count becomes
                // the first column's offset; for example, 10 columns give an offset of 2.
                indicatorSizeInBytes = SetNullIndicator(columns);
            }
            lastColumn = SetPositionWithinParcel(columns, startingColumn, indicatorSizeInBytes);
            // Only the last positioned column can run past the body: positioning stops as soon as
            // a column's end reaches the body end, so every earlier column ended inside it.
            if (columns[lastColumn].BytesRemaining > 0)
            {
                lastColumnContinues = true;
            }
            else
            {
                lastColumnContinues = false;
            }
            // These fields are assigned after all reading, so if reading throws they keep the
            // previous binding, although column elements may already have changed.
            _columns = columns;
            _firstColumnIndex = startingColumn;
            _lastColumnIndex = lastColumn;
        }

        // Records a binding without reading from the reader or touching the columns, so the
        // elements must already carry their positions and null flags.
        public void BindColumns(TeraTypeBase[] columns, uint startingColumn, uint lastColumn)
        {
            _columns = columns;
            _firstColumnIndex = startingColumn;
            _lastColumnIndex = lastColumn;
        }

        // Reads one indicator bit per column and marks each column whose bit is set as null. It
        // returns the number of bytes read, which is where column data begins. An empty array
        // reads nothing and returns 0.
        public uint SetNullIndicator(TeraTypeBase[] columns)
        {
            // Integer ceiling: 8 columns give (8 + 7) / 8 = 1 byte, 9 give 2, and 10 give 2.
            uint numOfBytesInIndicator = (uint)((columns.Length + 7) / 8);

            for (int i = 0; i < numOfBytesInIndicator; i++)
            {
                byte indicatorByte = _reader.ReadByte();

                // Caps the last byte at the column count, so its spare bits are ignored; with 10
                // columns, byte 1 covers only columns 8 and 9.
                int endBitNum = Math.Min(columns.Length, (i + 1) * 8);
                for (int b = i * 8; b < endBitNum; b++)
                {
                    // Reset runs before the bit test, so it cannot undo the IsNull flag set for
                    // this column right after.
                    columns[b].ResetParcelBindings();

                    // Bits run most significant first, using mask 0x80 >> (b % 8) for column b.
                    // Column 0 is 0x80 of byte 0, and column 10 is 0x20 of byte 1. A clear bit
                    // leaves IsNull as the column already has it.
                    if ((indicatorByte & (0x80 >> (b % 8))) != 0)
                    {
                        columns[b].IsNull = true;
                    }
                }
            }

            return numOfBytesInIndicator;
        }

        // Places each column from startingColumn, beginning at position, until the running offset
        // reaches BodyLength or the columns run out. It returns the index of the last column
        // visited. Example: with a 20-byte body and position 2, fixed column 0 with CurrentLength
        // 4 is placed at 2, and variable column 1 is bound from 6. If column 1's position plus
        // length is 20, the loop stops before column 2 and returns 1. If no column is visited,
        // startingColumn - 1 is returned.
        public uint SetPositionWithinParcel(TeraTypeBase[] columns, uint startingColumn, uint position)
        {
            uint dataEndPosition = _reader.BodyLength;

            uint numColumns;
            for (numColumns = startingColumn; numColumns < columns.Length; numColumns++)
            {
                // Checked before binding, so a column is positioned only if it starts inside the
                // body; one that starts inside but runs past the end is still bound and becomes
                // the last.
                if (position >= dataEndPosition) break;

                // Variable-length columns are handed the offset together with the reader;
                // fixed-length columns only take the offset.
                if (!columns[numColumns].IsFixedLength)
                {
                    columns[numColumns].SetParcelBindings(position, _reader);
                }
                else
                {
                    columns[numColumns].PositionWithinParcel = position;
                }
                // The next offset comes from the values the column now holds, so whatever
                // SetParcelBindings stores in PositionWithinParcel and CurrentLength carries
                // forward.
                position = columns[numColumns].PositionWithinParcel + columns[numColumns].CurrentLength;
            }

            // The loop variable is one past the last column visited, whether the loop ended on the
            // body check or at columns.Length.
            return numColumns - 1;
        }

        // Each getter indexes _columns and lets that column decode from _reader. No null check or
        // conversion happens here, so both are up to the column object. An index past the array
        // throws IndexOutOfRangeException.
        public sbyte GetSByte(uint columnIndex)
        {
            return _columns[columnIndex].GetSByte(_reader);
        }

        public byte GetByte(uint columnIndex)
        {
            return _columns[columnIndex].GetByte(_reader);
        }

        public byte[] GetBytes(uint columnIndex)
        {
            return _columns[columnIndex].GetBytes(_reader);
        }

        public bool GetBoolean(uint columnIndex)
        {
            return _columns[columnIndex].GetBoolean(_reader);
        }

        public object GetValue(uint columnIndex)
        {
            return _columns[columnIndex].GetValue(_reader);
        }

        public object GetProviderSpecificValue(uint columnIndex)
        {
            return _columns[columnIndex].GetProviderSpecificValue(_reader);
        }

        // Chunked read: dataIndex, buffer, bufferIndex and count go to the column unchanged, and
        // its long result is returned as is.
        public long GetBytes(uint columnIndex, long dataIndex, byte[] buffer, int bufferIndex, int count)
        {
            return _columns[columnIndex].GetBytes(_reader, dataIndex, buffer, bufferIndex, count);
        }

        public short GetInt16(uint columnIndex)
        {
            return _columns[columnIndex].GetInt16(_reader);
        }

        public int GetInt32(uint columnIndex)
        {
            return _columns[columnIndex].GetInt32(_reader);
        }

        public long GetInt64(uint columnIndex)
        {
            return _columns[columnIndex].GetInt64(_reader);
        }

        public string GetString(uint columnIndex)
        {
            return _columns[columnIndex].GetString(_reader);
        }

        public char GetChar(uint columnIndex)
        {
            return _columns[columnIndex].GetChar(_reader);
        }

        public char[] GetChars(uint columnIndex)
        {
            return _columns[columnIndex].GetChars(_reader);
        }

        // Character counterpart of the chunked GetBytes, forwarding the same offsets unchanged.
        public long GetChars(uint columnIndex, long dataIndex, char[] buffer, int bufferIndex, int count)
        {
            return _columns[columnIndex].GetChars(_reader, dataIndex, buffer, bufferIndex, count);
        }

        // Char, VarChar, LongVarChar, Graphic, VarGraphic and Clob, each with its Null variant,
        // get their count from the reader. Any other type throws InvalidCastException naming that
        // type and char[].
        public uint GetCharCount(uint columnIndex)
        {
            if (_columns[columnIndex].TeraType == TeraType.Char ||
                _columns[columnIndex].TeraType == TeraType.CharNull ||
                _columns[columnIndex].TeraType == TeraType.VarChar ||
                _columns[columnIndex].TeraType == TeraType.VarCharNull ||
                _columns[columnIndex].TeraType == TeraType.LongVarChar ||
                _columns[columnIndex].TeraType == TeraType.LongVarCharNull ||
                _columns[columnIndex].TeraType == TeraType.Graphic ||
                _columns[columnIndex].TeraType == TeraType.GraphicNull ||
                _columns[columnIndex].TeraType == TeraType.VarGraphic ||
                _columns[columnIndex].TeraType == TeraType.VarGraphicNull ||
                _columns[columnIndex].TeraType == TeraType.Clob ||
                _columns[columnIndex].TeraType == TeraType.ClobNull)
            {
                // Counts over the column's bound position and length through the reader rather
                // than through the column object, so it depends on binding having set both.
                return _reader.ReadCharCount(_columns[columnIndex].PositionWithinParcel, _columns[columnIndex].CurrentLength);
            }
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", _columns[columnIndex].TeraType, typeof(char[]))));
        }

        public DateTime GetDateTime(uint columnIndex)
        {
            return _columns[columnIndex].GetDateTime(_reader);
        }

        public DateTimeOffset GetDateTimeOffset(uint columnIndex)
        {
            return _columns[columnIndex].GetDateTimeOffset(_reader);
        }

        public DateTime GetDate(uint columnIndex)
        {
            return _columns[columnIndex].GetDate(_reader);
        }

        public TdDate GetTdDate(uint columnIndex)
        {
            return _columns[columnIndex].GetTdDate(_reader);
        }

        public TdTimestampWithTimeZone GetTdTimestampWithTimeZone(uint columnIndex)
        {
            return _columns[columnIndex].GetTdTimestampWithTimeZone(_reader);
        }

        public TdTimestamp GetTdTimestamp(uint columnIndex)
        {
            return _columns[columnIndex].GetTdTimestamp(_reader);
        }

        public TdTimeWithTimeZone GetTdTimeWithTimeZone(uint columnIndex)
        {
            return _columns[columnIndex].GetTdTimeWithTimeZone(_reader);
        }

        public TdTime GetTdTime(uint columnIndex)
        {
            return _columns[columnIndex].GetTdTime(_reader);
        }

        public TimeSpan GetTimeSpan(uint columnIndex)
        {
            return _columns[columnIndex].GetTimeSpan(_reader);
        }

        public TimeSpan GetTime(uint columnIndex)
        {
            return _columns[columnIndex].GetTime(_reader);
        }

        public decimal GetDecimal(uint columnIndex)
        {
            return _columns[columnIndex].GetDecimal(_reader);
        }

        public TdDecimal GetTdDecimal(uint columnIndex)
        {
            return _columns[columnIndex].GetTdDecimal(_reader);
        }

        public TdNumber GetTdNumber(uint columnIndex)
        {
            return _columns[columnIndex].GetTdNumber(_reader);
        }

        public double GetDouble(uint columnIndex)
        {
            return _columns[columnIndex].GetDouble(_reader);
        }

        public TdIntervalYear GetTdIntervalYear(uint columnIndex)
        {
            return _columns[columnIndex].GetTdIntervalYear(_reader);
        }

        public TdIntervalMonth GetTdIntervalMonth(uint columnIndex)
        {
            return _columns[columnIndex].GetTdIntervalMonth(_reader);
        }

        public TdIntervalYearToMonth GetTdIntervalYearToMonth(uint columnIndex)
        {
            return _columns[columnIndex].GetTdIntervalYearToMonth(_reader);
        }

        public TdIntervalDay GetTdIntervalDay(uint columnIndex)
        {
            return _columns[columnIndex].GetTdIntervalDay(_reader);
        }

        public TdIntervalDayToHour GetTdIntervalDayToHour(uint columnIndex)
        {
            return _columns[columnIndex].GetTdIntervalDayToHour(_reader);
        }

        public TdIntervalDayToMinute GetTdIntervalDayToMinute(uint columnIndex)
        {
            return _columns[columnIndex].GetTdIntervalDayToMinute(_reader);
        }

        public TdIntervalDayToSecond GetTdIntervalDayToSecond(uint columnIndex)
        {
            return _columns[columnIndex].GetTdIntervalDayToSecond(_reader);
        }

        public TdIntervalHour GetTdIntervalHour(uint columnIndex)
        {
            return _columns[columnIndex].GetTdIntervalHour(_reader);
        }

        public TdIntervalHourToMinute GetTdIntervalHourToMinute(uint columnIndex)
        {
            return _columns[columnIndex].GetTdIntervalHourToMinute(_reader);
        }

        public TdIntervalHourToSecond GetTdIntervalHourToSecond(uint columnIndex)
        {
            return _columns[columnIndex].GetTdIntervalHourToSecond(_reader);
        }

        public TdIntervalMinute GetTdIntervalMinute(uint columnIndex)
        {
            return _columns[columnIndex].GetTdIntervalMinute(_reader);
        }

        public TdIntervalMinuteToSecond GetTdIntervalMinuteToSecond(uint columnIndex)
        {
            return _columns[columnIndex].GetTdIntervalMinuteToSecond(_reader);
        }

        public TdIntervalSecond GetTdIntervalSecond(uint columnIndex)
        {
            return _columns[columnIndex].GetTdIntervalSecond(_reader);
        }

        public Stream GetStream(uint columnIndex)
        {
            return _columns[columnIndex].GetStream(_reader);
        }

        public TextReader GetTextReader(uint columnIndex)
        {
            return _columns[columnIndex].GetTextReader(_reader);
        }

        // Unlike the other getters this takes an int index; a negative value throws
        // IndexOutOfRangeException.
        public TeraTypeLobLocator GetLobLocator(int columnIndex, Type type)
        {
            return _columns[columnIndex].GetLobLocator(_reader, type);
        }

        // Only turns a null locator into false; any exception from the column still propagates.
        public bool TryGetLobLocator(int columnIndex, Type type, out TeraTypeLobLocator locator)
        {
            locator = _columns[columnIndex].GetLobLocator(_reader, type);
            return locator != null;
        }

        public TdPeriodDate GetTdPeriodDate(uint columnIndex)
        {
            return _columns[columnIndex].GetTdPeriodDate(_reader);
        }

        public TdPeriodTime GetTdPeriodTime(uint columnIndex)
        {
            return _columns[columnIndex].GetTdPeriodTime(_reader);
        }

        public TdPeriodTimeWithTimeZone GetTdPeriodTimeWithTimeZone(uint columnIndex)
        {
            return _columns[columnIndex].GetTdPeriodTimeWithTimeZone(_reader);
        }

        public TdPeriodTimestamp GetTdPeriodTimestamp(uint columnIndex)
        {
            return _columns[columnIndex].GetTdPeriodTimestamp(_reader);
        }

        public TdPeriodTimestampWithTimeZone GetTdPeriodTimestampWithTimeZone(uint columnIndex)
        {
            return _columns[columnIndex].GetTdPeriodTimestampWithTimeZone(_reader);
        }

        // Non-nullable targets call AssertNotNull first, so a null column throws
        // InvalidCastException before the column decodes anything. The string, byte[] and char[]
        // forms below follow the same rule.
        sbyte IGetFieldValue<sbyte>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetSByte(columnIndex);
        }

        short IGetFieldValue<short>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetInt16(columnIndex);
        }

        int IGetFieldValue<int>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetInt32(columnIndex);
        }

        long IGetFieldValue<long>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetInt64(columnIndex);
        }

        string IGetFieldValue<string>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetString(columnIndex);
        }

        decimal IGetFieldValue<decimal>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetDecimal(columnIndex);
        }

        double IGetFieldValue<double>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetDouble(columnIndex);
        }

        // Narrows the double to float, losing precision beyond float's; for example, 0.1 becomes
        // the nearest float, and a magnitude above float.MaxValue becomes infinity.
        float IGetFieldValue<float>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return (float)GetDouble(columnIndex);
        }

        bool IGetFieldValue<bool>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetBoolean(columnIndex);
        }

        byte IGetFieldValue<byte>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetByte(columnIndex);
        }

        char IGetFieldValue<char>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetChar(columnIndex);
        }

        byte[] IGetFieldValue<byte[]>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetBytes(columnIndex);
        }

        char[] IGetFieldValue<char[]>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetChars(columnIndex);
        }

        DateTime IGetFieldValue<DateTime>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetDateTime(columnIndex);
        }

        TimeSpan IGetFieldValue<TimeSpan>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetTimeSpan(columnIndex);
        }

        DateTimeOffset IGetFieldValue<DateTimeOffset>.GetFieldValue(uint columnIndex)
        {
            AssertNotNull(columnIndex);
            return GetDateTimeOffset(columnIndex);
        }

        // A null column yields DBNull.Value, as ADO.NET uses for untyped values; otherwise the
        // column's GetValue decides the boxed type.
        object IGetFieldValue<object>.GetFieldValue(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                return DBNull.Value;
            }
            return GetValue(columnIndex);
        }

        // Nullable targets return null for a null column instead of throwing, and otherwise use
        // the same getter as the non-nullable form.
        sbyte? IGetFieldValue<sbyte?>.GetFieldValue(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                return null;
            }
            return GetSByte(columnIndex);
        }

        short? IGetFieldValue<short?>.GetFieldValue(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                return null;
            }
            return GetInt16(columnIndex);
        }

        int? IGetFieldValue<int?>.GetFieldValue(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                return null;
            }
            return GetInt32(columnIndex);
        }

        long? IGetFieldValue<long?>.GetFieldValue(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                return null;
            }
            return GetInt64(columnIndex);
        }

        decimal? IGetFieldValue<decimal?>.GetFieldValue(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                return null;
            }
            return GetDecimal(columnIndex);
        }

        double? IGetFieldValue<double?>.GetFieldValue(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                return null;
            }
            return GetDouble(columnIndex);
        }

        // Same narrowing to float as the non-nullable form once the null case is handled.
        float? IGetFieldValue<float?>.GetFieldValue(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                return null;
            }
            return (float)GetDouble(columnIndex);
        }

        bool? IGetFieldValue<bool?>.GetFieldValue(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                return null;
            }
            return GetBoolean(columnIndex);
        }

        byte? IGetFieldValue<byte?>.GetFieldValue(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                return null;
            }
            return GetByte(columnIndex);
        }

        char? IGetFieldValue<char?>.GetFieldValue(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                return null;
            }
            return GetChar(columnIndex);
        }

        DateTime? IGetFieldValue<DateTime?>.GetFieldValue(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                return null;
            }
            return GetDateTime(columnIndex);
        }

        TimeSpan? IGetFieldValue<TimeSpan?>.GetFieldValue(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                return null;
            }
            return GetTimeSpan(columnIndex);
        }

        DateTimeOffset? IGetFieldValue<DateTimeOffset?>.GetFieldValue(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                return null;
            }
            return GetDateTimeOffset(columnIndex);
        }

        // The Td types, Stream and TextReader skip any null check here, so a null column reaches
        // the column's own getter, and its handling decides the result.
        TdDecimal IGetFieldValue<TdDecimal>.GetFieldValue(uint columnIndex)
        {
            return GetTdDecimal(columnIndex);
        }

        TdNumber IGetFieldValue<TdNumber>.GetFieldValue(uint columnIndex)
        {
            return GetTdNumber(columnIndex);
        }

        TdDate IGetFieldValue<TdDate>.GetFieldValue(uint columnIndex)
        {
            return GetTdDate(columnIndex);
        }

        TdTime IGetFieldValue<TdTime>.GetFieldValue(uint columnIndex)
        {
            return GetTdTime(columnIndex);
        }

        TdTimestamp IGetFieldValue<TdTimestamp>.GetFieldValue(uint columnIndex)
        {
            return GetTdTimestamp(columnIndex);
        }

        TdTimeWithTimeZone IGetFieldValue<TdTimeWithTimeZone>.GetFieldValue(uint columnIndex)
        {
            return GetTdTimeWithTimeZone(columnIndex);
        }

        TdTimestampWithTimeZone IGetFieldValue<TdTimestampWithTimeZone>.GetFieldValue(uint columnIndex)
        {
            return GetTdTimestampWithTimeZone(columnIndex);
        }

        TdPeriodDate IGetFieldValue<TdPeriodDate>.GetFieldValue(uint columnIndex)
        {
            return GetTdPeriodDate(columnIndex);
        }

        TdPeriodTime IGetFieldValue<TdPeriodTime>.GetFieldValue(uint columnIndex)
        {
            return GetTdPeriodTime(columnIndex);
        }

        TdPeriodTimestamp IGetFieldValue<TdPeriodTimestamp>.GetFieldValue(uint columnIndex)
        {
            return GetTdPeriodTimestamp(columnIndex);
        }

        TdPeriodTimeWithTimeZone IGetFieldValue<TdPeriodTimeWithTimeZone>.GetFieldValue(uint columnIndex)
        {
            return GetTdPeriodTimeWithTimeZone(columnIndex);
        }

        TdPeriodTimestampWithTimeZone IGetFieldValue<TdPeriodTimestampWithTimeZone>.GetFieldValue(uint columnIndex)
        {
            return GetTdPeriodTimestampWithTimeZone(columnIndex);
        }

        TdIntervalYear IGetFieldValue<TdIntervalYear>.GetFieldValue(uint columnIndex)
        {
            return GetTdIntervalYear(columnIndex);
        }

        TdIntervalYearToMonth IGetFieldValue<TdIntervalYearToMonth>.GetFieldValue(uint columnIndex)
        {
            return GetTdIntervalYearToMonth(columnIndex);
        }

        TdIntervalMonth IGetFieldValue<TdIntervalMonth>.GetFieldValue(uint columnIndex)
        {
            return GetTdIntervalMonth(columnIndex);
        }

        TdIntervalDay IGetFieldValue<TdIntervalDay>.GetFieldValue(uint columnIndex)
        {
            return GetTdIntervalDay(columnIndex);
        }

        TdIntervalDayToHour IGetFieldValue<TdIntervalDayToHour>.GetFieldValue(uint columnIndex)
        {
            return GetTdIntervalDayToHour(columnIndex);
        }

        TdIntervalDayToMinute IGetFieldValue<TdIntervalDayToMinute>.GetFieldValue(uint columnIndex)
        {
            return GetTdIntervalDayToMinute(columnIndex);
        }

        TdIntervalDayToSecond IGetFieldValue<TdIntervalDayToSecond>.GetFieldValue(uint columnIndex)
        {
            return GetTdIntervalDayToSecond(columnIndex);
        }

        TdIntervalHour IGetFieldValue<TdIntervalHour>.GetFieldValue(uint columnIndex)
        {
            return GetTdIntervalHour(columnIndex);
        }

        TdIntervalHourToMinute IGetFieldValue<TdIntervalHourToMinute>.GetFieldValue(uint columnIndex)
        {
            return GetTdIntervalHourToMinute(columnIndex);
        }

        TdIntervalHourToSecond IGetFieldValue<TdIntervalHourToSecond>.GetFieldValue(uint columnIndex)
        {
            return GetTdIntervalHourToSecond(columnIndex);
        }

        TdIntervalMinute IGetFieldValue<TdIntervalMinute>.GetFieldValue(uint columnIndex)
        {
            return GetTdIntervalMinute(columnIndex);
        }

        TdIntervalMinuteToSecond IGetFieldValue<TdIntervalMinuteToSecond>.GetFieldValue(uint columnIndex)
        {
            return GetTdIntervalMinuteToSecond(columnIndex);
        }

        TdIntervalSecond IGetFieldValue<TdIntervalSecond>.GetFieldValue(uint columnIndex)
        {
            return GetTdIntervalSecond(columnIndex);
        }

        Stream IGetFieldValue<Stream>.GetFieldValue(uint columnIndex)
        {
            return GetStream(columnIndex);
        }

        TextReader IGetFieldValue<TextReader>.GetFieldValue(uint columnIndex)
        {
            return GetTextReader(columnIndex);
        }

        // Relies only on IsNull, which SetNullIndicator sets from the indicator bits; it reads
        // nothing from the parcel.
        private void AssertNotNull(uint columnIndex)
        {
            if (_columns[columnIndex].IsNull)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDataReaderCannotConvertDBNull")));
            }
        }

        // Static factory that takes a session context along with the reader; the record it returns
        // has no columns bound.
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclMultipartRecord(reader);
        }
    }
}
