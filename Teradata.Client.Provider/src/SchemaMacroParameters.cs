/*
 * Describes the MacroParameters metadata collection. Its query text and restriction column names
 * come from SchemaSQLBase, since neither is overridden here. The class supplies the collection
 * name, restriction slot 0 and the AND connector. It also adds a post-processing step that hands
 * the data type, precision, scale and provider type columns to SetPrecisionAndDataType and then
 * commits the changes.
 */
using System;
using System.Data;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Class defines the macro parameter columns to be displayed after SQL statement executed.
    /// </summary>
    internal sealed class SchemaMacroParameters : SchemaSQLBase
    {
        /// <summary>
        /// Names of the result columns. PROVIDER_DBTYPE holds PROVIDERDBTYPE without an underscore,
        /// and the post-processing step finds its four columns by these strings.
        /// </summary>
        internal static class SchemaMacroParametersColumnsList
        {
            public static readonly String MACRO_CATALOG = "MACRO_CATALOG";
            public static readonly String MACRO_SCHEMA = "MACRO_SCHEMA";
            public static readonly String MACRO_NAME = "MACRO_NAME";
            public static readonly String PARAMETER_NAME = "PARAMETER_NAME";
            public static readonly String PARAMETER_HASDEFAULT = "PARAMETER_HASDEFAULT";
            public static readonly String PARAMETER_DEFAULT = "PARAMETER_DEFAULT";
            public static readonly String IS_NULLABLE = "IS_NULLABLE";
            public static readonly String DATA_TYPE = "DATA_TYPE";
            public static readonly String CHARACTER_MAXIMUM_LENGTH = "CHARACTER_MAXIMUM_LENGTH";
            public static readonly String CHARACTER_OCTET_LENGTH = "CHARACTER_OCTET_LENGTH";
            public static readonly String NUMERIC_PRECISION = "NUMERIC_PRECISION";
            public static readonly String NUMERIC_SCALE = "NUMERIC_SCALE";
            public static readonly String DESCRIPTION = "DESCRIPTION";
            public static readonly String FORMAT = "FORMAT";
            public static readonly String DATETIME_PRECISION = "DATETIME_PRECISION";
            public static readonly String PROVIDER_DBTYPE = "PROVIDERDBTYPE";
            public static readonly String INTERVAL_PRECISION = "INTERVAL_PRECISION";
            public static readonly String COLUMN_INFO = "COLUMN_INFO";
        }

        /// <summary>
        /// Restriction filters are joined to the query with AND rather than WHERE.
        /// </summary>
        private static String _sqlClause = " AND " ;

        public SchemaMacroParameters(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.MacroParameters)
        {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaMacroParameters(connection);
        }
        protected override string SqlClause => _sqlClause;

        protected override int SchemaRestrictionIndex => 0;

        protected override void PostProcessSchemaTable(DataTable schemaTable)
        {
            // The four names tell SetPrecisionAndDataType which columns of the table to read and
            // rewrite. AcceptChanges then commits those edits so that no row is left Modified.
            SetPrecisionAndDataType(schemaTable, SchemaMacroParametersColumnsList.DATA_TYPE,
                SchemaMacroParametersColumnsList.NUMERIC_PRECISION, SchemaMacroParametersColumnsList.NUMERIC_SCALE,
                SchemaMacroParametersColumnsList.PROVIDER_DBTYPE);
            schemaTable.AcceptChanges();
        }
    }
}
