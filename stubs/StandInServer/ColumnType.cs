// Stand-in for the database server, for tests and the example: the data types of result columns and
// parameters, as the wire carries them (TeraType codes of the provider), and the encoding of their values
// in a row (MultipartRecord) or a parameter row (MultipartIndicData).
using System;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using Teradata.Client.Provider;

namespace StandIn
{
    /// <summary>
    /// One column or parameter type: the TeraType code (base form, even) and its sizes.
    /// </summary>
    internal sealed class ColumnType
    {
        public ColumnType(TeraType type, ulong maxLength, int precision = 0, int scale = 0)
        {
            Type = (TeraType)((ushort)type & 0xFFFE);
            MaxLength = maxLength;
            Precision = precision;
            Scale = scale;
        }

        public TeraType Type { get; }

        /// <summary>Maximum length of the value in bytes.</summary>
        public ulong MaxLength { get; }

        public int Precision { get; }

        public int Scale { get; }

        /// <summary>Digits as the metadata reports them: the precision for numbers.</summary>
        public int Digits
        {
            get
            {
                switch (Type)
                {
                    case TeraType.ByteInteger: return 3;
                    case TeraType.SmallInteger: return 5;
                    case TeraType.Integer: return 10;
                    case TeraType.BigInt: return 19;
                    case TeraType.Double: return 15;
                    case TeraType.Decimal: return Precision;
                    default: return 0;
                }
            }
        }

        #region From SQL declarations

        private static readonly Regex s_sizes = new Regex(@"\(\s*(\d+)\s*(?:,\s*(\d+)\s*)?\)", RegexOptions.CultureInvariant);

        /// <summary>
        /// The type a declared SQL type names (CREATE TABLE text as SQLite keeps it); null when the
        /// declaration names none.
        /// </summary>
        public static ColumnType FromDeclaration(string declaration, int bytesPerChar)
        {
            if (string.IsNullOrWhiteSpace(declaration))
            {
                return null;
            }
            string d = declaration.Trim().ToUpperInvariant();
            ColumnType lob = Lob.FromDeclaration(d, bytesPerChar);
            if (lob != null)
            {
                return lob;
            }
            if (d == "TEXT" || d == "NUMERIC" || d == "ANY")
            {
                // SQLite's own storage classes say nothing about sizes: the values decide.
                return null;
            }
            Match m = s_sizes.Match(d);
            int n1 = m.Success ? int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : -1;
            int n2 = m.Success && m.Groups[2].Success ? int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) : -1;

            if (d.StartsWith("BYTEINT", StringComparison.Ordinal)) return new ColumnType(TeraType.ByteInteger, 1);
            if (d.StartsWith("SMALLINT", StringComparison.Ordinal)) return new ColumnType(TeraType.SmallInteger, 2);
            if (d.StartsWith("BIGINT", StringComparison.Ordinal)) return new ColumnType(TeraType.BigInt, 8);
            if (d.StartsWith("INT", StringComparison.Ordinal)) return new ColumnType(TeraType.Integer, 4);
            if (d.StartsWith("FLOAT", StringComparison.Ordinal) || d.StartsWith("REAL", StringComparison.Ordinal) || d.StartsWith("DOUBLE", StringComparison.Ordinal))
                return new ColumnType(TeraType.Double, 8);
            if (d.StartsWith("DEC", StringComparison.Ordinal) || d.StartsWith("NUMERIC", StringComparison.Ordinal) || d.StartsWith("NUMBER", StringComparison.Ordinal))
            {
                int precision = n1 > 0 ? Math.Min(n1, 38) : (d.StartsWith("NUMBER", StringComparison.Ordinal) ? 38 : 5);
                int scale = n2 >= 0 ? n2 : (d.StartsWith("NUMBER", StringComparison.Ordinal) && n1 <= 0 ? 10 : 0);
                return new ColumnType(TeraType.Decimal, (ulong)DecimalSize(precision), precision, scale);
            }
            if (d.StartsWith("DATE", StringComparison.Ordinal)) return new ColumnType(TeraType.Date, 4);
            if (d.StartsWith("TIMESTAMP", StringComparison.Ordinal))
            {
                int scale = n1 >= 0 ? n1 : 6;
                return new ColumnType(TeraType.Timestamp, (ulong)(19 + (scale > 0 ? scale + 1 : 0)), 0, scale);
            }
            if (d.StartsWith("TIME", StringComparison.Ordinal))
            {
                int scale = n1 >= 0 ? n1 : 6;
                return new ColumnType(TeraType.Time, (ulong)(8 + (scale > 0 ? scale + 1 : 0)), 0, scale);
            }
            if (d.StartsWith("VARBYTE", StringComparison.Ordinal) || d.StartsWith("BLOB", StringComparison.Ordinal))
                return new ColumnType(TeraType.VarByte, (ulong)(n1 > 0 ? Math.Min(n1, 64000) : 64000));
            if (d.StartsWith("BYTE", StringComparison.Ordinal))
                return new ColumnType(TeraType.Byte, (ulong)(n1 > 0 ? n1 : 1));
            if ((d.StartsWith("CHAR", StringComparison.Ordinal) || d.StartsWith("CHARACTER", StringComparison.Ordinal))
                && !d.Contains("VARYING", StringComparison.Ordinal))
                return new ColumnType(TeraType.Char, (ulong)((n1 > 0 ? n1 : 1) * bytesPerChar));
            if (d.Contains("CHAR", StringComparison.Ordinal) || d.Contains("TEXT", StringComparison.Ordinal) || d.Contains("CLOB", StringComparison.Ordinal))
                return new ColumnType(TeraType.VarChar, (ulong)Math.Min((n1 > 0 ? n1 : 64000 / bytesPerChar) * bytesPerChar, 64000));
            return null;
        }

        /// <summary>Bytes of a DECIMAL of the given precision on the wire.</summary>
        public static int DecimalSize(int precision)
        {
            if (precision <= 2) return 1;
            if (precision <= 4) return 2;
            if (precision <= 9) return 4;
            if (precision <= 18) return 8;
            return 16;
        }

        #endregion

        #region Encoding values

        /// <summary>
        /// True when value can be written as this type (so a column whose values don't fit its declared
        /// type is sent as text instead).
        /// </summary>
        public bool CanEncode(object value, Encoding encoding)
        {
            if (value == null || value is DBNull)
            {
                return true;
            }
            try
            {
                MemoryStream scratch = new MemoryStream();
                Encode(new BinaryWriter(scratch), value, encoding);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one value the way the provider's TeraType classes read it: little-endian numbers,
        /// text in the session character set, a 2-byte length in front of variable-length values, and
        /// zeros filling a fixed-length NULL.
        /// </summary>
        public void Encode(BinaryWriter w, object value, Encoding encoding)
        {
            bool isNull = value == null || value is DBNull;
            switch (Type)
            {
                case TeraType.ByteInteger:
                    w.Write(isNull ? (sbyte)0 : checked((sbyte)ToInt64(value)));
                    break;
                case TeraType.SmallInteger:
                    w.Write(isNull ? (short)0 : checked((short)ToInt64(value)));
                    break;
                case TeraType.Integer:
                    w.Write(isNull ? 0 : checked((int)ToInt64(value)));
                    break;
                case TeraType.BigInt:
                    w.Write(isNull ? 0L : ToInt64(value));
                    break;
                case TeraType.Double:
                    w.Write(isNull ? 0d : Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    break;
                case TeraType.Decimal:
                    WriteDecimal(w, isNull ? BigInteger.Zero : Unscaled(value));
                    break;
                case TeraType.Date:
                    w.Write(isNull ? 0 : DateToInteger(value));
                    break;
                case TeraType.Char:
                case TeraType.Time:
                case TeraType.Timestamp:
                    WriteFixedText(w, isNull ? string.Empty : FormatText(value), encoding);
                    break;
                case TeraType.Byte:
                    {
                        byte[] bytes = isNull ? Array.Empty<byte>() : ToBytes(value);
                        if ((ulong)bytes.Length > MaxLength) throw new ArgumentException("value too long");
                        w.Write(bytes);
                        w.Write(new byte[(int)MaxLength - bytes.Length]);
                    }
                    break;
                case TeraType.Blob:
                case TeraType.Clob:
                case TeraType.Xml:
                case TeraType.Json:
                    Lob.WriteInline(w, this, value, encoding);
                    break;
                case TeraType.VarByte:
                case TeraType.BlobLocator:
                case TeraType.ClobLocator:
                case TeraType.XmlLocator:
                case TeraType.JsonLocator:
                    {
                        byte[] bytes = isNull ? Array.Empty<byte>() : ToBytes(value);
                        if ((ulong)bytes.Length > MaxLength) throw new ArgumentException("value too long");
                        w.Write((ushort)bytes.Length);
                        w.Write(bytes);
                    }
                    break;
                default:
                    {
                        byte[] bytes = isNull ? Array.Empty<byte>() : encoding.GetBytes(FormatText(value));
                        if ((ulong)bytes.Length > MaxLength) throw new ArgumentException("value too long");
                        w.Write((ushort)bytes.Length);
                        w.Write(bytes);
                    }
                    break;
            }
        }

        private void WriteFixedText(BinaryWriter w, string text, Encoding encoding)
        {
            byte[] bytes = encoding.GetBytes(text);
            if ((ulong)bytes.Length > MaxLength)
            {
                throw new ArgumentException("value too long");
            }
            w.Write(bytes);
            byte[] pad = encoding.GetBytes(" ");
            for (int i = bytes.Length; i + pad.Length <= (int)MaxLength; i += pad.Length)
            {
                w.Write(pad);
            }
        }

        private string FormatText(object value)
        {
            switch (Type)
            {
                case TeraType.Timestamp:
                    return FormatDateTime(ParseDateTime(value), "yyyy-MM-dd HH:mm:ss");
                case TeraType.Time:
                    return FormatDateTime(ParseDateTime(value), "HH:mm:ss");
                default:
                    if (value is byte[] b) return Convert.ToHexString(b);
                    if (value is double dbl) return dbl.ToString("R", CultureInfo.InvariantCulture);
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private string FormatDateTime(DateTime value, string format)
        {
            string text = value.ToString(format, CultureInfo.InvariantCulture);
            if (Scale > 0)
            {
                text += "." + value.ToString("ffffff", CultureInfo.InvariantCulture).Substring(0, Math.Min(Scale, 6)).PadRight(Scale, '0');
            }
            return text;
        }

        private static DateTime ParseDateTime(object value)
        {
            if (value is DateTime dt) return dt;
            string s = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            string[] formats = { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd", "HH:mm:ss.FFFFFFF", "HH:mm:ss" };
            return DateTime.ParseExact(s, formats, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault);
        }

        private static int DateToInteger(object value)
        {
            DateTime d = ParseDateTime(value);
            return (d.Year - 1900) * 10000 + d.Month * 100 + d.Day;
        }

        private static long ToInt64(object value)
        {
            switch (value)
            {
                case long l: return l;
                case int i: return i;
                case double d:
                    if (d != Math.Floor(d)) throw new FormatException("not a whole number");
                    return checked((long)d);
                case string s: return long.Parse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
                case byte[] _: throw new InvalidCastException();
                default: return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
        }

        private static byte[] ToBytes(object value)
        {
            if (value is byte[] b) return b;
            if (value is string s) return Encoding.UTF8.GetBytes(s);
            throw new InvalidCastException();
        }

        private BigInteger Unscaled(object value)
        {
            decimal d;
            switch (value)
            {
                case long l: d = l; break;
                case double dbl: d = (decimal)dbl; break;
                case string s: d = decimal.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture); break;
                case byte[] _: throw new InvalidCastException();
                default: d = Convert.ToDecimal(value, CultureInfo.InvariantCulture); break;
            }
            d = Math.Round(d, Math.Min(Scale, 28), MidpointRounding.AwayFromZero);
            BigInteger unscaled = new BigInteger(d * (decimal)Math.Pow(10, Math.Min(Scale, 28)));
            if (BigInteger.Abs(unscaled) >= BigInteger.Pow(10, Precision))
            {
                throw new OverflowException("value does not fit the precision");
            }
            return unscaled;
        }

        private void WriteDecimal(BinaryWriter w, BigInteger unscaled)
        {
            byte[] bytes = unscaled.ToByteArray();
            int size = (int)MaxLength;
            byte fill = unscaled.Sign < 0 ? (byte)0xFF : (byte)0;
            for (int i = 0; i < size; i++)
            {
                w.Write(i < bytes.Length ? bytes[i] : fill);
            }
        }

        #endregion

        #region Decoding parameter values

        /// <summary>
        /// Reads one parameter value at pos (the counterpart of Encode); returns what SQLite binds.
        /// </summary>
        public object Decode(byte[] data, ref int pos, bool isNull, Encoding encoding)
        {
            object value;
            switch (Type)
            {
                case TeraType.ByteInteger: value = (long)(sbyte)data[pos]; pos += 1; break;
                case TeraType.SmallInteger: value = (long)BitConverter.ToInt16(data, pos); pos += 2; break;
                case TeraType.Integer: value = (long)BitConverter.ToInt32(data, pos); pos += 4; break;
                case TeraType.BigInt: value = BitConverter.ToInt64(data, pos); pos += 8; break;
                case TeraType.Double: value = BitConverter.ToDouble(data, pos); pos += 8; break;
                case TeraType.Decimal:
                    {
                        int size = (int)MaxLength;
                        byte[] raw = new byte[size];
                        System.Buffer.BlockCopy(data, pos, raw, 0, size);
                        pos += size;
                        decimal d = (decimal)new BigInteger(raw);
                        for (int i = 0; i < Scale; i++) d /= 10m;
                        // A real server keeps DECIMAL values exact, but here a value with a
                        // nonzero scale becomes a double, so digits beyond a double's precision
                        // are lost.
                        value = Scale == 0 ? (object)(long)d : (double)d;
                    }
                    break;
                case TeraType.Date:
                    {
                        int v = BitConverter.ToInt32(data, pos);
                        pos += 4;
                        int year = v / 10000 + 1900, month = v / 100 % 100, day = v % 100;
                        value = isNull ? null : new DateTime(year, month, day).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    }
                    break;
                case TeraType.Blob:
                case TeraType.Clob:
                case TeraType.Json:
                case TeraType.Xml:
                    {
                        long length = (long)BitConverter.ToUInt64(data, pos);
                        pos += 8;
                        byte[] bytes = new byte[length];
                        System.Buffer.BlockCopy(data, pos, bytes, 0, (int)length);
                        pos += (int)length;
                        value = Type == TeraType.Blob ? bytes : (object)Lob.EncodingOf(Type, encoding).GetString(bytes);
                    }
                    break;
                case TeraType.BlobLocator:
                case TeraType.ClobLocator:
                case TeraType.XmlLocator:
                case TeraType.JsonLocator:
                case TeraType.BlobDeferred:
                case TeraType.ClobDeferred:
                case TeraType.XmlDeferred:
                case TeraType.JsonDeferred:
                    value = Lob.ReadParameter(Type, data, ref pos, isNull);
                    break;
                case TeraType.VarByte:
                case TeraType.VarChar:
                case TeraType.LongVarChar:
                case TeraType.LongVarByte:
                case TeraType.VarGraphic:
                    {
                        int length = BitConverter.ToUInt16(data, pos);
                        pos += 2;
                        byte[] bytes = new byte[length];
                        System.Buffer.BlockCopy(data, pos, bytes, 0, length);
                        pos += length;
                        value = Type == TeraType.VarByte || Type == TeraType.LongVarByte ? bytes : (object)encoding.GetString(bytes);
                    }
                    break;
                case TeraType.Byte:
                    {
                        byte[] bytes = new byte[MaxLength];
                        System.Buffer.BlockCopy(data, pos, bytes, 0, bytes.Length);
                        pos += bytes.Length;
                        value = bytes;
                    }
                    break;
                default:
                    {
                        // Fixed-length text: CHAR, and the character forms of dates and times.
                        string text = encoding.GetString(data, pos, (int)MaxLength);
                        pos += (int)MaxLength;
                        value = Type == TeraType.Char ? text.TrimEnd(' ') : text.Trim();
                    }
                    break;
            }
            return isNull ? null : value;
        }

        #endregion
    }
}
