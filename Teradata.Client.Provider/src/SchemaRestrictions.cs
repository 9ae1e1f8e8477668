/*
 * Exposes the Restrictions collection from the XML-defined table, filtered by server version. Like
 * every class derived from SchemaXMLBase, it rejects any restriction values.
 */
using Teradata.Client.Provider.Common;


namespace Teradata.Client.Provider
{
    internal sealed class SchemaRestrictions : SchemaXMLBase
    {
        public SchemaRestrictions(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.Restrictions)
        {
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaRestrictions(connection);
        }
    }
}
