// Stand-in for the database server, for tests and the example: large objects (BLOB, CLOB, XML, JSON) as
// the server keeps and sends them. A LOB column goes back inline (an 8-byte length, then the data, split
// over as many MultipartRecord parcels as it needs) when the request's Options ask for inline LOBs, and as
// a locator otherwise: the session keeps a table from locator to value, the locator (the value's length
// in 8 bytes, the session number, a number of the session) goes in the row, and a later request that
// passes the locator as a parameter gets the value (SELECT ?), its length in bytes (BYTES(?)) or in
// characters (CHARACTER_LENGTH(?)). A locator lives until the client releases the response it came with;
// a response the client keeps (KeepResponse) waits, unsent rows and all, while those requests run.
// A deferred LOB parameter carries only a 4-byte UID in its row: the server asks for its data with an
// ElicitData parcel naming the UID, and the client sends it in MultipartData parcels up to
// EndMultipartData.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Teradata.Client.Provider;

namespace StandIn
{
    /// <summary>A LOB locator a request passed as a parameter, before the session looks it up.</summary>
    internal sealed class LobLocatorParameter
    {
        public LobLocatorParameter(byte[] locator)
        {
            Locator = locator;
        }

        public byte[] Locator { get; }
    }

    /// <summary>A deferred LOB parameter: the UID the client gave it, and the type of its value.</summary>
    internal sealed class DeferredLobParameter
    {
        public DeferredLobParameter(uint uid, TeraType type)
        {
            Uid = uid;
            Type = type;
        }

        public uint Uid { get; }

        public TeraType Type { get; }
    }

    /// <summary>The LOB types, their locator and deferred forms, and their wire layouts.</summary>
    internal static class Lob
    {
        // Largest LOB of each kind, in bytes, when the declaration gives no size.
        public const ulong MaxLobLength = 2097088000;
        public const ulong MaxJsonLength = 16776192;

        // A locator: the length of the value (8 bytes), the session number (4), the locator's number
        // in the session (8).
        public const int LocatorLength = 20;

        // Largest MultipartRecord body the server sends.
        private const int MaxRecordBody = 64000;

        // Error of a locator the session does not know.
        public const int InvalidLocator = 7474;

        private static readonly Regex s_declaration = new Regex(
            @"^(BLOB|CLOB|XML|JSON|BINARY\s+LARGE\s+OBJECT|CHARACTER\s+LARGE\s+OBJECT)\b\s*(?:\(\s*(\d+)\s*([KMG])?\s*\))?",
            RegexOptions.CultureInvariant);

        /// <summary>True for the inline forms (the type a column of the table has).</summary>
        public static bool IsInline(TeraType type)
        {
            return type == TeraType.Blob || type == TeraType.Clob || type == TeraType.Xml || type == TeraType.Json;
        }

        public static bool IsDeferred(TeraType type)
        {
            return type == TeraType.BlobDeferred || type == TeraType.ClobDeferred || type == TeraType.XmlDeferred || type == TeraType.JsonDeferred;
        }

        /// <summary>True for the inline LOBs of characters (CLOB, JSON); XML is text too but always UTF-8.</summary>
        public static bool IsCharacter(TeraType type)
        {
            return type == TeraType.Clob || type == TeraType.Json;
        }

        /// <summary>The inline type of a LOB type in any form (locator, deferred, parameter direction).</summary>
        public static TeraType ValueType(TeraType type)
        {
            switch ((TeraType)((ushort)type & 0xFFFE))
            {
                case TeraType.Blob: case TeraType.BlobDeferred: case TeraType.BlobLocator:
                case TeraType.BlobInput: case TeraType.BlobDeferredInput: case TeraType.BlobLocatorInput:
                case TeraType.BlobOutput: case TeraType.BlobDeferredOutput: case TeraType.BlobLocatorOutput:
                    return TeraType.Blob;
                case TeraType.Clob: case TeraType.ClobDeferred: case TeraType.ClobLocator:
                case TeraType.ClobInput: case TeraType.ClobDeferredInput: case TeraType.ClobLocatorInput:
                case TeraType.ClobOutput: case TeraType.ClobDeferredOutput: case TeraType.ClobLocatorOutput:
                    return TeraType.Clob;
                case TeraType.Xml: case TeraType.XmlDeferred: case TeraType.XmlLocator:
                case TeraType.XmlInput: case TeraType.XmlDeferredInput: case TeraType.XmlLocatorInput:
                case TeraType.XmlOutput: case TeraType.XmlDeferredOutput: case TeraType.XmlLocatorOutput:
                    return TeraType.Xml;
                case TeraType.Json: case TeraType.JsonDeferred: case TeraType.JsonLocator:
                case TeraType.JsonInput: case TeraType.JsonDeferredInput: case TeraType.JsonLocatorInput:
                case TeraType.JsonOutput: case TeraType.JsonDeferredOutput: case TeraType.JsonLocatorOutput:
                    return TeraType.Json;
                default:
                    return type;
            }
        }

        /// <summary>The locator form of an inline LOB type.</summary>
        public static TeraType LocatorType(TeraType type)
        {
            switch (ValueType(type))
            {
                case TeraType.Blob: return TeraType.BlobLocator;
                case TeraType.Clob: return TeraType.ClobLocator;
                case TeraType.Xml: return TeraType.XmlLocator;
                default: return TeraType.JsonLocator;
            }
        }

        /// <summary>The encoding of a LOB's characters: XML is UTF-8, CLOB and JSON the session's.</summary>
        public static Encoding EncodingOf(TeraType type, Encoding session)
        {
            return ValueType(type) == TeraType.Xml ? new UTF8Encoding(false) : session;
        }

        /// <summary>
        /// The type a declared LOB names (BLOB(n[K|M|G]), CLOB(n) in characters, XML, JSON(n)); null
        /// for other declarations.
        /// </summary>
        public static ColumnType FromDeclaration(string declaration, int bytesPerChar)
        {
            Match m = s_declaration.Match(declaration);
            if (!m.Success)
            {
                return null;
            }
            string kind = m.Groups[1].Value;
            ulong n = 0;
            if (m.Groups[2].Success)
            {
                n = ulong.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
                switch (m.Groups[3].Value)
                {
                    case "K": n *= 1024; break;
                    case "M": n *= 1024 * 1024; break;
                    case "G": n *= 1024 * 1024 * 1024; break;
                }
            }
            if (kind == "BLOB" || kind.StartsWith("BINARY", StringComparison.Ordinal))
            {
                return new ColumnType(TeraType.Blob, n > 0 ? Math.Min(n, MaxLobLength) : MaxLobLength);
            }
            if (kind == "XML")
            {
                return new ColumnType(TeraType.Xml, MaxLobLength);
            }
            TeraType type = kind == "JSON" ? TeraType.Json : TeraType.Clob;
            ulong max = type == TeraType.Json ? MaxJsonLength : MaxLobLength;
            return new ColumnType(type, n > 0 ? Math.Min(n * (ulong)bytesPerChar, max) : max);
        }

        /// <summary>The bytes of a LOB value: a BLOB's own bytes, the text of the others encoded.</summary>
        public static byte[] Bytes(TeraType type, object value, Encoding session)
        {
            if (ValueType(type) == TeraType.Blob)
            {
                if (value is byte[] bytes) return bytes;
                if (value is string s) return Encoding.UTF8.GetBytes(s);
                throw new InvalidCastException();
            }
            if (value is byte[] || value is double)
            {
                // Not text: the column's values decide its type instead.
                throw new InvalidCastException();
            }
            return EncodingOf(type, session).GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>An inline LOB in a row: the length in 8 bytes, then the data.</summary>
        public static void WriteInline(BinaryWriter w, ColumnType type, object value, Encoding encoding)
        {
            byte[] bytes = value == null || value is DBNull ? Array.Empty<byte>() : Bytes(type.Type, value, encoding);
            if ((ulong)bytes.Length > type.MaxLength)
            {
                throw new ArgumentException("value too long");
            }
            w.Write((ulong)bytes.Length);
            w.Write(bytes);
        }

        /// <summary>
        /// Reads a locator (2-byte length and the locator) or a deferred LOB (its 4-byte UID) from a
        /// parameter row; the session resolves either before the statement runs.
        /// </summary>
        public static object ReadParameter(TeraType type, byte[] data, ref int pos, bool isNull)
        {
            if (IsDeferred(type))
            {
                uint uid = BitConverter.ToUInt32(data, pos);
                pos += 4;
                return isNull ? null : new DeferredLobParameter(uid, type);
            }
            int length = BitConverter.ToUInt16(data, pos);
            pos += 2;
            byte[] locator = new byte[length];
            System.Buffer.BlockCopy(data, pos, locator, 0, length);
            pos += length;
            return isNull || length == 0 ? null : new LobLocatorParameter(locator);
        }

        /// <summary>
        /// The MultipartRecord parcels of a row with inline LOBs; null when the row has none (one
        /// parcel then holds it). The null indicator starts the first parcel; a parcel breaks only
        /// inside the data of a LOB (at a whole character for text) or before a column, never
        /// inside a length or another column.
        /// </summary>
        public static List<byte[]> RecordParcels(Encoding encoding, List<ResultColumn> columns, object[] row)
        {
            if (!columns.Any(c => IsInline(c.Type.Type)))
            {
                return null;
            }
            List<byte[]> parcels = new List<byte[]>();
            MemoryStream body = new MemoryStream();

            byte[] indicator = new byte[(columns.Count + 7) / 8];
            for (int i = 0; i < columns.Count; i++)
            {
                if (row[i] == null)
                {
                    indicator[i / 8] |= (byte)(0x80 >> (i % 8));
                }
            }
            body.Write(indicator, 0, indicator.Length);

            for (int i = 0; i < columns.Count; i++)
            {
                MemoryStream value = new MemoryStream();
                BinaryWriter w = new BinaryWriter(value);
                columns[i].Type.Encode(w, row[i], encoding);
                w.Flush();
                byte[] bytes = value.ToArray();
                TeraType type = columns[i].Type.Type;
                int whole = IsInline(type) ? 8 : bytes.Length;
                if (whole > MaxRecordBody)
                {
                    throw new DbsException(3577, "Row size or Sort Key size overflow.");
                }
                // The part that may not be split, and one byte of data after a LOB's length.
                int needed = whole + (whole < bytes.Length ? 1 : 0);
                if (body.Length + needed > MaxRecordBody)
                {
                    parcels.Add(Record(encoding, body));
                }
                body.Write(bytes, 0, whole);
                int position = whole;
                while (position < bytes.Length)
                {
                    int room = MaxRecordBody - (int)body.Length;
                    int count = Math.Min(room, bytes.Length - position);
                    if (count < bytes.Length - position && type != TeraType.Blob)
                    {
                        count = CharacterBoundary(bytes, position, count, EncodingOf(type, encoding));
                    }
                    body.Write(bytes, position, count);
                    position += count;
                    if (position < bytes.Length)
                    {
                        parcels.Add(Record(encoding, body));
                    }
                }
            }
            parcels.Add(Record(encoding, body));
            return parcels;
        }

        /// <summary>The most bytes from start, up to count, that end on a whole character.</summary>
        private static int CharacterBoundary(byte[] bytes, int start, int count, Encoding encoding)
        {
            if (encoding is UTF8Encoding)
            {
                int end = start + count;
                while (end > start && (bytes[end] & 0xC0) == 0x80)
                {
                    end--;
                }
                return end - start;
            }
            if (encoding is UnicodeEncoding)
            {
                return count & ~1;
            }
            return count;
        }

        private static byte[] Record(Encoding encoding, MemoryStream body)
        {
            byte[] parcel = new ParcelBuilder(encoding, ParcelFlavor.MultipartRecord).Bytes(body.ToArray()).ToArray();
            body.SetLength(0);
            return parcel;
        }
    }

    /// <summary>The session's LOB locators and LOB parameters.</summary>
    internal sealed partial class SqlSession
    {
        private sealed class LocatedLob
        {
            public object Value;
            public TeraType Type;
            public uint Request;
        }

        private readonly Dictionary<ulong, LocatedLob> _locators = new Dictionary<ulong, LocatedLob>();
        private ulong _nextLocator;
        private bool _lobFunctions;

        // The values of this request's LOB parameters (locators and deferred LOBs, resolved), by
        // reference, with their types: a select-list item that is only the marker has that type.
        private readonly Dictionary<object, TeraType> _lobParameters = new Dictionary<object, TeraType>(ReferenceEqualityComparer.Instance);

        /// <summary>
        /// Puts the values of the request's LOB parameters in place of their locators, and asks the
        /// client for deferred ones (elicit: UID and type to value), row by row in UID order.
        /// </summary>
        public void ResolveLobParameters(List<object[]> rows, Func<uint, TeraType, object> elicit)
        {
            RegisterLobFunctions();
            _lobParameters.Clear();
            foreach (object[] row in rows)
            {
                for (int i = 0; i < row.Length; i++)
                {
                    if (row[i] is LobLocatorParameter locator)
                    {
                        TeraType type;
                        row[i] = ValueOfLocator(locator.Locator, out type);
                        _lobParameters[row[i]] = type;
                    }
                }
                foreach (int i in Enumerable.Range(0, row.Length).Where(i => row[i] is DeferredLobParameter).OrderBy(i => ((DeferredLobParameter)row[i]).Uid))
                {
                    DeferredLobParameter deferred = (DeferredLobParameter)row[i];
                    row[i] = elicit(deferred.Uid, deferred.Type);
                    _lobParameters[row[i]] = Lob.ValueType(deferred.Type);
                }
            }
        }

        /// <summary>
        /// For a response that returns locators: each LOB column of the results becomes a locator
        /// column and each value a new locator of the session, kept until the client releases the
        /// response of the request.
        /// </summary>
        public void ReturnLocators(List<StatementResult> results, uint requestNumber)
        {
            foreach (StatementResult result in results)
            {
                if (result.Columns == null || result.Rows == null)
                {
                    continue;
                }
                for (int i = 0; i < result.Columns.Count; i++)
                {
                    TeraType type = result.Columns[i].Type.Type;
                    if (!Lob.IsInline(type))
                    {
                        continue;
                    }
                    result.Columns[i].Type = new ColumnType(Lob.LocatorType(type), Lob.LocatorLength);
                    foreach (object[] row in result.Rows)
                    {
                        if (row[i] != null)
                        {
                            row[i] = CreateLocator(row[i], type, requestNumber);
                        }
                    }
                }
            }
        }

        /// <summary>Forgets the locators of a request whose response the client released.</summary>
        public void ReleaseLocators(uint requestNumber)
        {
            foreach (ulong key in _locators.Where(l => l.Value.Request == requestNumber).Select(l => l.Key).ToList())
            {
                _locators.Remove(key);
            }
        }

        private byte[] CreateLocator(object value, TeraType type, uint requestNumber)
        {
            ulong number = ++_nextLocator;
            _locators[number] = new LocatedLob { Value = value, Type = type, Request = requestNumber };
            byte[] locator = new byte[Lob.LocatorLength];
            BitConverter.GetBytes((ulong)Lob.Bytes(type, value, _encoding).Length).CopyTo(locator, 0);
            BitConverter.GetBytes(SessionNumber).CopyTo(locator, 8);
            BitConverter.GetBytes(number).CopyTo(locator, 12);
            return locator;
        }

        private object ValueOfLocator(byte[] locator, out TeraType type)
        {
            LocatedLob lob;
            if (locator.Length != Lob.LocatorLength || BitConverter.ToUInt32(locator, 8) != SessionNumber ||
                !_locators.TryGetValue(BitConverter.ToUInt64(locator, 12), out lob))
            {
                throw new DbsException(Lob.InvalidLocator, "The LOB locator is not valid.");
            }
            type = lob.Type;
            return lob.Value;
        }

        /// <summary>
        /// A result column that is only a parameter marker (SQLite names it ?n) whose value is a LOB
        /// parameter has that LOB's type.
        /// </summary>
        private StatementResult LobParameterColumns(StatementResult result, object[] values)
        {
            if (result.Columns == null || _lobParameters.Count == 0)
            {
                return result;
            }
            foreach (ResultColumn column in result.Columns)
            {
                Match m = Regex.Match(column.Name ?? string.Empty, @"^\?(\d+)$");
                TeraType type;
                int n;
                if (column.IsExpression && m.Success && int.TryParse(m.Groups[1].Value, NumberStyles.None, CultureInfo.InvariantCulture, out n) &&
                    n >= 1 && n <= values.Length && values[n - 1] != null && _lobParameters.TryGetValue(values[n - 1], out type))
                {
                    column.Type = new ColumnType(type, type == TeraType.Json ? Lob.MaxJsonLength : Lob.MaxLobLength);
                }
            }
            return result;
        }

        /// <summary>BYTES(x): the length in bytes; CHARACTER_LENGTH(x) and CHAR_LENGTH(x): in characters.</summary>
        private void RegisterLobFunctions()
        {
            if (_lobFunctions)
            {
                return;
            }
            _lobFunctions = true;
            Encoding encoding = _encoding;
            _connection.CreateFunction("BYTES", (object value) =>
                value is byte[] bytes ? bytes.Length : value is string text ? encoding.GetByteCount(text) : (long?)null, true);
            Func<object, long?> characters = value =>
                value is string text ? text.Length : value is byte[] bytes ? bytes.Length : (long?)null;
            _connection.CreateFunction("CHARACTER_LENGTH", characters, true);
            _connection.CreateFunction("CHAR_LENGTH", characters, true);
        }
    }

    /// <summary>
    /// The connection's side: the request's LOB options, eliciting deferred LOBs, and the kept
    /// responses a client reads while it asks for the values of their locators in other requests.
    /// </summary>
    internal sealed partial class ServerConnection
    {
        // The LOB response mode of the Options parcel (PclOptions.LobResponseMode).
        private const byte LobInline = (byte)'I';

        private sealed class KeptResponse
        {
            public List<List<byte[]>> Groups;
            public int Index;
        }

        // The unsent rest of responses the client asked to keep (KeepResponse), by request number,
        // while another request runs; and whether the current response is kept.
        private readonly Dictionary<uint, KeptResponse> _keptResponses = new Dictionary<uint, KeptResponse>();
        private bool _pendingKept;

        /// <summary>
        /// At a Start: a kept response not yet sent to its end waits for the client's Continue of
        /// its request; the new request's response is kept when its Start asks so.
        /// </summary>
        private void ParkKeptResponse(InMessage start)
        {
            if (_pending != null && _pendingKept && _pendingRequest != start.Header.RequestNumber)
            {
                _keptResponses[_pendingRequest] = new KeptResponse { Groups = _pending, Index = _pendingIndex };
            }
            _pendingKept = start.Find(ParcelFlavor.KeepResponse) != null || start.Find(ParcelFlavor.BigKeepResp) != null;
        }

        /// <summary>At a Continue (or its Cancel) of a kept response's request: that response again.</summary>
        private void ResumeKeptResponse(InMessage message)
        {
            uint request = message.Header.RequestNumber;
            KeptResponse kept;
            if (request == _pendingRequest || !_keptResponses.TryGetValue(request, out kept))
            {
                return;
            }
            _keptResponses.Remove(request);
            if (_pending != null && _pendingKept)
            {
                _keptResponses[_pendingRequest] = new KeptResponse { Groups = _pending, Index = _pendingIndex };
            }
            _pending = kept.Groups;
            _pendingIndex = kept.Index;
            _pendingRequest = request;
            _pendingKept = true;
        }

        /// <summary>Before a request runs: the values of its LOB parameters.</summary>
        private void ResolveLobs(InMessage start, Encoding encoding, RequestText request)
        {
            _sql.ResolveLobParameters(request.ParameterRows, (uid, type) => ElicitLob(start, encoding, uid, type));
        }

        /// <summary>
        /// After a request ran: its LOB columns as locators unless the Options parcel asked for inline
        /// LOBs (or for none: LOBs then come inline).
        /// </summary>
        private void ReturnLobs(InMessage start, List<StatementResult> results)
        {
            InParcel options = start.Find(ParcelFlavor.Options);
            byte mode = options != null && options.Body.Length > 2 ? options.Body[2] : (byte)0;
            if (mode != LobInline && mode != 0)
            {
                _sql.ReturnLocators(results, start.Header.RequestNumber);
            }
        }

        /// <summary>
        /// Asks the client for the data of the deferred LOB with the UID (an ElicitData parcel in
        /// answer to the Start) and reads it.
        /// </summary>
        private object ElicitLob(InMessage start, Encoding encoding, uint uid, TeraType type)
        {
            Reply(start, WpMessageKind.ElicitData, new ParcelBuilder(encoding, ParcelFlavor.ElicitData).UInt32(uid).ToArray());
            byte[] data = ReceiveElicitedData("deferred LOB " + uid.ToString(CultureInfo.InvariantCulture));
            TeraType value = Lob.ValueType(type);
            return value == TeraType.Blob ? data : (object)Lob.EncodingOf(value, encoding).GetString(data);
        }
    }
}
