/*
 * Returns the DataTypes collection from the XML-defined table. When the session option for
 * intervals is off, the interval types are removed before the table is returned.
 */
using System.Data;
using Teradata.Client.Provider.Common;


namespace Teradata.Client.Provider
{
    internal sealed class SchemaDataTypes : SchemaXMLBase
    {

        private readonly bool _enableIntervals = true;
        public SchemaDataTypes(TdConnection tdConnection) : base(tdConnection, TeraMetaDataCollections.DataTypes)
        {
            // Read once when the object is built, so a later change to the session option does not
            // affect this instance.
            _enableIntervals = tdConnection.InternalConnection.SessionContext[WpSessionContext.SessionOptions.EnableTdIntervals];
        }

        public static SchemaBase CreateInstance(TdConnection connection)
        {
            return new SchemaDataTypes(connection);
        }

        protected override void PostProcessSchemaTable(DataTable schemaTable)
        {
            if (_enableIntervals == false)
            {
                using (DataView dataView = new DataView(schemaTable))
                {
                    // DataView.Find searches on the sort key, so sorting by LiteralPrefix is what
                    // lets Find match against that column.
                    dataView.Sort = SchemaDataTypesColumns.LiteralPrefix;
                    int index;
                    do
                    {
                        // Find needs an exact match on the whole key, so only rows whose prefix is
                        // exactly "Interval '" are removed. Find returns one index per call, so
                        // the loop repeats until no match is left.
                        index = dataView.Find("Interval '");
                        if (index != -1)
                            dataView.Delete(index);
                    } while (index != -1);
                    // Commits the deletions so the rows actually leave the table instead of
                    // remaining in the Deleted state.
                    schemaTable.AcceptChanges();
                }
            }
        }
    }
}
