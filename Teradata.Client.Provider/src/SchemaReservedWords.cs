/*
 * Returns the ReservedWords collection by querying the server's restricted-word table. Older
 * servers are sent to an XML-based class instead. No restriction values are accepted.
 */
using Teradata.Client.Provider.Common;


namespace Teradata.Client.Provider
{
    internal sealed class SchemaReservedWords : SchemaSQLBase
    {
        public SchemaReservedWords(TdConnection connection)
            : base(connection, TeraMetaDataCollections.ReservedWords)
        {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            // For example, a server reporting a version below 14.00 gets the XML-based class. A
            // server at 14.00 or later gets this SQL-based class.
            if (connection.InternalConnection.SessionContext.DbsVersion < DatabaseVersion.V14_00)
            {
                return new SchemaReservedWordsObsolete(connection);
            }
            else
            {
                return new SchemaReservedWords(connection);
            }
        }

        protected override int MaxNumberOfRestrictions
        {
            get { return 0; }
        }

        protected override string[] GetRestrictionColumnNames()
        {
            return new string[] { };
        }

        protected override string BaseSql
        {
            // Keeps only rows of category 'R'. The cast to NOT CASESPECIFIC makes the word column
            // compare without regard to case. The words are sorted by that single column.
            get { return "SELECT CAST(Restricted_Word as NOT CASESPECIFIC) as \"ReservedWord\" " +
                         "FROM SYSLIB.SQLRestrictedWords WHERE " + 
                         "Category = 'R' ORDER BY 1"; }
         }

        protected override string SqlClause
        {
            // Empty because BaseSql already carries its own WHERE clause.
            get { return string.Empty; }
        }
    }
}
