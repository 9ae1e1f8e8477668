// Stand-in for the database server, for tests and the example: macros. CREATE/REPLACE MACRO name
// [(parameters)] AS (statements;) keeps the statements; EXEC name[(arguments)] runs them in order, each
// :parameter bound to its argument (by position, or by name as name = value), and answers with one
// result per statement; SHOW MACRO and DROP MACRO work on the text the client sent.
using System;
using System.Collections.Generic;
using System.Linq;
using Teradata.Client.Provider;

namespace StandIn
{
    internal sealed partial class SqlSession
    {
        private StatementResult CreateMacro(string text, List<Token> tokens, bool replace)
        {
            int i = 2;
            string database;
            string name = SqlTokens.ReadName(tokens, ref i, CurrentDatabase, out database);
            if (name == null)
            {
                throw new DbsException(3706, "Syntax error: expected a name after MACRO.");
            }
            RequireDatabase(database);
            Routine macro = new Routine { Kind = RoutineKind.Macro, Database = database, Name = name, Text = text, Statements = new List<string>() };
            if (i < tokens.Count && tokens[i].IsSymbol('('))
            {
                int close = SqlTokens.Closing(tokens, i);
                if (close < 0)
                {
                    throw new DbsException(3706, "Syntax error: the parameter list of the macro is not closed.");
                }
                foreach (string declaration in SqlTokens.SplitList(text, tokens, i + 1, close))
                {
                    macro.Parameters.Add(SqlTokens.Parameter(declaration, false));
                }
                i = close + 1;
            }
            if (i + 1 >= tokens.Count || !tokens[i].Is("AS") || !tokens[i + 1].IsSymbol('('))
            {
                throw new DbsException(3706, "Syntax error: expected AS ( after the macro's name.");
            }
            int end = SqlTokens.Closing(tokens, i + 1);
            if (end < 0)
            {
                throw new DbsException(3706, "Syntax error: the body of the macro is not closed.");
            }

            // The statements of the body, split at the semicolons outside parentheses.
            int depth = 0;
            int start = tokens[i + 1].End;
            for (int k = i + 2; k <= end; k++)
            {
                if (tokens[k].IsSymbol('('))
                {
                    depth++;
                }
                else if (tokens[k].IsSymbol(')') && k < end)
                {
                    depth--;
                }
                else if ((tokens[k].IsSymbol(';') && depth == 0) || k == end)
                {
                    string statement = text.Substring(start, tokens[k].Start - start).Trim();
                    if (statement.Length > 0)
                    {
                        macro.Statements.Add(statement);
                    }
                    start = tokens[k].End;
                }
            }
            Routines.Add(macro, replace);
            return Ok(ActivityOther);
        }

        /// <summary>
        /// EXEC name[(arguments)]: the arguments by position or as name = value (? takes the next
        /// value of the request's row), a parameter left out takes its DEFAULT or NULL; the result of
        /// the first statement is the EXEC's, the others follow it.
        /// </summary>
        private StatementResult ExecuteMacro(string text, object[] values)
        {
            List<Token> tokens = SqlTokens.Tokenize(text);
            int i = 1;
            Routine macro = FindRoutine(tokens, ref i, RoutineKind.Macro);
            Dictionary<string, string> byName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            List<string> byPosition = new List<string>();
            if (i < tokens.Count && tokens[i].IsSymbol('('))
            {
                int close = SqlTokens.Closing(tokens, i);
                if (close < 0)
                {
                    throw new DbsException(3706, "Syntax error: the argument list of the EXEC is not closed.");
                }
                foreach (string argument in SqlTokens.SplitList(text, tokens, i + 1, close))
                {
                    List<Token> parts = SqlTokens.Tokenize(argument);
                    if (parts.Count > 2 && parts[0].Kind == TokenKind.Word && parts[1].IsSymbol('=') && macro.Parameters.Any(p => p.Name.Equals(parts[0].Text, StringComparison.OrdinalIgnoreCase)))
                    {
                        byName[parts[0].Text] = argument.Substring(parts[2].Start).Trim();
                    }
                    else
                    {
                        byPosition.Add(argument);
                    }
                }
            }
            if (byPosition.Count > macro.Parameters.Count)
            {
                throw new DbsException(3818, "The EXEC of " + macro.Name + " gives " + byPosition.Count + " arguments; the macro has " + macro.Parameters.Count + " parameters.");
            }

            SplFrame frame = new SplFrame();
            int next = 0;
            for (int k = 0; k < macro.Parameters.Count; k++)
            {
                RoutineParameter parameter = macro.Parameters[k];
                string argument;
                if (k < byPosition.Count)
                {
                    argument = byPosition[k];
                }
                else if (!byName.TryGetValue(parameter.Name, out argument))
                {
                    argument = parameter.DefaultText;
                }
                object value = null;
                if (argument == "?")
                {
                    if (next >= values.Length)
                    {
                        throw new DbsException(3939, "There is a mismatch between the number of parameters specified and the number of parameters required.");
                    }
                    value = values[next++];
                }
                else if (!string.IsNullOrEmpty(argument))
                {
                    value = Evaluate(argument, null);
                }
                ColumnType type = ColumnType.FromDeclaration(parameter.TypeText, BytesPerChar);
                frame.Variables[parameter.Name] = new SplVariable { Type = type, Value = Coerce(value, type) };
            }

            if (_callDepth >= MaxCallDepth)
            {
                throw new DbsException(7830, "Macros are nested too deep.");
            }
            List<StatementResult> results = new List<StatementResult>();
            _callDepth++;
            try
            {
                foreach (string statement in macro.Statements)
                {
                    results.Add(RunSql(statement, frame, false));
                    results.AddRange(TakeFollowingResults());
                }
            }
            finally
            {
                _callDepth--;
            }
            if (results.Count == 0)
            {
                return Ok(ActivityOther);
            }
            _followingResults.AddRange(results.Skip(1));
            return results[0];
        }
    }
}
