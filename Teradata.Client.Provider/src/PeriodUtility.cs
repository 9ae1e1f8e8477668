/*
 * Helpers for Teradata PERIOD values: composite format strings for begin and end bounds, a parser
 * that splits period text into its two bound strings, an XML schema builder for a two-bound
 * complex type, and a two-byte time-zone offset codec. ReceiveUtc and WriteUtc use the same hour
 * encoding, so a value written by one is read back unchanged by the other.
 */
using System;
using System.Xml;
using System.Xml.Schema;

namespace Teradata.Client.Provider
{
    internal class PeriodUtility
    {
        /// <summary>
        /// Entry i is 10^(7-i) ticks, one unit at i fractional-second digits: 1 second at index 0
        /// down to 1 microsecond at index 6.
        /// </summary>
        public static readonly TimeSpan[] ONE_TIME_GRANULE = { new TimeSpan(10000000), new TimeSpan(1000000), new TimeSpan(100000),
            new TimeSpan(10000), new TimeSpan(1000), new TimeSpan(100), new TimeSpan(10)};

        /// <summary>
        /// Each format takes the begin bound as {0} and the end bound as {1}.
        /// </summary>
        public const string ANSI_FORMAT = "({0}, {1})";
        public const string LITERAL_FORMAT = "PERIOD'({0}, {1})'";
        public const string PERIOD_FORMAT = "('{0}', '{1}')";

        /// <summary>
        /// Returns false on malformed text and true otherwise; on success begin and end hold the
        /// raw bound strings, with outer quotes stripped when present.
        /// </summary>
        public static bool ParseForBounds(string value, out string begin, out string end, out bool isNull)
        {
            string trim = value.Trim();
            isNull = false;
            if (trim.ToUpperInvariant() == "NULL")
            {
                begin = String.Empty;
                end = String.Empty;
                isNull = true;
                return true;
            }

            begin = String.Empty;
            end = String.Empty;

            // A '(' and a ')' are required in every non-NULL form.
            int lparen = trim.IndexOf('(');
            int rparen = trim.LastIndexOf(')');

            if (lparen == -1 || rparen == -1)
            {
                return false;
            }

            int beginQuote = trim.IndexOf('\'');
            int comma = trim.IndexOf(',');

            // check if PERIOD'(...)'
            if (trim.Length >= 6 && trim.Substring(0, 6).ToUpperInvariant() == "PERIOD")
            {
                if ((beginQuote == -1) || (beginQuote == (trim.Length - 1)) || (trim[trim.Length - 1] != '\''))
                {
                    return false;
                }

                if (comma == -1)
                {
                    return false;
                }

                // Example: "PERIOD'(2005-02-03, 2006-02-04)'" gives "2005-02-03" and "2006-02-04";
                // any quotes around the bounds are kept.
                begin = trim.Substring((lparen + 1), (comma - (lparen + 1))).Trim();
                end = trim.Substring((comma + 1), (rparen - (comma + 1))).Trim();
                return true;
            }

            int idx = 1;
            // The search starts at index 1, so a quote in the first character is not counted.
            idx = trim.IndexOf('\'', idx);

            // Unquoted form such as "(a, b)" is split at the first comma.
            if (idx == -1)
            {
                if (comma == -1)
                {
                    return false;
                }

                begin = trim.Substring((lparen + 1), (comma - (lparen + 1))).Trim();
                end = trim.Substring((comma + 1), (rparen - (comma + 1))).Trim();
                return true;
            }
            
            idx++;
            int endQuote = trim.IndexOf('\'', idx);
            if (endQuote == -1)
            {
                return false;
            }

            // Searching for the comma only after the closing quote keeps a comma inside the first
            // bound from splitting it.
            comma = trim.IndexOf(',', (endQuote + 1));
            if (comma == -1)
            {
                return false;
            }

            int nextBeginQuote = trim.IndexOf('\'', (comma + 1));
            if (nextBeginQuote == -1)
            {
                return false;
            }

            int nextEndQuote = trim.LastIndexOf('\'');
            if (nextEndQuote <= nextBeginQuote)
            {
                return false;
            }

            nextBeginQuote += 1;
            // Example: "('2005-02-03', '2006-02-04')" has quotes at 1, 12, 15 and 26, giving
            // substrings (2,10) and (16,10); these bounds are not trimmed.
            begin = trim.Substring(idx, (endQuote - idx));
            end = trim.Substring(nextBeginQuote, (nextEndQuote - nextBeginQuote));
            return true;
        }

        /// <summary>
        /// Each call adds a new schema to xs holding one complex type whose BeginBound and EndBound
        /// elements both have the built-in XSD type xmlType.
        /// </summary>
        public static XmlSchemaComplexType GetXmlSchema(XmlSchemaSet xs, string periodType, string xmlType)
        {
            XmlSchema schema = new XmlSchema();

            XmlSchemaComplexType complexType = new XmlSchemaComplexType();
            complexType.Name = periodType;

            XmlSchemaSequence xmlSchemaSequence = new XmlSchemaSequence();
            xmlSchemaSequence.Items.Add(new XmlSchemaElement
            {
                Name = "BeginBound",
                SchemaTypeName = new XmlQualifiedName(xmlType, "http://www.w3.org/2001/XMLSchema")
            });

            xmlSchemaSequence.Items.Add(new XmlSchemaElement()
            {
                Name = "EndBound",
                SchemaTypeName = new XmlQualifiedName(xmlType, "http://www.w3.org/2001/XMLSchema")
            });

            complexType.Particle = xmlSchemaSequence;
            schema.Items.Add(complexType);
            xs.Add(schema);

            return complexType;
        }

        /// <summary>
        /// utcHour 0 means zero hours with negative minutes, 1 to 15 means minus that many hours,
        /// and 16 or more means plus (utcHour - 16) hours; e.g. (21, 30) gives +05:30 and (5, 30)
        /// gives -05:30.
        /// </summary>
        public static TimeSpan ReceiveUtc(short utcHour, short utcMinute)
        {
            short hours = 0;

            sbyte positiveUtc;
            if (utcHour == 0)
            {
	            positiveUtc = -1;
            }
            else
            {
	            hours = (short)((utcHour < 16) ? (utcHour * -1) : (utcHour - 16));
	            positiveUtc = (sbyte)((hours < 0) ? -1 : 1);
            }

            return new TimeSpan(hours, (utcMinute * positiveUtc), 0);
        }

        public static void WriteUtc(TimeSpan utcOffset, ParcelWriter writer)
        {
            int hours = utcOffset.Hours;
            int minutes = utcOffset.Minutes;
            byte tigerHour;
            byte tigerMinute;

            // Encodes as ReceiveUtc decodes: -00:30 gives (0, 30), -05:30 gives (5, 30), and
            // +05:30 or zero gives (21, 30) or (16, 0).
            if (hours == 0 && minutes < 0)
            {
                tigerHour = 0;
                tigerMinute = (byte)(Math.Abs(minutes));
            }
            else if (hours < 0)
            {
                tigerHour = (byte)(Math.Abs(hours));
                tigerMinute = (byte)(Math.Abs(minutes));
            }
            else
            {
                tigerHour = (byte)(16 + hours);
                tigerMinute = (byte)(minutes);
            }

            // The hour byte is written before the minute byte.
            writer.WriteByte(tigerHour);
            writer.WriteByte(tigerMinute);
        }
    }
}
