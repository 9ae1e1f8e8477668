/*
 * Describes the Procedures metadata collection without a query of its own. The SQL text,
 * restriction columns and post-processing come from SchemaSQLBase. This class supplies the
 * Procedures collection name, restriction slot 0 and the AND connector, and CreateInstance builds
 * it for a connection.
 */
using System;

namespace Teradata.Client.Provider
{
    internal sealed class SchemaProcedures : SchemaSQLBase
    {
        /// <summary>
        /// Names of the procedure result columns, for code that looks them up by string.
        /// </summary>
        internal static class SchemaProceduresColumnList
        {
            public static readonly String PROCEDURE_SCHEMA = "PROCEDURE_SCHEMA";
            public static readonly String PROCEDURE_NAME = "PROCEDURE_NAME";
            public static readonly String PROCEDURE_TYPE = "PROCEDURE_TYPE";
            public static readonly String PROCEDURE_DEFINITION = "PROCEDURE_DEFINITION";
            public static readonly String DESCRIPTION = "DESCRIPTION";
            public static readonly String CREATOR_NAME = "CREATOR_NAME";
            public static readonly String DATE_CREATED = "DATE_CREATED";
            public static readonly String DATE_MODIFIED = "DATE_MODIFIED";
            public static readonly String PROCEDURE_CATALOG = "PROCEDURE_CATALOG";
        }

        /// <summary>
        /// AND is the connector placed before restriction filters.
        /// </summary>
        private static String _sqlClause = " AND " ;

        public SchemaProcedures(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.Procedures)
        {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaProcedures(connection);
        }

        protected override int SchemaRestrictionIndex => 0;
        protected override string SqlClause => _sqlClause;
    }
}
