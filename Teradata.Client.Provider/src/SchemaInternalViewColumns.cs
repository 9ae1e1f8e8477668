/*
 * Describes the columns of database views by joining the DBC.Columns and DBC.Tables dictionary
 * views and keeping rows whose table kind is 'V'. The query text goes through the inherited
 * BuildSQL. The inherited PostProcessSchemaTable then issues HELP COLUMN for any row whose
 * COLUMN_TYPE came back empty, and uses the result to fill in type, length and precision details.
 * The restriction names are schema, table and column. The inherited SqlClause is " WHERE ", and
 * the outer query has no WHERE of its own before the {0} slot.
 */
using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Inherits BuildSQL and PostProcessSchemaTable from SchemaTableColumnsObsolete and supplies
    /// only the query, the InternalViewColumns collection type and the restriction set.
    /// </summary>
    internal class SchemaInternalViewColumns : SchemaTableColumnsObsolete
    {
        public SchemaInternalViewColumns(TdConnection tdConnection)
            : base(tdConnection, TeraMetaDataCollections.InternalViewColumns)
        {
        }

        /// <summary>
        /// The inner AllColumns derived table joins each column to its view and ranks ColumnId
        /// ascending. In Teradata's RANK(expression) form, the GROUP BY on database and table
        /// restarts the ranking for each view, so ORDINAL_POSITION counts 1, 2, 3 within one view
        /// rather than across all views. The string contains no {LOCK} or {FROM} token, so the
        /// version-14 replacements in BuildSQL leave it unchanged.
        /// </summary>
        protected override string BaseSql
        {
            // Length columns are filled only for the listed character, byte, interval, JSON and
            // XML codes. CharType 2 or 4 halves the maximum length, so a ColumnLength of 100
            // reports 100 octets and 50 characters. TEMPORAL_TYPE is always NULL and
            // PROVIDERDBTYPE always 0 at this stage. The final ORDER BY casts the names to
            // CASESPECIFIC and keeps the rows of one view next to each other, which the request
            // grouping in PostProcessSchemaTable relies on.
            get
            {
                // Including Double Quote Identifiers shown below
                // Note: if modifying make sure COLUMN_HASDEFAULT, PARAMETER_HASDEFAULT, LITERAL_NAME, and LITERAL_VALUE
                // use -1 instead of True and 0 instead of False
                return "LOCK VIEW DBC.Columns[X] FOR ACCESS LOCK VIEW DBC.Tables[X] FOR ACCESS " +
                             "SELECT \"TABLE_SCHEMA\" || '.' || \"TABLE_NAME\" || '.' || \"COLUMN_NAME\" as ID, " +
                             "\"TABLE_SCHEMA\" || '.' || \"TABLE_NAME\" as PARENTID, " +
                             "CAST('' AS VarChar(30)) AS \"TABLE_CATALOG\", " +
                             "TRIM(TRAILING FROM DatabaseName) AS \"TABLE_SCHEMA\", " +
                             "TRIM(TRAILING FROM TableName) AS \"TABLE_NAME\", " +
                             "TRIM(TRAILING FROM ColumnName) AS \"COLUMN_NAME\", " +
                             "CAST(ColumnOrdinal AS SmallInt) AS \"ORDINAL_POSITION\", " +
                             "(CASE " +
                                "WHEN DefaultValue IS NULL THEN 0 " +
                                "ELSE -1 " +
                             "END) AS \"COLUMN_HASDEFAULT\", " +
                             "DefaultValue AS \"COLUMN_DEFAULT\", " +
                             "Nullable AS \"IS_NULLABLE\", " +
                             "(CASE " +
                                 "WHEN ColumnUDTName IS NOT NULL THEN ColumnUDTName " +
                                 "ELSE ColumnType " +
                              "END) AS \"COLUMN_TYPE\", " +
                             "(CASE " +
                                 "WHEN ColumnType IN ('BF','BV','BO','CF','CV','CO','DH','DM','DS','DY','HM','HR','HS','JN','MI','MO','MS','SC','YM','YR','XM') THEN " +
                                     "(CASE " +
                                         "WHEN CharType IN (2,4) THEN ColumnLength/2 " +
                                         "ELSE ColumnLength " +
                                     "END) " +
                                 "ELSE NULL " +
                              "END) AS \"CHARACTER_MAXIMUM_LENGTH\", " +
                             "(CASE " +
                                 "WHEN ColumnType IN ('BF','BV','BO','CF','CV','CO','DH','DM','DS','DY','HM','HR','HS','JN','MI','MO','MS','SC','YM','YR','XM') THEN ColumnLength " +
                              "END) AS \"CHARACTER_OCTET_LENGTH\", " +
                             "DecimalTotalDigits AS \"NUMERIC_PRECISION\", " +
                             "(CASE " +
                                 "WHEN TRIM(ColumnType) IN ('D','F','N') THEN DecimalFractionalDigits " +
                                 "ELSE NULL " +
                              "END) AS \"NUMERIC_SCALE\", " +
                             "(CASE " +
                                 "WHEN ColumnType IN ('TS','TZ','AT','SZ','PS','PT','PZ','PM','DS','HS','MS','SC') THEN DecimalFractionalDigits " +
                                 "ELSE NULL " +
                              "END) AS \"DATETIME_PRECISION\", " +
                             "CommentString as \"DESCRIPTION\", " +
                             "ColumnTitle AS \"LABEL\", " +
                             "TRIM(ColumnFormat) AS \"FORMAT\", " +
                             "CAST(0 AS Integer) AS \"PROVIDERDBTYPE\", " +
                             "(CASE " +
                                 "WHEN CharType = 0 THEN NULL " +
                                 "ELSE CharType " +
                              "END) AS \"CHAR_TYPE\", " +
                             "(CASE " +
                                 "WHEN ColumnType IN ('DH','DM','DS','DY','HM','HR','HS','MI','MO','MS','SC','YM','YR') THEN DecimalTotalDigits " +
                                 "ELSE NULL " +
                              "END) AS \"INTERVAL_PRECISION\", " +
                             "IdColType as IDCOLTYPE, " +
                             "TimeDimension AS \"TEMPORAL_TYPE\" " +
                             "FROM (SELECT c.DatabaseName, " +
                                     "c.TableName, " +
                                     "c.ColumnName, " +
                                     "c.ColumnId, " +
                                     "c.DefaultValue, " +
                                     "c.Nullable, " +
                                     "c.ColumnUDTName, " +
                                     "c.ColumnType,  " +
                                     "c.ColumnLength, " +
                                     "c.CharType, " +
                                     "c.DecimalTotalDigits, " +
                                     "c.DecimalFractionalDigits, " +
                                     "c.CommentString, " +
                                     "c.ColumnTitle, " +
                                     "c.ColumnFormat, " +
                                     "c.IdColType, " +
                                     "RANK(c.ColumnId ASC) AS \"ColumnOrdinal\", " +
                                     "CAST(NULL AS Char(1)) AS \"TimeDimension\" " +
                                     "FROM DBC.Columns[X] c, " +
                                     "DBC.Tables[X] t " +
                                     "WHERE c.TableName = t.TableName " +
                                     "and c.DatabaseName = t.DatabaseName " +
                                     "and t.TableKind = 'V' " +
                                     "GROUP BY c.DatabaseName, c.TableName) as AllColumns " +
                             "{0} " +
                             "ORDER BY CAST(TABLE_SCHEMA AS CASESPECIFIC), " +
                             "CAST(TABLE_NAME AS CASESPECIFIC), ColumnId ";
            }
        }

        /// <summary>
        /// SchemaRestrictionIndex returns 0, which is the position of TABLE_SCHEMA in this array,
        /// so the order of the names matters.
        /// </summary>
        protected override string[] GetRestrictionColumnNames()
        {
            return new string[] { "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME" };
        }

		/// <summary>
		/// Matches the three names returned by GetRestrictionColumnNames; changing one without the
		/// other leaves them out of step.
		/// </summary>
		protected override int MaxNumberOfRestrictions
		{
			get { return 3; }
		}

		protected override int SchemaRestrictionIndex
        {
            get { return 0; }
        }
    }

}
