/*
 * Describes the Schemata metadata collection. It inherits its query and restriction columns from
 * SchemaSQLBase and sets the Schemata collection name, restriction slot 0 and a WHERE connector.
 */
using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Class defines the table columns to be displayed after SQL statement executed.
    /// </summary>
    internal sealed class SchemaSchematas : SchemaSQLBase
    {
        internal static class SchemaSchematasColumnList
        {
            public static readonly String CATALOG_NAME = "CATALOG_NAME";
            public static readonly String SCHEMA_NAME = "SCHEMA_NAME";
            public static readonly String SCHEMA_OWNER = "SCHEMA_OWNER";
            public static readonly String DEFAULT_CHARACTER_SET_CATALOG = "DEFAULT_CHARACTER_SET_CATALOG";
            public static readonly String DEFAULT_CHARACTER_SET_SCHEMA = "DEFAULT_CHARACTER_SET_SCHEMA";
            public static readonly String DEFAULT_CHARACTER_SET_NAME = "DEFAULT_CHARACTER_SET_NAME";
        }

        /// <summary>
        /// WHERE, not AND, begins the restriction filters here, as in the foreign key column
        /// collection, whose query text has no WHERE clause of its own.
        /// </summary>
        private static String _sqlClause = " WHERE " ;

        public SchemaSchematas(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.Schemata)
        {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaSchematas(connection);
        }

        protected override int SchemaRestrictionIndex => 0;
        protected override string SqlClause => _sqlClause;
    }
}
