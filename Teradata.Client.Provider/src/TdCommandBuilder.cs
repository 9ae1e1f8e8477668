using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Threading;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Automatically generates single-table commands that are used to reconcile changes
    /// made to a DataSet with the associated Teradata database. This class cannot be inherited.
    /// </summary>
    [DesignerCategory("")]
    public sealed class TdCommandBuilder : DbCommandBuilder
    {
        #region Internal Properties

        /// <summary>
        /// Object id for tracing
        /// </summary>
        internal int ObjectId
        {
            get
            {
                // The id is assigned on first use; Interlocked.Increment keeps ids unique across
                // threads.
                if (_objectId == 0)
                {
                    _objectId = Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        #endregion
        #region Static Variables
        private static int s_objectId;
        #endregion

        #region Private Variables

        private int _objectId;

        /// <summary>
        /// Undefined negative short value
        /// </summary>
        private const Int16 UNDEFINED = -128;

        /// <summary>
        /// Update handler holder
        /// </summary>
        private TdRowUpdatingEventHandler _rowUpdatingHandler;

        #endregion
        #region Constructor & Destructor

        /// <summary>
        /// Initializes a new instance of TdCommandBuilder
        /// </summary>
        public TdCommandBuilder()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "TdCommandBuilder()", ObjectId);

            // The double quote is the only non-empty quote accepted by the setters below.
            base.QuotePrefix = "\"";
            base.QuoteSuffix = "\"";
            base.DataAdapter = null;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "TdCommandBuilder()", ObjectId);
        }

        /// <summary>
        /// Initializes a new instance of TdCommandBuilder with an associated TdDataAdapter object.
        /// </summary>
        /// <param name="adapter">TdDataAdapter object for this command builder</param>
        public TdCommandBuilder(TdDataAdapter adapter)
            : this()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "TdCommandBuilder(TdDataAdapter adapter)", ObjectId);

            DataAdapter = adapter;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "TdCommandBuilder(TdDataAdapter adapter)", ObjectId);
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets a TdDataAdapter object for which Transact-SQL statements are automatically generated.
        /// </summary>
        public new TdDataAdapter DataAdapter
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "TdDataAdapter get_DataAdapter()", ObjectId);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "TdDataAdapter get_DataAdapter()", ObjectId);

                return (TdDataAdapter)base.DataAdapter;
            }

            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "set_DataAdapter(TdDataAdapter)", ObjectId);

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "set_DataAdapter(TdDataAdapter )", ObjectId);

                base.DataAdapter = value;
            }
        }

        /// <summary>
        /// Gets or sets the beginning character or characters to use when specifying database objects 
        /// whose names contain characters such as spaces or reserved tokens.
        /// </summary>
        public override string QuotePrefix
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "String get_QuotePrefix()", this.GetHashCode());
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "String get_QuotePrefix()", this.GetHashCode());

                return base.QuotePrefix;
            }

            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "set_QuotePrefix(String)", this.GetHashCode());
                // Only the double quote, null or empty are accepted; any other prefix throws
                // before the base value changes.
                if (!String.IsNullOrEmpty(value) && String.Compare(value, "\"", StringComparison.Ordinal) != 0)
                {
                    throw UtlTrace.TraceException(
                        new TdException("TdCommandBuilderInvalidQuotePrefixSuffix"));
                }

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "set_QuotePrefix(String)", this.GetHashCode());

                base.QuotePrefix = value;
            }
        }

        /// <summary>
        /// Gets or sets the ending character or characters to use when specifying database objects 
        /// whose names contain characters such as spaces or reserved tokens.
        /// </summary>
        public override string QuoteSuffix
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "String get_QuoteSuffix()", this.GetHashCode());
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "String get_QuoteSuffix()", this.GetHashCode());

                return base.QuoteSuffix;
            }

            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "set_QuoteSuffix(String)", this.GetHashCode());
                // The suffix follows the same rule as the prefix.
                if (!String.IsNullOrEmpty(value) && String.Compare(value, "\"", StringComparison.Ordinal) != 0)
                {
                    throw UtlTrace.TraceException(
                        new TdException("TdCommandBuilderInvalidQuotePrefixSuffix"));
                }

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "set_QuoteSuffix(String)", this.GetHashCode());

                base.QuoteSuffix = value;
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Derives parameter information from the specified TdCommand object.
        /// </summary>
        /// <param name="command">TdCommand whose parameters are to be derived.</param>
        public static void DeriveParameters(TdCommand command)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "static void DeriveParameters(TdCommand command)", 0);

            AssertValidCommand(command);

            bool isUnicodeExtended = false;

            WpSessionContext sctx = command.Connection.InternalConnection.SessionContext;
            if (sctx[WpSessionContext.DbsFeatures.EONUnicodeVarChar128])
            {
                isUnicodeExtended = true;
            }

            var name = command.CommandText;
            // A stored procedure given by name, rather than as a CALL statement, is described with
            // a HELP PROCEDURE query; a CALL statement or plain text takes the metadata path
            // below.
            if (command.CommandType == CommandType.StoredProcedure && !UtlSqlParser.IsSQLValidCallStmt(command.CommandText))
            {
                StringBuilder sb = new StringBuilder("Help Procedure ");

                // A qualified name is passed through unchanged; an unqualified name is normalized
                // first using the session's Unicode name setting and encoding.
                if (name.Contains("."))
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0};", name);
                }
                else
                {
                    sb.AppendFormat("{0};", UtlSqlParser.NormalizeSqlObjectNames(name, sctx[WpSessionContext.DbsFeatures.EONUnicodeVarChar128], sctx.Encoding));
                }

                // The helper command shares the connection, so the lock keeps other users of the
                // same internal connection out while the reader is open.
                lock (command.Connection.InternalConnection)
                {
                    TdCommand cmd = command.Connection.CreateCommand();
                    cmd.CommandText = sb.ToString();
                    if (isUnicodeExtended)
                    {
                        cmd.EnableUnicodeEncoding = true;
                    }
                    using (TdDataReader dr = cmd.ExecuteReader(CommandBehavior.SequentialAccess))
                    {
                        // Existing parameters are cleared only after the describe query has run,
                        // so a failed query leaves them untouched; a failure inside the loop
                        // leaves a partial list.
                        command.Parameters.Clear();

                        while (dr.Read())
                        {
                            StringBuilder sbUnicodeName = new StringBuilder();

                            TdParameter param = new TdParameter();
                            command.Parameters.Add(param);

                            object[] values = new object[dr.FieldCount];
                            dr.GetValues(values);
                            // A null name leaves the parameter unnamed but still added, so the
                            // positions of the later parameters are kept.
                            if (!Convert.IsDBNull(values[0]))
                            {
                                if (isUnicodeExtended)
                                {
                                    // With extended Unicode names the name comes from columns 19
                                    // and 20; when a Unicode escape character is given it is
                                    // appended as a UEscape clause so the name keeps its escaped
                                    // form.
                                    string colName = values[19] as string;
                                    string uescape = values[20] as string;
                                    if (!string.IsNullOrEmpty(uescape))
                                    {
                                        sbUnicodeName.Append(colName);
                                        sbUnicodeName.Append("UEscape'");
                                        sbUnicodeName.Append(uescape);
                                        sbUnicodeName.Append('\'');

                                        param.ParameterName = sbUnicodeName.ToString();
                                    }
                                    else
                                    {
                                        param.ParameterName = UtlSqlParser.StripQuotesFromSQLName(colName);
                                    }
                                }
                                else
                                {
                                    param.ParameterName = values[0] as string;
                                }
                            }

                            Tera2CharTypeCode.TeraTypeCodeDescriptor desc;

                            // The type code column is padded, so trailing blanks are trimmed
                            // before the lookup; a null value here throws a
                            // NullReferenceException.
                            var typeCode1 = (values[1] as string).TrimEnd();
                            if (!Tera2CharTypeCode.Mappings.TryGetValue(typeCode1, out desc))
                            {
                                throw UtlTrace.TraceException(
                                    new TdException("TdCommandBuilderUnsupportedTeradataType", typeCode1));
                            }

                            var tdType = desc.GetTdType(command.Connection.InternalConnection.SessionContext);
                            if (!tdType.HasValue)
                            {
                                throw UtlTrace.TraceException(
                                    new TdException("TdCommandBuilderNotSupportUDT"));
                            }

                            param.TdType = tdType.Value;
                            // The nullable flag is 'Y' in any case; any other value means not
                            // nullable.
                            param.IsNullable = (values[3] as string).Equals("Y", StringComparison.OrdinalIgnoreCase);

                            if (!Convert.IsDBNull(values[6]))
                            {
                                param.Size = (int)values[6];
                                if (param.TdType == TdType.Char || param.TdType == TdType.VarChar || param.TdType == TdType.Clob || param.TdType == TdType.Json)
                                {
                                    if (!Convert.IsDBNull(values[14]))
                                    {
                                        short charType = Convert.ToInt16(values[14], System.Globalization.CultureInfo.InvariantCulture);
                                        // Character types 2 and 4 report their size in bytes at
                                        // two bytes per character, so the size is halved to get
                                        // characters; for example, 40 becomes 20.
                                        if (charType == 2 || charType == 4)
                                        {
                                            param.Size /= 2;
                                        }
                                    }
                                }
                            }
                            // A stored value of -128 means the precision or scale is undefined, so
                            // the parameter keeps its default.
                            if (!Convert.IsDBNull(values[7]) && Convert.ToInt16(values[7], CultureInfo.InvariantCulture) != TdCommandBuilder.UNDEFINED)
                            {
                                // Assumes the column holds an Int16; the cast to byte keeps only
                                // the low 8 bits.
                                param.Precision = (byte)(Int16)values[7];
                            }
                            if (!Convert.IsDBNull(values[8]) && Convert.ToInt16(values[8], CultureInfo.InvariantCulture) != TdCommandBuilder.UNDEFINED)
                            {
                                param.Scale = (byte)(Int16)values[8];
                            }
                            // 'I' maps to Input and 'B' to InputOutput; any other code, including
                            // an unexpected one, becomes Output.
                            if ((values[15] as string).TrimEnd().Equals("I", StringComparison.OrdinalIgnoreCase))
                            {
                                param.Direction = ParameterDirection.Input;
                            }
                            else if ((values[15] as string).TrimEnd().Equals("B", StringComparison.OrdinalIgnoreCase))
                            {
                                param.Direction = ParameterDirection.InputOutput;
                            }
                            else
                            {
                                param.Direction = ParameterDirection.Output;
                            }

                        } // while(dr.Read() )
                    } // TdReader
                } // lock
            }
            else if (command.CommandType == CommandType.Text || command.CommandType == CommandType.StoredProcedure)
            {
                command.LoadParametersFromMetadata();
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "static void DeriveParameters(TdCommand command)", 0);
        }

        /// <summary>
        /// Gets the automatically generated TdCommand that is required to perform deletions on the database.
        /// </summary>
        public new TdCommand GetDeleteCommand()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "TdCommand GetDeleteCommand()", ObjectId);

            var retVal = (TdCommand)base.GetDeleteCommand();

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "TdCommand GetDeleteCommand()", ObjectId);

            return retVal;
        }

        /// <summary>
        /// Gets the automatically generated TdCommand object that is required to perform insertions on the database.
        /// </summary>
        public new TdCommand GetInsertCommand()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "TdCommand GetInsertCommand()", ObjectId);

            var retVal = (TdCommand)base.GetInsertCommand();

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "TdCommand GetInsertCommand()", ObjectId);

            return retVal;
        }

        /// <summary>
        /// Gets the automatically generated TdCommand object that is required to perform updates on the database.
        /// </summary>
        public new TdCommand GetUpdateCommand()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "TdCommand GetUpdateCommand()", ObjectId);

            var retVal = (TdCommand)base.GetUpdateCommand();

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "TdCommand GetUpdateCommand()", ObjectId);

            return retVal;
        }

        /// <summary>
        /// Refreshes the database schema information used to generate INSERT, UPDATE or DELETE statements.
        /// </summary>
        public override void RefreshSchema()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "public override void RefreshSchema()", ObjectId);

            base.RefreshSchema();

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "public override void RefreshSchema()", ObjectId);
        }

        /// <summary>
        /// Given an unquoted identifier in the correct catalog case, returns the correct quoted identifier, including 
        /// quote prefix and suffix.
        /// </summary>
        /// <param name="unquotedIdentifier">The original unquoted identifier.</param>
        /// <returns>The quoted version of the identifier. Embedded quotes within the identifier are correctly escaped.</returns>
        public override String QuoteIdentifier(String unquotedIdentifier)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "public override String QuoteIdentifier(String unquoteIdentifier)", ObjectId);

            if (unquotedIdentifier == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("unquotedIdentifier"));
            }

            String quotePrefix = QuotePrefix;
            String quoteSuffix = QuoteSuffix;
            StringBuilder quotedIdentifier = new StringBuilder();
            if (!String.IsNullOrEmpty(quotePrefix))
            {
                quotedIdentifier.Append(quotePrefix);

                // if quote prefix is not empty, must escape all appearences of quote prefix in string
                unquotedIdentifier = unquotedIdentifier.Replace(quotePrefix, quotePrefix + quotePrefix);
            }
            if (!String.IsNullOrEmpty(quoteSuffix))
            {
                // if we are not using quotePrefix as suffix, then we have to escape all appearences of 
                // quoteSuffix in unquotedIdentifier. Not needed if we do the escaping by quotePrefix.
                if (!quotePrefix.Equals(quoteSuffix, StringComparison.Ordinal))
                {
                    unquotedIdentifier = unquotedIdentifier.Replace(quoteSuffix, quoteSuffix + quoteSuffix);
                }
                quotedIdentifier.Append(unquotedIdentifier);
                quotedIdentifier.Append(quoteSuffix);
            }
            else
            {
                quotedIdentifier.Append(unquotedIdentifier);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "public override String QuoteIdentifier(String unquoteIdentifier)", ObjectId);

            return quotedIdentifier.ToString();
        }

        /// <summary>
        /// Given a quoted identifier, returns the correct unquoted form of that identifier, including 
        /// un-escaping embedded quotes within the identifier
        /// </summary>
        /// <param name="quotedIdentifier">The identifier that will have its embedded quotes removed.</param>
        /// <returns>The unquoted identifier, with embedded quotes unescaped.</returns>
        public override String UnquoteIdentifier(String quotedIdentifier)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "public override String UnquoteIdentifier(String quoteIdentifier)", ObjectId);

            if (quotedIdentifier == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("quotedIdentifier"));
            }

            int prefixLength;
            int suffixLength;
            Boolean useEscapedQuote = QuotePrefix.Equals(QuoteSuffix, StringComparison.Ordinal);
            // Remove the quote prefix.

            if (String.IsNullOrEmpty(QuoteSuffix))
            {
                suffixLength = 0;
            }
            else
            {
                suffixLength = QuoteSuffix.Length;
            }

            if (String.IsNullOrEmpty(QuotePrefix))
            {
                prefixLength = 0;
            }
            else
            {
                prefixLength = QuotePrefix.Length;
            }

            // An empty prefix and suffix, or input shorter than both together, is returned
            // unchanged.
            if (prefixLength + suffixLength == 0 || quotedIdentifier.Length < prefixLength + suffixLength)
            {
                return quotedIdentifier;
            }

            string unquotedIdentifier = quotedIdentifier;
            if (prefixLength > 0)
            {
                // Input that does not start with the prefix or end with the suffix is returned
                // exactly as given, not partly unquoted.
                if (!quotedIdentifier.StartsWith(QuotePrefix, StringComparison.Ordinal))
                {
                    return quotedIdentifier;
                }
                if (!useEscapedQuote)
                {
                    // When prefix and suffix differ, the doubled prefix is collapsed here; when
                    // they are the same, the suffix step below does it once.
                    unquotedIdentifier = quotedIdentifier.Substring(prefixLength).Replace(QuotePrefix + QuotePrefix, QuotePrefix);
                }
                else
                {
                    unquotedIdentifier = quotedIdentifier.Substring(prefixLength);
                }
            }

            if (suffixLength > 0)
            {
                if (!unquotedIdentifier.EndsWith(QuoteSuffix, StringComparison.Ordinal))
                {
                    return quotedIdentifier;
                }
                // For example, "a""b" loses its outer quotes to give a""b, and the doubled quote
                // then collapses to a"b.
                unquotedIdentifier = unquotedIdentifier.Substring(0, unquotedIdentifier.Length - suffixLength).Replace(QuoteSuffix + QuoteSuffix, QuoteSuffix);
            }
            else if (prefixLength > 0)
            {
                if (useEscapedQuote)
                {
                    unquotedIdentifier = unquotedIdentifier.Replace(QuotePrefix + QuotePrefix, QuotePrefix);
                }
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "public override String UnquoteIdentifier(String quoteIdentifier)", ObjectId);

            return unquotedIdentifier;
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Use by GetUpdateCommand/GetInsertCommand/GetDeleteCommand.
        /// Initializes a TdParameter with the given schema information returned by the GetSchemaTable method.
        /// </summary>
        /// <param name="parameter">the TdParameter to be initialized</param>
        /// <param name="row">schema information for the column corresponding to this parameter.</param>
        /// <param name="statementType">indicates whether this is an INSERT, UPDATE, or DELETE statement.</param>
        /// <param name="whereClause">indicates whether the designated parameter is part of the WHERE clause.</param>
        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "void ApplyParameterInfo(DbParameter parameter,DataRow row,StatementType statementType,Boolean whereClause)", ObjectId);

            TdParameter p = parameter as TdParameter;
            if (p == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("parameter"));
            }
            if (row == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("row"));
            }

            p.TdType = (TdType)row[SchemaTableColumn.ProviderType];
            p.IsNullable = (bool)row[SchemaTableColumn.AllowDBNull];

            object objValue = row[SchemaTableColumn.NumericPrecision];
            if (DBNull.Value != objValue)
            {
                byte prec = (byte)(short)objValue;
                // A value of 255 is taken as 'no precision' and stored as 0; the value is assumed
                // to be boxed as an Int16.
                p.Precision = 255 != prec ? prec : (byte)0;
            }
            objValue = row[SchemaTableColumn.NumericScale];
            if (DBNull.Value != objValue)
            {
                byte scale = (byte)(short)objValue;
                // The scale uses the same rule, with 255 mapped to 0.
                p.Scale = 255 != scale ? scale : (byte)0;
            }
            objValue = row[SchemaTableColumn.ColumnSize];
            if (DBNull.Value != objValue)
            {
                p.Size = (int)objValue;
            }

            Logger.Instance?.LogDebug(LogComponent.DataAdapter, "parameter Name = {0}, TdType={1}, precision={2},scale={3},size={4}",
                p.SourceColumn, p.TdType, p.Precision, p.Scale, p.Size);

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "void ApplyParameterInfo(DbParameter parameter,DataRow row,StatementType statementType,Boolean whereClause)", ObjectId, string.Empty);
        }

        /// <summary>
        /// Returns the name of the specified parameter in the format of AutoGenParameter#. Use when building a parameterized command.
        /// </summary>
        /// <param name="parameterOrdinal">the number to be included as part of the parameter's name.</param>
        /// <returns>the name of the parameter</returns>
        protected override string GetParameterName(int parameterOrdinal)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), @" string GetParameterName(int parameterOrdinal)", ObjectId);

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), @" string GetParameterName(int parameterOrdinal)", ObjectId, string.Empty);
            // Ordinal names are AutoGenParameter plus the number in invariant culture; for
            // example, 3 gives AutoGenParameter3.
            return @"AutoGenParameter" + parameterOrdinal.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the full parameter name, given the partial parameter name.
        /// </summary>
        /// <param name="parameterName">the name of the parameter.</param>
        /// <returns>the name of the parameter</returns>
        protected override string GetParameterName(string parameterName)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), @" string GetParameterName(string parameterName)", ObjectId);

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), @" string GetParameterName(string parameterName)", ObjectId, string.Empty);
            return @"AutoGenParameter" + parameterName;
        }

        /// <summary>
        /// Returns the placeholder for the parameter in the associated SQL statement.
        /// </summary>
        /// <param name="parameterOrdinal">the number to be included as part of the parameter's name.</param>
        /// <returns>the placeholder for the parameter</returns>
        protected override string GetParameterPlaceholder(int parameterOrdinal)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), @"string GetParameterPlaceholder(int parameterOrdinal)", ObjectId);

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), @"string GetParameterPlaceholder(int parameterOrdinal)", ObjectId, string.Empty);
            // Placeholders are positional, so parameter order has to match the generated SQL.
            return "?";
        }

        /// <summary>
        /// Registers the TdCommandBuilder to handle the RowUpdating event for a TdDataAdapter.
        /// </summary>
        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), @"void SetRowUpdatingHandler", ObjectId);

            TdDataAdapter den = adapter as TdDataAdapter;
            if (den == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("adapter"));
            }

            // The base class calls this both when attaching and when detaching; if the adapter is
            // the current one the handler is removed, otherwise a new handler is created and
            // attached.
            if (adapter == base.DataAdapter)
            {
                den.RowUpdating -= _rowUpdatingHandler;
            }
            else
            {
                _rowUpdatingHandler = new TdRowUpdatingEventHandler(TdRowUpdatingHandler);
                den.RowUpdating += _rowUpdatingHandler;
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), @"void SetRowUpdatingHandler", ObjectId, string.Empty);

        }

        /// <summary>
        /// Returns schema information from the TdCommand
        /// </summary>
        /// <param name="selectCommand">TdCommand to get results from</param>
        /// <returns>System.Data.DataTable containing the schema information for the result from command</returns>
        protected override DataTable GetSchemaTable(DbCommand selectCommand)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, nameof(TdCommandBuilder), "DataTable GetSchemaTable(DbCommand selectCommand)", ObjectId, "selectCommand={0}", selectCommand == null ? "null" : selectCommand.CommandText);

            if (selectCommand == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException("selectCommand"));
            }

            WpSessionContext sctx = ((TdConnection)selectCommand.Connection).InternalConnection.SessionContext;
            bool useEnhanceSchemaTable = sctx[WpSessionContext.SessionOptions.UseEnhancedSchemaTable];
            // Enhanced schema information is switched on only for this call, and the finally block
            // restores the session's earlier setting even when the reader throws.
            sctx.SetUseEnhanceSchema(true);
            DataTable dataTable;

            try
            {
                using (DbDataReader dr = selectCommand.ExecuteReader(CommandBehavior.KeyInfo | CommandBehavior.SchemaOnly))
                {
                    dataTable = dr.GetSchemaTable();
                    // A second result set means the select is not a single-table query, which the
                    // generated commands cannot handle.
                    if (dr.NextResult())
                    {
                        throw UtlTrace.TraceException(new TdException("TdCommandBuilderSingleTableSelect"));
                    }
                }
            }
            finally
            {
                sctx.SetUseEnhanceSchema(useEnhanceSchemaTable);
            }

            foreach (DataRow r in dataTable.Rows)
            {
                // An expression column has no base column to write back to, so it is rejected the
                // same way.
                if ((bool)r[SchemaTableColumn.IsExpression])
                {
                    throw UtlTrace.TraceException(new TdException("TdCommandBuilderSingleTableSelect"));
                }
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, nameof(TdCommandBuilder), "DataTable GetSchemaTable(DbCommand selectCommand)", ObjectId, "RETURN={0}", dataTable.GetHashCode());

            return dataTable;
        }

        #endregion

        /// <summary>
        /// TdCommandBuilder update event handler.
        /// </summary>
        /// <param name="sender">Event source object</param>
        /// <param name="uEvent">TdRowUpdatingEventArgs</param>
        private void TdRowUpdatingHandler(object sender, TdRowUpdatingEventArgs uEvent)
        {
            RowUpdatingHandler(uEvent);
        }

        /// <summary>
        /// Asserts the command is valid
        /// </summary>
        /// <param name="command">the command</param>
        private static void AssertValidCommand(TdCommand command)
        {
            // Validate the argument
            if (command == null)
            {
                throw UtlTrace.TraceException(
                    new ArgumentNullException("command"));
            }

            // Only stored procedure and text commands can have parameters derived.
            if (command.CommandType != CommandType.StoredProcedure && command.CommandType != CommandType.Text)
            {
                throw UtlTrace.TraceException(
                    new InvalidOperationException(StringTable.Instance.GetString("TdCommandBuilderDeriveParametersInvalidCommandType", command.CommandType)));
            }

            // Make sure the command text is valid as used as the basis for
            // derivation.
            if (command.CommandText == null || command.CommandText.Length == 0)
            {
                throw UtlTrace.TraceException(
                    new InvalidOperationException(StringTable.Instance.GetString("TdCommandBuilderDeriveParameterCmdTxt")));
            }

            // Make sure the command has an actual connection available for
            // use to query the metadata.
            if (command.Connection == null)
            {
                throw UtlTrace.TraceException(
                    new InvalidOperationException(StringTable.Instance.GetString("TdCommandBuilderDeriveParameterNonCon")));
            }

            // Make sure the connection is open.
            if (command.Connection.State != ConnectionState.Open)
            {
                throw UtlTrace.TraceException(
                    new InvalidOperationException(StringTable.Instance.GetString("TdCommandBuilderDeriveParameterConNotOpen")));
            }

            return;
        }
    } // TdCommandBuilder
} // Teradata.Client.Provider
