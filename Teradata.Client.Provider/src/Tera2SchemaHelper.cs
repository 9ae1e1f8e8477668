/*
 * Holds the string names used to address metadata collections and their columns, code-to-text maps
 * for index and function types, and SchemaFactory. SchemaFactory loads the embedded
 * TeraMetaData.xml resource into one DataSet once, when the type is initialized. SchemaSQLBase
 * reads the MetaDataCollections and Restrictions tables from it, and GetSchema dispatches a
 * collection name, ignoring case, to the factory method that builds the reader for that
 * collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Schema;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Collection names, used both as dispatch keys in SchemaFactory and as table names in the
    /// loaded DataSet. Every name except InternalViewColumns has a dispatch entry, so GetSchema
    /// rejects that one.
    /// </summary>
    internal static class TeraMetaDataCollections
    {
        public static readonly string MetaDataCollections = "MetaDataCollections";
        public static readonly string DataSourceInformation = "DataSourceInformation";
        public static readonly string DataTypes = "DataTypes";
        public static readonly string Restrictions = "Restrictions";
        public static readonly string ReservedWords = "ReservedWords";
        public static readonly string Schemata = "Schemata";
        public static readonly string Tables = "Tables";
        public static readonly string Columns = "Columns";
        public static readonly string ProcedureParameters = "ProcedureParameters";
        public static readonly string Procedures = "Procedures";
        public static readonly string Macros = "Macros";
        public static readonly string MacroParameters = "MacroParameters";
        public static readonly string Indexes = "Indexes";
        public static readonly string ForeignKeys = "ForeignKeys";
        public static readonly string PrimaryKeys = "PrimaryKeys";
        public static readonly string UserDefinedTypes = "UserDefinedTypes";
        public static readonly string UserDefinedFunctions = "UserDefinedFunctions";
        public static readonly string UserDefinedFunctionParameters = "UserDefinedFunctionParameters";
        public static readonly string IndexColumns = "IndexColumns";
        public static readonly string Statistics = "Statistics";
        public static readonly string TableForeignKey = "TableForeignKey";
        public static readonly string TableForeignKeyColumn = "TableForeignKeyColumn";
        public static readonly string InternalViewColumns = "InternalViewColumns";
    }

    /// <summary>
    /// Column names of the MetaDataCollections table. SchemaSQLBase reads NumberOfRestrictions and
    /// PopulationString, and VerifyRowVersioning compares the version columns over their first five
    /// characters.
    /// </summary>
    internal static class TeraMetaDataCollectionColumns
    {
        public static readonly string CollectionName = "CollectionName";
        public static readonly string NumberOfRestrictions = "NumberOfRestrictions";
        public static readonly string PopulationMechanism = "PopulationMechanism";
        public static readonly string PopulationString = "PopulationString";
        public static readonly string MinimumVersion = "MinimumVersion";
        public static readonly string MaximumVersion = "MaximumVersion";
    }

    /// <summary>
    /// Column names of the Restrictions table. RestrictionDefault holds the column text that
    /// GetRestrictionColumnNames puts into each predicate, and CollectionName matches the literal
    /// used in GetRestrictionCollection's filter.
    /// </summary>
    internal static class TeraRestrictionColumns
    {
        public static readonly string CollectionName = "CollectionName";
        public static readonly string RestrictionName = "RestrictionName";
        public static readonly string RestrictionDefault = "RestrictionDefault";
        public static readonly string RestrictionNumber = "RestrictionNumber";
        public static readonly string QuotedDefault = "QuotedDefault";
        public static readonly string MinimumVersion = "MinimumVersion";
        public static readonly string MaximumVersion = "MaximumVersion";
    }

    /// <summary>
    /// Column names of the DataSourceInformation collection.
    /// </summary>
    internal static class TeraDataSourceInformationColumns
    {
        public static readonly string CompositeIdentifierSeparatorPattern = "CompositeIdentifierSeparatorPattern";
        public static readonly string DataSourceProductName = "DataSourceProductName";
        public static readonly string DataSourceProductVersion = "DataSourceProductVersion";
        public static readonly string DataSourceProductVersionNormalized = "DataSourceProductVersionNormalized";
        public static readonly string GroupByBehavior = "GroupByBehavior";
        public static readonly string IdentifierPattern = "IdentifierPattern";
        public static readonly string IdentifierCase = "IdentifierCase";
        public static readonly string OrderByColumnsInSelect = "OrderByColumnsInSelect";
        public static readonly string ParameterMarkerFormat = "ParameterMarkerFormat";
        public static readonly string ParameterMarkerPattern = "ParameterMarkerPattern";
        public static readonly string ParameterNameMaxLength = "ParameterNameMaxLength";
        public static readonly string ParameterNamePattern = "ParameterNamePattern";
        public static readonly string QuotedIdentifierPattern = "QuotedIdentifierPattern";
        public static readonly string QuotedIdentifierCase = "QuotedIdentifierCase";
        public static readonly string StatementSeparatorPattern = "StatementSeparatorPattern";
        public static readonly string StringLiteralPattern = "StringLiteralPattern";
        public static readonly string SupportedJoinOperators = "SupportedJoinOperators";
        public static readonly string MinimumVersion = "MinimumVersion";
        public static readonly string MaximumVersion = "MaximumVersion";
    }

    /// <summary>
    /// Column names of the DataTypes collection, including its version-range pair.
    /// </summary>
    internal static class SchemaDataTypesColumns
    {
        public static readonly string TypeName = "TypeName";
        public static readonly string ProviderDbType = "ProviderDbType";
        public static readonly string ColumnSize = "ColumnSize";
        public static readonly string CreateFormat = "CreateFormat";
        public static readonly string CreateParameters = "CreateParameters";
        public static readonly string DataType = "DataType";
        public static readonly string IsAutoIncrementable = "IsAutoIncrementable";
        public static readonly string IsBestMatch = "IsBestMatch";
        public static readonly string IsCaseSensitive = "IsCaseSensitive";
        public static readonly string IsFixedLength = "IsFixedLength";
        public static readonly string IsFixedPrecisionScale = "IsFixedPrecisionScale";
        public static readonly string IsLong = "IsLong";
        public static readonly string IsNullable = "IsNullable";
        public static readonly string IsSearchable = "IsSearchable";
        public static readonly string IsSearchableWithLike = "IsSearchableWithLike";
        public static readonly string IsUnsigned = "IsUnsigned";
        public static readonly string MaximumScale = "MaximumScale";
        public static readonly string MinimumScale = "MinimumScale";
        public static readonly string IsConcurrencyType = "IsConcurrencyType";
        public static readonly string IsLiteralSupported = "IsLiteralSupported";
        public static readonly string LiteralPrefix = "LiteralPrefix";
        public static readonly string LiteralSuffix = "LiteralSuffix";
        public static readonly string MinimumVersion = "MinimumVersion";
        public static readonly string MaximumVersion = "MaximumVersion";
    }

    /// <summary>
    /// Maps one-letter index type codes to names for SchemaIndexes.UpdateIndexType. Hashtable
    /// string keys compare ordinally and case-sensitively, and a missing key yields null rather
    /// than an exception; that method turns the null into a fixed fallback name.
    /// </summary>
    internal static class TeraIndexTypeMap
    {
        public static readonly Hashtable Mappings = new Hashtable()
        {
            {"P", "Nonpartitioned Primary"},
            {"Q", "Partitioned Primary"},
            {"S", "Secondary"},
            {"J", "Join Index"},
            {"N", "Hash Index"},
            {"K", "Primary Key"},
            {"U", "Unique Constraint"},
            {"V", "Value Ordered Secondary"},
            {"H", "Hash Ordered ALL Covering Secondary"},
            {"O", "Value Ordered ALL Covering Secondary"},
            {"I", "Ordering Column of a Composite Secondary Index"},
            {"M", "Multi-Column Statistics"},
            {"D", "Derived Column Partition Statistics"},
            {"A", "Primary Amp"}
        };
    }

    /// <summary>
    /// Maps one-letter function type codes to names; as with the index map, an unknown or
    /// lower-case code yields null.
    /// </summary>
    internal static class TeraFunctionTypeMap
    {
        public static readonly Hashtable Mappings = new Hashtable()
        {
            {"A", "Aggregate"},
            {"B", "Combined Aggregate and Ordered Analytical"},
            {"F", "Standard"},
            {"L", "Table Operator"},
            {"R", "Table"},
            {"S", "Ordered Analytical"}
        };
    }

    /// <summary>
    /// A single shared instance holds the parsed metadata; the static dispatch map holds no
    /// per-connection state.
    /// </summary>
    internal class SchemaFactory
    {
        // make dictionary for key in schema name to function that takes input tables.
        private static readonly Dictionary<string, Func<TdConnection, SchemaBase>> s_schemaFactoryMethods = new Dictionary<string, Func<TdConnection, SchemaBase>>(StringComparer.OrdinalIgnoreCase)
        {
            {TeraMetaDataCollections.MetaDataCollections, SchemaMetaDataCollections.CreateInstance},
            {TeraMetaDataCollections.DataSourceInformation, SchemaDataSourceInformation.CreateInstance},
            {TeraMetaDataCollections.DataTypes, SchemaDataTypes.CreateInstance},
            {TeraMetaDataCollections.Restrictions, SchemaRestrictions.CreateInstance},
            {TeraMetaDataCollections.ReservedWords, SchemaReservedWords.CreateInstance},
            {TeraMetaDataCollections.Columns, SchemaTableColumns.CreateInstance},
            {TeraMetaDataCollections.Tables, SchemaTables.CreateInstance},
            {TeraMetaDataCollections.Schemata, SchemaSchematas.CreateInstance},
            {TeraMetaDataCollections.Procedures, SchemaProcedures.CreateInstance},
            {TeraMetaDataCollections.ProcedureParameters, SchemaProcedureParameters.CreateInstance},
            {TeraMetaDataCollections.Macros, SchemaMacros.CreateInstance},
            {TeraMetaDataCollections.MacroParameters, SchemaMacroParameters.CreateInstance},
            {TeraMetaDataCollections.Indexes, SchemaIndexes.CreateInstance},
            {TeraMetaDataCollections.IndexColumns, SchemaIndexColumns.CreateInstance},
            {TeraMetaDataCollections.ForeignKeys, SchemaForeignKeys.CreateInstance},
            {TeraMetaDataCollections.PrimaryKeys, SchemaPrimaryKeys.CreateInstance},
            {TeraMetaDataCollections.UserDefinedTypes, SchemaUserDefinedTypes.CreateInstance},
            {TeraMetaDataCollections.UserDefinedFunctions, SchemaUserDefinedFunctions.CreateInstance},
            {TeraMetaDataCollections.UserDefinedFunctionParameters, SchemaUserDefinedFunctionParameters.CreateInstance},
            {TeraMetaDataCollections.TableForeignKey, SchemaTableForeignKey.CreateInstance},
            {TeraMetaDataCollections.TableForeignKeyColumn, SchemaTableForeignKeyColumn.CreateInstance},
            {TeraMetaDataCollections.Statistics, SchemaStatistics.CreateInstance}
        };

        /// <summary>
        /// Built by the type initializer after the static map above. If loading the resource
        /// throws, the type initializer fails and every later use of SchemaFactory throws
        /// TypeInitializationException.
        /// </summary>
        public static readonly SchemaFactory Instance = new SchemaFactory();

        /// <summary>
        /// Shared by all connections; the methods below only read it, through Tables lookups and
        /// Select filters.
        /// </summary>
        private DataSet _schemaDataset;

        private SchemaFactory()
        {
            // The invariant locale keeps Select filter comparisons independent of the machine
            // culture.
            _schemaDataset = new DataSet() { Locale = CultureInfo.InvariantCulture };
            // Load the Schema
            Stream metaDataStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Teradata.Client.Provider.SchemaCollections.TeraMetaData.xml");
            // Runs once per process inside the singleton constructor and builds every metadata
            // table the other methods look up.
            _schemaDataset.ReadXml(metaDataStream);
        }

        /// <summary>
        /// Names are matched ignoring case, e.g. "indexes" reaches SchemaIndexes.CreateInstance; an
        /// unknown name throws SchemaFactorySchemaNotSupported. The shown CreateInstance methods
        /// construct a new reader on each call, so for those readers the metadata row cached in
        /// SchemaSQLBase lasts for a single request.
        /// </summary>
        public static DataTable GetSchema(TdConnection connection, string schemaName, string[] restrictions)
        {
            // Find Schema in our factory dictionary
            if (s_schemaFactoryMethods.TryGetValue(schemaName, out Func<TdConnection, SchemaBase> method))
            {
                // Restrictions are passed unchanged; sizing and default filling happen inside the
                // reader.
                return method(connection).GetSchemaTable(restrictions);
            }

            // Invalid Schema
            throw UtlTrace.TraceException(new TdException("SchemaFactorySchemaNotSupported", schemaName));
        }

        /// <summary>
        /// Returns the Restrictions rows whose CollectionName equals collection, which is quoted
        /// into the filter text. An empty array comes back when none match, and
        /// GetRestrictionColumnNames later throws on it. Throws when the Restrictions table itself
        /// is absent.
        /// </summary>
        public DataRow[] GetRestrictionCollection(string collection)
        {
            DataTable restrictionTable = _schemaDataset.Tables[TeraMetaDataCollections.Restrictions];
            if (null == restrictionTable)
            {
                throw UtlTrace.TraceException(new TdException("SchemaFactoryRestrictionNotSupported", TeraMetaDataCollections.Restrictions));
            }

            return restrictionTable.Select("CollectionName = '" + collection + "'");
        }

        /// <summary>
        /// Returns the MetaDataCollections table that SchemaSQLBase keeps for its version lookup,
        /// or throws when the resource lacked it.
        /// </summary>
        public DataTable GetSchemaMetaDataCollections()
        {
            DataTable metaDataCollections = _schemaDataset.Tables[TeraMetaDataCollections.MetaDataCollections];
            if (null == metaDataCollections)
            {
                throw UtlTrace.TraceException(new TdException("SchemaFactoryInvalidMetaData", TeraMetaDataCollections.MetaDataCollections));
            }
            return metaDataCollections;
        }

        /// <summary>
        /// Returns any named table from the loaded resource; a missing one throws
        /// SchemaFactoryInvalidMetaData.
        /// </summary>
        public DataTable RetrieveXMLTable(string collection)
        {
            DataTable xmlTable = _schemaDataset.Tables[collection];
            if(null == xmlTable)
            {
                throw UtlTrace.TraceException(new TdException("SchemaFactoryInvalidMetaData", TeraMetaDataCollections.MetaDataCollections));
            }
            return xmlTable;
        }
    }
}
