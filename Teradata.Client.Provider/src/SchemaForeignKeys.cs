/*
 * Supplies the ForeignKeys collection through the shared SQL pipeline in SchemaSQLBase. The SQL
 * text and restriction count come from this collection's metadata row, restriction 0 can be filled
 * with the connection's default database, and the first non-empty restriction predicate is
 * introduced with WHERE.
 */
namespace Teradata.Client.Provider
{
    internal sealed class SchemaForeignKeys : SchemaSQLBase
    {
        public SchemaForeignKeys(TdConnection tdConnection)
            : base(tdConnection, TeraMetaDataCollections.ForeignKeys)
        {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaForeignKeys(connection);
        }

        /// <summary>
        /// With index 0, SetDefaultSchemaRestriction puts Connection.Database into the first
        /// restriction when the connection string restricts to the default database and the caller
        /// left that slot empty.
        /// </summary>
        protected override int SchemaRestrictionIndex
        {
            get
            {
                return 0; //Database is first
            }
        }

        protected override string SqlClause
        {
            get { return _sqlClause; }
        }

        /// <summary>
        /// BuildSQL puts this text before the first predicate and " AND " before each later one.
        /// </summary>
        private static string _sqlClause = " WHERE ";

        internal static class SchemaForeignKeysColumnList
        {
            public static readonly string PK_TABLE_CATALOG = "PK_TABLE_CATALOG";
            public static readonly string PK_TABLE_SCHEMA = "PK_TABLE_SCHEMA";
            public static readonly string PK_TABLE_NAME = "PK_TABLE_NAME";
            public static readonly string PK_COLUMN_NAME = "PK_COLUMN_NAME";

            public static readonly string FK_TABLE_CATALOG = "FK_TABLE_CATALOG";
            public static readonly string FK_TABLE_SCHEMA = "FK_TABLE_SCHEMA";
            public static readonly string FK_TABLE_NAME = "FK_TABLE_NAME";
            public static readonly string FK_COLUMN_NAME = "FK_COLUMN_NAME";

            public static readonly string ORDINAL_POSITION = "ORDINAL_POSITION";
            public static readonly string INDEX_NAME = "INDEX_NAME";
            public static readonly string INDEX_NUMBER = "INDEX_NUMBER";
        }
    }
}
