using System.Data;
using Teradata.Client.Provider.Common;


namespace Teradata.Client.Provider
{
    /// <summary>
    /// Base for collections served from static XML tables, filtered by the server version of the
    /// connection.
    /// </summary>
    internal abstract class SchemaXMLBase : SchemaBase
    {
        private TdConnection _tdConnection;

        public SchemaXMLBase(TdConnection connection, string collectionName) : base(collectionName)
        {
            _tdConnection = connection;
        }

        private DataTable ApplyVersionElements(string serverVersion)
        {
            DataTable originalTable = SchemaFactory.Instance.RetrieveXMLTable(CollectionName);
            // Works on a copy so the shared table from SchemaFactory is never altered across
            // calls.
            DataTable newTable = originalTable.Copy();

            // Filter out any rows that do not adhere to the version range.
            for (int i = 0; i < newTable.Rows.Count; i++)
            {
                if (!SchemaBase.VerifyRowVersioning(newTable.Rows[i], serverVersion))
                {
                    newTable.Rows[i].Delete();
                    // Delete followed by AcceptChanges is not done per row here; the index is
                    // stepped back so the loop re-checks the same position after a deleted row.
                    i--;
                }
            }

            // Save new changes
            newTable.AcceptChanges();

            // Remove column indicators for ops purposes, not meant for the user's eyes
            newTable.Columns.Remove("MinimumVersion");
            // The version columns must be removed after filtering, because the filter reads them.
            newTable.Columns.Remove("MaximumVersion");
            newTable.AcceptChanges();

            return newTable;
        }

        public override DataTable GetSchemaTable(string[] restrictions)
        {
            // Null or empty restrictions are the only accepted input; any restriction throws.
            if ((restrictions == null) || (restrictions.Length == 0))
            {
                DataTable schemaTable = ApplyVersionElements(Connection.ServerVersion);

                PostProcessSchemaTable(schemaTable);

                return schemaTable;
            }
            else
                throw UtlTrace.TraceException(new TdException("SchemaFactoryTooManyRestrictions"));
        }

        /// <summary>
        /// Performs additional operations on table data before sending it to the caller.
        /// </summary>
        /// <param name="schemaTable"></param>
        protected virtual void PostProcessSchemaTable(DataTable schemaTable)
        {
        }

        protected TdConnection Connection
        {
            get { return _tdConnection; }
        }
    }
}
