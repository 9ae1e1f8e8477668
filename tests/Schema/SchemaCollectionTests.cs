/*
 * Exercises the provider's GetSchema collections against one open connection. The SchemaDatabase
 * fixture starts a server, opens that connection and runs a fixed script of DDL, inserts and
 * statistics once for the test class, and xUnit hands the same fixture to every test. The tests
 * only query schema collections and change none of the script's objects, so every expected name,
 * count and order below follows from that script. One test opens a second connection with an extra
 * option through the fixture's ConnectionString. A last test checks that an unknown collection
 * name and too many restrictions raise TdException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Schema
{
    /// <summary>
    /// One stand-in server and one open connection for the schema tests, with the objects they look
    /// for: two tables joined by a foreign key, an index, a view, a macro, a procedure, a function, a
    /// type and statistics, all in the user's own database.
    /// </summary>
    public sealed class SchemaDatabase : IDisposable
    {
        /// <summary>
        /// Started in the constructor, where it supplies the port that ConnectionString names, and
        /// stopped in Dispose after the connection is closed.
        /// </summary>
        private readonly StandIn.StandInServer _server;

        /// <summary>
        /// xUnit builds this once for the whole test class. Start returns the listening port. The
        /// script then runs in order, one command per statement. Orders references Parts, so Parts
        /// must be created first. COLLECT STATISTICS comes after the four inserts, so the
        /// statistics test sees all four rows. Any failing statement throws out of the constructor
        /// and fails every test in the class.
        /// </summary>
        public SchemaDatabase()
        {
            _server = new StandIn.StandInServer();
            int port = _server.Start();
            // The script's objects carry no database prefix, and the tests look them up under dbc,
            // this User Id. Sales is created but holds none of them, and it appears only in the
            // Schemata check.
            ConnectionString = "Data Source=127.0.0.1;Port Number=" + port + ";User Id=dbc;Password=dbc;SslMode=Disable;Authentication Mechanism=TD2";
            Connection = new TdConnection(ConnectionString);
            Connection.Open();
            foreach (string sql in new[]
            {
                "CREATE DATABASE Sales AS PERM = 0",
                "CREATE TABLE Parts (PartNo VARCHAR(10) NOT NULL PRIMARY KEY, Name VARCHAR(40), Price DECIMAL(10,2), Added DATE)",
                "CREATE TABLE Orders (OrderNo INTEGER NOT NULL, PartNo VARCHAR(10) REFERENCES Parts (PartNo), Qty SMALLINT)",
                "CREATE INDEX OrdersByPart ON Orders (PartNo)",
                "CREATE VIEW CheapParts AS SELECT PartNo, Name FROM Parts WHERE Price < 10",
                "CREATE MACRO PartsIn (Low DECIMAL(10,2), High DECIMAL(10,2) DEFAULT 100) AS (SELECT * FROM Parts WHERE Price BETWEEN :Low AND :High;);",
                "CREATE PROCEDURE AddPart (IN No VARCHAR(10), IN Nm VARCHAR(40), OUT Cnt INTEGER) " +
                    "BEGIN INSERT INTO Parts (PartNo, Name) VALUES (:No, :Nm); SELECT COUNT(*) INTO :Cnt FROM Parts; END;",
                "CREATE FUNCTION Twice (x INTEGER) RETURNS INTEGER LANGUAGE C NO SQL PARAMETER STYLE TD_GENERAL EXTERNAL",
                "CREATE TYPE Euro AS DECIMAL(10,2) FINAL",
                "INSERT INTO Parts VALUES ('P1', 'bolt', 1.50, NULL)",
                "INSERT INTO Parts VALUES ('P2', 'nut', 1.50, NULL)",
                "INSERT INTO Parts VALUES ('P3', 'gear', 12.00, NULL)",
                "INSERT INTO Parts VALUES ('P4', 'belt', NULL, NULL)",
                "COLLECT STATISTICS COLUMN (Price) ON Parts",
            })
            {
                // Each statement gets its own command, disposed at once, while the shared
                // connection stays open for the tests.
                using (TdCommand command = Connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }
        }

        public string ConnectionString { get; }

        public TdConnection Connection { get; }

        /// <summary>
        /// Disposes in the reverse of the order the constructor built things: the connection first,
        /// then the server it talks to.
        /// </summary>
        public void Dispose()
        {
            Connection.Dispose();
            _server.Stop();
        }
    }

    /// <summary>
    /// _connection is the fixture's open connection. _database is kept for its ConnectionString,
    /// which a test needs when it opens a connection with other options.
    /// </summary>
    public class SchemaCollectionTests : IClassFixture<SchemaDatabase>
    {
        private readonly SchemaDatabase _database;
        private readonly TdConnection _connection;

        public SchemaCollectionTests(SchemaDatabase database)
        {
            _database = database;
            _connection = database.Connection;
        }

        /// <summary>
        /// Reads one column of every row as strings, in row order. Convert.ToString turns DBNull
        /// into an empty string, so a null cell compares as "" instead of throwing.
        /// </summary>
        private static List<string> Column(DataTable table, string column)
        {
            return table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToList();
        }

        /// <summary>
        /// Restrictions are positional: database, then table, then a third that depends on the
        /// collection (column, type, parameter or key name). Asserting exactly one row here makes a
        /// zero- or many-row result fail with a clear message before Rows[0] is read.
        /// </summary>
        private DataRow Single(string collection, params string[] restrictions)
        {
            DataTable table = _connection.GetSchema(collection, restrictions);
            Assert.Single(table.Rows);
            return table.Rows[0];
        }

        [Fact]
        public void TablesViewsColumnsAndDatabases_ComeFromTheDictionary()
        {
            // Tables lists only the two tables and the view, not the macro, procedure, function or
            // type. The names are sorted ordinally so that the collection's own row order is not
            // part of the check.
            DataTable tables = _connection.GetSchema("Tables", new[] { "dbc" });
            Assert.Equal(new[] { "CheapParts", "Orders", "Parts" }, Column(tables, "TABLE_NAME").OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal("VIEW", Single("Tables", "dbc", "CheapParts")["TABLE_TYPE"]);
            // Names compare without case, as the server's do.
            Assert.Equal("Parts", Single("Tables", "DBC", "PARTS")["TABLE_NAME"]);
            // Upper-case restrictions still find the Price column, the PartNo key of Parts and the
            // foreign key of Orders, each reported with its stored mixed-case name.
            Assert.Equal("Price", Single("Columns", "DBC", "PARTS", "PRICE")["COLUMN_NAME"]);
            Assert.Equal("PartNo", Single("Indexes", "DBC", "PARTS")["COLUMN_NAME"]);
            Assert.Equal("Parts", Single("TableForeignKey", "DBC", "ORDERS")["PK_TABLE_NAME"]);
            // The table type restriction: V gives the views only, T the tables.
            Assert.Equal(new[] { "CheapParts" }, Column(_connection.GetSchema("Tables", new[] { "dbc", null, "V" }), "TABLE_NAME"));
            Assert.DoesNotContain("CheapParts", Column(_connection.GetSchema("Tables", new[] { "dbc", null, "T" }), "TABLE_NAME"));

            DataTable columns = _connection.GetSchema("Columns", new[] { "dbc", "Parts" });
            // Columns come back in declaration order, PartNo to Added. So Rows[2] is Price, whose
            // one-based ORDINAL_POSITION is 3.
            Assert.Equal(new[] { "PartNo", "Name", "Price", "Added" }, Column(columns, "COLUMN_NAME"));
            DataRow price = columns.Rows[2];
            Assert.Equal("DECIMAL", price["COLUMN_TYPE"]);
            // PROVIDERDBTYPE holds the integer value of the TdType enum, so both sides are
            // compared as ints. DECIMAL(10,2) gives precision 10 and scale 2.
            Assert.Equal((int)TdType.Decimal, Convert.ToInt32(price["PROVIDERDBTYPE"]));
            Assert.Equal(10, Convert.ToInt32(price["NUMERIC_PRECISION"]));
            Assert.Equal(2, Convert.ToInt32(price["NUMERIC_SCALE"]));
            Assert.Equal(3, Convert.ToInt32(price["ORDINAL_POSITION"]));
            DataRow name = Single("Columns", "dbc", "Parts", "Name");
            Assert.Equal("VARCHAR", name["COLUMN_TYPE"]);
            // VARCHAR(40) gives a CHARACTER_MAXIMUM_LENGTH of 40. Name has no NOT NULL, so it
            // reports Y, while PartNo, declared NOT NULL PRIMARY KEY, reports N.
            Assert.Equal(40, Convert.ToInt32(name["CHARACTER_MAXIMUM_LENGTH"]));
            Assert.Equal("Y", name["IS_NULLABLE"]);
            Assert.Equal("N", Single("Columns", "dbc", "Parts", "PartNo")["IS_NULLABLE"]);
            // A view's columns are those of its select list, in select-list order.
            Assert.Equal(new[] { "PartNo", "Name" }, Column(_connection.GetSchema("Columns", new[] { "dbc", "CheapParts" }), "COLUMN_NAME"));

            // With a restriction, Schemata returns just dbc. Without one it lists every database,
            // including Sales from the script.
            Assert.Equal("dbc", Single("Schemata", "dbc")["SCHEMA_NAME"]);
            Assert.Contains("Sales", Column(_connection.GetSchema("Schemata"), "SCHEMA_NAME"));
        }

        [Fact]
        public void IndexesAndKeys_ComeFromTheTablesConstraints()
        {
            // Orders has one index, the secondary OrdersByPart, and its PRIMARY_KEY flag is 0. The
            // Parts key below gives -1 for true in both PRIMARY_KEY and UNIQUE.
            DataTable indexes = _connection.GetSchema("Indexes", new[] { "dbc", "Orders" });
            DataRow index = Assert.Single(indexes.Rows.Cast<DataRow>());
            Assert.Equal("OrdersByPart", index["INDEX_NAME"]);
            Assert.Equal("PartNo", index["COLUMN_NAME"]);
            Assert.Equal("Secondary", index["INDEX_TYPE"]);
            Assert.Equal(0, Convert.ToInt32(index["PRIMARY_KEY"]));
            // The key of Parts is unique, its column not nullable: a primary key.
            DataRow key = Single("Indexes", "dbc", "Parts");
            Assert.Equal("Primary Key", key["INDEX_TYPE"]);
            Assert.Equal(-1, Convert.ToInt32(key["PRIMARY_KEY"]));
            Assert.Equal(-1, Convert.ToInt32(key["UNIQUE"]));

            // IndexColumns reports UNIQUE and IS_NULLABLE as booleans, not the 0/-1 integers of
            // Indexes. PartNo in Orders was declared nullable and its index is not unique.
            DataRow indexColumn = Single("IndexColumns", "dbc", "Orders");
            Assert.Equal("PartNo", indexColumn["COLUMN_NAME"]);
            Assert.Equal(false, indexColumn["UNIQUE"]);
            Assert.Equal(true, indexColumn["IS_NULLABLE"]);
            Assert.Equal(true, Single("IndexColumns", "dbc", "Parts")["UNIQUE"]);

            DataRow primaryKey = Single("PrimaryKeys", "dbc", "Parts");
            Assert.Equal("PartNo", primaryKey["COLUMN_NAME"]);
            // PrimaryKeys rows have no IS_NULLABLE column. Orders has no primary key, so it yields
            // an empty table, not an error.
            Assert.False(primaryKey.Table.Columns.Contains("IS_NULLABLE"));
            Assert.Empty(_connection.GetSchema("PrimaryKeys", new[] { "dbc", "Orders" }).Rows);

            // The foreign key is listed under the referencing table, Orders, and not under Parts.
            // The tuple checks the referenced table, its column and the referencing column in one
            // comparison.
            DataRow foreignKey = Single("ForeignKeys", "dbc", "Orders");
            Assert.Equal(("Parts", "PartNo", "PartNo"), ((string)foreignKey["PK_TABLE_NAME"], (string)foreignKey["PK_COLUMN_NAME"], (string)foreignKey["FK_COLUMN_NAME"]));
            Assert.Empty(_connection.GetSchema("ForeignKeys", new[] { "dbc", "Parts" }).Rows);
            DataRow tableKey = Single("TableForeignKey", "dbc", "Orders");
            Assert.Equal("Parts", tableKey["PK_TABLE_NAME"]);
            // The key's INDEX_NAME read from TableForeignKey is the third restriction here, so the
            // two queries have to run in this order.
            DataRow keyColumn = Single("TableForeignKeyColumn", "dbc", "Orders", (string)tableKey["INDEX_NAME"]);
            Assert.Equal("PartNo", keyColumn["FK_COLUMN_NAME"]);
        }

        [Fact]
        public void MacrosProceduresFunctionsAndTypes_ListTheirDefinitionsAndParameters()
        {
            // Macros returns macros only: AddPart lives in dbc too but is a procedure, so the
            // result is empty.
            DataRow macro = Single("Macros", "dbc", "PartsIn");
            Assert.Contains("BETWEEN :Low AND :High", (string)macro["MACRO_DEFINITION"]);
            Assert.Empty(_connection.GetSchema("Macros", new[] { "dbc", "AddPart" }).Rows);
            // Parameters come back in declaration order. High, the second, carries the script's
            // DEFAULT 100, returned as the string "100" and flagged -1 in PARAMETER_HASDEFAULT.
            DataTable macroParameters = _connection.GetSchema("MacroParameters", new[] { "dbc", "PartsIn" });
            Assert.Equal(new[] { "Low", "High" }, Column(macroParameters, "PARAMETER_NAME"));
            Assert.Equal("DECIMAL", macroParameters.Rows[1]["DATA_TYPE"]);
            Assert.Equal("100", macroParameters.Rows[1]["PARAMETER_DEFAULT"]);
            Assert.Equal(-1, Convert.ToInt32(macroParameters.Rows[1]["PARAMETER_HASDEFAULT"]));
            // The third restriction filters to one parameter by name.
            Assert.Equal("High", Single("MacroParameters", "dbc", "PartsIn", "High")["PARAMETER_NAME"]);

            // AddPart is the only procedure in dbc, so restricting on the database alone finds
            // exactly one row.
            Assert.Equal("AddPart", Single("Procedures", "dbc")["PROCEDURE_NAME"]);
            DataTable procedureParameters = _connection.GetSchema("ProcedureParameters", new[] { "dbc", "AddPart" });
            // The name, mode and type lists line up row by row with the IN, IN, OUT declaration.
            // The OUT parameter Cnt is INTEGER, so its PROVIDERDBTYPE is the value of
            // TdType.Integer.
            Assert.Equal(new[] { "No", "Nm", "Cnt" }, Column(procedureParameters, "PARAMETER_NAME"));
            Assert.Equal(new[] { "IN", "IN", "OUT" }, Column(procedureParameters, "PARAMETER_MODE"));
            Assert.Equal(new[] { "VARCHAR", "VARCHAR", "INTEGER" }, Column(procedureParameters, "DATA_TYPE"));
            Assert.Equal((int)TdType.Integer, Convert.ToInt32(procedureParameters.Rows[2]["PROVIDERDBTYPE"]));

            // Twice reports Standard. Unlike macro parameters, its parameter reports IS_NULLABLE
            // and PARAMETER_HASDEFAULT as booleans, and no default was declared.
            DataRow function = Single("UserDefinedFunctions", "dbc", "Twice");
            Assert.Equal("Standard", function["FUNCTION_TYPE"]);
            DataRow functionParameter = Single("UserDefinedFunctionParameters", "dbc", "Twice");
            Assert.Equal(("x", "INTEGER"), ((string)functionParameter["PARAMETER_NAME"], (string)functionParameter["DATA_TYPE"]));
            Assert.Equal(true, functionParameter["IS_NULLABLE"]);
            Assert.Equal(false, functionParameter["PARAMETER_HASDEFAULT"]);

            // Euro's definition text includes its base type. Asking UserDefinedTypes for a
            // function's name finds nothing, so the collection holds types only.
            Assert.Contains("DECIMAL(10,2)", (string)Single("UserDefinedTypes", "dbc", "Euro")["UDT_DEFINITION"]);
            Assert.Empty(_connection.GetSchema("UserDefinedTypes", new[] { "dbc", "Twice" }).Rows);
        }

        [Fact]
        public void Statistics_AreTheCollectedDemographics()
        {
            // The four inserted prices are 1.50, 1.50, 12.00 and NULL. That gives ROW_COUNT 4, two
            // distinct non-null values, one null, and a most frequent value, 1.50, that occurs
            // twice. Orders had no statistics collected, so it returns no rows.
            DataRow price = Single("Statistics", "dbc", "Parts", "Price");
            Assert.Equal(4, Convert.ToInt32(price["ROW_COUNT"]));
            Assert.Equal(2, Convert.ToInt32(price["UNIQUE_COUNT"]));
            Assert.Equal(1, Convert.ToInt32(price["NULL_COUNT"]));
            Assert.Equal(2, Convert.ToInt32(price["HIGH_MODE_FREQUENCY"]));
            Assert.Empty(_connection.GetSchema("Statistics", new[] { "dbc", "Orders" }).Rows);
        }

        [Fact]
        public void StaticCollections_DescribeTheProviderAndTheServer()
        {
            // GetSchema with no arguments returns the MetaDataCollections table. Assert.Single
            // with a value counts matching entries, so each listed collection must appear exactly
            // once.
            DataTable collections = _connection.GetSchema();
            List<string> names = Column(collections, "CollectionName");
            foreach (string name in new[] { "MetaDataCollections", "DataSourceInformation", "DataTypes", "Restrictions", "ReservedWords",
                "Schemata", "Tables", "Columns", "Procedures", "ProcedureParameters", "Macros", "MacroParameters", "Indexes", "IndexColumns",
                "PrimaryKeys", "ForeignKeys", "TableForeignKey", "TableForeignKeyColumn", "UserDefinedTypes", "UserDefinedFunctions",
                "UserDefinedFunctionParameters", "Statistics" })
            {
                Assert.Single(names, name);
            }
            // The metadata table carries no MinimumVersion column. Columns declares three
            // restrictions: database, table and column.
            Assert.False(collections.Columns.Contains("MinimumVersion"));
            Assert.Equal(3, collections.Select("CollectionName = 'Columns'")[0]["NumberOfRestrictions"]);

            // DataSourceInformation has exactly one row, and its product version equals the
            // connection's ServerVersion.
            DataRow source = Assert.Single(_connection.GetSchema("DataSourceInformation").Rows.Cast<DataRow>());
            Assert.Equal(_connection.ServerVersion, source["DataSourceProductVersion"]);

            // The interval types are listed only when the connection enables them.
            DataTable types = _connection.GetSchema("DataTypes");
            // VARCHAR maps to the integer value of TdType.VarChar. Under the default options no
            // INTERVAL type is listed, while the second connection lists thirteen.
            Assert.Equal((int)TdType.VarChar, types.Select("TypeName = 'VARCHAR'")[0]["ProviderDbType"]);
            Assert.Empty(types.Select("TypeName LIKE 'INTERVAL%'"));
            // Appending the option to the fixture's string reaches the same server with one
            // setting changed. The using block closes this extra connection within the test.
            using (TdConnection intervals = new TdConnection(_database.ConnectionString + ";Enable TdIntervals=true"))
            {
                intervals.Open();
                Assert.Equal(13, intervals.GetSchema("DataTypes").Select("TypeName LIKE 'INTERVAL%'").Length);
            }

            // Sorted by RestrictionNumber, the Tables restrictions name the three positions the
            // Tables queries above fill: database, table and table type.
            DataTable restrictions = _connection.GetSchema("Restrictions");
            Assert.Equal(new[] { "Database", "Table", "TableType" },
                restrictions.Select("CollectionName = 'Tables'", "RestrictionNumber").Select(r => (string)r["RestrictionName"]));

            // ReservedWords is a plain list of words, and SELECT is among them.
            Assert.Contains("SELECT", Column(_connection.GetSchema("ReservedWords"), "ReservedWord"));
        }

        [Fact]
        public void UnknownCollectionsAndTooManyRestrictions_AreRefused()
        {
            // An unknown name throws with that name in the message. Four restrictions for Tables,
            // which declares three, throw. DataTypes, which declares none, refuses even one.
            TdException unknown = Assert.Throws<TdException>(() => _connection.GetSchema("Bogus"));
            Assert.Contains("Bogus", unknown.Message);
            Assert.Throws<TdException>(() => _connection.GetSchema("Tables", new[] { "dbc", "Parts", "T", "extra" }));
            Assert.Throws<TdException>(() => _connection.GetSchema("DataTypes", new[] { "VARCHAR" }));
        }
    }
}
