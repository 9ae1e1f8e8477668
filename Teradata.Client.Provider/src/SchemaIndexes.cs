/*
 * Produces the Indexes collection: rows come from the shared SQL pipeline, then
 * PostProcessSchemaTable walks them in order to set PRIMARY_KEY to -1 or 0 and to replace
 * one-letter INDEX_TYPE codes with names from TeraIndexTypeMap. A unique row counts as a primary
 * key only when no other column of the same schema, table and index number is nullable and
 * IsPrimaryIndex accepts its code. Because UpdateIndexType rewrites a code only once, the loop can
 * map sibling rows early and skip them, and a later call on them does nothing.
 */
using System;
using System.Data;
using System.Globalization;

namespace Teradata.Client.Provider
{
    internal sealed class SchemaIndexes : SchemaSQLBase
    {
        public SchemaIndexes(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.Indexes) { }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaIndexes(connection);
        }

        protected override int SchemaRestrictionIndex
        {
            get
            {
                return 0; //Database is first
            }
        }

        private static string _sqlClause = " WHERE ";

        protected override string SqlClause
        {
            get { return _sqlClause; }
        }

        protected override void PostProcessSchemaTable(DataTable schemaTable)
        {
            DataColumn indexTypeColumn = schemaTable.Columns[SchemaIndexesColumnList.INDEX_TYPE];
            DataColumn colNullable = schemaTable.Columns[SchemaIndexesColumnList.IS_NULLABLE];
            DataColumn colPK = schemaTable.Columns[SchemaIndexesColumnList.PRIMARY_KEY];
            DataColumn colUnique = schemaTable.Columns[SchemaIndexesColumnList.UNIQUE];
            // DataColumnCollection's indexer returns null for an absent column, and the uniqueOrPK
            // step below relies on that for TEMPORAL_UNIQUE_OR_PK.
            DataColumn colUniqueOrPK = schemaTable.Columns[SchemaIndexesColumnList.TEMPORAL_UNIQUE_OR_PK];

            for (int i = 0; i < schemaTable.Rows.Count; i++)
            {
                DataRow rw = schemaTable.Rows[i];
                // The cell must hold a boxed short or the cast throws; -1 marks a unique index and
                // any other value a non-unique one.
                short unique = (short)rw[colUnique];
                string uniqueOrPK = String.Empty;
                // Without the temporal column uniqueOrPK stays empty, so only the type code can
                // make IsPrimaryIndex succeed.
                uniqueOrPK = colUniqueOrPK == null ? uniqueOrPK : rw[colUniqueOrPK].ToString();

                // For unique rows, a filter selects the other rows of the same schema, table and
                // index number whose column is nullable; the text values pass through
                // NormalizeDTSelect before going inside quotes, while INDEX_NUMBER is written
                // unquoted and so must be numeric.
                if (unique != -1) //not unique
                {
                    rw[colPK] = 0;
                }
                else
                {
                    // Look for columns of this index that may be nullable
                    // ...but only if we already have no primary keys!

                    DataRow[] selectRows = schemaTable.Select(
                                                                string.Format(
                                                                               CultureInfo.InvariantCulture,
                                                                               "{0} = '{1}' AND {2} = '{3}' AND {4} = {5} AND {6} = 'Y' AND {7} <> '{8}'",
                                                                               SchemaIndexesColumnList.TABLE_SCHEMA,
                                                                               UtlSqlParser.NormalizeDTSelect(rw[SchemaIndexesColumnList.TABLE_SCHEMA].ToString()),
                                                                               SchemaIndexesColumnList.TABLE_NAME,
                                                                               UtlSqlParser.NormalizeDTSelect(rw[SchemaIndexesColumnList.TABLE_NAME].ToString()),
                                                                               SchemaIndexesColumnList.INDEX_NUMBER,
                                                                               rw[SchemaIndexesColumnList.INDEX_NUMBER],
                                                                               SchemaIndexesColumnList.IS_NULLABLE,
                                                                               SchemaIndexesColumnList.COLUMN_NAME,
                                                                               UtlSqlParser.NormalizeDTSelect(rw[SchemaIndexesColumnList.COLUMN_NAME].ToString())
                                                                               )
                                                                            );
                    // This row's own nullability feeds IsPrimaryIndex, while selectRows covers the
                    // index's other columns. INDEX_TYPE is still the raw letter here unless an
                    // earlier row already mapped it as a sibling, because the current row is
                    // mapped only at the end of its iteration.
                    bool nullableColumn = string.Compare(rw[colNullable].ToString(), "Y", StringComparison.OrdinalIgnoreCase) == 0;
                    // If no columns are nullable, and its a primary index or primary key constraint, then the index is a primary key
                    if (
                        selectRows.Length == 0 &&
                        IsPrimaryIndex(rw[indexTypeColumn].ToString(), nullableColumn, uniqueOrPK)
                        )
                    {
                        // -1 is the true value, matching the UNIQUE convention.
                        rw[colPK] = -1;
                    }
                    else
                    {

                        rw[colPK] = 0; //default is Not PK

                        // Each nullable sibling still holding a one-letter code is mapped now and
                        // marked as not a primary key.
                        foreach (DataRow selectRow in selectRows)
                        {
                            // update index first so temporal stuff is correct
                            // with regard to the previous count of corresponding
                            // rows in the table.
                            if (UpdateIndexType(selectRow))
                            {
                                selectRow[colPK] = 0;
                                // Skips the next row only when it is the sibling just handled;
                                // other sibling rows are processed in their own turn.
                                if (i + 1 < schemaTable.Rows.Count && schemaTable.Rows[i + 1] == selectRow)
                                {
                                    // Example: index columns A at row 3 and nullable B at row 4;
                                    // handling row 3 maps row 4, sets its PRIMARY_KEY to 0 and
                                    // bumps i to 4, so the loop resumes at row 5.
                                    i++;
                                }
                            }

                        }
                    }
                }//if
                // index type
                UpdateIndexType(rw);
            }//for all rows

            // Runs once after the loop, so every row, including those mapped as siblings, is
            // returned in the Unchanged state.
            schemaTable.AcceptChanges();
        }

        /// <summary>
        /// Returns true for code K, for P or Q when this row's column is not nullable, or when the
        /// temporal value is K. Example: type "Q" with nullableColumn false gives true; type "S"
        /// with uniqueOrPK "K" also gives true.
        /// </summary>
        private static bool IsPrimaryIndex(string type, bool nullableColumn, string uniqueOrPK)
        {
            return string.Compare(type, "K", StringComparison.OrdinalIgnoreCase) == 0
                   ||
                   ((nullableColumn == false)
                   &&
                   (string.Compare(type, "P", StringComparison.OrdinalIgnoreCase) == 0
                    ||
                    string.Compare(type, "Q", StringComparison.OrdinalIgnoreCase) == 0
                   )
                   || string.Compare(uniqueOrPK, "K", StringComparison.OrdinalIgnoreCase) == 0
               );
        }

        /// <summary>
        /// Rewrites a one-character INDEX_TYPE to its descriptive name, or to "Internal Use Index
        /// Type" when TeraIndexTypeMap has no entry, and returns true. Returns false for longer
        /// values, such as names already written, so repeat calls leave the row alone.
        /// </summary>
        private static bool UpdateIndexType(DataRow selectRow)
        {
            string typeColumn = SchemaIndexesColumnList.INDEX_TYPE;

            if (selectRow[typeColumn].ToString().Trim().Length == 1)
            {
                object indexType = TeraIndexTypeMap.Mappings[selectRow[typeColumn]];
                selectRow[typeColumn] = indexType == null ? "Internal Use Index Type" : indexType.ToString().Trim();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Column names of the Indexes result table as read and written by the post-processing
        /// above.
        /// </summary>
        internal static class SchemaIndexesColumnList
        {
            public static readonly string CATALOG_NAME = "CATALOG_NAME";
            public static readonly string TABLE_SCHEMA = "TABLE_SCHEMA";
            public static readonly string TABLE_NAME = "TABLE_NAME";
            public static readonly string INDEX_SCHEMA = "INDEX_SCHEMA";
            public static readonly string INDEX_NAME = "INDEX_NAME";
            public static readonly string PRIMARY_KEY = "PRIMARY_KEY";
            public static readonly string UNIQUE = "UNIQUE";
            public static readonly string TYPE = "TYPE";
            public static readonly string ORDINAL_POSITION = "ORDINAL_POSITION";
            public static readonly string COLUMN_NAME = "COLUMN_NAME";
            public static readonly string COLLATION = "COLLATION";
            public static readonly string INDEX_NUMBER = "INDEX_NUMBER";
            public static readonly string INDEX_TYPE = "INDEX_TYPE";
            public static readonly string IS_NULLABLE = "IS_NULLABLE";
            public static readonly string INDEX_ID_NAME = "INDEX_ID_NAME";
            public static readonly string VALIDTIME_CONSTRAINT = "VALIDTIME_CONSTRAINT";
            public static readonly string TRANSACTIONTIME_CONSTRAINT = "TRANSACTIONTIME_CONSTRAINT";
            public static readonly string TEMPORAL_UNIQUE_OR_PK = "TEMPORAL_UNIQUE_OR_PK";
        }
    }
}
