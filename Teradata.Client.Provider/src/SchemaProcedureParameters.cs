/*
 * Describes the ProcedureParameters metadata collection. Query text and restriction columns come
 * from SchemaSQLBase. This class supplies the ProcedureParameters collection name, restriction
 * slot 0 and the AND connector. After the query runs, PostProcessSchemaTable passes the DATA_TYPE,
 * NUMERIC_PRECISION, NUMERIC_SCALE and PROVIDERDBTYPE column names to SetPrecisionAndDataType, the
 * same step the macro parameter and table column collections use, and commits the result.
 */
using System;
using System.Data;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Class defines the Stored procedure parameter columns to be displayed after SQL statement executed.
    /// </summary>
    internal sealed class SchemaProcedureParameters : SchemaSQLBase
    {
        /// <summary>
        /// Result column names for procedure parameters. PROVIDER_DBTYPE maps to PROVIDERDBTYPE.
        /// That name and DATA_TYPE, NUMERIC_PRECISION and NUMERIC_SCALE must match the returned
        /// columns for the post-processing step to find them.
        /// </summary>
        internal static class SchemaProcedureParametersColumnsList
        {
            public static readonly String PROCEDURE_SCHEMA = "PROCEDURE_SCHEMA";
            public static readonly String PROCEDURE_NAME = "PROCEDURE_NAME";
            public static readonly String PARAMETER_NAME = "PARAMETER_NAME";
            public static readonly String PARAMETER_MODE = "PARAMETER_MODE";
            public static readonly String PARAMETER_HASDEFAULT = "PARAMETER_HASDEFAULT";
            public static readonly String PARAMETER_DEFAULT = "PARAMETER_DEFAULT";
            public static readonly String IS_NULLABLE = "IS_NULLABLE";
            public static readonly String DATA_TYPE = "DATA_TYPE";
            public static readonly String CHARACTER_MAXIMUM_LENGTH = "CHARACTER_MAXIMUM_LENGTH";
            public static readonly String CHARACTER_OCTET_LENGTH = "CHARACTER_OCTET_LENGTH";
            public static readonly String NUMERIC_PRECISION = "NUMERIC_PRECISION";
            public static readonly String NUMERIC_SCALE = "NUMERIC_SCALE";
            public static readonly String DESCRIPTION = "DESCRIPTION";
            public static readonly String PROCEDURE_CATALOG = "PROCEDURE_CATALOG";
            public static readonly String DATETIME_PRECISION = "DATETIME_PRECISION";
            public static readonly String PROCEDURE_TYPE = "PROCEDURE_TYPE";
            public static readonly String FORMAT = "FORMAT";
            public static readonly String PROVIDER_DBTYPE = "PROVIDERDBTYPE";
            public static readonly String INTERVAL_PRECISION = "INTERVAL_PRECISION";
            public static readonly String COLUMN_INFO = "COLUMN_INFO";
            public static readonly String STORAGE_FORMAT = "STORAGE_FORMAT";
            public static readonly String INLINE_LENGTH = "INLINE_LENGTH";
        }

        /// <summary>
        /// Restriction filters are appended with AND rather than WHERE.
        /// </summary>
        private static String _sqlClause = " AND " ;

        public SchemaProcedureParameters(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.ProcedureParameters)
        {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaProcedureParameters(connection);
        }
        protected override int SchemaRestrictionIndex => 0;
        protected override string SqlClause => _sqlClause;

        protected override void PostProcessSchemaTable(DataTable schemaTable)
        {
            // AcceptChanges after SetPrecisionAndDataType commits its edits, so every row reaches
            // the caller in the Unchanged state.
            SetPrecisionAndDataType(schemaTable, SchemaProcedureParametersColumnsList.DATA_TYPE,
                SchemaProcedureParametersColumnsList.NUMERIC_PRECISION, SchemaProcedureParametersColumnsList.NUMERIC_SCALE,
                SchemaProcedureParametersColumnsList.PROVIDER_DBTYPE);
            schemaTable.AcceptChanges();
        }
    }
}
