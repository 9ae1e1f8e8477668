/*
 * Returns the Statistics collection through the SQL-based schema class. Compared with the base, it
 * changes only two things: the text given for SqlClause and the value of SchemaRestrictionIndex.
 * It also groups the result's column names under one nested class so code can refer to them by
 * name rather than by repeated string literals.
 */
using Teradata.Client.Provider.Common;


namespace Teradata.Client.Provider
{
    internal class SchemaStatistics : SchemaSQLBase
    {
        /// <summary>
        /// Holds one static readonly string per result column. Each value matches its member name
        /// exactly, so a column can be looked up by name in the returned table.
        /// </summary>
        internal static class SchemaStatisticsColumnList
        {
            public static readonly string CATALOG_NAME = "CATALOG_NAME";
            public static readonly string TABLE_SCHEMA = "TABLE_SCHEMA";
            public static readonly string TABLE_NAME = "TABLE_NAME";
            public static readonly string COLUMN_NAME = "COLUMN_NAME";
            public static readonly string ALIAS_NAME = "ALIAS_NAME";
            public static readonly string STATISTICS_TYPE = "STATISTICS_TYPE";
            public static readonly string SOURCE = "SOURCE";
            public static readonly string IS_VALID = "IS_VALID";
            public static readonly string SAMPLE_TYPE = "SAMPLE_TYPE";
            public static readonly string SAMPLE_PERCENT = "SAMPLE_PERCENT";
            public static readonly string THRESHOLD = "THRESHOLD";
            public static readonly string MAX_INTERVALS = "MAX_INTERVALS";
            public static readonly string MAX_LENGTH = "MAX_LENGTH";
            public static readonly string ROW_COUNT = "ROW_COUNT";
            public static readonly string UNIQUE_COUNT = "UNIQUE_COUNT";
            public static readonly string NULL_UNIQUE_COUNT = "NULL_UNIQUE_COUNT";
            public static readonly string NULL_COUNT = "NULL_COUNT";
            public static readonly string ALL_NULL_COUNT = "ALL_NULL_COUNT";
            public static readonly string HIGH_MODE_FREQUENCY = "HIGH_MODE_FREQUENCY";
            public static readonly string NULL_HIGH_MODE_FREQUENCY = "NULL_HIGH_MODE_FREQUENCY";
            public static readonly string SKIP_COUNT = "SKIP_COUNT";
            public static readonly string BLC_RATIO = "BLC_RATIO";
            public static readonly string DATE_CREATED = "DATE_CREATED";
            public static readonly string DATE_MODIFIED = "DATE_MODIFIED";
        }
        /// <summary>
        /// Static, so all instances share the same clause text. The spaces on both sides keep it
        /// separated from the text joined before and after it.
        /// </summary>
        private static string _sqlClause = " WHERE ";
        public SchemaStatistics(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.Statistics) {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaStatistics(connection);
        }

        /// <summary>
        /// Overrides the base class's restriction index with 0, the first position.
        /// </summary>
        protected override int SchemaRestrictionIndex
        {
            get { return 0; }
        }

        /// <summary>
        /// Unlike SchemaReservedWords, which returns an empty string, this supplies " WHERE ".
        /// </summary>
        protected override string SqlClause
        {
            get { return _sqlClause; }
        }
    }
}
