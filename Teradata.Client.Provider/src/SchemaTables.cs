/*
 * Holds two metadata collections. SchemaTables serves Tables. Its BuildSQL turns the third
 * restriction, a table type, into a filter placed where the base query's {0} slot was, then clears
 * that restriction and hands a fresh {0} slot to SchemaSQLBase.BuildSQL for the rest.
 * SchemaTableColumns serves Columns, and SchemaTableColumnsObsolete takes its place when the
 * session lacks the ColumnsQV feature. It fills the {LOCK} and {FROM} placeholders with the
 * ColumnsJQ[X] view and runs SetPrecisionAndDataType on the result.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Class defines the table columns to be displayed after SQL statement executed.
    /// </summary>
    internal class SchemaTables : SchemaSQLBase
    {
        internal static class SchemaTablesColumnList
        {
            public static readonly String TABLE_CATALOG = "TABLE_CATALOG";
            public static readonly String TABLE_SCHEMA = "TABLE_SCHEMA";
            public static readonly String TABLE_NAME = "TABLE_NAME";
            public static readonly String TABLE_TYPE = "TABLE_TYPE";
            public static readonly String REMARKS = "REMARKS";
            public static readonly String DATE_CREATED = "DATE_CREATED";
            public static readonly String DATE_MODIFIED = "DATE_MODIFIED";
            public static readonly String TABLE_TYPE_EX = "TABLE_TYPE_EX";
            public static readonly String COLUMN_INFO = "COLUMN_INFO";
        }
        /// <summary>
        /// Position of the table type in both the restriction array and the restriction column
        /// names that BuildSQL receives.
        /// </summary>
        private const int TABLE_TYPE = 2;
        private static String _sqlClause = " AND " ;

        public SchemaTables(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.Tables)
        {
        }

        /// <summary>
        /// Lets a subclass reuse this table-type filtering under a different collection name.
        /// </summary>
        protected SchemaTables(TdConnection tdConnection, string collectionType) : base(tdConnection, collectionType)
        {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaTables(connection);    
        }

        protected override int SchemaRestrictionIndex => 0;
        protected override string SqlClause => _sqlClause;
        /// <summary>
        /// Requires restrictions to hold at least three entries, and writes an empty string into
        /// the caller's array at the table type position.
        /// </summary>
        protected override string BuildSQL(string baseSql, string[] colNames, string[] restrictions)
        {
            string tableTypeFilter;
            
            // With no type given, rows of kind T, V and O are all listed.
            if (string.IsNullOrEmpty(restrictions[TABLE_TYPE]))
            {
                tableTypeFilter = string.Format(CultureInfo.InvariantCulture, " {0} in ('T', 'V', 'O') ", colNames[TABLE_TYPE]);
            }
            else if (String.Compare(restrictions[TABLE_TYPE], "T", StringComparison.OrdinalIgnoreCase) == 0)
            {
                tableTypeFilter = string.Format(CultureInfo.InvariantCulture, " {0} in ('T', 'O') ", colNames[TABLE_TYPE]);
            }
            else if (String.Compare(restrictions[TABLE_TYPE], "V", StringComparison.OrdinalIgnoreCase) == 0)
            {
                tableTypeFilter = string.Format(CultureInfo.InvariantCulture, " {0} = 'V' ", colNames[TABLE_TYPE]);
            }
            else
            {
                // Any other type gives a filter that can never be true, so the result has no rows.
                // Single quotes are doubled so the value stays one literal: the restriction X'Y
                // yields 0 = 1 AND <col> = 'X''Y'.
                tableTypeFilter = string.Format(CultureInfo.InvariantCulture, " 0 = 1 AND {0} = '{1}' ", colNames[TABLE_TYPE], restrictions[TABLE_TYPE].Replace("'", "''"));
            }

            // Cleared because the type is already filtered above, so base.BuildSQL receives an
            // empty value in that slot.
            restrictions[TABLE_TYPE] = String.Empty;

            // Fills the base query's {0} with the type filter followed by a new {0}, so
            // base.BuildSQL still finds a slot for the remaining restrictions. Example: "... {0}
            // ORDER BY x" with type V becomes "...  <col> = 'V'  {0}  ORDER BY x".
            String sql = string.Format(CultureInfo.InvariantCulture, baseSql, tableTypeFilter + " {0} ");
            return base.BuildSQL(sql, colNames, restrictions);
        }
    }

    /// <summary>
    /// Column names of the Columns collection, kept outside SchemaTableColumns. PROVIDER_DBTYPE
    /// maps to PROVIDERDBTYPE, and four of these names identify the columns handed to
    /// SetPrecisionAndDataType.
    /// </summary>
    internal static class SchemaTableColumnsColumnList
    {
        public static readonly String TABLE_CATALOG = "TABLE_CATALOG";
        public static readonly String TABLE_SCHEMA = "TABLE_SCHEMA";
        public static readonly String TABLE_NAME = "TABLE_NAME";
        public static readonly String COLUMN_NAME = "COLUMN_NAME";
        public static readonly String COLUMN_HASDEFAULT = "COLUMN_HASDEFAULT";
        public static readonly String COLUMN_DEFAULT = "COLUMN_DEFAULT";
        public static readonly String IS_NULLABLE = "IS_NULLABLE";
        public static readonly String COLUMN_TYPE = "COLUMN_TYPE";
        public static readonly String CHARACTER_MAXIMUM_LENGTH = "CHARACTER_MAXIMUM_LENGTH";
        public static readonly String CHARACTER_OCTET_LENGTH = "CHARACTER_OCTET_LENGTH";
        public static readonly String NUMERIC_PRECISION = "NUMERIC_PRECISION";
        public static readonly String NUMERIC_SCALE = "NUMERIC_SCALE";
        public static readonly String DATETIME_PRECISION = "DATETIME_PRECISION";
        public static readonly String DESCRIPTION = "DESCRIPTION";
        public static readonly String LABEL = "LABEL";
        public static readonly String FORMAT = "FORMAT";
        public static readonly String CHAR_TYPE = "CHAR_TYPE";
        public static readonly String PROVIDER_DBTYPE = "PROVIDERDBTYPE";
        public static readonly String ORDINAL_POSITION = "ORDINAL_POSITION";
        public static readonly String INTERVAL_PRECISION = "INTERVAL_PRECISION";
        public static readonly String TEMPORAL_TYPE = "TEMPORAL_TYPE";
        public static readonly String COLUMN_INFO = "COLUMN_INFO";
        public static readonly String STORAGE_FORMAT = "STORAGE_FORMAT";
        public static readonly String INLINE_LENGTH = "INLINE_LENGTH";
        public static readonly String DATASET_SCHEMA = "DATASET_SCHEMA";
        public static readonly String IDCOLTYPE = "IDCOLTYPE";
        public static readonly String REQUEST_NO = "REQUEST_NO";
    }
    /// <summary>
    /// Class defines the table columns to be displayed after SQL statement executed.
    /// </summary>
    internal class SchemaTableColumns : SchemaSQLBase
    {
        private static String _sqlClause = " WHERE " ;

        public SchemaTableColumns(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.Columns)
        {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            // Sessions without the ColumnsQV database feature get SchemaTableColumnsObsolete
            // instead; the ColumnsJQ query built below is used when that feature is present.
            if (!connection.InternalConnection.SessionContext[WpSessionContext.DbsFeatures.ColumnsQV])
            {
                return new SchemaTableColumnsObsolete(connection);
            }
            else
            { 
                return new SchemaTableColumns(connection);
            }
        }
        protected override int SchemaRestrictionIndex => 0;
        protected override string SqlClause => _sqlClause;

        protected override string BuildSQL(string baseSql, string[] colNames, string[] restrictions)
        {
            // Both named placeholders are filled before base.BuildSQL sees the text.
            string sql1 = baseSql.Replace("{LOCK}", "ColumnsJQ[X]");
            string sql = sql1.Replace("{FROM}", "DBC.ColumnsJQ[X] c");
            return base.BuildSQL(sql, colNames, restrictions);
        }

        protected override void PostProcessSchemaTable(DataTable schemaTable)
        {
            // Column type, precision, scale and PROVIDERDBTYPE are passed by name. AcceptChanges
            // then commits whatever SetPrecisionAndDataType changed.
            SetPrecisionAndDataType(schemaTable, SchemaTableColumnsColumnList.COLUMN_TYPE,
                SchemaTableColumnsColumnList.NUMERIC_PRECISION, SchemaTableColumnsColumnList.NUMERIC_SCALE,
                SchemaTableColumnsColumnList.PROVIDER_DBTYPE);
            schemaTable.AcceptChanges();
        }
    }
}
