using System;
using System.Globalization;
using System.Text;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Helpers that look at or rewrite SQL text and SQL object names. The scanners here know the
    /// lexical parts of a request that must be skipped: character literals ('...'), delimited
    /// identifiers ("..."), bracketed comments (/* ... */) and simple comments (-- up to the end of
    /// the line).
    /// </summary>
    internal static class UtlSqlParser
    {
        /// <summary>
        /// The line separator the database is sent. Windows (CR LF) and Unix (LF) line ends are
        /// turned into it by ReplaceNewLine.
        /// </summary>
        private const char NewLine = '\r';

        /// <summary>
        /// The escape character used for the Unicode delimited identifiers built here.
        /// </summary>
        private const char DefaultUnicodeEscape = '\\';

        private const string UnicodeDelimitedPrefix = "U&\"";

        #region Names

        /// <summary>
        /// Makes a value safe to place between single quotes in a DataTable.Select filter
        /// expression: each ' is doubled, so O'Neil becomes O''Neil.
        /// </summary>
        internal static string NormalizeDTSelect(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return value.Replace("'", "''");
        }

        /// <summary>
        /// Turns an object name into a delimited identifier, e.g. My"Table becomes "My""Table".
        /// A name that is already delimited ("..." or U&amp;"...") is returned as given.
        /// </summary>
        internal static string NormalizeSqlObjectNames(string name)
        {
            return NormalizeSqlObjectNames(name, false, null);
        }

        /// <summary>
        /// Turns an object name into a delimited identifier. When the database accepts Unicode
        /// object names (eonUnicodeVarChar128) and the name holds characters the session character
        /// set cannot carry, a Unicode delimited identifier is built instead, e.g. a name "a€"
        /// in an ASCII session becomes U&amp;"a\20AC" UESCAPE '\'.
        /// </summary>
        /// <param name="name">the object name as the user wrote it</param>
        /// <param name="eonUnicodeVarChar128">the database accepts extended Unicode object names</param>
        /// <param name="encoding">the session encoding, null when unknown</param>
        internal static string NormalizeSqlObjectNames(string name, bool eonUnicodeVarChar128, Encoding encoding)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            if (IsDelimitedIdentifier(name))
            {
                return name;
            }

            if (eonUnicodeVarChar128 && encoding != null && !CanEncode(name, encoding))
            {
                return BuildUnicodeDelimitedId(name, encoding);
            }

            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Removes the delimiting double quotes of a name and undoubles the inner ones, so
        /// "My""Db" becomes My"Db. A name that is not delimited is returned as given.
        /// </summary>
        internal static string StripQuotesFromSQLName(string name)
        {
            if (name == null)
            {
                return null;
            }

            string trimmed = name.Trim();
            if (trimmed.Length >= 2 && trimmed[0] == '"' && trimmed[trimmed.Length - 1] == '"')
            {
                return trimmed.Substring(1, trimmed.Length - 2).Replace("\"\"", "\"");
            }

            return name;
        }

        /// <summary>
        /// Decodes a Unicode delimited identifier such as U&amp;"#0041#+01F600b" with the escape
        /// character uescape ("#") into the plain name. An escape followed by four hex digits is a
        /// UTF-16 code unit, an escape followed by + and six hex digits a code point, two escapes
        /// stand for the escape itself and "" for ". A trailing UESCAPE clause is ignored.
        /// </summary>
        /// <param name="uescape">the escape character the database reported</param>
        /// <param name="sqlName">the name in Unicode delimited form</param>
        internal static string BuildStringFromUnicodeDelimitedId(string uescape, string sqlName)
        {
            if (string.IsNullOrEmpty(sqlName))
            {
                return sqlName;
            }

            string body = sqlName.Trim();
            if (body.StartsWith("U&", StringComparison.OrdinalIgnoreCase))
            {
                body = body.Substring(2);
            }

            // Keep only what lies between the delimiting quotes; anything after the closing quote
            // (a UESCAPE clause) is not part of the name.
            if (body.Length > 0 && body[0] == '"')
            {
                int end = 1;
                StringBuilder inner = new StringBuilder();
                while (end < body.Length)
                {
                    if (body[end] == '"')
                    {
                        if (end + 1 < body.Length && body[end + 1] == '"')
                        {
                            inner.Append('"');
                            end += 2;
                            continue;
                        }
                        break;
                    }
                    inner.Append(body[end]);
                    end++;
                }
                body = inner.ToString();
            }

            char escape = string.IsNullOrEmpty(uescape) ? DefaultUnicodeEscape : uescape[0];
            StringBuilder result = new StringBuilder(body.Length);
            for (int i = 0; i < body.Length; i++)
            {
                char c = body[i];
                if (c != escape || i + 1 >= body.Length)
                {
                    result.Append(c);
                    continue;
                }

                char next = body[i + 1];
                if (next == escape)
                {
                    result.Append(escape);
                    i++;
                }
                else if (next == '+' && IsHex(body, i + 2, 6))
                {
                    int codePoint = int.Parse(body.Substring(i + 2, 6), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    result.Append(char.ConvertFromUtf32(codePoint));
                    i += 7;
                }
                else if (IsHex(body, i + 1, 4))
                {
                    result.Append((char)int.Parse(body.Substring(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                    i += 4;
                }
                else
                {
                    result.Append(c);
                }
            }

            return result.ToString();
        }

        private static bool IsDelimitedIdentifier(string name)
        {
            string trimmed = name.Trim();
            if (trimmed.StartsWith(UnicodeDelimitedPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return trimmed.Length >= 2 && trimmed[0] == '"' && trimmed[trimmed.Length - 1] == '"';
        }

        private static bool CanEncode(string text, Encoding encoding)
        {
            // A character the encoding cannot carry comes back as its replacement character, so
            // the round trip no longer matches.
            return string.Equals(encoding.GetString(encoding.GetBytes(text)), text, StringComparison.Ordinal);
        }

        private static string BuildUnicodeDelimitedId(string name, Encoding encoding)
        {
            StringBuilder sb = new StringBuilder(UnicodeDelimitedPrefix);
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (c == '"')
                {
                    sb.Append("\"\"");
                }
                else if (c == DefaultUnicodeEscape)
                {
                    sb.Append(DefaultUnicodeEscape, 2);
                }
                else if (char.IsHighSurrogate(c) && i + 1 < name.Length && char.IsLowSurrogate(name[i + 1]))
                {
                    sb.Append(DefaultUnicodeEscape).Append('+')
                      .Append(char.ConvertToUtf32(c, name[i + 1]).ToString("X6", CultureInfo.InvariantCulture));
                    i++;
                }
                else if (c < 0x80 || CanEncode(c.ToString(), encoding))
                {
                    sb.Append(c);
                }
                else
                {
                    sb.Append(DefaultUnicodeEscape).Append(((int)c).ToString("X4", CultureInfo.InvariantCulture));
                }
            }
            sb.Append("\" UESCAPE '").Append(DefaultUnicodeEscape).Append('\'');
            return sb.ToString();
        }

        private static bool IsHex(string text, int start, int count)
        {
            if (start < 0 || start + count > text.Length)
            {
                return false;
            }

            for (int i = start; i < start + count; i++)
            {
                if (!Uri.IsHexDigit(text[i]))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Statement text

        /// <summary>
        /// True when the text, after leading blanks and comments, starts with the CALL keyword,
        /// e.g. "/* sp */ call db.p(?)" is a CALL statement and "CALLER" is not.
        /// </summary>
        internal static bool IsSQLValidCallStmt(string sql)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return false;
            }

            int pos = SkipBlanksAndComments(sql, 0);
            const string keyword = "CALL";
            if (pos + keyword.Length > sql.Length ||
                string.Compare(sql, pos, keyword, 0, keyword.Length, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            int after = pos + keyword.Length;
            if (after == sql.Length)
            {
                return false;
            }

            // The keyword must stand alone: a blank, a comment or a quoted name may follow it.
            char next = sql[after];
            return char.IsWhiteSpace(next) || next == '"' ||
                   (next == '/' && after + 1 < sql.Length && sql[after + 1] == '*') ||
                   (next == '-' && after + 1 < sql.Length && sql[after + 1] == '-');
        }

        /// <summary>
        /// Turns CR LF and LF line ends into the CR the database takes as end of line, so that
        /// a simple comment ends where the user's line ends. Character literals are copied as
        /// they are, so the data in them is not changed.
        /// </summary>
        internal static string ReplaceNewLine(string sql)
        {
            if (string.IsNullOrEmpty(sql) || sql.IndexOf('\n') < 0)
            {
                return sql;
            }

            StringBuilder sb = new StringBuilder(sql.Length);
            bool inLiteral = false;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    // A doubled quote inside a literal toggles twice, so it stays inside.
                    inLiteral = !inLiteral;
                    sb.Append(c);
                }
                else if (!inLiteral && c == '\r' && i + 1 < sql.Length && sql[i + 1] == '\n')
                {
                    sb.Append(NewLine);
                    i++;
                }
                else if (!inLiteral && c == '\n')
                {
                    sb.Append(NewLine);
                }
                else
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// True when the text ends inside a simple comment, i.e. a -- outside literals, names and
        /// bracketed comments is not followed by a line end. Anything appended to such text
        /// (a ; or COMMIT WORK) would be part of the comment, e.g. "SELECT 1 -- one".
        /// </summary>
        internal static bool DetectSimpleComment(string sql)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return false;
            }

            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'' || c == '"')
                {
                    i = SkipQuoted(sql, i, c);
                }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    i = SkipBracketedComment(sql, i);
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    int end = sql.IndexOfAny(new[] { '\r', '\n' }, i + 2);
                    if (end < 0)
                    {
                        return true;
                    }
                    i = end + 1;
                }
                else
                {
                    i++;
                }
            }

            return false;
        }

        /// <summary>
        /// Position of the first character that is neither blank nor part of a comment.
        /// </summary>
        private static int SkipBlanksAndComments(string sql, int pos)
        {
            while (pos < sql.Length)
            {
                if (char.IsWhiteSpace(sql[pos]))
                {
                    pos++;
                }
                else if (sql[pos] == '/' && pos + 1 < sql.Length && sql[pos + 1] == '*')
                {
                    pos = SkipBracketedComment(sql, pos);
                }
                else if (sql[pos] == '-' && pos + 1 < sql.Length && sql[pos + 1] == '-')
                {
                    int end = sql.IndexOfAny(new[] { '\r', '\n' }, pos + 2);
                    pos = end < 0 ? sql.Length : end + 1;
                }
                else
                {
                    break;
                }
            }
            return pos;
        }

        /// <summary>
        /// Position just after the quoted part that starts at pos; a doubled quote does not end it.
        /// An unterminated part runs to the end of the text.
        /// </summary>
        private static int SkipQuoted(string sql, int pos, char quote)
        {
            int i = pos + 1;
            while (i < sql.Length)
            {
                if (sql[i] == quote)
                {
                    if (i + 1 < sql.Length && sql[i + 1] == quote)
                    {
                        i += 2;
                        continue;
                    }
                    return i + 1;
                }
                i++;
            }
            return sql.Length;
        }

        /// <summary>
        /// Position just after the bracketed comment that starts at pos.
        /// </summary>
        private static int SkipBracketedComment(string sql, int pos)
        {
            int end = sql.IndexOf("*/", pos + 2, StringComparison.Ordinal);
            return end < 0 ? sql.Length : end + 2;
        }

        #endregion
    }
}
