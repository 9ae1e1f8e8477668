/*
 * Describes the IndexColumns metadata collection as a Teradata query plus a post-processing step.
 * BaseSql joins DBC.Indices[X] with DBC.Columns[X] on database, table and column name. It leaves a
 * {0} slot after its WHERE for filters on the four columns that GetRestrictionColumnNames lists,
 * and sorts by schema, table, index number and column position. After the rows come back,
 * PostProcessSchemaTable replaces the -1/0 flag columns UNIQUE and IS_NULLABLE with Boolean
 * columns of the same names.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Class defines the table columns to be displayed after SQL statement executed.
    /// </summary>
    internal sealed class SchemaIndexColumns : SchemaSQLBase
    {
        /// <summary>
        /// Names of the result columns; UNIQUE and IS_NULLABLE must match the aliases in BaseSql,
        /// because PostProcessSchemaTable looks those two columns up by these strings.
        /// </summary>
        internal static class SchemaIndexColumnsColumnList
        {
            public static readonly String CATALOG_NAME = "CATALOG_NAME";
            public static readonly String TABLE_SCHEMA = "TABLE_SCHEMA";
            public static readonly String TABLE_NAME = "TABLE_NAME";
            public static readonly String ORDINAL_POSITION = "ORDINAL_POSITION";
            public static readonly String COLUMN_NAME = "COLUMN_NAME";
            public static readonly String COLLATION = "COLLATION";
            public static readonly String INDEX_NUMBER = "INDEX_NUMBER";
            public static readonly String UNIQUE = "UNIQUE";
            public static readonly String IS_NULLABLE = "IS_NULLABLE";
            public static readonly String INDEX_ID_NAME = "INDEX_ID_NAME";
        }

        /// <summary>
        /// AND fits as the restriction connector because BaseSql already has a WHERE clause ahead
        /// of its {0} slot.
        /// </summary>
        private static String _sqlClause = " AND " ;

        public SchemaIndexColumns(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.IndexColumns)
        {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaIndexColumns(connection);    
        }

        protected override string BaseSql
        {
            // CATALOG_NAME is always an empty string and COLLATION always 1. The CASE expressions
            // turn a 'Y' flag into -1 and anything else into 0, so neither flag column is ever
            // null. The CASESPECIFIC casts make the sort tell upper and lower case apart.
            get { return "LOCK VIEW DBC.Indices[X] FOR ACCESS " +
        "LOCK VIEW DBC.Columns[X] FOR ACCESS " +
        "Select " +
        "CAST('' as VarChar(30)) as \"CATALOG_NAME\", " +
        "Trim(Trailing FROM i.DatabaseName) as \"TABLE_SCHEMA\", " +
        "Trim(Trailing from i.TableName) as \"TABLE_NAME\", " +
        "ColumnPosition as \"ORDINAL_POSITION\", " +
        "Trim (Trailing from i.ColumnName) as \"COLUMN_NAME\", " +
        "1 as \"COLLATION\", " +
        "IndexNumber as \"INDEX_NUMBER\", " +
        "(CASE UniqueFlag WHEN 'Y' THEN -1 ELSE 0 END) as \"UNIQUE\", " +
        "(CASE Nullable WHEN 'Y' THEN -1 ELSE 0 END) as \"IS_NULLABLE\" " +
        "FROM " +
        "DBC.Indices[X] i, DBC.Columns[X] c " +
        "WHERE " +
        "i.DatabaseName = c.DatabaseName " +
        "AND i.TableName = c.TableName " +
        "AND i.ColumnName = c.ColumnName " +
        "{0} ORDER BY CAST(TABLE_SCHEMA AS CASESPECIFIC), CAST(TABLE_NAME AS CASESPECIFIC), \"INDEX_NUMBER\", ColumnPosition";}
        }

        protected override String[] GetRestrictionColumnNames()
        {
            // The array order sets the restriction positions: 0 database, 1 table, 2 index number,
            // 3 column. The i. prefix is required because both joined views have DatabaseName,
            // TableName and ColumnName.
            return new String[] { "i.DatabaseName",
                "i.TableName",
                "i.IndexNumber",
                "i.ColumnName"
            };
        }

        /// <summary>
        /// Matches the four restriction column names returned above.
        /// </summary>
        protected override int MaxNumberOfRestrictions => 4;

        protected override void PostProcessSchemaTable(DataTable schemaTable)
        {
            String tmp1 = SchemaIndexColumnsColumnList.IS_NULLABLE + "_tmp";
            String tmp2 = SchemaIndexColumnsColumnList.UNIQUE + "_tmp";
            DataColumn columnBool1 = null;
            DataColumn columnBool2 = null;

            try 
            {
                // The temporary names avoid a clash with the originals, since a column collection
                // cannot hold two columns with the same name.
                columnBool1 = new DataColumn(tmp1, typeof(Boolean));
                columnBool2 = new DataColumn(tmp2, typeof(Boolean));

                DataColumn column1 = schemaTable.Columns[SchemaIndexColumnsColumnList.IS_NULLABLE];
                DataColumn column2 = schemaTable.Columns[SchemaIndexColumnsColumnList.UNIQUE];

                schemaTable.Columns.Add(columnBool1);
                schemaTable.Columns.Add(columnBool2);

                foreach (DataRow row in schemaTable.Rows)
                {
                    // The (short) unbox throws unless the stored value is an Int16. The SQL yields
                    // only -1 or 0, so -1 becomes true and 0 becomes false.
                    if (-1 == (short)row[column2])
                    {
                        row[columnBool2] = true;
                    }
                    else
                    {
                        row[columnBool2] = false;
                    }
                    if (-1 == (short)row[column1])
                    {
                        row[columnBool1] = true;
                    }
                    else
                    {
                        row[columnBool1] = false;
                    }
                }

                // The originals must be removed before the renames, otherwise renaming to an
                // existing name would fail. The Boolean columns end up last in the table,
                // IS_NULLABLE before UNIQUE.
                schemaTable.Columns.Remove(column1);
                schemaTable.Columns.Remove(column2);
                schemaTable.Columns[tmp1].ColumnName = SchemaIndexColumnsColumnList.IS_NULLABLE;
                schemaTable.Columns[tmp2].ColumnName = SchemaIndexColumnsColumnList.UNIQUE;
                // Commits the per-row edits so the rows are not left in the Modified state.
                schemaTable.AcceptChanges();

            } 
            finally 
            {
                columnBool1.Dispose();
                columnBool2.Dispose();
            }
        }

        protected override int SchemaRestrictionIndex => 0;
        protected override string SqlClause => _sqlClause;
    }
}
