/*
 * Abstract base for metadata-collection readers: it stores the collection name for subclasses and
 * supplies the version test that decides whether a metadata row applies to the connected server.
 */
using System.Data;

namespace Teradata.Client.Provider
{
    internal abstract class SchemaBase
    {
        private string _collectionName;

        public abstract DataTable GetSchemaTable(string[] restrictions);

        protected SchemaBase(string collectionName)
        {
            _collectionName = collectionName;
        }

        protected static bool VerifyRowVersioning(DataRow dataRow, string dbsVersion)
        {
            string minVersion = dataRow[TeraMetaDataCollectionColumns.MinimumVersion] as string;
            string maxVersion = dataRow[TeraMetaDataCollectionColumns.MaximumVersion] as string;
            minVersion = string.IsNullOrEmpty(minVersion) ? "00.00" : minVersion;
            maxVersion = string.IsNullOrEmpty(maxVersion) ? "99.99" : maxVersion;
            // Both bounds are inclusive, and only the first five characters are compared
            // ordinally. Empty bounds widen to "00.00" and "99.99". Example: server "16.20.xx"
            // with bounds "14.00" and empty gives "16.20" ≥ "14.00" and ≤ "99.99", so the result
            // is true.
            return string.Compare(dbsVersion, 0, minVersion, 0, 5, System.StringComparison.Ordinal) >= 0 && string.Compare(dbsVersion, 0, maxVersion, 0, 5, System.StringComparison.Ordinal) <= 0;
        }

        protected virtual string CollectionName
        {
            get
            {
                return _collectionName;
            }
        }
    }
}
