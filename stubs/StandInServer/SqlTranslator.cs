// Stand-in for the database server, for tests and the example: splits a request into statements and
// turns the database's SQL dialect, as the provider and its callers write it, into SQLite's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace StandIn
{
    internal static class SqlTranslator
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

        /// <summary>
        /// Splits request text at the semicolons between statements (not those inside quotes or
        /// comments); empty statements are dropped.
        /// </summary>
        public static List<string> SplitStatements(string text)
        {
            List<string> statements = new List<string>();
            StringBuilder current = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                int skip = SkipQuotedOrComment(text, i);
                if (skip > i)
                {
                    current.Append(text, i, skip - i);
                    i = skip;
                    continue;
                }
                if (c == ';')
                {
                    AddStatement(statements, current.ToString());
                    current.Clear();
                }
                else
                {
                    current.Append(c);
                }
                i++;
            }
            AddStatement(statements, current.ToString());
            return statements;
        }

        /// <summary>Adds the statement, trimmed, unless it holds nothing but blanks and comments.</summary>
        internal static void AddStatement(List<string> statements, string statement)
        {
            if (StripComments(statement).Trim().Length > 0)
            {
                statements.Add(statement.Trim());
            }
        }

        /// <summary>
        /// When a quoted string, quoted name or comment starts at i, the index after it; otherwise i.
        /// </summary>
        private static int SkipQuotedOrComment(string text, int i)
        {
            char c = text[i];
            if (c == '\'' || c == '"')
            {
                int j = i + 1;
                while (j < text.Length)
                {
                    if (text[j] == c)
                    {
                        if (j + 1 < text.Length && text[j + 1] == c)
                        {
                            j += 2;
                            continue;
                        }
                        return j + 1;
                    }
                    j++;
                }
                return text.Length;
            }
            if (c == '-' && i + 1 < text.Length && text[i + 1] == '-')
            {
                int end = text.IndexOf('\n', i);
                return end < 0 ? text.Length : end + 1;
            }
            if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
            {
                int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                return end < 0 ? text.Length : end + 2;
            }
            return i;
        }

        public static string StripComments(string text)
        {
            StringBuilder result = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                int skip = SkipQuotedOrComment(text, i);
                if (skip > i)
                {
                    if (text[i] == '\'' || text[i] == '"')
                    {
                        result.Append(text, i, skip - i);
                    }
                    else
                    {
                        result.Append(' ');
                    }
                    i = skip;
                }
                else
                {
                    result.Append(text[i++]);
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Applies f to the parts of the text outside quoted strings and quoted names, so literals are
        /// never rewritten.
        /// </summary>
        public static string MapUnquoted(string text, Func<string, string> f)
        {
            StringBuilder result = new StringBuilder();
            StringBuilder plain = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                int skip = SkipQuotedOrComment(text, i);
                if (skip > i)
                {
                    result.Append(f(plain.ToString()));
                    plain.Clear();
                    result.Append(text, i, skip - i);
                    i = skip;
                }
                else
                {
                    plain.Append(text[i++]);
                }
            }
            result.Append(f(plain.ToString()));
            return result.ToString();
        }

        /// <summary>Counts the ? parameter markers outside literals and comments.</summary>
        public static int CountMarkers(string text)
        {
            int count = 0;
            MapUnquoted(StripComments(text), part =>
            {
                foreach (char c in part)
                {
                    if (c == '?') count++;
                }
                return part;
            });
            return count;
        }

        /// <summary>The first word of the statement, upper case (SEL, INSERT, DATABASE ...).</summary>
        public static string FirstWord(string statement)
        {
            Match m = Regex.Match(StripComments(statement), @"^\s*\(*\s*([A-Za-z_]+)", Options);
            return m.Success ? m.Groups[1].Value.ToUpperInvariant() : string.Empty;
        }

        private static readonly Regex s_lockPrefix = new Regex(
            @"^\s*(LOCKING|LOCK)\s+(ROW|TABLE|VIEW|DATABASE)?\s*[\w.""\[\]]*\s+(FOR|IN)\s+(ACCESS|READ|WRITE|EXCLUSIVE|LOAD)(\s+MODE)?(\s+NOWAIT)?\s*",
            Options);

        private static readonly Regex s_dictionary = new Regex(
            @"\b(?:DBC|SYSLIB)\s*\.\s*""?(TablesJQ|Tables|ColumnsJQ|Columns|Databases|Indices|All_RI_Parents|All_RI_Children|Users|Stats|SQLRestrictedWords)(?:V|X|VX)?""?(?:\[X\])?(?=\W|$)",
            Options);

        /// <summary>
        /// Turns one statement into SQLite's dialect: the abbreviated verbs, LOCKING modifiers, TOP n,
        /// TRIM forms, MOD, the dictionary views (DBC.TablesV and friends, served by temporary views
        /// over SQLite's own catalog), the session values DATE, TIME, USER, SESSION and DATABASE, and the
        /// ? markers numbered so SQLite binds them in order.
        /// </summary>
        public static string Translate(string statement, string user, uint sessionNumber, string currentDatabase)
        {
            string text = StripComments(statement).Trim();
            Match lockMatch;
            while ((lockMatch = s_lockPrefix.Match(text)).Success)
            {
                text = text.Substring(lockMatch.Length);
            }

            string verb = FirstWord(text);
            bool dml = verb == "SELECT" || verb == "SEL" || verb == "WITH" || verb == "INSERT" || verb == "INS" ||
                       verb == "UPDATE" || verb == "UPD" || verb == "DELETE" || verb == "DEL";
            int marker = 0;
            // The dictionary views' names have no trailing blanks, and RTRIM would drop the collation
            // they compare with (without case): there the trailing TRIM is a no-op (+) that keeps it.
            string trailingTrim = s_dictionary.IsMatch(text) ? "+(" : "RTRIM(";
            text = MapUnquoted(text, part =>
            {
                part = s_dictionary.Replace(part, m => "\"DBC_" + Canonical(m.Groups[1].Value) + "\"");
                part = Regex.Replace(part, @"\bTRIM\s*\(\s*TRAILING\s+FROM\b", trailingTrim, Options);
                part = Regex.Replace(part, @"\bTRIM\s*\(\s*LEADING\s+FROM\b", "LTRIM(", Options);
                part = Regex.Replace(part, @"\bTRIM\s*\(\s*BOTH\s+FROM\b", "TRIM(", Options);
                part = Regex.Replace(part, @"\(\s*(NOT\s+)?CASESPECIFIC\s*\)", " ", Options);
                part = Regex.Replace(part, @"\bAS\s+(NOT\s+)?CASESPECIFIC\b", "AS TEXT", Options);
                part = Regex.Replace(part, @"\bMOD\b", "%", Options);
                part = Regex.Replace(part, @"\bCHARACTERS\s*\(", "LENGTH(", Options);
                part = Regex.Replace(part, @"\bCHAR_LENGTH\s*\(", "LENGTH(", Options);
                part = Regex.Replace(part, @"\bCURRENT_TIMESTAMP\b(\s*\(\s*\d+\s*\))?", "STRFTIME('%Y-%m-%d %H:%M:%f','now')", Options);
                if (dml)
                {
                    part = SessionValues(part, user, sessionNumber, currentDatabase);
                }
                StringBuilder numbered = new StringBuilder();
                foreach (char c in part)
                {
                    if (c == '?')
                    {
                        numbered.Append('?').Append((++marker).ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        numbered.Append(c);
                    }
                }
                return numbered.ToString();
            });

            // SEL / INS / UPD / DEL and SELECT TOP n.
            text = Regex.Replace(text, @"^\s*SEL\b", "SELECT", Options);
            text = Regex.Replace(text, @"^\s*INS\b", "INSERT", Options);
            text = Regex.Replace(text, @"^\s*UPD\b", "UPDATE", Options);
            text = Regex.Replace(text, @"^\s*DEL\b", "DELETE", Options);
            text = Regex.Replace(text, @"^\s*INSERT\s+(?!INTO\b)", "INSERT INTO ", Options);
            text = Regex.Replace(text, @"^\s*DELETE\s+(?!FROM\b)(?=[\w""])", "DELETE FROM ", Options);
            text = Regex.Replace(text, @"^\s*DELETE\s+FROM\s+([\w.""]+)\s+ALL\s*$", "DELETE FROM $1", Options);
            Match top = Regex.Match(text, @"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s+(\d+)\s+", Options);
            if (top.Success)
            {
                text = top.Groups[1].Value + text.Substring(top.Length) + " LIMIT " + top.Groups[2].Value;
            }
            return text;
        }

        private static string SessionValues(string part, string user, uint sessionNumber, string currentDatabase)
        {
            part = Regex.Replace(part, @"(?<!\bAS\s+)(?<![\w.])DATE\b(?!\s*['(])", "CURRENT_DATE", Options);
            part = Regex.Replace(part, @"(?<!\bAS\s+)(?<![\w.])TIME\b(?!\s*['(])", "CURRENT_TIME", Options);
            part = Regex.Replace(part, @"(?<![\w.])(USER|CURRENT_USER)\b(?!\s*\()", SqlLiteral(user), Options);
            part = Regex.Replace(part, @"(?<![\w.])SESSION\b", sessionNumber.ToString(CultureInfo.InvariantCulture), Options);
            part = Regex.Replace(part, @"(?<![\w.])DATABASE\b", SqlLiteral(currentDatabase), Options);
            return part;
        }

        private static string Canonical(string view)
        {
            switch (view.ToUpperInvariant())
            {
                case "TABLESJQ":
                case "TABLES": return "Tables";
                case "COLUMNSJQ":
                case "COLUMNS": return "Columns";
                case "DATABASES":
                case "USERS": return "Databases";
                case "INDICES": return "Indices";
                case "ALL_RI_CHILDREN":
                case "ALL_RI_PARENTS": return "All_RI_Parents";
                default: return view;
            }
        }

        public static string SqlLiteral(string value)
        {
            return value == null ? "NULL" : "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>Removes the double quotes around a name and undoubles the quotes inside it.</summary>
        public static string Unquote(string name)
        {
            name = name.Trim();
            if (name.Length >= 2 && name[0] == '"' && name[name.Length - 1] == '"')
            {
                return name.Substring(1, name.Length - 2).Replace("\"\"", "\"");
            }
            return name;
        }

        public static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private static readonly Regex s_createTable = new Regex(
            @"^\s*CREATE\s+(?:(?:MULTISET|SET|GLOBAL\s+TEMPORARY|VOLATILE)\s+)*(TABLE|VIEW)\s+((?:""[^""]+""|\w+)(?:\s*\.\s*(?:""[^""]+""|\w+))?)",
            Options);

        private static readonly Regex s_createIndex = new Regex(
            @"^\s*CREATE\s+(UNIQUE\s+)?INDEX\s+((?:""[^""]+""|\w+)(?:\s*\.\s*(?:""[^""]+""|\w+))?)",
            Options);

        /// <summary>
        /// The parts of CREATE TABLE that SQLite doesn't know (SET/MULTISET, the table options after the
        /// name, PRIMARY INDEX, ON COMMIT) are dropped, and an unqualified new table, view or index is
        /// put in the current database.
        /// </summary>
        public static string QualifyCreate(string text, string currentDatabase)
        {
            Match m = s_createTable.Match(text);
            if (m.Success)
            {
                string name = m.Groups[2].Value;
                string qualified = name.Contains('.') ? name : Quote(currentDatabase) + "." + name;
                string rest = text.Substring(m.Length);
                // Table options between the name and the column list: ", NO FALLBACK, NO JOURNAL ..."
                rest = Regex.Replace(rest, @"^\s*(,\s*[A-Za-z][\w\s=]*?)+(?=\(|\bAS\b)", " ", Options);
                rest = Regex.Replace(rest, @"\b(UNIQUE\s+)?PRIMARY\s+INDEX\s*\w*\s*\([^)]*\)", " ", Options);
                rest = Regex.Replace(rest, @"\bNO\s+PRIMARY\s+INDEX\b", " ", Options);
                rest = Regex.Replace(rest, @"\bON\s+COMMIT\s+(PRESERVE|DELETE)\s+ROWS\b", " ", Options);
                rest = Regex.Replace(rest, @"\bWITH\s+(NO\s+)?DATA\b", " ", Options);
                rest = Regex.Replace(rest, @"\b(NOT\s+)?CASESPECIFIC\b", " ", Options);
                rest = Regex.Replace(rest, @"\bCHARACTER\s+SET\s+\w+", " ", Options);
                rest = Regex.Replace(rest, @"\bFORMAT\s+'[^']*'", " ", Options);
                rest = Regex.Replace(rest, @"\bTITLE\s+'[^']*'", " ", Options);
                rest = Regex.Replace(rest, @"\bGENERATED\s+(ALWAYS|BY\s+DEFAULT)\s+AS\s+IDENTITY(\s*\([^)]*\))?", " ", Options);
                string kind = m.Groups[1].Value.ToUpperInvariant();
                return "CREATE " + kind + " " + qualified + rest;
            }
            m = s_createIndex.Match(text);
            if (m.Success && !m.Groups[2].Value.Contains('.'))
            {
                return "CREATE " + m.Groups[1].Value + "INDEX " + Quote(currentDatabase) + "." + m.Groups[2].Value + text.Substring(m.Length);
            }
            return text;
        }
    }
}
