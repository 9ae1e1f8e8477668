/*
 * GetSchemaTable drives each SQL-backed collection: it sizes the restrictions to the collection's
 * NumberOfRestrictions, may fill in a default database, builds the SQL from the collection's
 * PopulationString, runs it and hands the table to the PostProcessSchemaTable hook. The SQL text
 * and restriction count come from the embedded metadata row whose version range covers
 * Connection.ServerVersion, found once and cached. BuildSQL and ExecuteParameterizedCommand both
 * skip empty restrictions in the same order, so each ? marker lines up with one VarChar parameter.
 * Subclasses supply SqlClause and may override SchemaRestrictionIndex and the other virtual
 * members.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// This is the base class for all classes that are based on SQL calls.
    /// </summary>
    internal abstract class SchemaSQLBase : SchemaBase
    {
        private TdConnection _tdConnection;
        private DataTable _metaDataCollections;
        private DataRow[] _restrictionRows;
        /// <summary>
        /// Filled by the first GetMetaDataCollection call and returned by every later one, whatever
        /// collection or version is then passed.
        /// </summary>
        private DataRow _metaDataCollectionsRow;
        /// <summary>
        /// Captured once from the session options in the constructor; later changes to the session
        /// are not seen here.
        /// </summary>
        private bool _enableTdIntervals;

        public SchemaSQLBase(TdConnection connection, string collectionName)
            : base(collectionName)
        {
            _tdConnection = connection;
            _metaDataCollections = SchemaFactory.Instance.GetSchemaMetaDataCollections();
            // Restriction rows for this collection, in the order Select returns them;
            // GetRestrictionColumnNames pairs them by position with the restriction values.
            _restrictionRows = SchemaFactory.Instance.GetRestrictionCollection(collectionName);
            _enableTdIntervals = connection.InternalConnection.SessionContext[WpSessionContext.SessionOptions.EnableTdIntervals];
        }

        private DataRow GetMetaDataCollection(string collection, DataTable metaTables, string serverVersion)
        {
            if (null != _metaDataCollectionsRow)
            {
                return _metaDataCollectionsRow;
            }

            if (null == metaTables)
            {
                throw UtlTrace.TraceException(new TdException("SchemaFactoryInvalidMetaData", TeraMetaDataCollections.MetaDataCollections));
            }


            // The collection name is placed inside quotes in the filter text. When several rows
            // pass the version check the loop keeps going, so the last match wins.
            foreach (DataRow dr in metaTables.Select("CollectionName = '" + collection + "'"))
            {
                if (VerifyRowVersioning(dr, serverVersion))
                {
                    _metaDataCollectionsRow = dr;
                }
            }
            // Invalid Schema
            if (null == _metaDataCollectionsRow)
            {
                // Reached when no row names this collection or none covers the server version.
                throw UtlTrace.TraceException(new TdException("SchemaFactorySchemaNotSupported", collection));
            }

            return _metaDataCollectionsRow;
        }

        /// <summary>
        /// Case-insensitive map from two-letter codes to labels; each label keeps a trailing space.
        /// </summary>
        protected static readonly Dictionary<string, string> TeraPseudoUDTType = new Dictionary<string, string>(3, StringComparer.OrdinalIgnoreCase)
                                           {
                                              { "PB", "Pseudo Period Begin "},
                                              { "PE", "Pseudo Period End "},
                                              { "PP", "Pseudo Period "}
                                           };

        /// <summary>
        /// Returns the session's QueryBanding feature flag; EnableOrDisableXView uses it to choose
        /// the V-prefixed view names.
        /// </summary>
        protected bool UnicodeDataDictionary()
        {
            return Connection.InternalConnection.SessionContext[WpSessionContext.DbsFeatures.QueryBanding] ? true : false;
        }

        /// <summary>
        /// Adds one VarChar input parameter per non-empty restriction, sized to its length and in
        /// array order, matching the ? markers BuildSQL emitted; Fill then adds the result rows to
        /// schemaDataTable. The adapter is disposed when the method leaves.
        /// </summary>
        protected void ExecuteParameterizedCommand(string executeSQL, string[] restrictions, DataTable schemaDataTable)
        {
            using (TdDataAdapter adapter = new TdDataAdapter())
            {
                // Create a new command
                TdCommand command = Connection.CreateCommand();
                command.CommandText = executeSQL;
                command.CommandTimeout = 0;

                // Add the Parameters
                for (int i = 0; i < restrictions.Length; i++)
                {
                    if (!string.IsNullOrEmpty(restrictions[i]))
                    {
                        command.Parameters.Add(new TdParameter
                        {
                            TdType = TdType.VarChar,
                            Direction = ParameterDirection.Input,
                            Value = restrictions[i],
                            Size = restrictions[i].Length
                        });
                    }
                }
                adapter.SelectCommand = command;

                adapter.Fill(schemaDataTable);
            }
        }

        /// <summary>
        /// Mutates restrictions in place and expects the full-length array from
        /// NormalizeRestriction, since it indexes it directly. It fills only an empty slot, so an
        /// explicit caller value always wins, and the base index of -1 turns it off.
        /// </summary>
        protected void SetDefaultSchemaRestriction(string[] restrictions)
        {
            UtlConnectionString connectionString = new UtlConnectionString();
            //  Set the TdConnection string.
            connectionString.ConnectionString = Connection.ConnectionString;

            if (connectionString.RestrictToDefaultDatabase && SchemaRestrictionIndex >= 0 && string.IsNullOrEmpty(restrictions[SchemaRestrictionIndex]))
            {
                restrictions[SchemaRestrictionIndex] = Connection.Database;
            }
        }

        /// <summary>
        /// Replaces every [X] token in the SQL. With QueryBanding and XViews it becomes VX,
        /// QueryBanding alone gives V, XViews alone gives X, and with neither the token is removed;
        /// for example "Tables[X]" becomes "TablesVX" in the first case.
        /// </summary>
        protected string EnableOrDisableXView(string sql)
        {
            string viewPrefix;
            string schema_VX;
            if (UnicodeDataDictionary())
            {
                viewPrefix = "V";
                schema_VX = "VX";
            }
            else
            {
                viewPrefix = string.Empty;
                schema_VX = "X";
            }

            if (Connection.XViews)
            {
                sql = sql.Replace("[X]", schema_VX);
            }
            else
            {
                sql = sql.Replace("[X]", viewPrefix);
            }

            // Only empty text reaches this throw; null text would already have failed in Replace.
            if (string.IsNullOrEmpty(sql))
            {
                throw UtlTrace.TraceException(new TdException("SchemaFactoryNoCommandText"));
            }

            return sql;
        }

        protected void SetPrecisionAndDataType(DataTable schemaTable, string dataTypeCol, string precisionCol, string scaleCol, string dbTypeCol)
        {
            DataColumn dataTypeColumn = schemaTable.Columns[dataTypeCol];
            DataColumn precisionColumn = schemaTable.Columns[precisionCol];
            DataColumn scaleColumn = schemaTable.Columns[scaleCol];
            DataColumn providerTypeColumn = schemaTable.Columns[dbTypeCol];
            foreach (DataRow row in schemaTable.Rows)
            {
                SetPrecisionAndDataType(row, dataTypeColumn, precisionColumn, scaleColumn, providerTypeColumn);
            }
        }

        /// <summary>
        /// Keys on the type code with trailing blanks removed. Codes not in
        /// Tera2CharTypeCode.Mappings are handled as UDTs: the trimmed name is kept, and precision
        /// and provider type become DBNull, with scale left as read.
        /// </summary>
        protected void SetPrecisionAndDataType(DataRow row, DataColumn colDataType, DataColumn colPrecision, DataColumn colScale, DataColumn colProviderType)
        {
            Tera2CharTypeCode.TeraTypeCodeDescriptor descriptor;
            if (!Tera2CharTypeCode.Mappings.TryGetValue(row[colDataType].ToString().TrimEnd(), out descriptor))
            {
                // We will assume this is a UDT
                row[colDataType] = row[colDataType].ToString().TrimEnd();
                row[colPrecision] = DBNull.Value;
                row[colProviderType] = DBNull.Value;
                return;
            }

            // Get the ADO.NET data type and Precision
            TdType? tdType = descriptor.GetTdType(Connection.InternalConnection.SessionContext);
            // When the descriptor gives no TdType for this session, the else branch keeps only its
            // name and clears provider type and precision.
            if (tdType.HasValue)
            {
                //Update the column name now, before it gets changed to the .NET type
                row[colDataType] = descriptor.TypeName;

                // get datatType
                TdType dataType = tdType.Value;

                // Get the metatype for the values
                row[colProviderType] = dataType;

                // For TdType.Number, precision and scale must be boxed shorts. When precision is
                // -128 it becomes 38, and a scale of -128 then becomes DBNull; other values stay
                // as read.
                if (dataType == TdType.Number)
                {
                    // Need to check for DuMX for Decimal types
                    // 38 comes back as -128
                    if ((short)row[colPrecision] == -128)
                    {
                        row[colPrecision] = (Byte)38;
                        if ((short)row[colScale] == -128)
                        {
                            row[colScale] = DBNull.Value;
                        }
                    }
                }
                else
                {
                    Int16 precision;
                    // Other types take a fixed precision from TeraPrecisionTypeToProviderType when
                    // listed (Integer gives 10); unlisted types keep the value the query returned.
                    if (TeraPrecisionTypeToProviderType.Mappings.TryGetValue(dataType, out precision))
                    {
                        row[colPrecision] = precision;
                    }
                }
            }
            else
            {
                row[colDataType] = descriptor.TypeName;
                row[colProviderType] = DBNull.Value;
                row[colPrecision] = DBNull.Value;
            }
        }

        /// <summary>
        /// Throws when more values are given than the collection allows. Otherwise returns a new
        /// array of exactly maxNumOfRestrictions entries, with null and missing entries as empty
        /// strings; for example, max 3 and {"DB", null} give {"DB", "", ""}. A null input yields
        /// all empty strings.
        /// </summary>
        protected static string[] NormalizeRestriction(int maxNumOfRestrictions, string[] restrictions)
        {
            if ((null != restrictions) && (restrictions.Length > maxNumOfRestrictions))
            {
                // TOO MANY RESTRICTIONS FOR THIS SCHEMA!
                throw UtlTrace.TraceException(new TdException("SchemaFactoryTooManyRestrictions"));
            }

            // Create a new Array
            string[] normalized = new string[maxNumOfRestrictions];

            int i;
            // Make sure we set up UnSpecified as String.Empty
            for (i = 0; i < normalized.Length; i++)
            {
                normalized[i] = string.Empty;
            }

            if (null != restrictions)
            {
                // Copy over the Restrictions into the normalized 
                for (i = 0; i < restrictions.Length; i++)
                {
                    if (!string.IsNullOrEmpty(restrictions[i]))
                    {
                        normalized[i] = restrictions[i];
                    }
                }
            }

            return normalized;
        }

        /// <summary>
        /// Appends "FALSE" to the thirteen interval codes when intervals are disabled, e.g. "YM"
        /// becomes "YMFALSE". With intervals enabled, and for any other code, the input comes back
        /// unchanged. The match is case-sensitive.
        /// </summary>
        protected static string ExtendedDataTypeCode(string columnType, bool intervalsEnabled)
        {
            string suffix = intervalsEnabled ? string.Empty : "FALSE";

            switch (columnType)
            {
                case "DH":
                case "DM":
                case "HM":
                case "YM":
                case "DS":
                case "HS":
                case "MS":
                case "DY":
                case "HR":
                case "YR":
                case "MI":
                case "MO":
                case "SC":
                    return columnType + suffix;

                default:
                    return columnType;
            }
        }

        protected virtual void PostProcessSchemaTable(DataTable schemaTable)
        { }

        /// <summary>
        /// Returns one predicate column text per restriction row, taken from RestrictionDefault, at
        /// the same position BuildSQL uses for the matching restriction value. A row outside the
        /// server's version range leaves its slot null. Throws when the collection has no
        /// restriction rows or when a matching row's default is null.
        /// </summary>
        protected virtual string[] GetRestrictionColumnNames()
        {
            DataRow[] colRestrictionRows = RestrictionRows;

            if (colRestrictionRows.Length == 0)
            {
                throw UtlTrace.TraceException(new TdException("SchemaFactoryNoDefaultRestriction", CollectionName));
            }

            string[] wherePredicates = new string[colRestrictionRows.Length];

            DataColumn restrictionDefaultColumn = colRestrictionRows[0].Table.Columns[TeraRestrictionColumns.RestrictionDefault];
            String serverVersion = Connection.ServerVersion;
            for (int i = 0; i < colRestrictionRows.Length; i++)
            {
                if (VerifyRowVersioning(colRestrictionRows[i], serverVersion))
                {
                    wherePredicates[i] = (string)colRestrictionRows[i][restrictionDefaultColumn];
                    if (null == wherePredicates[i])
                    {
                        throw UtlTrace.TraceException(new TdException("SchemaFactoryNoDefaultRestriction", CollectionName));
                    }
                }
            }
            return wherePredicates;
        }

        /// <summary>
        /// baseSql is a composite format string whose {0} receives the predicate text, so any other
        /// braces in it would be read as format items. colNames needs an entry at each index of
        /// restrictions. Example: restrictions {"DB", "", "T"}, colNames {"A", "B", "C"} and
        /// SqlClause " WHERE " produce WHERE A = ? AND C = ? (with extra spaces).
        /// </summary>
        protected virtual string BuildSQL(string baseSql, string[] colNames, string[] restrictions)
        {
            string newBaseSql = EnableOrDisableXView(baseSql);

            // A null array gives the unfiltered SQL; GetSchemaTable always passes a normalized
            // array.
            if (null == restrictions)
            {
                return String.Format(CultureInfo.InvariantCulture, newBaseSql, String.Empty);
            }

            string where_preds = String.Empty;

            for (int i = 0, num = 0; i < restrictions.Length; i++)
            {
                if (!String.IsNullOrEmpty(restrictions[i]))
                {
                    string predJoinString = " AND ";

                    if (num == 0)
                    {
                        predJoinString = SqlClause;
                        num++;
                    }

                    where_preds += String.Format(CultureInfo.InvariantCulture, " {0} {1} = ? ", predJoinString, colNames[i]);
                }
            }

            return String.Format(CultureInfo.InvariantCulture, newBaseSql, where_preds);
        }

        /// <summary>
        /// The steps run in a fixed order: the default database must be set before BuildSQL, so
        /// that both its predicate and its parameter are produced.
        /// </summary>
        public override DataTable GetSchemaTable(string[] restrictions)
        {
            // Normalize the restrictions.
            string[] normalizedRestrictions = NormalizeRestriction(MaxNumberOfRestrictions, restrictions);

            // Override the Default Schema with the restriction
            SetDefaultSchemaRestriction(normalizedRestrictions);

            // Build the SQL using the restrictions
            string sql = BuildSQL(BaseSql, GetRestrictionColumnNames(), normalizedRestrictions);

            DataTable table = null;
            DataTable result = null;
            try
            {
                table = new DataTable(CollectionName) { Locale = CultureInfo.InvariantCulture };

                // Run the Schema SQL
                ExecuteParameterizedCommand(sql, normalizedRestrictions, table);

                // Run any post SQL post processing
                PostProcessSchemaTable(table);

                result = table;
                // Clearing table hands ownership to the caller, so the finally block disposes it
                // only when execution or post-processing threw.
                table = null;
            }
            finally
            {
                table?.Dispose();
            }

            return result;
        }

        protected TdConnection Connection
        {
            get
            {
                return _tdConnection;
            }
        }
        protected bool EnableTdIntervals
        {
            get { return _enableTdIntervals; }
        }
        /// <summary>
        /// Text placed before the first predicate; later predicates use " AND ".
        /// </summary>
        protected abstract string SqlClause
        {
            get;
        }
        /// <summary>
        /// Index of the restriction that SetDefaultSchemaRestriction may fill; -1 disables that.
        /// </summary>
        protected virtual int SchemaRestrictionIndex
        {
            get
            {
                return -1;
            }
        }
        protected virtual DataRow[] RestrictionRows
        {
            get
            {
                return _restrictionRows;
            }
        }
        protected virtual int MaxNumberOfRestrictions
        {
            get
            {
                // The NumberOfRestrictions cell must hold an Int32, or the unboxing cast throws.
                DataRow coll = GetMetaDataCollection(CollectionName, MetaDataCollections, Connection.ServerVersion);
                Object val = coll[TeraMetaDataCollectionColumns.NumberOfRestrictions];
                return (Int32)val;
            }
        }
        protected virtual string BaseSql
        {
            get
            {
                return (string)GetMetaDataCollection(CollectionName, MetaDataCollections, Connection.ServerVersion)[TeraMetaDataCollectionColumns.PopulationString];
            }
        }
        private DataTable MetaDataCollections
        {
            get
            {
                return _metaDataCollections;
            }
        }
    }
}
