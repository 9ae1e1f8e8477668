/*
 * Exposes the MetaDataCollections collection from the XML-defined table, filtered by server
 * version, with no further processing.
 */
using Teradata.Client.Provider.Common;


namespace Teradata.Client.Provider
{
    internal sealed class SchemaMetaDataCollections : SchemaXMLBase
    {
        public SchemaMetaDataCollections(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.MetaDataCollections) {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaMetaDataCollections(connection);
        }
    }
}
