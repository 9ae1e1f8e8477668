/*
 * Describes the PrimaryKeys metadata collection, using the query and restriction columns of
 * SchemaSQLBase with the AND connector. PostProcessSchemaTable then removes every index that has
 * at least one nullable column. Each IS_NULLABLE 'Y' row is deleted together with the 'N' rows of
 * the same schema, table and index number. The IS_NULLABLE column is dropped before the deletions
 * are committed.
 */
using System;
using System.Data;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Class defines the table columns to be displayed after SQL statement executed.
    /// </summary>
    internal sealed class SchemaPrimaryKeys : SchemaSQLBase
    {
        internal static class SchemaPrimaryKeysColumnList
        {
            public static readonly String TABLE_CATALOG = "TABLE_CATALOG";
            public static readonly String TABLE_SCHEMA = "TABLE_SCHEMA";
            public static readonly String TABLE_NAME = "TABLE_NAME";
            public static readonly String COLUMN_NAME = "COLUMN_NAME";
            public static readonly String ORDINAL_POSITION = "ORDINAL_POSITION";
            public static readonly String INDEX_NAME = "INDEX_NAME";
            public static readonly String INDEX_NUMBER = "INDEX_NUMBER";
            public static readonly String IS_NULLABLE = "IS_NULLABLE";
            public static readonly String TEMPORAL_UNIQUE_OR_PK = "TEMPORAL_UNIQUE_OR_PK";
        }

        private static String _sqlClause = " AND " ;

        public SchemaPrimaryKeys(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.PrimaryKeys)
        {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaPrimaryKeys(connection);    
        }

        protected override int SchemaRestrictionIndex => 0;
        protected override string SqlClause => _sqlClause;

        protected override void PostProcessSchemaTable(DataTable schemaTable)
        {
            // A live view of the rows whose IS_NULLABLE is Y. Deleted rows leave the view, so
            // dv[0] is always the next unhandled row.
            using (DataView dv = new DataView(schemaTable, @"IS_NULLABLE = '"+ "Y" +"'", "", DataViewRowState.CurrentRows))
            {
                // n caps the passes at the starting count, and dv.Count guards the indexer; each
                // pass removes one view row. Example: for index 1 of table T with column A (N) and
                // column B (Y), both rows go. An index whose columns are all N keeps all its rows.
                for(int i = 0, n = dv.Count; i < n && dv.Count > 0; i++)
                {
                    // Schema and table names go through UtlSqlParser.NormalizeDTSelect before
                    // being quoted into the filter; the index number is inserted unquoted as a
                    // number.
                    DataRow[] deletedRecords = schemaTable.Select(string.Format(CultureInfo.InvariantCulture, "{0} = '{1}' AND {2} = '{3}' AND {4} = {5} AND IS_NULLABLE = '{6}'", 
                        SchemaPrimaryKeysColumnList.TABLE_SCHEMA,
                        UtlSqlParser.NormalizeDTSelect(dv[0][SchemaPrimaryKeysColumnList.TABLE_SCHEMA].ToString()), 
                        SchemaPrimaryKeysColumnList.TABLE_NAME,
                        UtlSqlParser.NormalizeDTSelect(dv[0][SchemaPrimaryKeysColumnList.TABLE_NAME].ToString()), 
                        SchemaPrimaryKeysColumnList.INDEX_NUMBER,
                        dv[0][SchemaPrimaryKeysColumnList.INDEX_NUMBER],
                        "N"));

                    foreach(DataRow dr in deletedRecords)
                    {
                        dr.Delete();
                    }
                    dv.Delete(0);
                }
            }

            // IS_NULLABLE serves only this filter and is dropped from the returned collection.
            // AcceptChanges then removes the deleted rows for good.
            schemaTable.Columns.Remove(SchemaPrimaryKeysColumnList.IS_NULLABLE);
            schemaTable.AcceptChanges();
        }
    }
}
