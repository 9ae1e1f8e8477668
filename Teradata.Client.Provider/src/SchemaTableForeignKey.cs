/*
 * Describes the TableForeignKey collection as one row per foreign key. BaseSql reads
 * DBC.ALL_RI_PARENTS[X] in a derived table that numbers each key's column pairs and keeps only the
 * first. It returns parent and child schema and table names plus the key name. Filters on child
 * schema, table and key name go into its {0} slot.
 */
using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Class defines the table columns to be displayed after SQL statement executed.
    /// </summary>
    internal sealed class SchemaTableForeignKey : SchemaSQLBase
    {

        /// <summary>
        /// AND follows the ORDINAL_POSITION = 1 condition already present in BaseSql.
        /// </summary>
        private static String _sqlClause = " AND " ;

        public SchemaTableForeignKey(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.TableForeignKey)
        {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaTableForeignKey(connection);    
        }

        protected override string BaseSql
        {
            // ROW_NUMBER restarts for each ChildDb, ChildTable and INDEX_NAME group, so a key over
            // three column pairs yields positions 1 to 3 and only position 1 survives. COALESCE
            // gives a key without an IndexName its IndexId as text.
            get { return "LOCK VIEW DBC.ALL_RI_PARENTS[X] FOR ACCESS " +
            "Select a.PK_TABLE_CATALOG, a.PK_TABLE_SCHEMA, a.PK_TABLE_NAME, a.FK_TABLE_CATALOG, " +
            "a.FK_TABLE_SCHEMA, a.FK_TABLE_NAME, a.INDEX_NAME FROM " +
            "(SELECT CAST('' AS VarChar(30)) AS PK_TABLE_CATALOG, Trim(Trailing FROM ParentDB) AS PK_TABLE_SCHEMA, " +
            "Trim(Trailing FROM ParentTable) AS PK_TABLE_NAME, Trim(Trailing FROM ParentKeyColumn) AS PK_COLUMN_NAME, " +
            "CAST('' AS VarChar(30)) AS FK_TABLE_CATALOG, Trim(Trailing FROM ChildDB) AS FK_TABLE_SCHEMA, " +
            "Trim(Trailing FROM ChildTable) AS FK_TABLE_NAME, Trim(Trailing FROM ChildKeyColumn) AS FK_COLUMN_NAME, " +
            "Cast((ROW_NUMBER() OVER (PARTITION By ChildDb, ChildTable, INDEX_NAME ORDER BY Cast(ChildDb AS CASESPECIFIC), Cast(ChildTable AS CASESPECIFIC), INDEX_NAME) ) as SmallInt) AS ORDINAL_POSITION, " +
            "COALESCE(IndexName, CAST(IndexId AS VarChar(16))) AS INDEX_NAME " +
	        "FROM DBC.ALL_RI_PARENTS[X]) as a WHERE a.ORDINAL_POSITION = 1 {0} " +
            "ORDER BY FK_TABLE_SCHEMA, FK_TABLE_NAME, INDEX_NAME"; }
        }

        protected override String[] GetRestrictionColumnNames()
        {
            // The a. prefix refers to columns of the derived table, because the filters extend the
            // outer WHERE. Positions are schema 0, table 1 and key name 2.
            return new String[] { "a.FK_TABLE_SCHEMA",
                "a.FK_TABLE_NAME",
                "a.INDEX_NAME"
            };
        }

        protected override int MaxNumberOfRestrictions => 3;

        protected override int SchemaRestrictionIndex => 0;
        protected override string SqlClause => _sqlClause;
    }
}
