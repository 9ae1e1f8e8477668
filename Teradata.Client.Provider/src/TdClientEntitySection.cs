/*
 * Maps the entity configuration section onto a three-level tree of .NET configuration elements.
 * The section holds one list, the list holds one store per data source, and each store holds
 * schema elements that give a replacement Database and TableName. On load, the configuration
 * system calls CreateNewElement for each child element it meets and files the result under the
 * value returned by GetElementKey. Code then reads the tree through StoreSchemasList and each
 * store's elements. No setters are defined, so values come only from the configuration file.
 */
namespace Teradata.Client.Provider
{
    using System.Configuration;

    /// <summary>
    /// The "teradata.client/entity" configuration section: for each data source, the tables or
    /// views that replace the system tables and views (DBC.Databases, DBC.Tables, DBC.Columns,
    /// DBC.TablesV, DBC.ColumnsV).
    /// <code>
    /// &lt;teradata.client&gt;
    ///   &lt;entity&gt;
    ///     &lt;storeSchemasList&gt;
    ///       &lt;storeSchemas DataSource="host1"&gt;
    ///         &lt;schema name="VIEWS" Database="mydb" TableName="TablesV" /&gt;
    ///       &lt;/storeSchemas&gt;
    ///     &lt;/storeSchemasList&gt;
    ///   &lt;/entity&gt;
    /// &lt;/teradata.client&gt;
    /// </code>
    /// A store whose DataSource is TeraAppConfig.DATASOURCE_DEFAULT serves every other data source.
    /// </summary>
    internal sealed class TdClientEntitySection : ConfigurationSection
    {
        private static readonly ConfigurationProperty _propStoreSchemasList = new ConfigurationProperty("storeSchemasList",
            typeof(TeraClientEntityStoreSchemasListCollection), null, ConfigurationPropertyOptions.None);

        /// <summary>
        /// Properties returns this collection, so storeSchemasList is the only child the section
        /// declares and the configuration system rejects any other attribute or element in it.
        /// </summary>
        private static readonly ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection() { _propStoreSchemasList };

        public TdClientEntitySection()
        {
        }

        public TeraClientEntityStoreSchemasListCollection StoreSchemasList
        {
            get { return (TeraClientEntityStoreSchemasListCollection)base[_propStoreSchemasList]; }
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get { return _properties; }
        }
    }

    /// <summary>
    /// The stores of the entity section, one "storeSchemas" element per data source.
    /// </summary>
    [ConfigurationCollection(typeof(TeraClientEntityStoreSchemasCollection),
        CollectionType = ConfigurationElementCollectionType.BasicMap, AddItemName = "storeSchemas")]
    internal sealed class TeraClientEntityStoreSchemasListCollection : ConfigurationElementCollection
    {
        public TeraClientEntityStoreSchemasListCollection()
        {
        }

        /// <summary>
        /// With BasicMap, stores appear directly as storeSchemas elements without add, remove or
        /// clear tags. ElementName must give the same name as AddItemName in the attribute above.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "storeSchemas"; }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new TeraClientEntityStoreSchemasCollection();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Each store is filed under its DataSource attribute, which is how a data source's
            // store is found.
            return ((TeraClientEntityStoreSchemasCollection)element).DataSource;
        }
    }

    /// <summary>
    /// One store: its DataSource attribute and the "schema" elements it maps.
    /// </summary>
    [ConfigurationCollection(typeof(TeraClientEntitySchemaElement),
        CollectionType = ConfigurationElementCollectionType.BasicMap, AddItemName = "schema")]
    internal sealed class TeraClientEntityStoreSchemasCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// IsKey marks DataSource as the attribute that identifies the store. IsRequired makes
        /// loading fail when a storeSchemas element leaves it out.
        /// </summary>
        private static readonly ConfigurationProperty _propDataSource = new ConfigurationProperty("DataSource",
            typeof(string), null, ConfigurationPropertyOptions.IsRequired | ConfigurationPropertyOptions.IsKey);

        private static readonly ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection() { _propDataSource };

        public TeraClientEntityStoreSchemasCollection()
        {
        }

        /// <summary>
        /// The data source the store applies to.
        /// </summary>
        public string DataSource
        {
            get { return (string)base[_propDataSource]; }
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        /// <summary>
        /// "schema" must match the AddItemName given for this collection, or its child elements are
        /// not recognised.
        /// </summary>
        protected override string ElementName
        {
            get { return "schema"; }
        }

        /// <summary>
        /// This collection is also an element with attributes of its own, so overriding Properties
        /// lets a store carry the DataSource attribute alongside its schema children.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            get { return _properties; }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new TeraClientEntitySchemaElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Schemas are filed under their name attribute, for example "VIEWS" in the section
            // example, so within one store each name leads to one Database and TableName pair.
            return ((TeraClientEntitySchemaElement)element).Name;
        }
    }

    /// <summary>
    /// A schema element: the name it maps and the database and table that replace it.
    /// </summary>
    internal sealed class TeraClientEntitySchemaElement : ConfigurationElement
    {
        /// <summary>
        /// The name is the key of a schema element, and like Database and TableName it is required,
        /// so a schema element missing any of the three fails to load.
        /// </summary>
        private static readonly ConfigurationProperty _propName = new ConfigurationProperty("name",
            typeof(string), null, ConfigurationPropertyOptions.IsRequired | ConfigurationPropertyOptions.IsKey);

        private static readonly ConfigurationProperty _propDatabase = new ConfigurationProperty("Database",
            typeof(string), null, ConfigurationPropertyOptions.IsRequired);

        private static readonly ConfigurationProperty _propTableName = new ConfigurationProperty("TableName",
            typeof(string), null, ConfigurationPropertyOptions.IsRequired);

        /// <summary>
        /// These three descriptors are the only attributes a schema element accepts. Any other
        /// attribute on a schema element is rejected as unrecognised.
        /// </summary>
        private static readonly ConfigurationPropertyCollection _properties = new ConfigurationPropertyCollection()
        {
            _propName,
            _propDatabase,
            _propTableName
        };

        public TeraClientEntitySchemaElement()
        {
        }

        public string Name
        {
            get { return (string)base[_propName]; }
        }

        public string Database
        {
            get { return (string)base[_propDatabase]; }
        }

        public string TableName
        {
            get { return (string)base[_propTableName]; }
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get { return _properties; }
        }
    }
}
