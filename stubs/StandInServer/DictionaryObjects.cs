// Stand-in for the database server, for tests and the example: the dictionary entries SQLite has no
// catalog for. The server's routines (macros, procedures, functions: RoutineCatalog) show in DBC.TablesV
// and their parameters in DBC.ColumnsV; types made with CREATE TYPE and the statistics made with COLLECT
// STATISTICS are kept in catalog tables of the database they belong to and show in DBC.TablesV and
// DBC.StatsV, next to the tables and views SQLite itself knows. SYSLIB.SQLRestrictedWords lists the words
// the stand-in's SQL engine reserves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace StandIn
{
    /// <summary>
    /// Execute refreshes the dictionary first. It then matches the statement, with comments and a
    /// trailing semicolon removed, against CREATE/REPLACE TYPE, DROP TYPE and COLLECT STATISTICS. A
    /// match begins the caller's transaction, writes the per-database catalog table sqlite$objects
    /// or sqlite$stats, and refreshes again; any other statement returns null. Refresh refills the
    /// temporary routine tables from RoutineCatalog on each call. It recreates the temp views
    /// DBC_ObjectTables and DBC_Stats only when their SQL changes with the attached databases that
    /// hold a catalog, and it builds the restricted-word table once per connection.
    /// </summary>
    internal static class DictionaryObjects
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Singleline;

        // Named with SQLite's prefix, so the dictionary views over SQLite's catalog, which skip
        // SQLite's own tables, skip these too.
        private const string ObjectsTable = "sqlite$objects";
        private const string StatsTable = "sqlite$stats";

        private const string Name = @"(?:""(?:[^""]|"""")+""|\w+)";
        private const string QualifiedName = Name + @"(?:\s*\.\s*" + Name + ")?";

        private static readonly Regex s_create = new Regex(
            @"^\s*(CREATE|REPLACE)\s+(TYPE)\s+(" + QualifiedName + @")\s*(.*)$", Options);

        private static readonly Regex s_drop = new Regex(
            @"^\s*DROP\s+(TYPE)\s+(" + QualifiedName + @")\s*$", Options);

        private static readonly Regex s_collect = new Regex(@"^\s*COLLECT\s+STAT(?:ISTICS|S)?\b(.*)$", Options);

        #region Statements

        /// <summary>
        /// Runs the statement when it is one of the dictionary statements kept here and returns its
        /// result; null for any other statement. Brings the views up to date either way.
        /// </summary>
        public static StatementResult Execute(SqliteConnection connection, RoutineCatalog routines, string statement, string currentDatabase, string user, Action beginTransaction)
        {
            try
            {
                return Run(connection, routines, statement, currentDatabase, user, beginTransaction);
            }
            catch (SqliteException e)
            {
                // Any SqliteException raised while handling the statement becomes error 3706
                // "Syntax error" carrying SQLite's message, whatever its cause, including a
                // missing table or a constraint.
                throw new DbsException(3706, "Syntax error: " + e.Message.Replace("SQLite Error " + e.SqliteErrorCode + ": ", string.Empty).Trim('\'', ' ', '.') + ".");
            }
        }

        private static StatementResult Run(SqliteConnection connection, RoutineCatalog routines, string statement, string currentDatabase, string user, Action beginTransaction)
        {
            Refresh(connection, routines);
            string clean = SqlTranslator.StripComments(statement).Trim().TrimEnd(';').Trim();
            Match m;
            if ((m = s_create.Match(clean)).Success)
            {
                beginTransaction();
                Create(connection, m, clean, currentDatabase, user);
            }
            else if ((m = s_drop.Match(clean)).Success)
            {
                beginTransaction();
                Drop(connection, m.Groups[2].Value, currentDatabase);
            }
            else if ((m = s_collect.Match(clean)).Success)
            {
                beginTransaction();
                Collect(connection, m.Groups[1].Value, currentDatabase);
            }
            else
            {
                return null;
            }
            Refresh(connection, routines);
            return new StatementResult { ActivityType = 0 };
        }

        /// <summary>The database and the object name of a name that may be qualified.</summary>
        private static (string Database, string Name) Split(string qualified, string currentDatabase)
        {
            List<string> parts = new List<string>();
            foreach (Match part in Regex.Matches(qualified, Name, Options))
            {
                parts.Add(SqlTranslator.Unquote(part.Value));
            }
            return parts.Count == 2 ? (parts[0], parts[1]) : (currentDatabase, parts[0]);
        }

        private static string Schema(SqliteConnection connection, string database)
        {
            foreach (string name in Query(connection, "SELECT name FROM pragma_database_list", r => r.GetString(0)))
            {
                if (string.Equals(name, database, StringComparison.OrdinalIgnoreCase))
                {
                    return name;
                }
            }
            throw new DbsException(3802, "Database '" + database + "' does not exist.");
        }

        /// <summary>CREATE TYPE name AS type [FINAL]: a distinct type, kept with its text.</summary>
        private static void Create(SqliteConnection connection, Match m, string text, string currentDatabase, string user)
        {
            bool replace = m.Groups[1].Value.Equals("REPLACE", StringComparison.OrdinalIgnoreCase);
            (string database, string name) = Split(m.Groups[3].Value, currentDatabase);
            string schema = Schema(connection, database);
            // Only the word AS after the name is checked. The rest of the definition is stored as
            // RequestText without being parsed, so an unknown base type is accepted here, although
            // a server that compiles the type would reject it.
            if (!Regex.IsMatch(m.Groups[4].Value, @"^AS\b", Options))
            {
                throw new DbsException(3706, "Syntax error: expected AS after the type name.");
            }

            EnsureCatalog(connection, schema);
            bool exists = Query(connection, "SELECT 1 FROM " + Table(schema, ObjectsTable) + " WHERE Name = $name COLLATE NOCASE",
                r => 1, ("$name", name)).Any();
            bool isTable = Query(connection, "SELECT 1 FROM pragma_table_list WHERE schema = $schema AND name = $name COLLATE NOCASE",
                r => 1, ("$schema", schema), ("$name", name)).Any();
            if (isTable || (exists && !replace))
            {
                throw new DbsException(5612, "An object named " + database + "." + name + " already exists.");
            }

            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            string created = Query(connection, "SELECT CreateTimeStamp FROM " + Table(schema, ObjectsTable) + " WHERE Name = $name COLLATE NOCASE",
                r => r.IsDBNull(0) ? null : r.GetString(0), ("$name", name)).FirstOrDefault() ?? now;
            Run(connection, "DELETE FROM " + Table(schema, ObjectsTable) + " WHERE Name = $name COLLATE NOCASE", ("$name", name));
            Run(connection, "INSERT INTO " + Table(schema, ObjectsTable) + " (Name, Kind, RequestText, CreatorName, CreateTimeStamp, LastAlterTimeStamp) " +
                "VALUES ($name, 'U', $text, $user, $created, $now)",
                ("$name", name), ("$text", text), ("$user", user), ("$created", created), ("$now", now));
        }

        private static void Drop(SqliteConnection connection, string qualified, string currentDatabase)
        {
            (string database, string name) = Split(qualified, currentDatabase);
            string schema = Schema(connection, database);
            bool exists = Query(connection, "SELECT 1 FROM pragma_table_list WHERE schema = $schema AND name = $table", r => 1,
                ("$schema", schema), ("$table", ObjectsTable)).Any()
                && Query(connection, "SELECT 1 FROM " + Table(schema, ObjectsTable) + " WHERE Name = $name COLLATE NOCASE", r => 1, ("$name", name)).Any();
            if (!exists)
            {
                throw new DbsException(3807, "Object '" + database + "." + name + "' does not exist.");
            }
            Run(connection, "DELETE FROM " + Table(schema, ObjectsTable) + " WHERE Name = $name COLLATE NOCASE", ("$name", name));
        }

        /// <summary>
        /// COLLECT STATISTICS COLUMN (a, b) [AS name] ON t, COLUMN a ON t, or ON t COLUMN ... / INDEX (...):
        /// computes the demographics of each column group from the rows of the table and keeps them.
        /// </summary>
        private static void Collect(SqliteConnection connection, string rest, string currentDatabase)
        {
            // USING options such as sampling are dropped unread, so the statistics are always
            // computed over every row of the table. The fixed SampleSignature 'FULL' and
            // SampleSizePct 100 in Stats match this.
            rest = Regex.Replace(rest, @"^\s*USING\s+.*?(?=\b(COLUMN|INDEX|ON)\b)", " ", Options);
            Match on = Regex.Match(rest, @"\bON\s+(?:TEMPORARY\s+)?(" + QualifiedName + ")", Options);
            if (!on.Success)
            {
                throw new DbsException(3706, "Syntax error: expected ON and a table name in COLLECT STATISTICS.");
            }
            (string database, string table) = Split(on.Groups[1].Value, currentDatabase);
            string schema = Schema(connection, database);
            List<string> columns = Query(connection, "SELECT name FROM pragma_table_info($table, $schema) ORDER BY cid", r => r.GetString(0),
                ("$table", table), ("$schema", schema)).ToList();
            if (columns.Count == 0)
            {
                throw new DbsException(3807, "Object '" + database + "." + table + "' does not exist.");
            }
            string tableName = Query(connection, "SELECT name FROM pragma_table_list WHERE schema = $schema AND name = $table COLLATE NOCASE",
                r => r.GetString(0), ("$schema", schema), ("$table", table)).First();

            string groups = rest.Remove(on.Index, on.Length);
            List<(List<string> Columns, string Alias, string Type)> collect = new List<(List<string>, string, string)>();
            foreach (Match g in Regex.Matches(groups, @"\b(COLUMN|INDEX)\s*(\((?:[^()]|\([^()]*\))*\)|" + Name + @")(?:\s+AS\s+(" + Name + "))?", Options))
            {
                string list = g.Groups[2].Value;
                List<string> names = (list.StartsWith("(", StringComparison.Ordinal) ? SplitTopLevel(list.Substring(1, list.Length - 2), ',') : new List<string> { list })
                    .Select(c => SqlTranslator.Unquote(c.Trim())).ToList();
                List<string> resolved = new List<string>();
                foreach (string c in names)
                {
                    string column = columns.FirstOrDefault(x => string.Equals(x, c, StringComparison.OrdinalIgnoreCase));
                    if (column == null)
                    {
                        throw new DbsException(5628, "Column " + c + " not found in " + database + "." + table + ".");
                    }
                    resolved.Add(column);
                }
                string alias = g.Groups[3].Success ? SqlTranslator.Unquote(g.Groups[3].Value) : null;
                collect.Add((resolved, alias, g.Groups[1].Value.ToUpperInvariant() == "INDEX" ? "I" : (resolved.Count > 1 ? "M" : "C")));
            }
            if (collect.Count == 0)
            {
                throw new DbsException(3706, "Syntax error: expected COLUMN or INDEX in COLLECT STATISTICS.");
            }

            EnsureCatalog(connection, schema);
            string source = Table(schema, tableName);
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            foreach ((List<string> group, string alias, string type) in collect)
            {
                string list = string.Join(", ", group.Select(SqlTranslator.Quote));
                string allNull = string.Join(" AND ", group.Select(c => SqlTranslator.Quote(c) + " IS NULL"));
                string anyNull = string.Join(" OR ", group.Select(c => SqlTranslator.Quote(c) + " IS NULL"));
                string noneNull = string.Join(" AND ", group.Select(c => SqlTranslator.Quote(c) + " IS NOT NULL"));
                string lengths = string.Join(" + ", group.Select(c => "COALESCE(LENGTH(CAST(" + SqlTranslator.Quote(c) + " AS TEXT)), 0)"));
                string columnName = string.Join(",", group);
                string created = Query(connection, "SELECT CreateTimeStamp FROM " + Table(schema, StatsTable) + " WHERE TableName = $table COLLATE NOCASE AND ColumnName = $column COLLATE NOCASE",
                    r => r.IsDBNull(0) ? null : r.GetString(0), ("$table", tableName), ("$column", columnName)).FirstOrDefault() ?? now;
                Run(connection, "DELETE FROM " + Table(schema, StatsTable) + " WHERE TableName = $table COLLATE NOCASE AND ColumnName = $column COLLATE NOCASE",
                    ("$table", tableName), ("$column", columnName));
                Run(connection,
                    "INSERT INTO " + Table(schema, StatsTable) + " (TableName, ColumnName, StatsName, StatsType, RowCount, UniqueValueCount, " +
                    "PNullUniqueValueCount, NullCount, AllNullCount, HighModeFreq, PNullHighModeFreq, MaxValueLength, CreateTimeStamp, LastCollectTimeStamp) " +
                    "SELECT $table, $column, $alias, $type, " +
                    "(SELECT COUNT(*) FROM " + source + "), " +
                    "(SELECT COUNT(*) FROM (SELECT DISTINCT " + list + " FROM " + source + " WHERE " + noneNull + ")), " +
                    "(SELECT COUNT(*) FROM (SELECT DISTINCT " + list + " FROM " + source + " WHERE (" + anyNull + ") AND NOT (" + allNull + "))), " +
                    "(SELECT COUNT(*) FROM " + source + " WHERE " + anyNull + "), " +
                    "(SELECT COUNT(*) FROM " + source + " WHERE " + allNull + "), " +
                    "(SELECT COALESCE(MAX(n), 0) FROM (SELECT COUNT(*) AS n FROM " + source + " WHERE " + noneNull + " GROUP BY " + list + ")), " +
                    "(SELECT COALESCE(MAX(n), 0) FROM (SELECT COUNT(*) AS n FROM " + source + " WHERE (" + anyNull + ") AND NOT (" + allNull + ") GROUP BY " + list + ")), " +
                    "(SELECT COALESCE(MAX(" + lengths + "), 0) FROM " + source + "), $created, $now",
                    ("$table", tableName), ("$column", columnName), ("$alias", alias), ("$type", type), ("$created", created), ("$now", now));
            }
        }

        #endregion

        #region Catalog and views

        private static string Table(string schema, string table)
        {
            return SqlTranslator.Quote(schema) + "." + SqlTranslator.Quote(table);
        }

        private static void EnsureCatalog(SqliteConnection connection, string schema)
        {
            Run(connection, "CREATE TABLE IF NOT EXISTS " + Table(schema, ObjectsTable) +
                " (Name TEXT NOT NULL PRIMARY KEY COLLATE NOCASE, Kind TEXT NOT NULL, RequestText TEXT, CreatorName TEXT, " +
                "CommentString TEXT, CreateTimeStamp TEXT, LastAlterTimeStamp TEXT)");
            Run(connection, "CREATE TABLE IF NOT EXISTS " + Table(schema, StatsTable) +
                " (TableName TEXT NOT NULL COLLATE NOCASE, ColumnName TEXT NOT NULL COLLATE NOCASE, StatsName TEXT, StatsType TEXT, " +
                "RowCount INTEGER, UniqueValueCount INTEGER, PNullUniqueValueCount INTEGER, NullCount INTEGER, AllNullCount INTEGER, " +
                "HighModeFreq INTEGER, PNullHighModeFreq INTEGER, MaxValueLength INTEGER, CreateTimeStamp TEXT, LastCollectTimeStamp TEXT)");
        }

        /// <summary>
        /// Brings the dictionary's own entries up to date: the rows of the server's routines and their
        /// parameters (temporary tables, filled anew), and the views over the catalog tables of the
        /// attached databases (recreated when the databases that hold one change).
        /// </summary>
        public static void Refresh(SqliteConnection connection, RoutineCatalog routines)
        {
            FillRoutines(connection, routines);
            List<string> schemas = Query(connection,
                "SELECT schema FROM pragma_table_list WHERE name = $table AND schema NOT IN ('main','temp') ORDER BY schema",
                r => r.GetString(0), ("$table", ObjectsTable)).ToList();
            Dictionary<string, string> views = new Dictionary<string, string>
            {
                { "DBC_ObjectTables", ObjectTables(schemas) },
                { "DBC_Stats", Stats(schemas) },
            };
            Dictionary<string, string> current = Query(connection, "SELECT name, sql FROM temp.sqlite_master WHERE type = 'view'",
                r => (r.GetString(0), r.GetString(1))).ToDictionary(v => v.Item1, v => v.Item2, StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, string> view in views)
            {
                string existing;
                if (current.TryGetValue(view.Key, out existing) && existing.EndsWith(view.Value, StringComparison.Ordinal))
                {
                    continue;
                }
                Run(connection, "DROP VIEW IF EXISTS temp." + SqlTranslator.Quote(view.Key));
                Run(connection, "CREATE TEMP VIEW " + SqlTranslator.Quote(view.Key) + " AS " + view.Value);
            }
            if (!Query(connection, "SELECT 1 FROM temp.sqlite_master WHERE name = 'DBC_SQLRestrictedWords'", r => 1).Any())
            {
                CreateRestrictedWords(connection);
            }
        }

        private const string TablesColumns =
            "DatabaseName, TableName, Version, TableKind, ProtectionType, JournalFlag, CreatorName, RequestText, CommentString, " +
            "ParentCount, ChildCount, CreateTimeStamp, LastAlterName, LastAlterTimeStamp, QueueFlag, CommitOpt";

        /// <summary>The columns of DBC.ColumnsV, in the order of the view over SQLite's catalog.</summary>
        private const string ColumnsColumns =
            "DatabaseName, TableName, ColumnName, TableKind, ColumnFormat, ColumnTitle, SPParameterType, ColumnType, " +
            "ColumnUDTName, ColumnLength, DefaultValue, Nullable, CommentString, DecimalTotalDigits, DecimalFractionalDigits, " +
            "ColumnId, UpperCaseFlag, Compressible, CompressValue, ColumnConstraint, ConstraintCount, CreatorName, " +
            "CreateTimeStamp, LastAlterName, LastAlterTimeStamp, CharType, IdColType, PartitioningColumn, SqliteType";

        /// <summary>
        /// DBC_RoutineTables and DBC_RoutineColumns: the rows of DBC.TablesV for the server's routines
        /// (M macro, P procedure, E external procedure, F function) and of DBC.ColumnsV for their
        /// parameters (SPParameterType I, O or B), typed from the declared types as table columns are.
        /// </summary>
        private static void FillRoutines(SqliteConnection connection, RoutineCatalog routines)
        {
            Run(connection, "CREATE TEMP TABLE IF NOT EXISTS \"DBC_RoutineTables\" (" + TablesColumns + ")");
            Run(connection, "CREATE TEMP TABLE IF NOT EXISTS \"DBC_RoutineColumns\" (" + ColumnsColumns + ")");
            Run(connection, "DELETE FROM temp.\"DBC_RoutineTables\"");
            Run(connection, "DELETE FROM temp.\"DBC_RoutineColumns\"");
            foreach (Routine routine in routines.All())
            {
                string kind = routine.Kind == RoutineKind.Macro ? "M"
                    : routine.Kind == RoutineKind.Function ? "F"
                    : routine.IsExternal ? "E" : "P";
                // Each routine row gets Version 1 and NULL CreatorName and timestamps, and the
                // rows are rebuilt on every Refresh. As a result a routine never shows who created
                // it or when, unlike the types in sqlite$objects, which keep their creator and
                // times.
                Run(connection, "INSERT INTO temp.\"DBC_RoutineTables\" (" + TablesColumns + ") VALUES " +
                    "($database, $name, 1, $kind, 'F', 'N', NULL, $text, NULL, 0, 0, NULL, NULL, NULL, 'N', 'N')",
                    ("$database", routine.Database), ("$name", routine.Name), ("$kind", kind), ("$text", routine.Text));
                for (int i = 0; i < routine.Parameters.Count; i++)
                {
                    RoutineParameter p = routine.Parameters[i];
                    string mode = p.Mode == "OUT" ? "O" : p.Mode == "INOUT" ? "B" : "I";
                    Run(connection, "INSERT INTO temp.\"DBC_RoutineColumns\" (" + ColumnsColumns + ") VALUES " +
                        "($database, $name, $parameter, $kind, NULL, NULL, $mode, standin_type($type), NULL, standin_length($type), " +
                        "$default, 'Y', NULL, standin_digits($type), standin_scale($type), $id, 'N', 'N', NULL, NULL, 0, NULL, " +
                        "NULL, NULL, NULL, standin_chartype($type), NULL, 'N', $type)",
                        ("$database", routine.Database), ("$name", routine.Name), ("$parameter", p.Name), ("$kind", kind),
                        ("$mode", mode), ("$type", p.TypeText), ("$default", p.DefaultText), ("$id", 1025 + i));
                }
            }
        }

        /// <summary>
        /// The rows of DBC.TablesV besides SQLite's own tables and views: the routines, and the types of
        /// each database's catalog.
        /// </summary>
        private static string ObjectTables(List<string> schemas)
        {
            return "SELECT " + TablesColumns + " FROM temp.\"DBC_RoutineTables\"" + string.Concat(schemas.Select(s =>
                " UNION ALL SELECT " + SqlTranslator.SqlLiteral(s) + " AS DatabaseName, o.Name AS TableName, 1 AS Version, o.Kind AS TableKind, " +
                "'F' AS ProtectionType, 'N' AS JournalFlag, o.CreatorName AS CreatorName, o.RequestText AS RequestText, " +
                "o.CommentString AS CommentString, 0 AS ParentCount, 0 AS ChildCount, o.CreateTimeStamp AS CreateTimeStamp, " +
                "o.CreatorName AS LastAlterName, o.LastAlterTimeStamp AS LastAlterTimeStamp, 'N' AS QueueFlag, 'N' AS CommitOpt " +
                "FROM " + Table(s, ObjectsTable) + " o"));
        }

        private static string UnionOf(List<string> schemas, Func<string, string> select, string empty)
        {
            return schemas.Count == 0 ? empty : string.Join(" UNION ALL ", schemas.Select(select));
        }

        /// <summary>DBC.StatsV: the statistics kept by COLLECT STATISTICS.</summary>
        private static string Stats(List<string> schemas)
        {
            const string columns =
                "DatabaseName, TableName, ColumnName, StatsName, StatsType, StatsSource, ValidStats, SampleSignature, SampleSizePct, " +
                "ThresholdSignature, MaxIntervals, MaxValueLength, RowCount, UniqueValueCount, PNullUniqueValueCount, NullCount, " +
                "AllNullCount, HighModeFreq, PNullHighModeFreq, SkipCount, BLCCompRatio, CreateTimeStamp, LastCollectTimeStamp";
            // MaxIntervals and SkipCount are fixed at 0, and ThresholdSignature and BLCCompRatio
            // at NULL. Only the summary counts computed in Collect are kept; no histogram
            // intervals are stored.
            return UnionOf(schemas, s =>
                "SELECT " + SqlTranslator.SqlLiteral(s) + " COLLATE NOCASE AS DatabaseName, t.TableName AS TableName, t.ColumnName AS ColumnName, " +
                "t.StatsName AS StatsName, t.StatsType AS StatsType, 'U' AS StatsSource, " +
                "CASE WHEN EXISTS (SELECT 1 FROM pragma_table_list l WHERE l.schema = " + SqlTranslator.SqlLiteral(s) + " AND l.name = t.TableName) THEN 'Y' ELSE 'N' END AS ValidStats, " +
                "'FULL' AS SampleSignature, 100 AS SampleSizePct, NULL AS ThresholdSignature, 0 AS MaxIntervals, " +
                "t.MaxValueLength AS MaxValueLength, t.RowCount AS RowCount, t.UniqueValueCount AS UniqueValueCount, " +
                "t.PNullUniqueValueCount AS PNullUniqueValueCount, t.NullCount AS NullCount, t.AllNullCount AS AllNullCount, " +
                "t.HighModeFreq AS HighModeFreq, t.PNullHighModeFreq AS PNullHighModeFreq, 0 AS SkipCount, NULL AS BLCCompRatio, " +
                "t.CreateTimeStamp AS CreateTimeStamp, t.LastCollectTimeStamp AS LastCollectTimeStamp " +
                "FROM " + Table(s, StatsTable) + " t",
                "SELECT " + string.Join(", ", columns.Split(',').Select(c => "NULL AS " + c.Trim())) + " WHERE 0");
        }

        /// <summary>
        /// SYSLIB.SQLRestrictedWords: SQLite's keywords, which the stand-in can't take as names, and the
        /// dialect's own words the stand-in's translator rewrites; category R (reserved).
        /// </summary>
        private static void CreateRestrictedWords(SqliteConnection connection)
        {
            SortedSet<string> words = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            int count = SQLitePCL.raw.sqlite3_keyword_count();
            for (int i = 0; i < count; i++)
            {
                string word;
                if (SQLitePCL.raw.sqlite3_keyword_name(i, out word) == 0 && !string.IsNullOrEmpty(word))
                {
                    words.Add(word.ToUpperInvariant());
                }
            }
            // Beyond SQLite's keywords, only this fixed set of dialect words is added, and every
            // word gets category R, so the table holds no other category.
            foreach (string word in new[] { "SEL", "INS", "UPD", "DEL", "BT", "ET", "LOCKING", "MOD", "CASESPECIFIC", "CHARACTERS", "MACRO", "PROCEDURE", "FUNCTION", "TYPE", "COLLECT", "STATISTICS", "DATABASE", "USER", "SESSION", "TOP" })
            {
                words.Add(word);
            }
            Run(connection, "CREATE TEMP TABLE \"DBC_SQLRestrictedWords\" (Restricted_Word TEXT NOT NULL, Category TEXT NOT NULL)");
            foreach (string word in words)
            {
                Run(connection, "INSERT INTO temp.\"DBC_SQLRestrictedWords\" VALUES ($word, 'R')", ("$word", word));
            }
        }

        #endregion

        #region Helpers

        /// <summary>Splits at the separators outside parentheses and quotes.</summary>
        public static List<string> SplitTopLevel(string text, char separator)
        {
            List<string> parts = new List<string>();
            StringBuilder current = new StringBuilder();
            int depth = 0;
            char quote = '\0';
            foreach (char c in text)
            {
                if (quote != '\0')
                {
                    if (c == quote) quote = '\0';
                }
                else if (c == '\'' || c == '"') quote = c;
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == separator && depth == 0)
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString());
            return parts;
        }

        private static void Run(SqliteConnection connection, string sql, params (string Name, object Value)[] parameters)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                foreach ((string name, object value) in parameters)
                {
                    command.Parameters.AddWithValue(name, value ?? DBNull.Value);
                }
                command.ExecuteNonQuery();
            }
        }

        private static List<T> Query<T>(SqliteConnection connection, string sql, Func<SqliteDataReader, T> read, params (string Name, object Value)[] parameters)
        {
            List<T> result = new List<T>();
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                foreach ((string name, object value) in parameters)
                {
                    command.Parameters.AddWithValue(name, value ?? DBNull.Value);
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(read(reader));
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
