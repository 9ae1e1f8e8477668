/*
 * Describes the TableForeignKeyColumn collection: one row per parent and child column pair from
 * DBC.ALL_RI_PARENTS[X]. Each row carries its position inside the key and the key name. Rows can
 * be filtered by child schema, table, key name and child column.
 */
using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Class defines the table columns to be displayed after SQL statement executed.
    /// </summary>
    internal sealed class SchemaTableForeignKeyColumn : SchemaSQLBase
    {

        /// <summary>
        /// WHERE is needed because BaseSql has no WHERE clause before its {0} slot.
        /// </summary>
        private static String _sqlClause = " WHERE " ;

        public SchemaTableForeignKeyColumn(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.TableForeignKeyColumn)
        {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaTableForeignKeyColumn(connection);    
        }

        protected override string BaseSql
        {
            // A key with no IndexName takes its IndexId cast to text as INDEX_NAME, and this is
            // also the value the INDEX_NAME restriction compares against.
            get { return "LOCK VIEW DBC.ALL_RI_PARENTS[X] " +
        "FOR ACCESS SELECT CAST('' AS VarChar(30)) AS PK_TABLE_CATALOG, Trim(Trailing FROM ParentDB) AS PK_TABLE_SCHEMA, " +
	    "Trim(Trailing FROM ParentTable) AS PK_TABLE_NAME, Trim(Trailing FROM ParentKeyColumn) AS PK_COLUMN_NAME, " +
	    "CAST('' AS VarChar(30)) AS FK_TABLE_CATALOG, Trim(Trailing FROM ChildDB) AS FK_TABLE_SCHEMA, " +
	    "Trim(Trailing FROM ChildTable) AS FK_TABLE_NAME, Trim(Trailing FROM ChildKeyColumn) AS FK_COLUMN_NAME, " +
	    "Cast((ROW_NUMBER() OVER (PARTITION By ChildDb, ChildTable, INDEX_NAME ORDER BY ChildDb, ChildTable, INDEX_NAME) ) as SmallInt) AS ORDINAL_POSITION, " +
        "COALESCE(IndexName, CAST(IndexId AS VarChar(16))) AS INDEX_NAME " +
	    "FROM DBC.ALL_RI_PARENTS[X] {0} "; }
        }

        protected override String[] GetRestrictionColumnNames()
        {
            // These are the select-list aliases rather than DBC view column names.
            return new String[] { "FK_TABLE_SCHEMA",
                "FK_TABLE_NAME",
                "INDEX_NAME",
                "FK_COLUMN_NAME"
            };
        }

        protected override int MaxNumberOfRestrictions => 4;

        protected override int SchemaRestrictionIndex => 0;
        protected override string SqlClause => _sqlClause;
    }
}
