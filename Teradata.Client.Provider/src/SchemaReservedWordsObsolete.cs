/*
 * Serves the ReservedWords collection from the XML-defined table;
 * SchemaReservedWords.CreateInstance picks it for servers older than 14.00.
 */
using Teradata.Client.Provider.Common;


namespace Teradata.Client.Provider
{
    internal sealed class SchemaReservedWordsObsolete : SchemaXMLBase
    {
        public SchemaReservedWordsObsolete(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.ReservedWords)
        {
        }
    }
}
