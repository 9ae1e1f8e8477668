// Stand-in for the database server, for tests and the example: the types of result columns that SQLite
// computes from expressions and so gives no declared type for. The dictionary queries say what they
// return the way the database types it: CAST(... AS SMALLINT) has the type it names, and a CASE whose
// results are all integer literals has the type of its largest literal (BYTEINT, SMALLINT, INTEGER), as
// literals do. A column of a derived table takes the type of the expression it names there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace StandIn
{
    internal static class DictionaryResultTypes
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Singleline;

        private static readonly Regex s_alias = new Regex(@"^(.*\S)\s+AS\s+(""(?:[^""]|"""")+""|\w+)$|^(.*\S)\s+(""(?:[^""]|"""")+"")$", Options);

        private static readonly Regex s_columnReference = new Regex(@"^(?:(?:""[^""]+""|\w+)\s*\.\s*)?(""(?:[^""]|"""")+""|\w+)$", Options);

        /// <summary>
        /// For each result column of the statement (SQLite's dialect), the SQL type its select-list
        /// expression declares, or null where it declares none; null when the select list can't be
        /// matched to the count columns.
        /// </summary>
        public static string[] Declared(string sql, int count)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return null;
            }
            List<string> items = SelectList(sql, 0, sql.Length);
            if (items == null || items.Count != count)
            {
                return null;
            }

            // The named expressions of every nested select list (derived tables), for the outer
            // column references.
            Dictionary<string, string> named = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < sql.Length; i++)
            {
                i = SkipQuoted(sql, i);
                if (i < sql.Length && sql[i] == '(')
                {
                    int close = Closing(sql, i);
                    if (close > i && Regex.IsMatch(sql.Substring(i + 1, Math.Min(12, close - i - 1)), @"^\s*SELECT\b", Options))
                    {
                        foreach (string item in SelectList(sql, i + 1, close) ?? new List<string>())
                        {
                            Match a = s_alias.Match(item.Trim());
                            if (a.Success)
                            {
                                string name = SqlTranslator.Unquote(a.Groups[2].Success ? a.Groups[2].Value : a.Groups[4].Value);
                                string type = Hint(a.Groups[1].Success ? a.Groups[1].Value : a.Groups[3].Value, null);
                                if (type != null && !named.ContainsKey(name))
                                {
                                    named[name] = type;
                                }
                            }
                        }
                    }
                }
            }

            string[] declared = new string[count];
            for (int i = 0; i < count; i++)
            {
                string item = items[i].Trim();
                Match a = s_alias.Match(item);
                declared[i] = Hint(a.Success ? (a.Groups[1].Success ? a.Groups[1].Value : a.Groups[3].Value) : item, named);
            }
            return declared;
        }

        /// <summary>The declared type of one expression, or null.</summary>
        private static string Hint(string expression, Dictionary<string, string> named)
        {
            string e = StripParentheses(expression.Trim());
            Match cast = Regex.Match(e, @"^CAST\s*\(", Options);
            if (cast.Success && Closing(e, cast.Length - 1) == e.Length - 1)
            {
                string inside = e.Substring(cast.Length, e.Length - cast.Length - 1);
                int depth = 0;
                int asAt = -1;
                for (int i = 0; i < inside.Length; i++)
                {
                    i = SkipQuoted(inside, i);
                    if (i >= inside.Length) break;
                    char c = inside[i];
                    if (c == '(') depth++;
                    else if (c == ')') depth--;
                    else if (depth == 0 && Regex.IsMatch(inside.Substring(i), @"^\sAS\s", Options))
                    {
                        asAt = i;
                    }
                }
                return asAt < 0 ? null : inside.Substring(asAt + 4).Trim();
            }
            if (Regex.IsMatch(e, @"^CASE\b.*\bEND$", Options))
            {
                int branches = Regex.Matches(e, @"\b(THEN|ELSE)\b", Options).Count;
                MatchCollection literals = Regex.Matches(e, @"\b(?:THEN|ELSE)\s+\(?\s*(-?\d+)\s*\)?\s*(?=\b(?:WHEN|ELSE|END)\b)", Options);
                if (branches > 0 && literals.Count == branches && !Regex.IsMatch(e, @"\bCASE\b.*\bCASE\b", Options))
                {
                    long max = 0;
                    foreach (Match m in literals)
                    {
                        long value;
                        if (!long.TryParse(m.Groups[1].Value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value))
                        {
                            return null;
                        }
                        max = Math.Max(max, value < 0 ? -value - 1 : value);
                    }
                    return max <= sbyte.MaxValue ? "BYTEINT" : max <= short.MaxValue ? "SMALLINT" : max <= int.MaxValue ? "INTEGER" : "BIGINT";
                }
                return null;
            }
            Match reference = s_columnReference.Match(e);
            string type;
            if (named != null && reference.Success && named.TryGetValue(SqlTranslator.Unquote(reference.Groups[1].Value), out type))
            {
                return type;
            }
            return null;
        }

        private static string StripParentheses(string e)
        {
            while (e.Length > 1 && e[0] == '(' && Closing(e, 0) == e.Length - 1)
            {
                e = e.Substring(1, e.Length - 2).Trim();
            }
            return e;
        }

        /// <summary>
        /// The items of the first select list at the top level of text[start, end): between SELECT
        /// (after DISTINCT) and the FROM at the same level.
        /// </summary>
        private static List<string> SelectList(string text, int start, int end)
        {
            int depth = 0;
            int listStart = -1;
            int listEnd = end;
            for (int i = start; i < end; i++)
            {
                i = SkipQuoted(text, i);
                if (i >= end) break;
                char c = text[i];
                if (c == '(') { depth++; continue; }
                if (c == ')') { depth--; continue; }
                if (depth != 0 || !char.IsLetter(c) || (i > 0 && (char.IsLetterOrDigit(text[i - 1]) || text[i - 1] == '_' || text[i - 1] == '.')))
                {
                    continue;
                }
                string rest = text.Substring(i, Math.Min(16, end - i));
                Match m;
                if (listStart < 0 && (m = Regex.Match(rest, @"^SELECT\s+(?:DISTINCT\s+|ALL\s+)?", Options)).Success)
                {
                    listStart = i + m.Length;
                    i += m.Length - 1;
                }
                else if (listStart >= 0 && Regex.IsMatch(rest, @"^FROM\b", Options))
                {
                    listEnd = i;
                    break;
                }
            }
            if (listStart < 0)
            {
                return null;
            }
            return DictionaryObjects.SplitTopLevel(text.Substring(listStart, listEnd - listStart), ',');
        }

        /// <summary>When a quoted string or name starts at i, the index of its closing quote; otherwise i.</summary>
        private static int SkipQuoted(string text, int i)
        {
            if (i < text.Length && (text[i] == '\'' || text[i] == '"'))
            {
                char q = text[i];
                int j = i + 1;
                while (j < text.Length)
                {
                    if (text[j] == q)
                    {
                        if (j + 1 < text.Length && text[j + 1] == q)
                        {
                            j += 2;
                            continue;
                        }
                        return j;
                    }
                    j++;
                }
                return text.Length;
            }
            return i;
        }

        /// <summary>The index of the parenthesis closing the one at open; -1 when none does.</summary>
        private static int Closing(string text, int open)
        {
            int depth = 0;
            for (int i = open; i < text.Length; i++)
            {
                i = SkipQuoted(text, i);
                if (i >= text.Length) break;
                if (text[i] == '(') depth++;
                else if (text[i] == ')' && --depth == 0) return i;
            }
            return -1;
        }
    }
}
