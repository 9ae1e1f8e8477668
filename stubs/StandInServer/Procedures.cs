// Stand-in for the database server, for tests and the example: stored procedures. CREATE/REPLACE PROCEDURE
// keeps a procedure (IN, OUT and INOUT parameters, DYNAMIC RESULT SETS n, a body of SPL), CALL runs its
// body with a plain interpreter over the session's own SQL (DECLARE of variables and of cursors WITH
// RETURN, SET, IF, WHILE, SELECT ... INTO, OPEN/CLOSE, and any other SQL statement, which names the
// variables as :name) and answers with the values of the OUT and INOUT parameters and then the result
// sets the body opened; HELP PROCEDURE describes the parameters, SHOW PROCEDURE gives the text, DROP
// PROCEDURE removes it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Teradata.Client.Provider;

namespace StandIn
{
    internal sealed partial class SqlSession
    {
        private const ushort ActivityHelp = 50, ActivityShow = 49;
        private const ushort ActivityDropProcedure = 103, ActivityCreateProcedure = 104, ActivityCall = 105, ActivityDynamicResultSet = 176;
        private const int MaxCallDepth = 16;
        private const int MaxLoops = 100000;
        // Characters of text in one row of SHOW (at most 3 bytes each, within a row's 64000).
        private const int ShowPieceLength = 20000;

        private int _callDepth;

        private RoutineCatalog Routines => RoutineCatalog.Of(_database);

        /// <summary>
        /// The statements about routines (procedures, macros, external routines): their result, or
        /// null when the statement is not one of them.
        /// </summary>
        private StatementResult RoutineStatement(string statement, string clean, string verb, object[] values)
        {
            switch (verb)
            {
                case "CREATE":
                case "REPLACE":
                    return CreateRoutine(statement.Trim(), verb == "REPLACE");
                case "CALL":
                    return Call(clean, values);
                case "EXEC":
                case "EXECUTE":
                    return ExecuteMacro(clean, values);
                case "HELP":
                    return HelpRoutine(clean);
                case "SHOW":
                    return ShowRoutine(clean);
                case "DROP":
                    return DropRoutine(clean);
                default:
                    return null;
            }
        }

        private StatementResult CreateRoutine(string text, bool replace)
        {
            List<Token> tokens = SqlTokens.Tokenize(text);
            if (tokens.Count < 3)
            {
                return null;
            }
            if (tokens[1].Is("MACRO"))
            {
                return CreateMacro(text, tokens, replace);
            }
            if (!tokens[1].Is("PROCEDURE") && !tokens[1].Is("FUNCTION"))
            {
                return null;
            }
            RoutineKind kind = tokens[1].Is("PROCEDURE") ? RoutineKind.Procedure : RoutineKind.Function;

            int i = 2;
            string database;
            string name = SqlTokens.ReadName(tokens, ref i, CurrentDatabase, out database);
            if (name == null || i >= tokens.Count || !tokens[i].IsSymbol('('))
            {
                throw new DbsException(3706, "Syntax error: expected a name and a parameter list after " + tokens[1].Text.ToUpperInvariant() + ".");
            }
            RequireDatabase(database);
            int close = SqlTokens.Closing(tokens, i);
            if (close < 0)
            {
                throw new DbsException(3706, "Syntax error: the parameter list is not closed.");
            }
            Routine routine = new Routine { Kind = kind, Database = database, Name = name, Text = SaveRoutineText ? text : null };
            foreach (string declaration in SqlTokens.SplitList(text, tokens, i + 1, close))
            {
                routine.Parameters.Add(SqlTokens.Parameter(declaration, kind == RoutineKind.Procedure));
            }
            if (routine.Parameters.Select(p => p.Name).Distinct(StringComparer.OrdinalIgnoreCase).Count() != routine.Parameters.Count)
            {
                throw new DbsException(5526, "SPL1029:E, a parameter name is used twice.");
            }

            // The options after the parameters, up to the body (BEGIN) or the external name.
            for (i = close + 1; i < tokens.Count; i++)
            {
                if (tokens[i].Is("DYNAMIC") && i + 3 < tokens.Count && tokens[i + 1].Is("RESULT") && tokens[i + 2].Is("SETS") && tokens[i + 3].Kind == TokenKind.Number)
                {
                    routine.DynamicResultSets = int.Parse(tokens[i + 3].Text, CultureInfo.InvariantCulture);
                    i += 3;
                }
                else if (tokens[i].Is("EXTERNAL") && i + 2 < tokens.Count && tokens[i + 1].Is("NAME") && tokens[i + 2].Kind == TokenKind.String)
                {
                    ReadExternalFiles(routine, tokens[i + 2].Text, Language(tokens));
                    break;
                }
                else if (tokens[i].Is("BEGIN") && kind == RoutineKind.Procedure)
                {
                    routine.Body = SplParser.Parse(text.Substring(tokens[i].Start));
                    break;
                }
            }
            if (routine.Body == null && routine.Files.Count == 0 && !text.Contains("EXTERNAL", StringComparison.OrdinalIgnoreCase))
            {
                throw new DbsException(3706, "Syntax error: a " + tokens[1].Text.ToUpperInvariant() + " needs a body or an external name.");
            }
            Routines.Add(routine, replace);
            return Ok(kind == RoutineKind.Procedure ? ActivityCreateProcedure : ActivityOther);
        }

        private void RequireDatabase(string database)
        {
            if (!_database.Exists(database))
            {
                throw new DbsException(3802, "Database '" + database + "' does not exist.");
            }
        }

        private Routine FindRoutine(List<Token> tokens, ref int i, RoutineKind kind)
        {
            string database;
            string name = SqlTokens.ReadName(tokens, ref i, CurrentDatabase, out database);
            Routine routine = name == null ? null : Routines.Find(database, name);
            if (routine == null || routine.Kind != kind)
            {
                string qualified = database + "." + name;
                switch (kind)
                {
                    case RoutineKind.Procedure:
                        throw new DbsException(5495, "Stored Procedure \"" + qualified + "\" does not exist.");
                    case RoutineKind.Macro:
                        throw new DbsException(3824, "Macro '" + qualified + "' does not exist.");
                    default:
                        throw new DbsException(5589, "Function \"" + qualified + "\" does not exist.");
                }
            }
            return routine;
        }

        private static RoutineKind? KindOf(Token token)
        {
            if (token.Is("PROCEDURE")) return RoutineKind.Procedure;
            if (token.Is("MACRO")) return RoutineKind.Macro;
            if (token.Is("FUNCTION")) return RoutineKind.Function;
            return null;
        }

        /// <summary>
        /// The routine a statement "VERB PROCEDURE | MACRO | FUNCTION name" names; null when the
        /// statement names no routine kind (DROP TABLE ...), an error when the routine does not exist.
        /// </summary>
        private Routine NamedRoutine(string statement)
        {
            List<Token> tokens = SqlTokens.Tokenize(statement);
            RoutineKind? kind = tokens.Count > 2 ? KindOf(tokens[1]) : null;
            if (kind == null)
            {
                return null;
            }
            int i = 2;
            return FindRoutine(tokens, ref i, kind.Value);
        }

        private StatementResult DropRoutine(string text)
        {
            Routine routine = NamedRoutine(text);
            if (routine == null)
            {
                return null;
            }
            Routines.Remove(routine.Database, routine.Name, routine.Kind);
            return Ok(routine.Kind == RoutineKind.Procedure ? ActivityDropProcedure : ActivityOther);
        }

        /// <summary>
        /// SHOW PROCEDURE | MACRO | FUNCTION name: the text it was created with, then the files it was
        /// given, in rows of up to ShowPieceLength characters.
        /// </summary>
        private StatementResult ShowRoutine(string statement)
        {
            Routine routine = NamedRoutine(statement);
            if (routine == null)
            {
                return null;
            }
            if (routine.Text == null)
            {
                throw new DbsException(5535, "No source text is available for " + routine.Database + "." + routine.Name + ".");
            }
            // One row per piece of text a row can hold: the text first, then each file.
            List<object[]> rows = new List<object[]>();
            foreach (string text in new[] { routine.Text }.Concat(routine.Files.Select(f => _encoding.GetString(f.Content))))
            {
                for (int start = 0; start < text.Length || start == 0; start += ShowPieceLength)
                {
                    rows.Add(new object[] { text.Substring(start, Math.Min(ShowPieceLength, text.Length - start)) });
                }
            }
            int longest = rows.Max(r => ((string)r[0]).Length);
            return new StatementResult
            {
                ActivityType = ActivityShow,
                ActivityCount = (ulong)rows.Count,
                Columns = new List<ResultColumn> { new ResultColumn { Name = "Request Text", Type = new ColumnType(TeraType.VarChar, (ulong)(Math.Max(1, longest) * BytesPerChar)), Nullable = false } },
                Rows = rows,
            };
        }

        #region HELP PROCEDURE

        /// <summary>
        /// HELP PROCEDURE name: one row per parameter (name, type code, nullable, sizes, character
        /// type, parameter type I/O/B), in the columns and types the dictionary gives them.
        /// </summary>
        private StatementResult HelpRoutine(string text)
        {
            List<Token> tokens = SqlTokens.Tokenize(text);
            if (tokens.Count < 3 || !tokens[1].Is("PROCEDURE"))
            {
                return null;
            }
            int i = 2;
            Routine routine = FindRoutine(tokens, ref i, RoutineKind.Procedure);

            string[] names =
            {
                "Parameter Name", "Type", "Comment", "Nullable", "Format", "Title", "Max Length", "Decimal Total Digits",
                "Decimal Fractional Digits", "Range Low", "Range High", "UpperCase", "Table/View?", "Default value", "Char Type",
                "Parameter Type", "UDT Name", "UDT SQL Name", "Parameter Dictionary Name", "Parameter SQL Name", "Parameter Name UEscape",
            };
            ColumnType text30 = new ColumnType(TeraType.VarChar, (ulong)(30 * BytesPerChar));
            ColumnType char1 = new ColumnType(TeraType.Char, 1);
            ColumnType char2 = new ColumnType(TeraType.Char, 2);
            ColumnType smallint = new ColumnType(TeraType.SmallInteger, 2);
            ColumnType integer = new ColumnType(TeraType.Integer, 4);
            ColumnType number = new ColumnType(TeraType.Double, 8);
            ColumnType[] types =
            {
                text30, char2, text30, char1, text30, text30, integer, smallint,
                smallint, number, number, char1, char1, text30, smallint,
                char2, text30, text30, text30, text30, text30,
            };
            List<ResultColumn> columns = names.Select((n, k) => new ResultColumn { Name = n, Type = types[k], Nullable = true }).ToList();

            List<object[]> rows = new List<object[]>();
            foreach (RoutineParameter parameter in routine.Parameters)
            {
                ColumnType type = ColumnType.FromDeclaration(parameter.TypeText, 1) ?? new ColumnType(TeraType.VarChar, 64000);
                bool isText = type.Type == TeraType.Char || type.Type == TeraType.VarChar;
                bool unicode = isText && parameter.TypeText.IndexOf("UNICODE", StringComparison.OrdinalIgnoreCase) >= 0;
                bool isDecimal = type.Type == TeraType.Decimal;
                rows.Add(new object[]
                {
                    parameter.Name,
                    TypeCode(type),
                    null,
                    "Y",
                    null,
                    null,
                    (long)type.MaxLength * (unicode ? 2 : 1),
                    isDecimal ? (object)(long)type.Precision : null,
                    isDecimal ? (object)(long)type.Scale : null,
                    null,
                    null,
                    "N",
                    "P",
                    parameter.DefaultText,
                    isText ? (object)(long)(unicode ? 2 : 1) : null,
                    parameter.Mode == "IN" ? "I" : parameter.Mode == "OUT" ? "O" : "B",
                    null,
                    null,
                    parameter.Name,
                    SqlTranslator.Quote(parameter.Name),
                    null,
                });
            }
            return new StatementResult { ActivityType = ActivityHelp, ActivityCount = (ulong)rows.Count, Columns = columns, Rows = rows };
        }

        #endregion

        #region CALL

        /// <summary>
        /// CALL name(arguments). An argument ? takes the next value of the request's row (or, when the
        /// row holds a value for every argument, the value at the argument's own place, as a row that
        /// also carries the OUT parameters has); another argument of an IN or INOUT parameter is
        /// evaluated; the argument of an OUT parameter only names it. The result holds the OUT and
        /// INOUT values (activity Call), and the result sets the body opened follow it.
        /// </summary>
        private StatementResult Call(string text, object[] values)
        {
            List<Token> tokens = SqlTokens.Tokenize(text);
            int i = 1;
            Routine routine = FindRoutine(tokens, ref i, RoutineKind.Procedure);
            List<string> arguments = new List<string>();
            if (i < tokens.Count && tokens[i].IsSymbol('('))
            {
                int close = SqlTokens.Closing(tokens, i);
                if (close < 0)
                {
                    throw new DbsException(3706, "Syntax error: the argument list of the CALL is not closed.");
                }
                arguments = SqlTokens.SplitList(text, tokens, i + 1, close);
            }
            if (arguments.Count != routine.Parameters.Count)
            {
                throw new DbsException(7627, "The CALL of " + routine.Name + " gives " + arguments.Count + " arguments; the procedure has " + routine.Parameters.Count + " parameters.");
            }
            if (routine.Body == null)
            {
                // A procedure created with EXTERNAL NAME keeps only its files and is refused at
                // CALL with error 7504, whereas the database runs external procedures.
                throw new DbsException(7504, "The external procedure " + routine.Name + " cannot run here.");
            }
            if (_callDepth >= MaxCallDepth)
            {
                throw new DbsException(7830, "Procedures are nested too deep.");
            }

            int markers = arguments.Count(a => a == "?");
            bool byPlace = values.Length == arguments.Count && markers < arguments.Count;
            int next = 0;
            SplFrame frame = new SplFrame();
            for (int k = 0; k < arguments.Count; k++)
            {
                RoutineParameter parameter = routine.Parameters[k];
                object value = null;
                if (arguments[k] == "?")
                {
                    if (!byPlace && next >= values.Length)
                    {
                        throw new DbsException(3939, "There is a mismatch between the number of parameters specified and the number of parameters required.");
                    }
                    value = byPlace ? values[k] : values[next++];
                }
                else if (parameter.IsInput)
                {
                    value = Evaluate(arguments[k], null);
                }
                ColumnType type = ColumnType.FromDeclaration(parameter.TypeText, BytesPerChar);
                frame.Variables[parameter.Name] = new SplVariable { Type = type, Value = parameter.IsInput ? Coerce(value, type) : null };
            }

            _callDepth++;
            try
            {
                Run(routine.Body, frame);
            }
            finally
            {
                _callDepth--;
            }

            StatementResult result = new StatementResult { ActivityType = ActivityCall };
            List<RoutineParameter> outputs = routine.Parameters.Where(p => p.IsOutput).ToList();
            if (outputs.Count > 0)
            {
                object[] row = outputs.Select(p => frame.Variables[p.Name].Value).ToArray();
                List<object[]> rows = new List<object[]> { row };
                result.Columns = new List<ResultColumn>();
                for (int k = 0; k < outputs.Count; k++)
                {
                    ColumnType type = frame.Variables[outputs[k].Name].Type;
                    if (type == null || !type.CanEncode(row[k], _encoding))
                    {
                        type = InferType(rows, k);
                    }
                    result.Columns.Add(new ResultColumn { Name = outputs[k].Name, Type = type, Nullable = true });
                }
                result.Rows = rows;
                result.ActivityCount = 1;
            }
            foreach (StatementResult set in frame.ResultSets.Take(routine.DynamicResultSets))
            {
                _followingResults.Add(set);
            }
            return result;
        }

        #endregion

        #region The interpreter

        private sealed class SplVariable
        {
            public ColumnType Type;
            public object Value;
        }

        private sealed class SplCursor
        {
            public string Select;
            public bool WithReturn;
            public StatementResult Opened;
        }

        /// <summary>The variables, cursors and result sets of one CALL.</summary>
        private sealed class SplFrame
        {
            public readonly Dictionary<string, SplVariable> Variables = new Dictionary<string, SplVariable>(StringComparer.OrdinalIgnoreCase);
            public readonly Dictionary<string, SplCursor> Cursors = new Dictionary<string, SplCursor>(StringComparer.OrdinalIgnoreCase);
            public readonly List<StatementResult> ResultSets = new List<StatementResult>();
        }

        private const RegexOptions SplOptions = RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant;

        private static readonly Regex s_declareCursor = new Regex(
            @"^DECLARE\s+(\w+)\s+(?:(?:NO\s+)?SCROLL\s+)?CURSOR\s+(WITH\s+RETURN(?:\s+ONLY)?(?:\s+TO\s+(?:CALLER|CLIENT))?\s+)?(?:WITHOUT\s+RETURN\s+)?FOR\s+(.+)$", SplOptions);
        private static readonly Regex s_declareVariable = new Regex(@"^DECLARE\s+(\w+(?:\s*,\s*\w+)*)\s+(.+?)(?:\s+DEFAULT\s+(.+))?$", SplOptions);
        private static readonly Regex s_set = new Regex(@"^SET\s+:?(\w+)\s*=\s*(.+)$", SplOptions);
        private static readonly Regex s_openClose = new Regex(@"^(OPEN|CLOSE)\s+(\w+)$", SplOptions);
        private static readonly Regex s_selectInto = new Regex(@"^(?:SELECT|SEL)\s+(.+?)\s+INTO\s+(:?\w+(?:\s*,\s*:?\w+)*)(\s+FROM\b.*)?$", SplOptions);

        private void Run(List<SplNode> nodes, SplFrame frame)
        {
            foreach (SplNode node in nodes)
            {
                switch (node)
                {
                    case SplBlock block:
                        Run(block.Body, frame);
                        break;
                    case SplIf branch:
                        {
                            bool taken = false;
                            foreach (KeyValuePair<string, List<SplNode>> b in branch.Branches)
                            {
                                if (Condition(b.Key, frame))
                                {
                                    Run(b.Value, frame);
                                    taken = true;
                                    break;
                                }
                            }
                            if (!taken && branch.Else != null)
                            {
                                Run(branch.Else, frame);
                            }
                        }
                        break;
                    case SplWhile loop:
                        {
                            int count = 0;
                            while (Condition(loop.Condition, frame))
                            {
                                // This stub caps a WHILE loop at MaxLoops iterations and fails
                                // with error 7547 past that, a limit the database's WHILE
                                // statement does not impose.
                                if (++count > MaxLoops)
                                {
                                    throw new DbsException(7547, "The WHILE loop ran more than " + MaxLoops + " times.");
                                }
                                Run(loop.Body, frame);
                            }
                        }
                        break;
                    case SplStatement statement:
                        RunStatement(statement.Text, frame);
                        break;
                }
            }
        }

        private void RunStatement(string text, SplFrame frame)
        {
            Match m;
            if ((m = s_declareCursor.Match(text)).Success)
            {
                frame.Cursors[m.Groups[1].Value] = new SplCursor { Select = m.Groups[3].Value, WithReturn = m.Groups[2].Success };
                return;
            }
            // DECLARE HANDLER and DECLARE CONDITION fail here with error 5526, although the
            // database accepts condition handlers in a procedure body, so a body that uses them
            // cannot run against this stub.
            if (Regex.IsMatch(text, @"^DECLARE\s+\w+\s+HANDLER\b", SplOptions) || Regex.IsMatch(text, @"^DECLARE\s+\w+\s+CONDITION\b", SplOptions))
            {
                throw new DbsException(5526, "SPL1077:E, condition handlers are not supported here.");
            }
            if ((m = s_declareVariable.Match(text)).Success)
            {
                ColumnType type = ColumnType.FromDeclaration(m.Groups[2].Value, BytesPerChar);
                object initial = m.Groups[3].Success ? Coerce(Evaluate(m.Groups[3].Value, frame), type) : null;
                foreach (string name in m.Groups[1].Value.Split(','))
                {
                    frame.Variables[name.Trim()] = new SplVariable { Type = type, Value = initial };
                }
                return;
            }
            if ((m = s_set.Match(text)).Success && frame.Variables.ContainsKey(m.Groups[1].Value))
            {
                SplVariable variable = frame.Variables[m.Groups[1].Value];
                variable.Value = Coerce(Evaluate(m.Groups[2].Value, frame), variable.Type);
                return;
            }
            if ((m = s_openClose.Match(text)).Success)
            {
                SplCursor cursor;
                if (!frame.Cursors.TryGetValue(m.Groups[2].Value, out cursor))
                {
                    throw new DbsException(5526, "SPL1007:E, cursor " + m.Groups[2].Value + " is not declared.");
                }
                if (m.Groups[1].Value.Equals("OPEN", StringComparison.OrdinalIgnoreCase))
                {
                    cursor.Opened = RunSql(cursor.Select, frame, false);
                    if (cursor.WithReturn)
                    {
                        cursor.Opened.ActivityType = ActivityDynamicResultSet;
                        frame.ResultSets.Add(cursor.Opened);
                    }
                }
                else if (cursor.Opened != null)
                {
                    // A closed cursor is not returned to the caller.
                    frame.ResultSets.Remove(cursor.Opened);
                    cursor.Opened = null;
                }
                return;
            }
            if ((m = s_selectInto.Match(text)).Success)
            {
                string[] targets = m.Groups[2].Value.Split(',').Select(t => t.Trim().TrimStart(':')).ToArray();
                StatementResult selected = RunSql("SELECT " + m.Groups[1].Value + m.Groups[3].Value, frame, false);
                if (selected.Columns == null || selected.Columns.Count != targets.Length)
                {
                    throw new DbsException(3811, "The SELECT INTO gives " + (selected.Columns?.Count ?? 0) + " values for " + targets.Length + " variables.");
                }
                if (selected.Rows.Count > 1)
                {
                    throw new DbsException(7627, "SELECT INTO returned more than one row.");
                }
                if (selected.Rows.Count == 1)
                {
                    for (int k = 0; k < targets.Length; k++)
                    {
                        SplVariable variable = Variable(frame, targets[k]);
                        variable.Value = Coerce(selected.Rows[0][k], variable.Type);
                    }
                }
                return;
            }
            RunSql(text, frame, false);
        }

        private static SplVariable Variable(SplFrame frame, string name)
        {
            SplVariable variable;
            if (!frame.Variables.TryGetValue(name, out variable))
            {
                throw new DbsException(5526, "SPL1046:E, " + name + " is not a parameter or variable.");
            }
            return variable;
        }

        /// <summary>
        /// Runs a statement of the body through the session, each :name of a variable (and, in an
        /// expression, each plain name of one) bound as a parameter.
        /// </summary>
        private StatementResult RunSql(string text, SplFrame frame, bool plainNames)
        {
            List<object> bound = new List<object>();
            string sql = BindVariables(text, frame, plainNames, bound);
            return ExecuteStatement(sql, bound.ToArray());
        }

        private static string BindVariables(string text, SplFrame frame, bool plainNames, List<object> bound)
        {
            if (frame == null)
            {
                return text;
            }
            List<Token> tokens = SqlTokens.Tokenize(text);
            StringBuilder sql = new StringBuilder();
            int copied = 0;
            for (int i = 0; i < tokens.Count; i++)
            {
                Token token = tokens[i];
                SplVariable variable;
                if (token.IsSymbol(':') && i + 1 < tokens.Count && tokens[i + 1].Start == token.End && tokens[i + 1].Kind == TokenKind.Word &&
                    frame.Variables.TryGetValue(tokens[i + 1].Text, out variable))
                {
                    sql.Append(text, copied, token.Start - copied).Append('?');
                    bound.Add(variable.Value);
                    copied = tokens[i + 1].End;
                    i++;
                }
                else if (plainNames && token.Kind == TokenKind.Word && frame.Variables.TryGetValue(token.Text, out variable) &&
                         !(i > 0 && tokens[i - 1].IsSymbol('.')) && !(i + 1 < tokens.Count && (tokens[i + 1].IsSymbol('.') || tokens[i + 1].IsSymbol('('))))
                {
                    sql.Append(text, copied, token.Start - copied).Append('?');
                    bound.Add(variable.Value);
                    copied = token.End;
                }
            }
            sql.Append(text, copied, text.Length - copied);
            return sql.ToString();
        }

        /// <summary>The value of an expression (variables by plain name or :name).</summary>
        private object Evaluate(string expression, SplFrame frame)
        {
            StatementResult result = RunSql("SELECT " + expression, frame, true);
            return result.Rows != null && result.Rows.Count > 0 ? result.Rows[0][0] : null;
        }

        private bool Condition(string condition, SplFrame frame)
        {
            object value = Evaluate("CASE WHEN " + condition + " THEN 1 ELSE 0 END", frame);
            return value is long l && l == 1;
        }

        /// <summary>A value as a variable of the type holds it (integers truncated, decimals rounded, text as text).</summary>
        private static object Coerce(object value, ColumnType type)
        {
            if (value == null || type == null)
            {
                return value;
            }
            switch (type.Type)
            {
                case TeraType.ByteInteger:
                case TeraType.SmallInteger:
                case TeraType.Integer:
                case TeraType.BigInt:
                    return value is long ? value : (object)(long)Math.Truncate(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                case TeraType.Double:
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case TeraType.Decimal:
                    // A DECIMAL with a scale is held here as a double rounded to that scale, not
                    // as an exact decimal as the database holds it, so long fractions can differ
                    // in their last digits.
                    return type.Scale == 0
                        ? (object)(long)Math.Round(Convert.ToDecimal(value, CultureInfo.InvariantCulture))
                        : Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture), type.Scale);
                case TeraType.Char:
                case TeraType.VarChar:
                    return value is double d ? d.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
                default:
                    return value;
            }
        }

        #endregion
    }
}
