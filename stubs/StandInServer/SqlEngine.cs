// Stand-in for the database server, for tests and the example: runs the SQL of the requests on SQLite.
// One server has one set of database files in a temporary folder, shared by all its sessions; each
// database of the server (one per user, plus those made with CREATE DATABASE) is a SQLite file attached
// under its name, and the dictionary views are temporary views over SQLite's own catalog.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Teradata.Client.Provider;

namespace StandIn
{
    /// <summary>A column of a result: its names and its wire type.</summary>
    internal sealed class ResultColumn
    {
        public string Name;
        public string BaseColumn;
        public string Table;
        public string Database;
        public ColumnType Type;
        public bool Nullable = true;
        // Part of the table's primary key, as the table's definition says.
        public bool IsKey;
        public bool IsExpression => BaseColumn == null;
    }

    /// <summary>What one statement gave: an error, or an activity with a count and maybe rows.</summary>
    internal sealed class StatementResult
    {
        public int ErrorCode;
        public string ErrorMessage;
        public ushort ActivityType;
        public ulong ActivityCount;
        public List<ResultColumn> Columns;
        public List<object[]> Rows;
        // The statement a failure names, when it is not the result's place in the list.
        public ushort StatementNo;

        public bool Failed => ErrorCode != 0;

        public static StatementResult Error(int code, string message)
        {
            return new StatementResult { ErrorCode = code, ErrorMessage = message };
        }
    }

    /// <summary>An error of the database, with the code a client sees.</summary>
    internal sealed class DbsException : Exception
    {
        public DbsException(int code, string message) : base(message)
        {
            Code = code;
        }

        public int Code { get; }
    }

    /// <summary>The databases of one server.</summary>
    internal sealed class SqlDatabase : IDisposable
    {
        private readonly string _folder;
        private readonly ConcurrentDictionary<string, string> _databases = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly object _createLock = new object();

        public SqlDatabase(IEnumerable<string> initialDatabases)
        {
            _folder = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            foreach (string name in initialDatabases)
            {
                CreateDatabase(name);
            }
        }

        public ICollection<string> DatabaseNames => _databases.Keys;

        public bool Exists(string name)
        {
            return _databases.ContainsKey(name);
        }

        public string FileOf(string name)
        {
            string file;
            return _databases.TryGetValue(name, out file) ? file : null;
        }

        /// <summary>Adds a database: a new SQLite file in write-ahead-log mode.</summary>
        public void CreateDatabase(string name)
        {
            lock (_createLock)
            {
                if (_databases.ContainsKey(name))
                {
                    throw new DbsException(5612, "User, database, role, or zone " + name + " already exists.");
                }
                string file = Path.Combine(_folder, _databases.Count.ToString(CultureInfo.InvariantCulture) + "-" + Sanitize(name) + ".db");
                using (SqliteConnection connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString()))
                {
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = "PRAGMA journal_mode=WAL";
                        command.ExecuteNonQuery();
                    }
                }
                _databases[name] = file;
            }
        }

        public void DropDatabase(string name)
        {
            string file;
            if (!_databases.TryRemove(name, out file))
            {
                throw new DbsException(3802, "Database '" + name + "' does not exist.");
            }
        }

        private static string Sanitize(string name)
        {
            StringBuilder s = new StringBuilder();
            foreach (char c in name)
            {
                s.Append(char.IsLetterOrDigit(c) ? c : '_');
            }
            return s.ToString();
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            try
            {
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }

    /// <summary>
    /// The SQL side of one session: its own SQLite connection with the server's databases attached
    /// (the current database first, so unqualified names find its tables), the transaction state, and
    /// the session values (user, session number, current database).
    /// </summary>
    internal sealed partial class SqlSession : IDisposable
    {
        // Activity types of the success parcel (PclSuccess.ActivityTypes where it names them).
        private const ushort ActivitySelect = 1, ActivityInsert = 2, ActivityUpdate = 3, ActivityDelete = 5;
        private const ushort ActivityOther = 0;

        private readonly SqlDatabase _database;
        private readonly SqliteConnection _connection;
        private readonly List<string> _attached = new List<string>();
        private readonly bool _ansi;
        private readonly Encoding _encoding;
        private bool _explicitTransaction;
        private bool _implicitTransaction;
        private string _queryBand;

        public SqlSession(SqlDatabase database, string user, uint sessionNumber, bool ansi, Encoding encoding)
        {
            _database = database;
            User = user;
            SessionNumber = sessionNumber;
            _ansi = ansi;
            _encoding = encoding;
            CurrentDatabase = database.Exists(user) ? user : database.DatabaseNames.FirstOrDefault();
            _connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = ":memory:", Pooling = false, DefaultTimeout = 30 }.ToString());
            _connection.Open();
            RegisterFunctions();
            Attach();
            CreateDictionaryViews();
        }

        public string User { get; }

        public uint SessionNumber { get; }

        public string CurrentDatabase { get; private set; }

        private int BytesPerChar => _encoding is UTF8Encoding ? 3 : 1;

        #region Attachments

        /// <summary>
        /// Brings the attachments in line with the server's databases, the current database first.
        /// Outside a transaction only (SQLite can't attach inside one).
        /// </summary>
        private void Attach(bool reorder = false)
        {
            if (_explicitTransaction || _implicitTransaction)
            {
                return;
            }
            List<string> wanted = _database.DatabaseNames.OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToList();
            if (CurrentDatabase != null && wanted.Remove(CurrentDatabase))
            {
                wanted.Insert(0, CurrentDatabase);
            }
            foreach (string name in _attached.ToList())
            {
                if (reorder || !wanted.Contains(name, StringComparer.OrdinalIgnoreCase))
                {
                    Execute("DETACH DATABASE " + SqlTranslator.Quote(name));
                    _attached.Remove(name);
                }
            }
            foreach (string name in wanted)
            {
                if (!_attached.Contains(name, StringComparer.OrdinalIgnoreCase))
                {
                    using (SqliteCommand command = _connection.CreateCommand())
                    {
                        command.CommandText = "ATTACH DATABASE $file AS " + SqlTranslator.Quote(name);
                        command.Parameters.AddWithValue("$file", _database.FileOf(name));
                        command.ExecuteNonQuery();
                    }
                    _attached.Add(name);
                }
            }
        }

        private void Execute(string sql)
        {
            using (SqliteCommand command = _connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        #endregion

        #region Dictionary

        /// <summary>
        /// The functions the dictionary views use to describe a declared SQLite type the way the
        /// dictionary does (type code, length, digits).
        /// </summary>
        private void RegisterFunctions()
        {
            int bpc = BytesPerChar;
            _connection.CreateFunction("standin_type", (string decl) => TypeCode(ColumnType.FromDeclaration(decl, 1)), true);
            // In bytes: a character column of CharType 2 (UNICODE) takes two per character.
            _connection.CreateFunction("standin_length", (string decl) => (long?)(long)(ColumnType.FromDeclaration(decl, 1)?.MaxLength ?? 64000) * (CharType(ColumnType.FromDeclaration(decl, 1), bpc) == 2 ? 2 : 1), true);
            _connection.CreateFunction("standin_digits", (string decl) => Digits(ColumnType.FromDeclaration(decl, 1)), true);
            _connection.CreateFunction("standin_scale", (string decl) => Scale(ColumnType.FromDeclaration(decl, 1)), true);
            _connection.CreateFunction("standin_chartype", (string decl) => CharType(ColumnType.FromDeclaration(decl, 1), bpc), true);
        }

        private static string TypeCode(ColumnType type)
        {
            switch (type?.Type ?? TeraType.VarChar)
            {
                case TeraType.ByteInteger: return "I1";
                case TeraType.SmallInteger: return "I2";
                case TeraType.Integer: return "I";
                case TeraType.BigInt: return "I8";
                case TeraType.Double: return "F";
                case TeraType.Decimal: return "D";
                case TeraType.Char: return "CF";
                case TeraType.Date: return "DA";
                case TeraType.Time: return "AT";
                case TeraType.Timestamp: return "TS";
                case TeraType.VarByte: return "BV";
                case TeraType.Byte: return "BF";
                case TeraType.Blob: return "BO";
                case TeraType.Clob: return "CO";
                default: return "CV";
            }
        }

        private static long? Digits(ColumnType type)
        {
            return type != null && type.Type == TeraType.Decimal ? type.Precision : (long?)null;
        }

        private static long? Scale(ColumnType type)
        {
            if (type == null) return null;
            switch (type.Type)
            {
                case TeraType.Decimal:
                case TeraType.Time:
                case TeraType.Timestamp:
                    return type.Scale;
                default:
                    return null;
            }
        }

        private static long? CharType(ColumnType type, int bytesPerChar)
        {
            TeraType t = type?.Type ?? TeraType.VarChar;
            return t == TeraType.Char || t == TeraType.VarChar ? (bytesPerChar > 1 ? 2 : 1) : (long?)null;
        }

        /// <summary>
        /// DBC_Databases, DBC_Tables, DBC_Columns, DBC_Indices and DBC_All_RI_Parents: the dictionary
        /// views (DBC.TablesV and so on, with their column names), computed from SQLite's catalog of
        /// the attached databases. Their names compare without case, as the server's do.
        /// </summary>
        private void CreateDictionaryViews()
        {
            DictionaryObjects.Refresh(_connection, RoutineCatalog.Of(_database));
            const string tables =
                "SELECT t.schema COLLATE NOCASE AS TableSchema, t.name COLLATE NOCASE AS TableName, t.type AS SqliteType FROM pragma_table_list t " +
                "WHERE t.schema NOT IN ('main','temp') AND t.name NOT LIKE 'sqlite%'";
            // The view fills the creator, owner, account and space columns with fixed values
            // ('DBC', empty, 0) and the timestamps with NULL, whereas Teradata's DBC.DatabasesV
            // reports each database's real creator, owner and space figures.
            Execute(
                "CREATE TEMP VIEW \"DBC_Databases\" AS " +
                "SELECT d.name COLLATE NOCASE AS DatabaseName, 'DBC' AS CreatorName, 'DBC' AS OwnerName, '' AS AccountName, " +
                "'F' AS ProtectionType, 'N' AS JournalFlag, 0 AS PermSpace, 0 AS SpoolSpace, 0 AS TempSpace, " +
                "NULL AS CommentString, NULL AS CreateTimeStamp, NULL AS LastAlterName, NULL AS LastAlterTimeStamp, " +
                "'D' AS DBKind FROM pragma_database_list d WHERE d.name NOT IN ('main','temp')");
            // Version is always 1, and RequestText and the timestamps are always NULL. ChildCount
            // is always 0, while ParentCount is counted from each table's foreign keys. Teradata's
            // DBC.TablesV gives the stored request text and counts the child tables that refer to
            // the table.
            Execute(
                "CREATE TEMP VIEW \"DBC_Tables\" AS " +
                "SELECT TableSchema AS DatabaseName, TableName, 1 AS Version, " +
                "CASE SqliteType WHEN 'view' THEN 'V' ELSE 'T' END AS TableKind, 'F' AS ProtectionType, 'N' AS JournalFlag, " +
                "'DBC' AS CreatorName, NULL AS RequestText, NULL AS CommentString, " +
                "(SELECT COUNT(DISTINCT f.id) FROM pragma_foreign_key_list(TableName, TableSchema) f) AS ParentCount, 0 AS ChildCount, " +
                "NULL AS CreateTimeStamp, NULL AS LastAlterName, NULL AS LastAlterTimeStamp, 'N' AS QueueFlag, 'N' AS CommitOpt " +
                "FROM (" + tables + ") UNION ALL SELECT * FROM \"DBC_ObjectTables\"");
            Execute(
                "CREATE TEMP VIEW \"DBC_Columns\" AS " +
                "SELECT t.TableSchema AS DatabaseName, t.TableName AS TableName, c.name COLLATE NOCASE AS ColumnName, " +
                "CASE t.SqliteType WHEN 'view' THEN 'V' ELSE 'T' END AS TableKind, " +
                "NULL AS ColumnFormat, NULL AS ColumnTitle, NULL AS SPParameterType, standin_type(c.type) AS ColumnType, " +
                "NULL AS ColumnUDTName, standin_length(c.type) AS ColumnLength, c.dflt_value AS DefaultValue, " +
                "CASE WHEN c.\"notnull\" = 1 OR c.pk > 0 THEN 'N' ELSE 'Y' END AS Nullable, NULL AS CommentString, " +
                "standin_digits(c.type) AS DecimalTotalDigits, standin_scale(c.type) AS DecimalFractionalDigits, " +
                "1025 + c.cid AS ColumnId, 'N' AS UpperCaseFlag, 'N' AS Compressible, NULL AS CompressValue, " +
                "NULL AS ColumnConstraint, 0 AS ConstraintCount, 'DBC' AS CreatorName, NULL AS CreateTimeStamp, " +
                "NULL AS LastAlterName, NULL AS LastAlterTimeStamp, standin_chartype(c.type) AS CharType, NULL AS IdColType, " +
                "'N' AS PartitioningColumn, c.type AS SqliteType " +
                "FROM (" + tables + ") t, pragma_table_xinfo(t.TableName, t.TableSchema) c UNION ALL SELECT * FROM \"DBC_RoutineColumns\"");
            Execute(
                "CREATE TEMP VIEW \"DBC_Indices\" AS " +
                "SELECT t.TableSchema AS DatabaseName, t.TableName AS TableName, il.seq + 1 AS IndexNumber, " +
                "CASE il.origin WHEN 'pk' THEN 'K' WHEN 'u' THEN 'U' ELSE 'S' END AS IndexType, " +
                "CASE il.\"unique\" WHEN 1 THEN 'Y' ELSE 'N' END AS UniqueFlag, " +
                "CASE il.origin WHEN 'c' THEN il.name ELSE NULL END AS IndexName, ii.name COLLATE NOCASE AS ColumnName, " +
                "ii.seqno + 1 AS ColumnPosition, 'DBC' AS CreatorName, NULL AS CreateTimeStamp, NULL AS LastAlterName, " +
                "NULL AS LastAlterTimeStamp, 'N' AS IndexMode, 'N' AS UniqueOrPK " +
                "FROM (" + tables + ") t, pragma_index_list(t.TableName, t.TableSchema) il, pragma_index_info(il.name, t.TableSchema) ii");
            Execute(
                "CREATE TEMP VIEW \"DBC_All_RI_Parents\" AS " +
                "SELECT f.id AS IndexID, NULL AS IndexName, t.TableSchema AS ChildDB, t.TableName AS ChildTable, " +
                "f.\"from\" AS ChildKeyColumn, t.TableSchema AS ParentDB, f.\"table\" AS ParentTable, " +
                "COALESCE(f.\"to\", f.\"from\") AS ParentKeyColumn, 'N' AS InconsistencyFlag, 'DBC' AS CreatorName, " +
                // INDEX_NAME: the key's name as the foreign key queries' select lists name it, so their
                // window clauses, which SQLite resolves against the view, find it.
                "NULL AS CreateTimeStamp, CAST(f.id AS TEXT) AS INDEX_NAME " +
                "FROM (" + tables + ") t, pragma_foreign_key_list(t.TableName, t.TableSchema) f");
        }

        #endregion

        #region Requests

        /// <summary>
        /// Runs a request: its statements in order, the parameter markers of all of them taking the
        /// values of each parameter row in turn. A failing statement ends the request and (outside an
        /// explicit transaction) undoes it; the result list then ends with the failure.
        /// </summary>
        public List<StatementResult> ExecuteRequest(string requestText, List<object[]> parameterRows)
        {
            List<string> statements = SplitRequest(requestText);
            List<StatementResult> results = new List<StatementResult>();
            if (statements.Count == 0)
            {
                results.Add(StatementResult.Error(3706, "Syntax error: expected something between the beginning of the request and the end of the request."));
                return results;
            }
            if (parameterRows == null || parameterRows.Count == 0)
            {
                parameterRows = new List<object[]> { Array.Empty<object>() };
            }

            Attach();
            try
            {
                foreach (object[] row in parameterRows)
                {
                    int next = 0;
                    for (int i = 0; i < statements.Count; i++)
                    {
                        int count = SqlTranslator.CountMarkers(statements[i]);
                        object[] values = StatementValues(statements, statements[i], row, next, count);
                        next += count;
                        StatementResult result = ExecuteStatement(statements[i], values);
                        // A parameter array (iterated request): one result per row and statement, as
                        // the client's batches read a status per row.
                        results.Add(result);
                        results.AddRange(TakeFollowingResults());
                    }
                }
                EndImplicitTransaction(true);
            }
            catch (DbsException e)
            {
                EndImplicitTransaction(false);
                if (_explicitTransaction && !_ansi)
                {
                    // In Teradata mode a failure rolls back the whole transaction.
                    TryExecute("ROLLBACK");
                    _explicitTransaction = false;
                }
                // The failure names the statement (or row of an iterated request) that failed.
                ushort failed = (ushort)(results.Count + 1);
                results.Clear();
                _followingResults.Clear();
                results.Add(StatementResult.Error(e.Code, e.Message));
                results[0].StatementNo = failed;
            }
            return results;
        }

        private void BeginImplicitTransaction()
        {
            if (!_explicitTransaction && !_implicitTransaction)
            {
                Execute("BEGIN");
                _implicitTransaction = true;
                if (_ansi)
                {
                    // ANSI mode: the transaction stays open until COMMIT or ROLLBACK.
                    _explicitTransaction = true;
                    _implicitTransaction = false;
                }
            }
        }

        private void EndImplicitTransaction(bool commit)
        {
            if (_implicitTransaction)
            {
                _implicitTransaction = false;
                TryExecute(commit ? "COMMIT" : "ROLLBACK");
            }
        }

        private void TryExecute(string sql)
        {
            try
            {
                Execute(sql);
            }
            catch (SqliteException)
            {
            }
        }

        private StatementResult ExecuteStatement(string statement, object[] values)
        {
            string clean = SqlTranslator.StripComments(statement).Trim();
            string verb = SqlTranslator.FirstWord(clean);
            Match m;

            // Transaction control (BT / ET / COMMIT / ROLLBACK / ABORT).
            if (Regex.IsMatch(clean, @"^(BT|BEGIN\s+TRANSACTION|BEGIN\s+TRAN)$", RegexOptions.IgnoreCase))
            {
                if (_ansi) throw new DbsException(3932, "Only an ET or null statement is legal after a DDL Statement.");
                if (_explicitTransaction) throw new DbsException(3510, "Too many BEGIN TRANSACTION statements.");
                EndImplicitTransaction(true);
                Execute("BEGIN");
                _explicitTransaction = true;
                return Ok(ActivityOther);
            }
            if (Regex.IsMatch(clean, @"^(ET|END\s+TRANSACTION|COMMIT(\s+WORK)?)$", RegexOptions.IgnoreCase))
            {
                if (!_explicitTransaction && verb == "ET") throw new DbsException(3507, "Improper END TRANSACTION.");
                if (_explicitTransaction)
                {
                    Execute("COMMIT");
                    _explicitTransaction = false;
                }
                return Ok(ActivityOther);
            }
            if (Regex.IsMatch(clean, @"^(ROLLBACK|ABORT)(\s+WORK)?(\s+'[^']*')?$", RegexOptions.IgnoreCase))
            {
                if (_explicitTransaction || _implicitTransaction)
                {
                    TryExecute("ROLLBACK");
                    _explicitTransaction = false;
                    _implicitTransaction = false;
                }
                if (!_ansi)
                {
                    // Teradata mode: a rollback fails the request with the user's abort.
                    throw new DbsException(3514, "User-generated transaction ABORT.");
                }
                return Ok(ActivityOther);
            }

            // Session statements.
            if ((m = Regex.Match(clean, @"^(?:DATABASE|SET\s+SESSION\s+DATABASE)\s+(""[^""]+""|\w+)$", RegexOptions.IgnoreCase)).Success)
            {
                string name = SqlTranslator.Unquote(m.Groups[1].Value);
                if (!_database.Exists(name)) throw new DbsException(3802, "Database '" + name + "' does not exist.");
                RequireNoTransaction();
                CurrentDatabase = _database.DatabaseNames.First(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                Attach(true);
                return Ok(ActivityOther);
            }
            if ((m = Regex.Match(clean, @"^SET\s+QUERY_BAND\s*=\s*(NONE|'((?:[^']|'')*)')\s+FOR\s+(SESSION|TRANSACTION)(\s+VOLATILE)?$", RegexOptions.IgnoreCase)).Success)
            {
                // The band is kept in one field whether the statement says SESSION or TRANSACTION,
                // and VOLATILE is accepted and ignored. In Teradata, a band set FOR TRANSACTION
                // lasts only until that transaction ends.
                _queryBand = m.Groups[2].Success ? m.Groups[2].Value.Replace("''", "'") : null;
                return Ok(ActivityOther);
            }
            if (Regex.IsMatch(clean, @"^SET\s+SESSION\b", RegexOptions.IgnoreCase))
            {
                // SET SESSION CHARACTERISTICS ... ISOLATION LEVEL, SET SESSION COLLATION ...: SQLite
                // has one behaviour for each, so the statement is taken as it is.
                return Ok(ActivityOther);
            }
            if ((m = Regex.Match(clean, @"^CREATE\s+(DATABASE|USER)\s+(""[^""]+""|\w+)(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline)).Success)
            {
                RequireNoTransaction();
                string name = SqlTranslator.Unquote(m.Groups[2].Value);
                _database.CreateDatabase(name);
                Match password = Regex.Match(m.Groups[3].Value, @"\bPASSWORD\s*=\s*(""[^""]+""|'[^']*'|\w+)", RegexOptions.IgnoreCase);
                // Of the text after the name, only PASSWORD is read; any other options are
                // ignored. A CREATE USER without PASSWORD still creates the database here, but
                // CreateUser is not invoked, so no logon exists for that name. Teradata applies
                // such options as PERM or SPOOL.
                if (m.Groups[1].Value.Equals("USER", StringComparison.OrdinalIgnoreCase) && password.Success)
                {
                    CreateUser?.Invoke(name, password.Groups[1].Value.Trim('"', '\''));
                }
                Attach();
                return Ok(ActivityOther);
            }
            if ((m = Regex.Match(clean, @"^DROP\s+(DATABASE|USER)\s+(""[^""]+""|\w+)$", RegexOptions.IgnoreCase)).Success)
            {
                RequireNoTransaction();
                string name = SqlTranslator.Unquote(m.Groups[2].Value);
                // The only check before dropping is that the database is not the session's current
                // one. A database that still holds tables is dropped here along with them, while
                // Teradata refuses to drop any database that still contains objects. That refusal
                // is error 3552, the code and message thrown here.
                if (string.Equals(name, CurrentDatabase, StringComparison.OrdinalIgnoreCase))
                {
                    throw new DbsException(3552, "Cannot DROP databases with tables, journal tables, views, macros, or zones.");
                }
                _database.DropDatabase(name);
                Attach();
                return Ok(ActivityOther);
            }

            StatementResult routine = RoutineStatement(statement, clean, verb, values);
            if (routine != null)
            {
                return routine;
            }
            StatementResult dictionary = DictionaryObjects.Execute(_connection, Routines, statement, CurrentDatabase, User, BeginImplicitTransaction);
            if (dictionary != null)
            {
                return dictionary;
            }
            string sql = SqlTranslator.Translate(statement, User, SessionNumber, CurrentDatabase);
            if (verb == "CREATE" || verb == "REPLACE")
            {
                sql = SqlTranslator.QualifyCreate(Regex.Replace(sql, @"^\s*REPLACE\s+VIEW\b", "CREATE VIEW", RegexOptions.IgnoreCase), CurrentDatabase);
            }
            BeginImplicitTransaction();
            return RunSqlite(sql, verb, values);
        }

        private void RequireNoTransaction()
        {
            EndImplicitTransaction(true);
            if (_explicitTransaction)
            {
                throw new DbsException(3932, "Only an ET or null statement is legal after a DDL Statement.");
            }
        }

        /// <summary>Invoked for CREATE USER ... PASSWORD = x, so the new user can log on.</summary>
        public Action<string, string> CreateUser { get; set; }

        private static StatementResult Ok(ushort activityType)
        {
            return new StatementResult { ActivityType = activityType };
        }

        private StatementResult RunSqlite(string sql, string verb, object[] values)
        {
            try
            {
                using (SqliteCommand command = _connection.CreateCommand())
                {
                    command.CommandText = sql;
                    for (int i = 0; i < values.Length; i++)
                    {
                        command.Parameters.AddWithValue("?" + (i + 1).ToString(CultureInfo.InvariantCulture), values[i] ?? DBNull.Value);
                    }
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.FieldCount == 0)
                        {
                            int affected = reader.RecordsAffected;
                            return new StatementResult
                            {
                                ActivityType = ActivityOf(verb),
                                ActivityCount = affected < 0 ? 0 : (ulong)affected,
                            };
                        }
                        return LobParameterColumns(ReadResult(reader, sql), values);
                    }
                }
            }
            catch (SqliteException e)
            {
                throw Map(e);
            }
            catch (InvalidOperationException e) when (e.Message.StartsWith("Must add values", StringComparison.Ordinal))
            {
                // A marker that has no value.
                throw new DbsException(3939, "There is a mismatch between the number of parameters specified and the number of parameters required.");
            }
        }

        private static ushort ActivityOf(string verb)
        {
            switch (verb)
            {
                case "INSERT":
                case "INS":
                    return ActivityInsert;
                case "UPDATE":
                case "UPD":
                    return ActivityUpdate;
                case "DELETE":
                case "DEL":
                    return ActivityDelete;
                case "SELECT":
                case "SEL":
                case "WITH":
                    return ActivitySelect;
                default:
                    return ActivityOther;
            }
        }

        /// <summary>
        /// Reads the rows and works out each column's wire type: the declared type when every value
        /// fits it, otherwise the type the values themselves have.
        /// </summary>
        private StatementResult ReadResult(SqliteDataReader reader, string sql)
        {
            int count = reader.FieldCount;
            string[] declared = DictionaryResultTypes.Declared(sql, count);
            List<ResultColumn> columns = new List<ResultColumn>(count);
            DataTable schema = reader.GetSchemaTable();
            for (int i = 0; i < count; i++)
            {
                DataRow row = schema.Rows[i];
                ResultColumn column = new ResultColumn { Name = reader.GetName(i) };
                column.BaseColumn = row["BaseColumnName"] as string;
                column.Table = row["BaseTableName"] as string;
                column.Database = row["BaseCatalogName"] as string;
                if (string.IsNullOrEmpty(column.BaseColumn) || string.IsNullOrEmpty(column.Table))
                {
                    column.BaseColumn = null;
                }
                columns.Add(column);
            }

            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] values = new object[count];
                for (int i = 0; i < count; i++)
                {
                    values[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                }
                rows.Add(values);
            }

            reader.Close();
            for (int i = 0; i < count; i++)
            {
                ResultColumn column = columns[i];
                if (column.BaseColumn != null)
                {
                    // The declared type with its sizes, from the table's own definition.
                    bool notNull;
                    bool primaryKey;
                    column.Type = ColumnType.FromDeclaration(DeclaredType(column.Database, column.Table, column.BaseColumn, out notNull, out primaryKey), BytesPerChar);
                    column.Nullable = !notNull;
                    column.IsKey = primaryKey;
                }
                if (column.Type == null && declared != null && declared[i] != null)
                {
                    column.Type = ColumnType.FromDeclaration(declared[i], BytesPerChar);
                }
                if (column.Type == null || rows.Any(r => !column.Type.CanEncode(r[i], _encoding)))
                {
                    column.Type = InferType(rows, i);
                }
                if (rows.Any(r => r[i] == null))
                {
                    column.Nullable = true;
                }
            }

            return new StatementResult
            {
                ActivityType = ActivitySelect,
                ActivityCount = (ulong)rows.Count,
                Columns = columns,
                Rows = rows,
            };
        }

        private string DeclaredType(string database, string table, string column, out bool notNull, out bool primaryKey)
        {
            notNull = false;
            primaryKey = false;
            using (SqliteCommand command = _connection.CreateCommand())
            {
                command.CommandText = "SELECT type, \"notnull\", pk FROM pragma_table_xinfo($table, $schema) WHERE name = $column";
                command.Parameters.AddWithValue("$table", table);
                command.Parameters.AddWithValue("$schema", string.IsNullOrEmpty(database) ? "main" : database);
                command.Parameters.AddWithValue("$column", column);
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        notNull = !reader.IsDBNull(1) && reader.GetInt64(1) != 0;
                        primaryKey = !reader.IsDBNull(2) && reader.GetInt64(2) != 0;
                        return reader.IsDBNull(0) ? null : reader.GetString(0);
                    }
                }
            }
            return null;
        }

        private static readonly Regex s_isoDate = new Regex(@"^\d{4}-\d{2}-\d{2}$", RegexOptions.CultureInvariant);

        private ColumnType InferType(List<object[]> rows, int index)
        {
            List<object> values = rows.Select(r => r[index]).Where(v => v != null).ToList();
            if (values.Count > 0 && values.All(v => v is long))
            {
                bool small = values.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue);
                return small ? new ColumnType(TeraType.Integer, 4) : new ColumnType(TeraType.BigInt, 8);
            }
            if (values.Count > 0 && values.All(v => v is long || v is double))
            {
                return new ColumnType(TeraType.Double, 8);
            }
            if (values.Count > 0 && values.All(v => v is byte[]))
            {
                int max = Math.Max(1, values.Max(v => ((byte[])v).Length));
                return new ColumnType(TeraType.VarByte, (ulong)max);
            }
            if (values.Count > 0 && values.All(v => v is string s && s_isoDate.IsMatch(s)))
            {
                return new ColumnType(TeraType.Date, 4);
            }
            // The length in bytes of the session's character set, as for a declared VARCHAR(n): the
            // client reads at most length / bytes-per-character characters.
            int longest = values.Count == 0 ? 1 : Math.Max(1, values.Max(v => Convert.ToString(v is double d ? d.ToString("R", CultureInfo.InvariantCulture) : v, CultureInfo.InvariantCulture).Length) * BytesPerChar);
            return new ColumnType(TeraType.VarChar, (ulong)Math.Min(longest, 64000));
        }

        /// <summary>SQLite's errors as the database's error codes and messages.</summary>
        private static DbsException Map(SqliteException e)
        {
            string message = e.Message.Replace("SQLite Error " + e.SqliteErrorCode + ": ", string.Empty).Trim('\'', ' ', '.');
            Match m;
            if ((m = Regex.Match(message, @"no such table: (\S+)")).Success)
                return new DbsException(3807, "Object '" + m.Groups[1].Value + "' does not exist.");
            if ((m = Regex.Match(message, @"no such column: (\S+)")).Success)
                return new DbsException(5628, "Column " + m.Groups[1].Value + " not found.");
            if ((m = Regex.Match(message, @"(table|view|index) (\S+) already exists")).Success)
                return new DbsException(3803, "Table '" + m.Groups[2].Value + "' already exists.");
            if (message.Contains("UNIQUE constraint failed", StringComparison.Ordinal))
                return new DbsException(2801, "Duplicate unique prime key error in " + message.Substring(message.IndexOf(':') + 1).Trim() + ".");
            if (message.Contains("NOT NULL constraint failed", StringComparison.Ordinal))
                return new DbsException(3604, "Cannot place a null value in a NOT NULL field.");
            if (message.Contains("syntax error", StringComparison.Ordinal) || message.Contains("incomplete input", StringComparison.Ordinal))
                return new DbsException(3706, "Syntax error: " + message + ".");
            if (message.Contains("database is locked", StringComparison.Ordinal) || message.Contains("database table is locked", StringComparison.Ordinal))
                return new DbsException(2631, "Transaction ABORTed due to deadlock.");
            // Any SQLite error not matched above becomes code 3706 with SQLite's own message after
            // "Syntax error:". Teradata gives a code of its own for each kind of failure, so a
            // client here can see 3706 for errors that are not syntax errors.
            return new DbsException(3706, "Syntax error: " + message + ".");
        }

        #endregion

        public void Dispose()
        {
            TryExecute("ROLLBACK");
            _connection.Dispose();
        }
    }
}
