/*
 * Describes the Macros metadata collection by supplying only the Macros collection name,
 * restriction slot 0 and the AND connector. The query text and restriction columns are inherited
 * from SchemaSQLBase, and PostProcessSchemaTable is not overridden, so rows come back as the
 * inherited steps produce them.
 */
using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Class defines the macro columns to be displayed after SQL statement executed.
    /// </summary>
    internal sealed class SchemaMacros : SchemaSQLBase
    {
        /// <summary>
        /// Names of the macro result columns, for code that addresses them by string.
        /// </summary>
        internal static class SchemaMacrosColumnList
        {
            public static readonly String MACRO_SCHEMA = "MACRO_SCHEMA";
            public static readonly String MACRO_NAME = "MACRO_NAME";
            public static readonly String MACRO_DEFINITION = "MACRO_DEFINITION";
            public static readonly String DESCRIPTION = "DESCRIPTION";
            public static readonly String CREATOR_NAME = "CREATOR_NAME";
            public static readonly String DATE_CREATED = "DATE_CREATED";
            public static readonly String DATE_MODIFIED = "DATE_MODIFIED";
            public static readonly String MACRO_CATALOG = "MACRO_CATALOG";
            public static readonly String COLUMN_INFO = "COLUNN_INFO";

        }

        private static String _sqlClause = " AND " ;

        public SchemaMacros(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.Macros)
        {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaMacros(connection);
        }

        protected override int SchemaRestrictionIndex => 0;
        protected override string SqlClause => _sqlClause;
    }
}
