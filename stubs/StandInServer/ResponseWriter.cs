// Stand-in for the database server, for tests and the example: turns statement results into the parcels
// the provider parses (Success, StatementInfo, MultipartRecord, EndStatement, Failure, EndRequest), in
// groups that may not be split between two messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Teradata.Client.Provider;

namespace StandIn
{
    internal static class ResponseWriter
    {
        // Item layouts and contents of the StatementInfo parcel (PclStatementInfo).
        private const ushort LayoutFull = 1;
        private const ushort LayoutEndOfList = 4;
        private const ushort ContentColumn = 2;

        /// <summary>
        /// The parcels of a whole response, as groups that must travel in one message (the header of
        /// a statement with its metadata; one row; the end of a statement; the end of the request).
        /// </summary>
        public static List<List<byte[]>> Build(List<StatementResult> results, Encoding encoding)
        {
            List<List<byte[]>> groups = new List<List<byte[]>>();
            for (int i = 0; i < results.Count; i++)
            {
                StatementResult result = results[i];
                ushort statementNo = result.StatementNo != 0 ? result.StatementNo : (ushort)(i + 1);
                if (result.Failed)
                {
                    groups.Add(new List<byte[]> { Failure(encoding, statementNo, result.ErrorCode, result.ErrorMessage) });
                    break;
                }

                List<byte[]> head = new List<byte[]>
                {
                    Success(encoding, statementNo, result.ActivityCount, result.Columns?.Count ?? 0, result.ActivityType),
                };
                if (result.Columns != null)
                {
                    head.AddRange(StatementInfo(encoding, result.Columns));
                    head.Add(ParcelBuilder.Empty(ParcelFlavor.StatementInfoEnd));
                }
                groups.Add(head);
                if (result.Rows != null)
                {
                    foreach (object[] row in result.Rows)
                    {
                        List<byte[]> record = Lob.RecordParcels(encoding, result.Columns, row) ?? new List<byte[]> { Record(encoding, result.Columns, row) };
                        record.Add(ParcelBuilder.Empty(ParcelFlavor.EndMultipartRecord));
                        groups.Add(record);
                    }
                }
                groups.Add(new List<byte[]> { ParcelBuilder.Empty(ParcelFlavor.EndStatement) });
            }
            groups.Add(new List<byte[]> { ParcelBuilder.Empty(ParcelFlavor.EndRequest) });
            return groups;
        }

        /// <summary>Success (PclSuccess): statement, activity count, warning, field count, activity type.</summary>
        public static byte[] Success(Encoding encoding, ushort statementNo, ulong activityCount, int fieldCount, ushort activityType)
        {
            return new ParcelBuilder(encoding, ParcelFlavor.Success)
                .UInt16(statementNo)
                .UInt32((uint)Math.Min(activityCount, uint.MaxValue))
                .UInt16(0)
                .UInt16(fieldCount)
                .UInt16(activityType)
                .UInt16(0)
                .ToArray();
        }

        /// <summary>Failure (PclFailure / PclError layout): statement, info, code, message.</summary>
        public static byte[] Failure(Encoding encoding, ushort statementNo, int code, string message)
        {
            return ErrorParcel(ParcelFlavor.Failure, encoding, statementNo, code, message);
        }

        public static byte[] ErrorParcel(ParcelFlavor flavor, Encoding encoding, ushort statementNo, int code, string message)
        {
            byte[] text = encoding.GetBytes(message ?? string.Empty);
            return new ParcelBuilder(encoding, flavor)
                .UInt16(statementNo)
                .UInt16(0)
                .UInt16(code)
                .UInt16(text.Length)
                .Bytes(text)
                .ToArray();
        }

        /// <summary>
        /// The column metadata as full StatementInfo items, as many parcels as the items need, the
        /// last one ending with the end-of-list item.
        /// </summary>
        private static List<byte[]> StatementInfo(Encoding encoding, List<ResultColumn> columns)
        {
            List<byte[]> parcels = new List<byte[]>();
            ParcelBuilder parcel = new ParcelBuilder(encoding, ParcelFlavor.StatementInfo);
            for (int i = 0; i < columns.Count; i++)
            {
                byte[] item = ColumnItem(encoding, columns[i], i + 1);
                if (parcel.BodyLength + item.Length > 60000)
                {
                    parcels.Add(parcel.ToArray());
                    parcel = new ParcelBuilder(encoding, ParcelFlavor.StatementInfo);
                }
                parcel.Bytes(item);
            }
            parcel.UInt16(LayoutEndOfList).UInt16(ContentColumn).UInt16(0);
            parcels.Add(parcel.ToArray());
            return parcels;
        }

        private static byte[] ColumnItem(Encoding encoding, ResultColumn column, int position)
        {
            ColumnType type = column.Type;
            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body);
            bool aliased = column.BaseColumn != null && !string.Equals(column.BaseColumn, column.Name, StringComparison.Ordinal);
            bool numeric = type.Digits > 0;
            bool text = type.Type == TeraType.VarChar || type.Type == TeraType.Char || Lob.IsCharacter(type.Type);

            VarChar(w, encoding, column.BaseColumn != null ? column.Database : null);
            VarChar(w, encoding, column.BaseColumn != null ? column.Table : null);
            VarChar(w, encoding, column.BaseColumn);
            w.Write((ushort)position);
            VarChar(w, encoding, aliased || column.IsExpression ? column.Name : null);
            VarChar(w, encoding, column.Name);                          // title
            // Format and default are always written empty here, whereas the real database fills
            // these fields with the column's display format and any default value declared for it.
            VarChar(w, encoding, null);                                 // format
            VarChar(w, encoding, null);                                 // default
            w.Write((byte)'N');                                         // identity
            w.Write(YesNo(!column.IsExpression));                       // definitely writable
            w.Write(YesNo(column.Nullable));                            // nullable
            w.Write(YesNo(column.Nullable));                            // may be null
            w.Write((byte)'Y');                                         // searchable
            w.Write(YesNo(!column.IsExpression));                       // writable
            w.Write((ushort)((ushort)type.Type + (column.Nullable ? 1 : 0)));
            w.Write((ushort)0);                                         // UDT indicator
            VarChar(w, encoding, null);                                 // UDT name
            VarChar(w, encoding, null);                                 // misc info
            w.Write(type.MaxLength);
            w.Write((ushort)type.Digits);
            w.Write((ushort)0);                                         // interval digits
            w.Write((ushort)type.Scale);
            w.Write((byte)(text ? (encoding is UTF8Encoding ? 2 : 1) : 0));
            w.Write(text ? type.MaxLength / (ulong)(encoding is UTF8Encoding ? 3 : 1) : 0UL);
            w.Write(YesNo(!text));                                      // case sensitive
            w.Write(YesNo(numeric));                                    // signed
            w.Write(YesNo(column.IsKey));                               // key
            w.Write((byte)'N');                                         // unique
            w.Write(YesNo(column.IsExpression));                        // expression
            w.Write((byte)'Y');                                         // sortable
            w.Flush();

            byte[] content = body.ToArray();
            MemoryStream item = new MemoryStream();
            BinaryWriter iw = new BinaryWriter(item);
            iw.Write(LayoutFull);
            iw.Write(ContentColumn);
            iw.Write((ushort)content.Length);
            iw.Write(content);
            iw.Flush();
            return item.ToArray();
        }

        private static byte YesNo(bool value)
        {
            return value ? (byte)'Y' : (byte)'N';
        }

        private static void VarChar(BinaryWriter w, Encoding encoding, string value)
        {
            byte[] bytes = string.IsNullOrEmpty(value) ? Array.Empty<byte>() : encoding.GetBytes(value);
            w.Write((ushort)bytes.Length);
            w.Write(bytes);
        }

        /// <summary>
        /// One row (MultipartRecord): the null indicator, one bit per column, most significant bit
        /// first, then each value as its type writes it.
        /// </summary>
        private static byte[] Record(Encoding encoding, List<ResultColumn> columns, object[] row)
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body);
            byte[] indicator = new byte[(columns.Count + 7) / 8];
            for (int i = 0; i < columns.Count; i++)
            {
                if (row[i] == null)
                {
                    indicator[i / 8] |= (byte)(0x80 >> (i % 8));
                }
            }
            w.Write(indicator);
            for (int i = 0; i < columns.Count; i++)
            {
                columns[i].Type.Encode(w, row[i], encoding);
            }
            w.Flush();
            byte[] bytes = body.ToArray();
            if (bytes.Length > 64000)
            {
                throw new DbsException(3577, "Row size or Sort Key size overflow.");
            }
            return new ParcelBuilder(encoding, ParcelFlavor.MultipartRecord).Bytes(bytes).ToArray();
        }
    }
}
