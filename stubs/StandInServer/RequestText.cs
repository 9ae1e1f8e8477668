// Stand-in for the database server, for tests and the example: reads what a client's request messages
// carry: the SQL text (MultipartRequest / IndicRequest), the parameter types (StatementInfo limited items,
// DataInfoX or DataInfo) and rows (MultipartIndicData / IndicData), the response buffer size (Response,
// KeepResponse, BigResp, BigKeepResp), and the texts of the Assign and Logon parcels.
using System;
using System.Collections.Generic;
using System.Text;
using Teradata.Client.Provider;

namespace StandIn
{
    internal sealed class RequestText
    {
        private const ushort LayoutLimited = 2;
        private const ushort LayoutEndOfList = 4;

        public string Text { get; private set; }

        public List<object[]> ParameterRows { get; } = new List<object[]>();

        public static RequestText Parse(InMessage message, Encoding encoding)
        {
            RequestText request = new RequestText();
            List<ColumnType> types = null;
            foreach (InParcel parcel in message.Parcels)
            {
                switch (parcel.Flavor)
                {
                    case ParcelFlavor.MultipartRequest:
                    case ParcelFlavor.IndicatorRequest:
                    case ParcelFlavor.Request:
                        request.Text = Decode(parcel.Body, encoding);
                        break;
                    case ParcelFlavor.StatementInfo:
                        types = types ?? new List<ColumnType>();
                        ReadLimitedItems(parcel, types);
                        break;
                    case ParcelFlavor.DataInfoX:
                    case ParcelFlavor.DataInfo:
                        types = ReadDataInfo(parcel, parcel.Flavor == ParcelFlavor.DataInfoX);
                        break;
                    case ParcelFlavor.MultipartIndicData:
                    case ParcelFlavor.IndicatorData:
                        if (types == null)
                        {
                            throw new FormatException("parameter data without parameter types");
                        }
                        request.ParameterRows.Add(ReadRow(parcel.Body, types, encoding));
                        break;
                }
            }
            if (request.Text == null)
            {
                throw new FormatException("the request has no request text");
            }
            return request;
        }

        /// <summary>StatementInfo items of the limited layout: type, max length and digits per parameter.</summary>
        private static void ReadLimitedItems(InParcel parcel, List<ColumnType> types)
        {
            int position = 0;
            while (position + 6 <= parcel.Body.Length)
            {
                ushort layout = parcel.UInt16(position);
                ushort length = parcel.UInt16(position + 4);
                if (layout == LayoutLimited)
                {
                    int p = position + 6;
                    TeraType type = (TeraType)parcel.UInt16(p);
                    ulong maxLength = parcel.UInt64(p + 2);
                    short digits = (short)parcel.UInt16(p + 10);
                    short fractional = (short)parcel.UInt16(p + 14);
                    types.Add(new ColumnType(type, maxLength, digits, Math.Max((short)0, fractional)));
                }
                else if (layout == LayoutEndOfList)
                {
                    break;
                }
                position += 6 + length;
            }
        }

        /// <summary>DataInfo(X): a count, then a type and a length (2 or 8 bytes) per field.</summary>
        private static List<ColumnType> ReadDataInfo(InParcel parcel, bool extended)
        {
            List<ColumnType> types = new List<ColumnType>();
            int count = parcel.UInt16(0);
            int position = 2;
            for (int i = 0; i < count; i++)
            {
                TeraType type = (TeraType)parcel.UInt16(position);
                ulong length = extended ? parcel.UInt64(position + 2) : parcel.UInt16(position + 2);
                position += extended ? 10 : 4;
                if (((ushort)type & 0xFFFE) == (ushort)TeraType.Decimal)
                {
                    // A decimal's length is (precision << 8) | scale.
                    int precision = (int)((length >> 8) & 0xFF);
                    int scale = (int)(length & 0xFF);
                    types.Add(new ColumnType(type, (ulong)ColumnType.DecimalSize(precision), precision, scale));
                }
                else
                {
                    types.Add(new ColumnType(type, length));
                }
            }
            return types;
        }

        private static object[] ReadRow(byte[] data, List<ColumnType> types, Encoding encoding)
        {
            object[] row = new object[types.Count];
            int position = (types.Count + 7) / 8;
            for (int i = 0; i < types.Count; i++)
            {
                bool isNull = (data[i / 8] & (0x80 >> (i % 8))) != 0;
                row[i] = types[i].Decode(data, ref position, isNull, encoding);
            }
            return row;
        }

        /// <summary>The size the client's buffer takes per reply (2 bytes, or 4 for the big forms).</summary>
        public static uint ResponseBufferSize(InMessage message)
        {
            foreach (InParcel parcel in message.Parcels)
            {
                switch (parcel.Flavor)
                {
                    case ParcelFlavor.Response:
                    case ParcelFlavor.KeepResponse:
                    case ParcelFlavor.BigResp:
                    case ParcelFlavor.BigKeepResp:
                        uint size = parcel.Body.Length >= 4 ? parcel.UInt32(0) : parcel.Body.Length >= 2 ? parcel.UInt16(0) : 0u;
                        if (size > Wire.HeaderLength)
                        {
                            return size - Wire.HeaderLength;
                        }
                        break;
                }
            }
            return 64000;
        }

        /// <summary>
        /// The text of a parcel whose body is text: either a 2-byte length and the text, or the text
        /// alone.
        /// </summary>
        public static string Decode(byte[] body, Encoding encoding)
        {
            if (body.Length >= 2 && (body[0] | (body[1] << 8)) == body.Length - 2)
            {
                return encoding.GetString(body, 2, body.Length - 2);
            }
            return encoding.GetString(body).TrimEnd('\0');
        }

        /// <summary>The user named in an Assign parcel (empty when the mechanism names it).</summary>
        public static string UserOfAssign(byte[] body, Encoding encoding)
        {
            string text = LogonText(body, encoding).Trim('\0', ' ');
            return text.Length == 0 ? null : text;
        }

        /// <summary>
        /// The text of a Logon or Assign parcel (PclLogon): one byte that asks for extended object
        /// names, then the text to the end of the body.
        /// </summary>
        public static string LogonText(byte[] body, Encoding encoding)
        {
            return body.Length <= 1 ? string.Empty : encoding.GetString(body, 1, body.Length - 1);
        }
    }
}
