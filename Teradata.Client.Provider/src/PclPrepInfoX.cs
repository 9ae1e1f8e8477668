/*
 * Parses a prepare-info parcel into an array of per-column Metadata, in two flavors that differ in
 * how each column's length field is read and whether a character-set code and case flag follow it.
 * The constructor reads a cost value, a summary count and a column count, then ReadColumnInfo
 * walks each column entry and runs a chain of static Derive helpers. These helpers turn the raw
 * type code, byte length and format string into precision, scale, nullability and byte length, and
 * give CHAR columns with date, time or interval formats a substituted type code. The IMetadata
 * members share the resulting array: one wraps it in a cached StatementMetadata, the other hands
 * it with the session context to TeraTypeFactory. PclPrepInfo reuses all of this for the PrepInfo
 * flavor, and each class has its own CreateInstance factory.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Reads the PrepInfoX flavor by default; the flavor passed to the protected constructor
    /// decides how each column's length, character set and case sensitivity are read.
    /// </summary>
    internal class PclPrepInfoX : IMetadata
    {
        /// <summary>
        /// Summary entry count from the parcel; any nonzero value makes the constructor throw after
        /// the columns are read.
        /// </summary>
        private ushort _summaryCount;
        /// <summary>
        /// Column count from the parcel; when it is zero, _columns is never allocated and stays
        /// null.
        /// </summary>
        private ushort _columnCount;
        /// <summary>
        /// One Metadata per column, in parcel order, filled once by ReadColumnInfo and read by both
        /// IMetadata members.
        /// </summary>
        private Metadata[] _columns;
        /// <summary>
        /// Built on the first StatementMetadata access and reused after that.
        /// </summary>
        private StatementMetadata _stmtMetadata;

        /// <summary>
        /// Kept for the whole object's life: ReadColumnInfo reads its session options, and
        /// TeraTypes passes it on to the factory.
        /// </summary>
        private WpSessionContext _sessionCtx;

        /// <summary>
        /// Chosen at construction; ReadColumnInfo checks it for every column to pick the PrepInfoX
        /// or PrepInfo column layout.
        /// </summary>
        private ParcelFlavor _flavor;

        /// <summary>
        /// Leaves every field at its default, with no columns, flavor or session context; only the
        /// subclass's private constructor calls it.
        /// </summary>
        protected PclPrepInfoX()
        {
        }

        /// <summary>
        /// Parses using the PrepInfoX column layout, with a 64-bit length, a character-set byte and
        /// a case byte.
        /// </summary>
        public PclPrepInfoX(ParcelReader reader, WpSessionContext ctx)
            : this(ParcelFlavor.PrepInfoX, reader, ctx)
        {
        }

        /// <summary>
        /// The reads must run in this order because the parcel is sequential: cost, summary count,
        /// column count, then the column entries. _sessionCtx has to be assigned before
        /// ReadColumnInfo, because that method reads session options from it.
        /// </summary>
        protected PclPrepInfoX(ParcelFlavor flavor, ParcelReader reader, WpSessionContext ctx)
        {
            _flavor = flavor;

            // Skip over estimated processing cost
            reader.ReadDouble();

            _summaryCount = reader.ReadUInt16();
            _columnCount = reader.ReadUInt16();

            _sessionCtx = ctx;

            // With zero columns the reader is not advanced any further, and _columns stays null.
            if (_columnCount > 0)
            {
                _columns = new Metadata[_columnCount];
                ReadColumnInfo(reader, _columns);
            }

            // This check comes after the column entries have been consumed, so even a parcel with
            // summaries is read through its columns before the exception is thrown.
            if (_summaryCount > 0)
            {
                // No support for WITH clause at this time.
                throw UtlTrace.TraceException(new TdException("TdDataReaderInvalidResponseSequenceWithClause"));
            }
        }

        /// <summary>
        /// Reads one column entry per array slot and stores a new Metadata in each slot. A column
        /// entry holds a type code, length and layout-specific fields, then the name, format and
        /// title, each preceded by a 16-bit length.
        /// </summary>
        private void ReadColumnInfo(ParcelReader reader, Metadata[] columns)
        {
            // These three dictionaries are reused for every column instead of being allocated once
            // per column.
            Dictionary<Metadata.IntegerProperty, ulong?> integerProps = new Dictionary<Metadata.IntegerProperty, ulong?>();
            Dictionary<Metadata.BooleanProperty, bool?> booleanProps = new Dictionary<Metadata.BooleanProperty, bool?>();
            Dictionary<Metadata.StringProperty, String> stringProps = new Dictionary<Metadata.StringProperty, string>();

            // Reads the three session options once and shares the same dictionary with every
            // column's Metadata, so all columns see the same option values.
            Dictionary<Metadata.SessionOptionProperty, bool?> sessionOptionProps = new Dictionary<Metadata.SessionOptionProperty, bool?>()
            {
                { Metadata.SessionOptionProperty.EnableTdDateTime, _sessionCtx[WpSessionContext.SessionOptions.EnableTdDateTime] },
                { Metadata.SessionOptionProperty.EnableTdDecimal, _sessionCtx[WpSessionContext.SessionOptions.EnableTdDecimal] },
                { Metadata.SessionOptionProperty.EnableTdIntervals, _sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals] },
            };

            for (int i = 0; i < columns.Length; i++)
            {
                ushort len;
                // Clears the reused dictionaries so that no property set for one column, such as a
                // title, carries over into the next.
                integerProps.Clear();
                stringProps.Clear();
                booleanProps.Clear();

                // The raw 16-bit type code read here stays under DataType. The possibly
                // substituted code is stored separately under TeraType further down.
                integerProps[Metadata.IntegerProperty.DataType] = reader.ReadUInt16();
                if (integerProps[Metadata.IntegerProperty.DataType] == 0) // invalid type..
                {
                    UtlTrace.TraceException(new TdException("TdDataReaderUnsupportedTeraType"));
                }

                // PrepInfoX carries a 64-bit byte length, a character-set code and a case flag.
                // PrepInfo carries only a 16-bit length, so its columns are marked
                // case-insensitive and get a null character set.
                if (ParcelFlavor.PrepInfoX == _flavor)
                {
                    integerProps[Metadata.IntegerProperty.MaxDataLengthInBytes] = reader.ReadUInt64();
                    integerProps[Metadata.IntegerProperty.CharacterSetCode] = reader.ReadByte();
                    // Any nonzero byte counts as case-sensitive.
                    if (reader.ReadByte() == 0)
                    {
                        booleanProps[Metadata.BooleanProperty.IsCaseSensitive] = false;
                    }
                    else
                    {
                        booleanProps[Metadata.BooleanProperty.IsCaseSensitive] = true;
                    }
                }
                else
                {
                    integerProps[Metadata.IntegerProperty.MaxDataLengthInBytes] = reader.ReadUInt16();
                    booleanProps[Metadata.BooleanProperty.IsCaseSensitive] = false;
                    // A null code becomes 0 through GetValueOrDefault when the character switch
                    // below casts it.
                    integerProps[Metadata.IntegerProperty.CharacterSetCode] = null;
                }

                // A zero length means the string is absent. The dictionary then has no entry for
                // it, and a missing format is later treated as an empty string.
                len = reader.ReadUInt16();
                if (len > 0)
                {
                    stringProps[Metadata.StringProperty.ColumnOrParameterName] = reader.ReadString(len);
                }
                len = reader.ReadUInt16();
                if (len > 0)
                {
                    stringProps[Metadata.StringProperty.Format] = reader.ReadString(len);
                }
                len = reader.ReadUInt16();
                if (len > 0)
                {
                    stringProps[Metadata.StringProperty.Title] = reader.ReadString(len);
                }

                // For character and CLOB types, the byte length is divided by the export width of
                // the column's character set, turning it into a length in characters.
                switch ((TeraType)integerProps[Metadata.IntegerProperty.DataType])
                {
                    case TeraType.Clob:
                    case TeraType.ClobNull:
                    case TeraType.ClobLocator:
                    case TeraType.ClobLocatorNull:
                    case TeraType.VarChar:
                    case TeraType.VarCharNull:
                    case TeraType.Char:
                    case TeraType.CharNull:
                    case TeraType.ClobInput:
                    case TeraType.ClobInputOutput:
                    case TeraType.ClobOutput:
                    case TeraType.ClobLocatorInput:
                    case TeraType.ClobLocatorInputOutput:
                    case TeraType.ClobLocatorOutput:
                    case TeraType.VarCharInput:
                    case TeraType.VarCharInputOutput:
                    case TeraType.VarCharOutput:
                    case TeraType.CharInput:
                    case TeraType.CharInputOutput:
                    case TeraType.CharOutput:
                        // The default width of 1 leaves the byte length unchanged.
                        ulong elementSize = 1;
                        switch ((MetaCharacterSetCode)(int)integerProps[Metadata.IntegerProperty.CharacterSetCode].GetValueOrDefault())
                        {
                            case MetaCharacterSetCode.Graphic:
                                elementSize = reader.ExportWidthGraphic;
                                break;
                            case MetaCharacterSetCode.KanjiSjis:
                                elementSize = reader.ExportWidthKanjiSJIS;
                                break;
                            case MetaCharacterSetCode.Latin:
                                elementSize = reader.ExportWidthLatin;
                                break;
                            case MetaCharacterSetCode.Unicode:
                                elementSize = reader.ExportWidthUnicode;
                                break;
                            case MetaCharacterSetCode.Kanji1:
                                elementSize = reader.ExportWidthKanjiSJIS;
                                break;
                            // For an undefined or unlisted character set, a width is used only
                            // when all four export widths are equal and nonzero. For example, if
                            // every width is 3, a length of 30 becomes 10; otherwise the width
                            // stays 1.
                            case MetaCharacterSetCode.Undefined:
                            default:
                                if (reader.ExportWidthLatin != 0
                                    && reader.ExportWidthLatin == reader.ExportWidthGraphic
                                    && reader.ExportWidthLatin == reader.ExportWidthKanjiSJIS
                                    && reader.ExportWidthLatin == reader.ExportWidthUnicode)
                                {
                                    elementSize = reader.ExportWidthLatin;
                                }
                                else
                                {
                                    elementSize = 1;
                                }
                                break;
                        }
                        // Integer division, so any remainder is dropped: 31 bytes at width 2 gives
                        // 15.
                        integerProps[Metadata.IntegerProperty.MaxDataLengthInBytes] = integerProps[Metadata.IntegerProperty.MaxDataLengthInBytes] / elementSize;
                        break;
                }

                // An absent format becomes an empty string, so the Derive helpers below never
                // receive null from this path.
                string columnFormat = stringProps.TryGetValue(Metadata.StringProperty.Format, out string readFormat) ? readFormat : string.Empty;
                // Stores the derived type under TeraType; DataType keeps the raw code.
                integerProps[Metadata.IntegerProperty.TeraType] = (ulong)(ushort)DeriveDateTimeDataTypeFromFormat((TeraType)integerProps[Metadata.IntegerProperty.DataType], columnFormat);

                // The chain below is keyed on the raw DataType code. The five families it tests do
                // not overlap, so at most one branch updates the properties.
                TeraType deriveDataTypeFromFormat = (TeraType)integerProps[Metadata.IntegerProperty.DataType];
                ulong precisionScaleEncoding = integerProps[Metadata.IntegerProperty.MaxDataLengthInBytes].GetValueOrDefault();
                // Nullability comes only from the raw code's numeric value; see
                // DeriveIsNullableFromDataType.
                booleanProps[Metadata.BooleanProperty.MaybeNull] = DeriveIsNullableFromDataType(deriveDataTypeFromFormat);
                // The NUMBER and DECIMAL helpers rewrite precisionScaleEncoding in place into a
                // byte length. That result replaces MaxDataLengthInBytes, while precision and
                // scale go into their own properties.
                if (DeriveNumberPrecisionAndScaleFromMaxByteLength(deriveDataTypeFromFormat, ref precisionScaleEncoding, out ulong derivedPrecision, out ulong derivedScale))
                {
                    integerProps[Metadata.IntegerProperty.TotalNumberOfDigits] = derivedPrecision;
                    integerProps[Metadata.IntegerProperty.FractionalDigits] = derivedScale;
                    integerProps[Metadata.IntegerProperty.MaxDataLengthInBytes] = precisionScaleEncoding;
                }
                else if (DeriveDecimalPrecisionAndScaleFromMaxByteLength(deriveDataTypeFromFormat, ref precisionScaleEncoding, out derivedPrecision, out derivedScale))
                {
                    integerProps[Metadata.IntegerProperty.TotalNumberOfDigits] = derivedPrecision;
                    integerProps[Metadata.IntegerProperty.FractionalDigits] = derivedScale;
                    integerProps[Metadata.IntegerProperty.MaxDataLengthInBytes] = precisionScaleEncoding;
                }
                else if (DeriveDateTimeScaleFromFormat(deriveDataTypeFromFormat, columnFormat, out _, out derivedScale))
                {
                    integerProps[Metadata.IntegerProperty.FractionalDigits] = derivedScale;
                }
                else if (DeriveIntervalPrecisionAndScaleFromFormat(deriveDataTypeFromFormat, columnFormat, out derivedPrecision, out derivedScale))
                {
                    integerProps[Metadata.IntegerProperty.IntervalDigits] = derivedPrecision;
                    integerProps[Metadata.IntegerProperty.FractionalDigits] = derivedScale;
                }
                else if (DerivePeriodScaleFromMaxByteLength(deriveDataTypeFromFormat, precisionScaleEncoding, out derivedPrecision, out derivedScale))
                {
                    integerProps[Metadata.IntegerProperty.FractionalDigits] = derivedScale;
                    integerProps[Metadata.IntegerProperty.MaxDataLengthInBytes] = derivedPrecision;
                }

                // Builds the Metadata from the current contents of the reused dictionaries; the
                // next iteration clears them again.
                columns[i] = new Metadata(integerProps, stringProps, booleanProps, sessionOptionProps);
            }
        }

        /// <summary>
        /// Derived possible scale when original implementation would return a fixed 0.
        /// </summary>
        internal static bool DeriveDateTimeScaleFromFormat(TeraType dataType, string format, out ulong precision, out ulong scale)
        {
            // Both outputs start at 0, so a time type whose format has no digit in parentheses
            // still returns true with scale 0. precision is never set here.
            precision = 0;
            scale = 0;
            switch (dataType)
            {
                case TeraType.Time:
                case TeraType.TimeNull:
                case TeraType.Timestamp:
                case TeraType.TimestampNull:
                case TeraType.TimeWithZone:
                case TeraType.TimeWithZoneNull:
                case TeraType.TimestampWithZone:
                case TeraType.TimestampWithZoneNull:
                case TeraType.TimeInput:
                case TeraType.TimeInputOutput:
                case TeraType.TimeOutput:
                case TeraType.TimestampInput:
                case TeraType.TimestampInputOutput:
                case TeraType.TimestampOutput:
                case TeraType.TimeWithZoneInput:
                case TeraType.TimeWithZoneInputOutput:
                case TeraType.TimeWithZoneOutput:
                case TeraType.TimestampWithZoneInput:
                case TeraType.TimestampWithZoneInputOutput:
                case TeraType.TimestampWithZoneOutput:

                    // fractional digits is not supplied with the format from the DBS. Instead we examine the format and compute
                    // the fractional digits.

                    char[] formatChars = format.ToCharArray();

                    // A format ending in Z has the digit two places before the end. For example,
                    // in "HH:MI:SS.S(6)Z" the ')' sits at length-2 and the '6' at length-3, giving
                    // scale 6.
                    if (formatChars.Length > 0 && formatChars[formatChars.Length - 1] == 'Z')
                    { // examine format[length-3]
                        if ((formatChars.Length > 3) && (formatChars[formatChars.Length - 2] == ')') && char.IsDigit(formatChars[formatChars.Length - 3]))
                        {
                            scale = (ulong)Convert.ToUInt64(formatChars[formatChars.Length - 3]) - '0';
                        }
                    }
                    else
                    { // examine format[length - 2]
                        // Without Z, the digit sits just before a closing ')'. For example,
                        // "HH:MI:SS.S(3)" gives scale 3.
                        if ((formatChars.Length > 2) && (formatChars[formatChars.Length - 1] == ')' && (char.IsDigit(formatChars[formatChars.Length - 2]))))
                        {
                            scale = (ulong)Convert.ToUInt64(formatChars[formatChars.Length - 2]) - '0';
                        }
                    }
                    // Returns true for every time and timestamp type, whatever the format, so the
                    // callers' else-if chain stops here for these types.
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads interval digits and second fractions from fixed positions in the format. Both
        /// values stay 0 when the expected characters are missing. The method returns true for
        /// every interval type, and false for any other type.
        /// </summary>
        internal static bool DeriveIntervalPrecisionAndScaleFromFormat(TeraType dataType, string format, out ulong precision, out ulong scale)
        {
            precision = 0;
            scale = 0;
            char[] formatChars = format.ToCharArray();

            switch (dataType)
            {
                case TeraType.IntervalDayToSecond:
                case TeraType.IntervalDayToSecondNull:
                case TeraType.IntervalHourToSecond:
                case TeraType.IntervalHourToSecondNull:
                case TeraType.IntervalMinuteToSecond:
                case TeraType.IntervalMinuteToSecondNull:
                case TeraType.IntervalSecond:
                case TeraType.IntervalSecondNull:
                case TeraType.IntervalDayToSecondInput:
                case TeraType.IntervalDayToSecondInputOutput:
                case TeraType.IntervalDayToSecondOutput:
                case TeraType.IntervalHourToSecondInput:
                case TeraType.IntervalHourToSecondInputOutput:
                case TeraType.IntervalHourToSecondOutput:
                case TeraType.IntervalMinuteToSecondInput:
                case TeraType.IntervalMinuteToSecondInputOutput:
                case TeraType.IntervalMinuteToSecondOutput:
                case TeraType.IntervalSecondInput:
                case TeraType.IntervalSecondInputOutput:
                case TeraType.IntervalSecondOutput:
                    // The leading precision digit is expected at index 3. In "-d(4) hh:mm:ss", the
                    // '4' gives precision 4. Only one digit is read.
                    if ((formatChars.Length > 3) && char.IsDigit(formatChars[3]))
                    { // 4th character
                        precision = (ulong)Convert.ToUInt64(formatChars[3]) - '0';
                    }

                    // The fraction is taken when the '.' is five characters from the end and a
                    // digit is second to last. For example, "...ss.s(6)" gives scale 6.
                    if ((formatChars.Length > 5) && (formatChars[formatChars.Length - 5] == '.') && (char.IsDigit(formatChars[formatChars.Length - 2])))
                    {
                        scale = (ulong)Convert.ToUInt64(formatChars[formatChars.Length - 2]) - '0';
                    }
                    return true;

                case TeraType.IntervalYear:
                case TeraType.IntervalYearNull:
                case TeraType.IntervalYearToMonth:
                case TeraType.IntervalYearToMonthNull:
                case TeraType.IntervalMonth:
                case TeraType.IntervalMonthNull:
                case TeraType.IntervalDay:
                case TeraType.IntervalDayNull:
                case TeraType.IntervalDayToHour:
                case TeraType.IntervalDayToHourNull:
                case TeraType.IntervalDayToMinute:
                case TeraType.IntervalDayToMinuteNull:
                case TeraType.IntervalHour:
                case TeraType.IntervalHourNull:
                case TeraType.IntervalHourToMinute:
                case TeraType.IntervalHourToMinuteNull:
                case TeraType.IntervalMinute:
                case TeraType.IntervalMinuteNull:
                case TeraType.IntervalYearInput:
                case TeraType.IntervalYearInputOutput:
                case TeraType.IntervalYearOutput:
                case TeraType.IntervalYearToMonthInput:
                case TeraType.IntervalYearToMonthInputOutput:
                case TeraType.IntervalYearToMonthOutput:
                case TeraType.IntervalMonthInput:
                case TeraType.IntervalMonthInputOutput:
                case TeraType.IntervalMonthOutput:
                case TeraType.IntervalDayInput:
                case TeraType.IntervalDayInputOutput:
                case TeraType.IntervalDayOutput:
                case TeraType.IntervalDayToHourInput:
                case TeraType.IntervalDayToHourInputOutput:
                case TeraType.IntervalDayToHourOutput:
                case TeraType.IntervalDayToMinuteInput:
                case TeraType.IntervalDayToMinuteInputOutput:
                case TeraType.IntervalDayToMinuteOutput:
                case TeraType.IntervalHourInput:
                case TeraType.IntervalHourInputOutput:
                case TeraType.IntervalHourOutput:
                case TeraType.IntervalHourToMinuteInput:
                case TeraType.IntervalHourToMinuteInputOutput:
                case TeraType.IntervalHourToMinuteOutput:
                case TeraType.IntervalMinuteInput:
                case TeraType.IntervalMinuteInputOutput:
                case TeraType.IntervalMinuteOutput:
                    // Intervals without a seconds field carry only the leading precision digit;
                    // their scale stays 0.
                    if ((formatChars.Length > 3) && char.IsDigit(formatChars[3]))
                    { // 4th character
                        precision = (ulong)Convert.ToUInt64(formatChars[3]) - '0';
                    }
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// NUMBER
        /// does not support byte lengths longer than 16 (int128) bytes.
        /// </summary>
        internal static bool DeriveNumberPrecisionAndScaleFromMaxByteLength(TeraType dataType, ref ulong precisionScaleEncoding, out ulong precision, out ulong scale)
        {
            precision = 0;
            scale = 0;

            // Only the five NUMBER codes are handled here; any other type returns false and leaves
            // precisionScaleEncoding unchanged.
            if (dataType == TeraType.Number || dataType == TeraType.NumberNull || dataType == TeraType.NumberInput || dataType == TeraType.NumberInputOutput || dataType == TeraType.NumberOutput)
            {
                // Scale comes from the low 32 bits and precision from the high 32 bits. For
                // example, 0x0000000A00000002 gives precision 10 and scale 2.
                scale = (precisionScaleEncoding & 0x000000000FFFFFFFF);

                precision = (precisionScaleEncoding & 0xFFFFFFFF00000000) >> 32;
                // A 32-bit half equal to 0xFFFFFF80 reads as -128 when cast to int, and is then
                // replaced by 0xFF80.
                if ((int)scale == -128)
                {
                    scale = 0xFF80;
                }
                if ((int)precision == -128)
                {
                    precision = 0xFF80;
                }
            }
            else
            {
                return false;
            }
            // After the decoding, the caller's encoding is overwritten with a fixed byte length of
            // 18 for every NUMBER column.
            precisionScaleEncoding = 18;
            return true;
        }

        /// <summary>
        /// Derives the precision and scale of a DECIMAL from the encoded length and maps the
        /// precision to a byte length of 1, 2, 4, 8, or 16 bytes.
        /// </summary>
        internal static bool DeriveDecimalPrecisionAndScaleFromMaxByteLength(TeraType dataType, ref ulong precisionScaleEncoding, out ulong precision, out ulong scale)
        {
            precision = 0;
            scale = 0;

            // Only the five DECIMAL codes are handled here; any other type returns false and
            // leaves the encoding unchanged.
            if (dataType == TeraType.Decimal || dataType == TeraType.DecimalNull || dataType == TeraType.DecimalInput || dataType == TeraType.DecimalInputOutput || dataType == TeraType.DecimalOutput)
            {
                // Scale comes from the low byte. Precision comes from bits 32 to 39, or from bits
                // 8 to 15 when that byte is zero. For example, 0x0A02 gives precision 10 and scale
                // 2.
                scale = (precisionScaleEncoding & 0x0000000000FF);
                precision = (precisionScaleEncoding & 0xFF00000000) >> 32;
                if (0 == precision)
                {
                    precision = (precisionScaleEncoding & 0xFF00) >> 8;
                }
            }
            else
            {
                return false;
            }

            // Maps precision to a storage width: precision 1 to 2 gives 1 byte, 3 to 4 gives 2, 5
            // to 9 gives 4, and 10 to 18 gives 8. For example, precision 10 gives 8.
            switch (precision)
            {
                case 1:
                case 2:
                    precisionScaleEncoding = 1;
                    break;
                case 3:
                case 4:
                    precisionScaleEncoding = 2;
                    break;
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    precisionScaleEncoding = 4;
                    break;
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                    precisionScaleEncoding = 8;
                    break;
                // Precision 0 or anything above 18 falls through to 16 bytes.
                default:
                    precisionScaleEncoding = 16;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Since Period types are always byte lengths, of fixed size, we just map the appropriate type / size combination.
        /// </summary>
        internal static bool DerivePeriodScaleFromMaxByteLength(TeraType dataType, ulong precisionScaleEncoding, out ulong byteLength, out ulong scale)
        {
            byteLength = 0;
            scale = 0;

            // We could extrapolate this from the column name, but that is too error prone, since a customer could
            // name a column with one information but select another column type.

            switch (dataType)
            {
                case TeraType.PeriodDate:
                case TeraType.PeriodDateNull:
                case TeraType.PeriodTime:
                case TeraType.PeriodTimeNull:
                case TeraType.PeriodTimeWithTimeZone:
                case TeraType.PeriodTimeWithTimeZoneNull:
                case TeraType.PeriodTimestamp:
                case TeraType.PeriodTimestampNull:
                case TeraType.PeriodTimestampWithTimeZone:
                case TeraType.PeriodTimestampWithTimeZoneNull:
                case TeraType.PeriodDateInput:
                case TeraType.PeriodDateInputOutput:
                case TeraType.PeriodDateOutput:
                case TeraType.PeriodTimeInput:
                case TeraType.PeriodTimeInputOutput:
                case TeraType.PeriodTimeOutput:
                case TeraType.PeriodTimeWithTimeZoneInput:
                case TeraType.PeriodTimeWithTimeZoneInputOutput:
                case TeraType.PeriodTimeWithTimeZoneOutput:
                case TeraType.PeriodTimestampInput:
                case TeraType.PeriodTimestampInputOutput:
                case TeraType.PeriodTimestampOutput:
                case TeraType.PeriodTimestampWithTimeZoneInput:
                case TeraType.PeriodTimestampWithTimeZoneInputOutput:
                case TeraType.PeriodTimestampWithTimeZoneOutput:
                    // Uses the same byte layout as the DECIMAL helper: the low byte is the scale,
                    // and bits 32 to 39 are the byte length, with bits 8 to 15 used when that byte
                    // is zero. The encoding parameter is passed by value, so the caller's copy is
                    // not changed.
                    scale = (precisionScaleEncoding & 0x000000000FF);
                    byteLength = (precisionScaleEncoding & 0xFF00000000) >> 32;
                    if (0 == byteLength)
                    {
                        byteLength = (precisionScaleEncoding & 0xFF00) >> 8;
                    }
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Treats a code as nullable when it is 900 or above, or when it is odd. For example, 449
        /// gives true and 448 gives false.
        /// </summary>
        internal static bool DeriveIsNullableFromDataType(TeraType dataType)
        {
            // If encoded as a nullable, return true;
            if (((ushort)dataType) >= 900 || ((ushort)dataType & 0x01) == 0x01)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Caution when changing this logic to understand that Windows provides latin export types
        /// instead of requesting ASCII or UTF8, and that any non-TeraTypes need logic like this to ensure that they are not confused as
        /// date, time, or timestamp types.
        /// </summary>
        /// <param name="dataType">The data type in question.</param>
        /// <param name="format">YYYY-MM-DD, HH:MM:SS, YYYY-MM-DD HH:MM:SS or any interval descriptor unchanged from Query/Column info</param>
        /// <returns>The derived date, time, timestamp or interval type, or the unchanged original data type.</returns>
        internal static TeraType DeriveDateTimeDataTypeFromFormat(TeraType dataType, string format)
        {
            // Only the four CHAR variants listed are checked, and only when they have a format.
            // Every other type, and every format that matches no pattern, is returned unchanged.
            if (TeraType.Char == dataType || TeraType.CharInputOutput == dataType || TeraType.CharOutput == dataType || TeraType.CharNull == dataType)
            {
                if (!string.IsNullOrEmpty(format))
                {
                    // The result keeps the same distance from its base code that the CHAR variant
                    // had from Char. A variant 1 above Char with a date format returns 748 + 1.
                    ushort offset = (ushort)(dataType - TeraType.Char);
                    // The comparison length is the format's own length. So a longer format such as
                    // "YYYY-MM-DD HH:MI:SS" compares unequal and goes on to the timestamp test.
                    if (string.Compare("YYYY-MM-DD", 0, format, 0, format.Length, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return (TeraType)(748 + offset);
                    }
                    else if (string.Compare("HH:MI:SS", 0, format, 0, 8, StringComparison.OrdinalIgnoreCase) == 0 || string.Compare("HH:MM:SS", 0, format, 0, 8, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // After an 8-character time prefix, a trailing Z selects the with-zone
                        // base code instead of the plain time base code.
                        if (format.EndsWith("Z", StringComparison.OrdinalIgnoreCase))
                        {
                            return (TeraType)(768 + offset);
                        }
                        else
                        {
                            return (TeraType)(760 + offset);
                        }
                    }
                    else if (string.Compare("YYYY-MM-DDBHH:MI:SS", 0, format, 0, 19, StringComparison.OrdinalIgnoreCase) == 0 || string.Compare("YYYY-MM-DD HH:MM:SS", 0, format, 0, 19, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        if (format.EndsWith("Z", StringComparison.OrdinalIgnoreCase))
                        {
                            return (TeraType)(772 + offset);
                        }
                        else
                        {
                            return (TeraType)(764 + offset);
                        }
                    }
                    else if (format.StartsWith("-", StringComparison.OrdinalIgnoreCase))
                    {
                        // Formats that start with '-' are treated as intervals and keep the same
                        // offset from Char.
                        return DeriveIntervalDataTypeFromFormat(dataType, offset, format);
                    }
                }
            }

            return dataType;
        }

        /// <summary>
        /// Tests the normalized format against fixed patterns in order and returns the first
        /// match's base code plus dataCodeAdjustment, or dataType when none match.
        /// </summary>
        internal static TeraType DeriveIntervalDataTypeFromFormat(TeraType dataType, ushort dataCodeAdjustment, string format)
        {
            // Blanks index 3, so "-d(4) hh:mm:ss" becomes "-d( ) hh:mm:ss". The comparisons below
            // can then match any precision digit.
            string formatShortened = NormalizeIntervalColumnFormat(format);

            // IntervalDayToSecond
            if (0 == string.Compare("-d( ) hh:mm:ss", 0, formatShortened, 0, 14, StringComparison.OrdinalIgnoreCase))
            {
                // At most 14 characters are compared, so a longer format such as "-d( )
                // hh:mm:ss.s(6)" still matches this day-to-second pattern. A shorter pattern does
                // not match a longer format that differs within the compared length.
                return (TeraType)(800 + dataCodeAdjustment);
            }
            // IntervalDayToMinute
            if (0 == string.Compare("-d( ) hh:mm", 0, formatShortened, 0, 14, StringComparison.OrdinalIgnoreCase))
            {
                return (TeraType)(796 + dataCodeAdjustment);
            }
            // IntervalDayToHour
            if (0 == string.Compare("-d( ) hh", 0, formatShortened, 0, 14, StringComparison.OrdinalIgnoreCase))
            {
                return (TeraType)(792 + dataCodeAdjustment);
            }
            // IntervalDay
            if (0 == string.Compare("-d( )", 0, formatShortened, 0, 14, StringComparison.OrdinalIgnoreCase))
            {
                return (TeraType)(788 + dataCodeAdjustment);
            }
            // IntervalHourToSecond
            if (0 == string.Compare("-h( ):mm:ss", 0, formatShortened, 0, 11, StringComparison.OrdinalIgnoreCase))
            {
                return (TeraType)(812 + dataCodeAdjustment);
            }
            // IntervalHourToMinute
            if (0 == string.Compare("-h( ):mm", 0, formatShortened, 0, 11, StringComparison.OrdinalIgnoreCase))
            {
                return (TeraType)(808 + dataCodeAdjustment);
            }
            // IntervalHour
            if (0 == string.Compare("-h( )", 0, formatShortened, 0, 11, StringComparison.OrdinalIgnoreCase))
            {
                return (TeraType)(804 + dataCodeAdjustment);
            }
            // IntervalMinuteToSecond
            if (0 == string.Compare("-m( ):ss", 0, formatShortened, 0, 8, StringComparison.OrdinalIgnoreCase))
            {
                return (TeraType)(820 + dataCodeAdjustment);
            }
            // IntervalMinute
            if (0 == string.Compare("-m( )", 0, formatShortened, 0, 8, StringComparison.OrdinalIgnoreCase))
            {
                return (TeraType)(784 + dataCodeAdjustment);
            }
            // IntervalSecond
            if (0 == string.Compare("-s( )", 0, formatShortened, 0, 5, StringComparison.OrdinalIgnoreCase))
            {
                return (TeraType)(824 + dataCodeAdjustment);
            }
            // IntervalYearToMonth
            if (0 == string.Compare("-y( )-mm", 0, formatShortened, 0, 8, StringComparison.OrdinalIgnoreCase))
            {
                return (TeraType)(780 + dataCodeAdjustment);
            }
            // IntervalYear
            if (0 == string.Compare("-y( )", 0, formatShortened, 0, 8, StringComparison.OrdinalIgnoreCase))
            {
                return (TeraType)(776 + dataCodeAdjustment);
            }
            // IntervalMonth
            if (0 == string.Compare("-m( )", 0, formatShortened, 0, 8, StringComparison.OrdinalIgnoreCase))
            {
                return (TeraType)(816 + dataCodeAdjustment);
            }

            return dataType;
        }

        #region IMetadata Members

        /// <summary>
        /// Builds the wrapper from _columns on the first access and returns the same object on
        /// every later access.
        /// </summary>
        public StatementMetadata StatementMetadata
        {
            get
            {
                if (null == _stmtMetadata)
                {
                    _stmtMetadata = new StatementMetadata(_columns, null);
                }
                return _stmtMetadata;
            }
        }

        /// <summary>
        /// Builds a new array on every access from the columns and the session context kept at
        /// construction.
        /// </summary>
        public TeraTypeBase[] TeraTypes
        {
            get
            {
                return TeraTypeFactory.GetTeraTypes(_columns, _sessionCtx);
            }
        }

        #endregion

        /// <summary>
        /// Index 3 is written without a length check, so the format needs at least four characters;
        /// a shorter one throws IndexOutOfRangeException.
        /// </summary>
        private static string NormalizeIntervalColumnFormat(string format)
        {
            char[] chars = new char[format.Length];
            format.CopyTo(0, chars, 0, format.Length); // convert from string to char.
            chars[3] = ' '; // Remove any precision from the interval type.            
            return new string(chars);
        }

        /// <summary>
        /// Factory for the PrepInfoX flavor; the subclass hides it with its own factory for
        /// PrepInfo.
        /// </summary>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclPrepInfoX(reader, sessionContext);
        }
    }

    /// <summary>
    /// Same parsing as the base class, but fixed to the PrepInfo flavor: 16-bit column lengths, no
    /// character-set code, and every column case-insensitive.
    /// </summary>
    internal sealed class PclPrepInfo : PclPrepInfoX
    {
        private PclPrepInfo()
            : base()
        {
        }

        /// <summary>
        /// Passes the PrepInfo flavor to the shared constructor, which reads the cost, the counts
        /// and every column in the same order as PrepInfoX.
        /// </summary>
        public PclPrepInfo(ParcelReader reader, WpSessionContext ctx)
            : base(ParcelFlavor.PrepInfo, reader, ctx) 
        {
        }

        /// <summary>
        /// Declared with new, so a call through the PclPrepInfo type creates the PrepInfo flavor,
        /// while a call through the base type still creates PrepInfoX.
        /// </summary>
        public static new object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclPrepInfo(reader, sessionContext);
        }
    }
}
