// Stand-in for the database server, for tests and the example: the parts of running a request that batches,
// routines and parameter arrays need: the split of a request whose statements hold semicolons (a stored
// procedure's body, a macro's), the values a CALL takes from its row, and the results a statement adds
// after its own (a procedure's dynamic result sets, the further statements of a macro).
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandIn
{
    internal sealed partial class SqlSession
    {
        // Results the last statement gave after its own, in the order they go to the client.
        private readonly List<StatementResult> _followingResults = new List<StatementResult>();

        /// <summary>The results the last statement gave after its own; the list is emptied.</summary>
        private List<StatementResult> TakeFollowingResults()
        {
            List<StatementResult> results = new List<StatementResult>(_followingResults);
            _followingResults.Clear();
            return results;
        }

        /// <summary>
        /// The statements of a request. CREATE/REPLACE PROCEDURE is the only statement of its request
        /// (its body holds semicolons); a macro's body stands in parentheses, so its request is split
        /// at the semicolons outside them. Any other request is split as SqlTranslator does.
        /// </summary>
        private static List<string> SplitRequest(string requestText)
        {
            List<Token> tokens = SqlTokens.Tokenize(requestText);
            bool create = tokens.Count > 2 && (tokens[0].Is("CREATE") || tokens[0].Is("REPLACE"));
            if (create && tokens[1].Is("PROCEDURE") && tokens.Any(t => t.Is("BEGIN")))
            {
                return new List<string> { requestText.Trim() };
            }
            if (!create || !tokens[1].Is("MACRO"))
            {
                return SqlTranslator.SplitStatements(requestText);
            }
            List<string> statements = new List<string>();
            int depth = 0;
            int start = 0;
            foreach (Token token in tokens)
            {
                if (token.IsSymbol('('))
                {
                    depth++;
                }
                else if (token.IsSymbol(')'))
                {
                    depth--;
                }
                else if (token.IsSymbol(';') && depth == 0)
                {
                    SqlTranslator.AddStatement(statements, requestText.Substring(start, token.Start - start));
                    start = token.End;
                }
            }
            SqlTranslator.AddStatement(statements, requestText.Substring(start));
            return statements;
        }

        /// <summary>
        /// The values of a row a statement takes: as many as it has markers, from next on; a CALL
        /// that is the request's only statement takes the whole row, which holds a value for each
        /// parameter of the procedure, OUT ones included.
        /// </summary>
        private static object[] StatementValues(List<string> statements, string statement, object[] row, int next, int count)
        {
            if (statements.Count == 1 && SqlTranslator.FirstWord(statement) == "CALL")
            {
                return row;
            }
            return row.Skip(next).Take(count).ToArray();
        }
    }
}
