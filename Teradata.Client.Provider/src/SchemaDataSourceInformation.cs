/*
 * Returns the DataSourceInformation collection. The base class loads the XML-defined table
 * filtered by server version, and this class then overwrites its version columns with the version
 * the connected server reports.
 */
using System;
using System.Data;
using Teradata.Client.Provider.Common;


namespace Teradata.Client.Provider
{
    internal sealed class SchemaDataSourceInformation : SchemaXMLBase
    {
        public SchemaDataSourceInformation(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.DataSourceInformation) { }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaDataSourceInformation(connection);
        }

        protected override void PostProcessSchemaTable(DataTable schemaTable)
        {
            // The collection must hold exactly one row; an empty or multi-row table raises a
            // TdException naming the collection.
            if (schemaTable.Rows.Count != 1)
            {
                throw UtlTrace.TraceException(new TdException("SchemaFactoryInvalidMetaData", this.CollectionName));
            }

            // AcceptChanges on the row ends this edit and commits it, so the row stays Unchanged
            // like the rest of the table.
            schemaTable.Rows[0].BeginEdit();
            // Set the Product Version to what's returned from the server
            schemaTable.Rows[0][TeraDataSourceInformationColumns.DataSourceProductVersion] =
                schemaTable.Rows[0][TeraDataSourceInformationColumns.DataSourceProductVersionNormalized] = this.Connection.ServerVersion;
            schemaTable.Rows[0].AcceptChanges();
        }
    }
}
