// Stand-in for the database server, for tests and the example: the routines a database holds besides its
// tables (stored procedures, macros, external functions and procedures) and the reading of their text: a
// tokenizer over SQL text, and the parser of a stored procedure's body (SPL blocks, IF, WHILE, statements).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace StandIn
{
    internal enum RoutineKind
    {
        Procedure,
        Macro,
        Function,
    }

    /// <summary>A parameter of a procedure or macro: its mode (IN, OUT, INOUT), name and declared type.</summary>
    internal sealed class RoutineParameter
    {
        public string Mode = "IN";
        public string Name;
        public string TypeText;
        public string DefaultText;

        public bool IsOutput => Mode != "IN";

        public bool IsInput => Mode != "OUT";
    }

    /// <summary>A file a client sent for an external routine (EXTERNAL NAME 'CS!...').</summary>
    internal sealed class RoutineFile
    {
        public int FileType;
        public string Name;
        public byte[] Content;
    }

    /// <summary>One procedure, macro or external routine of a database.</summary>
    internal sealed class Routine
    {
        public RoutineKind Kind;
        public string Database;
        public string Name;
        /// <summary>The CREATE text as the client sent it; null when the client asked not to keep it.</summary>
        public string Text;
        public List<RoutineParameter> Parameters = new List<RoutineParameter>();
        /// <summary>The body of a stored procedure written in SPL.</summary>
        public List<SplNode> Body;
        /// <summary>The statements of a macro.</summary>
        public List<string> Statements;
        public int DynamicResultSets;
        /// <summary>The files of an external routine, in the order its EXTERNAL NAME lists them.</summary>
        public List<RoutineFile> Files = new List<RoutineFile>();

        public bool IsExternal => Body == null && Kind != RoutineKind.Macro;
    }

    /// <summary>
    /// The routines of one server, shared by all its sessions (kept beside the server's databases, for
    /// as long as they live), by database and name.
    /// </summary>
    internal sealed class RoutineCatalog
    {
        private static readonly ConditionalWeakTable<SqlDatabase, RoutineCatalog> s_catalogs = new ConditionalWeakTable<SqlDatabase, RoutineCatalog>();
        private readonly Dictionary<string, Routine> _routines = new Dictionary<string, Routine>(StringComparer.OrdinalIgnoreCase);

        public static RoutineCatalog Of(SqlDatabase database)
        {
            return s_catalogs.GetValue(database, d => new RoutineCatalog());
        }

        private static string Key(string database, string name)
        {
            return database + "\u0001" + name;
        }

        public Routine Find(string database, string name)
        {
            lock (_routines)
            {
                Routine routine;
                return _routines.TryGetValue(Key(database, name), out routine) ? routine : null;
            }
        }

        /// <summary>Adds a routine; with replace, one of the same kind and name is replaced.</summary>
        public void Add(Routine routine, bool replace)
        {
            lock (_routines)
            {
                Routine existing;
                string key = Key(routine.Database, routine.Name);
                if (_routines.TryGetValue(key, out existing) && (!replace || existing.Kind != routine.Kind))
                {
                    throw new DbsException(5612, "An object named " + routine.Database + "." + routine.Name + " already exists.");
                }
                _routines[key] = routine;
            }
        }

        /// <summary>Every routine of the server (for the dictionary views).</summary>
        public List<Routine> All()
        {
            lock (_routines)
            {
                return _routines.Values.ToList();
            }
        }

        public bool Remove(string database, string name, RoutineKind kind)
        {
            lock (_routines)
            {
                Routine existing;
                string key = Key(database, name);
                return _routines.TryGetValue(key, out existing) && existing.Kind == kind && _routines.Remove(key);
            }
        }
    }

    internal enum TokenKind
    {
        Word,
        Number,
        String,
        Name,
        Symbol,
    }

    /// <summary>One token of SQL text and where it stands in the text.</summary>
    internal struct Token
    {
        public TokenKind Kind;
        public string Text;
        public int Start;
        public int End;

        public bool Is(string word)
        {
            return Kind == TokenKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsSymbol(char symbol)
        {
            return Kind == TokenKind.Symbol && Text[0] == symbol;
        }

        /// <summary>A name as written: a word, or a quoted name without its quotes.</summary>
        public string NameText => Kind == TokenKind.Name ? SqlTranslator.Unquote(Text) : Text;
    }

    internal static class SqlTokens
    {
        /// <summary>Splits SQL text into words, numbers, quoted strings, quoted names and symbols; comments are left out.</summary>
        public static List<Token> Tokenize(string text)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                char next = i + 1 < text.Length ? text[i + 1] : '\0';
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                if (c == '-' && next == '-')
                {
                    int end = text.IndexOf('\n', i);
                    i = end < 0 ? text.Length : end + 1;
                    continue;
                }
                if (c == '/' && next == '*')
                {
                    int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? text.Length : end + 2;
                    continue;
                }
                int start = i;
                TokenKind kind;
                if (c == '\'' || c == '"')
                {
                    i++;
                    while (i < text.Length)
                    {
                        if (text[i] == c)
                        {
                            if (i + 1 < text.Length && text[i + 1] == c)
                            {
                                i += 2;
                                continue;
                            }
                            i++;
                            break;
                        }
                        i++;
                    }
                    kind = c == '\'' ? TokenKind.String : TokenKind.Name;
                }
                else if (char.IsLetter(c) || c == '_' || c == '$' || c == '#')
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '$' || text[i] == '#'))
                    {
                        i++;
                    }
                    kind = TokenKind.Word;
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(next)))
                {
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
                    {
                        i++;
                    }
                    if (i < text.Length && (text[i] == 'E' || text[i] == 'e'))
                    {
                        int e = i + 1;
                        if (e < text.Length && (text[e] == '+' || text[e] == '-'))
                        {
                            e++;
                        }
                        if (e < text.Length && char.IsDigit(text[e]))
                        {
                            i = e;
                            while (i < text.Length && char.IsDigit(text[i]))
                            {
                                i++;
                            }
                        }
                    }
                    kind = TokenKind.Number;
                }
                else
                {
                    i++;
                    kind = TokenKind.Symbol;
                }
                tokens.Add(new Token { Kind = kind, Text = text.Substring(start, i - start), Start = start, End = i });
            }
            return tokens;
        }

        /// <summary>
        /// The index of the parenthesis that closes the one at open; -1 when it is not closed.
        /// </summary>
        public static int Closing(List<Token> tokens, int open)
        {
            int depth = 0;
            for (int i = open; i < tokens.Count; i++)
            {
                if (tokens[i].IsSymbol('('))
                {
                    depth++;
                }
                else if (tokens[i].IsSymbol(')') && --depth == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The text of tokens [from, to) split at the commas outside parentheses, each part trimmed;
        /// no tokens give no parts.
        /// </summary>
        public static List<string> SplitList(string text, List<Token> tokens, int from, int to)
        {
            List<string> parts = new List<string>();
            if (from >= to)
            {
                return parts;
            }
            int depth = 0;
            int start = tokens[from].Start;
            for (int i = from; i < to; i++)
            {
                if (tokens[i].IsSymbol('('))
                {
                    depth++;
                }
                else if (tokens[i].IsSymbol(')'))
                {
                    depth--;
                }
                else if (tokens[i].IsSymbol(',') && depth == 0)
                {
                    parts.Add(text.Substring(start, tokens[i].Start - start).Trim());
                    start = tokens[i].End;
                }
            }
            parts.Add(text.Substring(start, tokens[to - 1].End - start).Trim());
            return parts;
        }

        /// <summary>
        /// Reads a name, plain or qualified by its database ("db"."name", db.name), at index i and
        /// moves i past it; null when no name stands there.
        /// </summary>
        public static string ReadName(List<Token> tokens, ref int i, string currentDatabase, out string database)
        {
            database = currentDatabase;
            if (i >= tokens.Count || (tokens[i].Kind != TokenKind.Word && tokens[i].Kind != TokenKind.Name))
            {
                return null;
            }
            string name = tokens[i].NameText;
            i++;
            if (i + 1 < tokens.Count && tokens[i].IsSymbol('.') && (tokens[i + 1].Kind == TokenKind.Word || tokens[i + 1].Kind == TokenKind.Name))
            {
                database = name;
                name = tokens[i + 1].NameText;
                i += 2;
            }
            return name;
        }

        /// <summary>A routine parameter from its declaration: [IN|OUT|INOUT] name type [DEFAULT value].</summary>
        public static RoutineParameter Parameter(string declaration, bool withMode)
        {
            List<Token> tokens = Tokenize(declaration);
            int i = 0;
            RoutineParameter parameter = new RoutineParameter();
            if (withMode && tokens.Count > 2 && (tokens[0].Is("IN") || tokens[0].Is("OUT") || tokens[0].Is("INOUT")))
            {
                parameter.Mode = tokens[0].Text.ToUpperInvariant();
                i++;
            }
            if (i >= tokens.Count - 1)
            {
                throw new DbsException(3706, "Syntax error: a parameter needs a name and a type: " + declaration + ".");
            }
            parameter.Name = tokens[i].NameText;
            i++;
            int typeEnd = tokens.Count;
            for (int k = i; k < tokens.Count; k++)
            {
                if (tokens[k].Is("DEFAULT"))
                {
                    parameter.DefaultText = declaration.Substring(tokens[k].End).Trim();
                    typeEnd = k;
                    break;
                }
                if (tokens[k].Is("FORMAT") || tokens[k].Is("TITLE"))
                {
                    typeEnd = k;
                    break;
                }
            }
            parameter.TypeText = declaration.Substring(tokens[i].Start, tokens[typeEnd - 1].End - tokens[i].Start);
            return parameter;
        }
    }

    /// <summary>A piece of a stored procedure's body.</summary>
    internal abstract class SplNode
    {
    }

    /// <summary>A simple statement: DECLARE, SET, OPEN, CLOSE, SELECT ... INTO, CALL or any SQL statement.</summary>
    internal sealed class SplStatement : SplNode
    {
        public string Text;
    }

    /// <summary>BEGIN ... END.</summary>
    internal sealed class SplBlock : SplNode
    {
        public List<SplNode> Body;
    }

    /// <summary>IF c THEN ... [ELSEIF c THEN ...] [ELSE ...] END IF.</summary>
    internal sealed class SplIf : SplNode
    {
        public List<KeyValuePair<string, List<SplNode>>> Branches = new List<KeyValuePair<string, List<SplNode>>>();
        public List<SplNode> Else;
    }

    /// <summary>WHILE c DO ... END WHILE.</summary>
    internal sealed class SplWhile : SplNode
    {
        public string Condition;
        public List<SplNode> Body;
    }

    /// <summary>Reads the body of a stored procedure (from its BEGIN) into nodes.</summary>
    internal sealed class SplParser
    {
        private readonly string _text;
        private readonly List<Token> _tokens;
        private int _i;

        private SplParser(string text)
        {
            _text = text;
            _tokens = SqlTokens.Tokenize(text);
        }

        public static List<SplNode> Parse(string text)
        {
            SplParser parser = new SplParser(text);
            List<SplNode> nodes = parser.Block();
            if (parser._i < parser._tokens.Count)
            {
                throw parser.Error("unexpected " + parser._tokens[parser._i].Text);
            }
            return nodes;
        }

        private DbsException Error(string message)
        {
            return new DbsException(5526, "SPL1027:E, " + message + ".");
        }

        private bool At(string word)
        {
            return _i < _tokens.Count && _tokens[_i].Is(word);
        }

        private void Expect(string word)
        {
            if (!At(word))
            {
                throw Error("expected " + word + (_i < _tokens.Count ? " before " + _tokens[_i].Text : " at the end"));
            }
            _i++;
        }

        /// <summary>Statements until one of the stop words (left unread) or the end.</summary>
        private List<SplNode> Block(params string[] stops)
        {
            List<SplNode> nodes = new List<SplNode>();
            while (_i < _tokens.Count)
            {
                if (_tokens[_i].IsSymbol(';'))
                {
                    _i++;
                    continue;
                }
                if (stops.Any(At))
                {
                    break;
                }
                nodes.Add(Statement());
            }
            return nodes;
        }

        /// <summary>The end of a compound statement: an optional label and semicolon.</summary>
        private void EndOfCompound()
        {
            if (_i < _tokens.Count && _tokens[_i].Kind == TokenKind.Word && !(_i + 1 < _tokens.Count && _tokens[_i + 1].IsSymbol(':')) && !IsStatementStart(_tokens[_i]))
            {
                _i++;
            }
            if (_i < _tokens.Count && _tokens[_i].IsSymbol(';'))
            {
                _i++;
            }
        }

        private static bool IsStatementStart(Token token)
        {
            return new[] { "BEGIN", "IF", "WHILE", "SET", "DECLARE", "OPEN", "CLOSE", "SELECT", "SEL", "INSERT", "INS", "UPDATE", "UPD", "DELETE", "DEL", "CALL", "END", "ELSE", "ELSEIF" }.Any(token.Is);
        }

        private SplNode Statement()
        {
            // A label (name:) in front of a compound statement.
            if (_i + 2 < _tokens.Count && _tokens[_i].Kind == TokenKind.Word && _tokens[_i + 1].IsSymbol(':') &&
                (_tokens[_i + 2].Is("BEGIN") || _tokens[_i + 2].Is("WHILE")))
            {
                _i += 2;
            }
            if (At("BEGIN") && !(_i + 1 < _tokens.Count && (_tokens[_i + 1].Is("TRANSACTION") || _tokens[_i + 1].Is("TRAN"))))
            {
                _i++;
                List<SplNode> body = Block("END");
                Expect("END");
                EndOfCompound();
                return new SplBlock { Body = body };
            }
            if (At("IF"))
            {
                _i++;
                SplIf node = new SplIf();
                string condition = Until("THEN");
                node.Branches.Add(new KeyValuePair<string, List<SplNode>>(condition, Block("ELSEIF", "ELSE", "END")));
                while (At("ELSEIF"))
                {
                    _i++;
                    condition = Until("THEN");
                    node.Branches.Add(new KeyValuePair<string, List<SplNode>>(condition, Block("ELSEIF", "ELSE", "END")));
                }
                if (At("ELSE"))
                {
                    _i++;
                    node.Else = Block("END");
                }
                Expect("END");
                Expect("IF");
                EndOfCompound();
                return node;
            }
            if (At("WHILE"))
            {
                _i++;
                SplWhile node = new SplWhile { Condition = Until("DO") };
                node.Body = Block("END");
                Expect("END");
                Expect("WHILE");
                EndOfCompound();
                return node;
            }

            // A simple statement: to the semicolon outside parentheses and CASE ... END.
            int start = _tokens[_i].Start;
            int end = start;
            int depth = 0;
            int cases = 0;
            while (_i < _tokens.Count)
            {
                Token token = _tokens[_i];
                if (token.IsSymbol(';') && depth == 0 && cases == 0)
                {
                    break;
                }
                if (depth == 0 && cases == 0 && (token.Is("END") || token.Is("ELSE") || token.Is("ELSEIF")) && end > start)
                {
                    // A statement left without its semicolon before the end of its block.
                    break;
                }
                if (token.IsSymbol('('))
                {
                    depth++;
                }
                else if (token.IsSymbol(')'))
                {
                    depth--;
                }
                else if (token.Is("CASE"))
                {
                    cases++;
                }
                else if (token.Is("END") && cases > 0)
                {
                    cases--;
                }
                end = token.End;
                _i++;
            }
            return new SplStatement { Text = _text.Substring(start, end - start) };
        }

        /// <summary>The text up to the word (outside parentheses), which is read too.</summary>
        private string Until(string word)
        {
            if (_i >= _tokens.Count)
            {
                throw Error("expected a condition");
            }
            int start = _tokens[_i].Start;
            int depth = 0;
            while (_i < _tokens.Count && !(depth == 0 && _tokens[_i].Is(word)))
            {
                if (_tokens[_i].IsSymbol('('))
                {
                    depth++;
                }
                else if (_tokens[_i].IsSymbol(')'))
                {
                    depth--;
                }
                _i++;
            }
            if (_i >= _tokens.Count)
            {
                throw Error("expected " + word);
            }
            string condition = _text.Substring(start, _tokens[_i].Start - start).Trim();
            _i++;
            return condition;
        }
    }
}
