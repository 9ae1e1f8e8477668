/*
 * Builds and post-processes the column metadata collection from the DBC.Columns and DBC.Tables
 * dictionary views. On version 14 or later, BuildSQL splices lock and join text into placeholder
 * tokens before handing the query to the base class. After the query runs, rows that carry a type
 * code are completed directly. Rows with an empty COLUMN_TYPE are grouped into one HELP COLUMN
 * statement per database and table, and these statements are packed into multi-statement requests
 * sized against the session's request limit. The results are matched back to the rows through a
 * temporary REQUEST_NO column and a DataView keyed on request number and column name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
namespace Teradata.Client.Provider
{
	/// <summary>
	/// This class is used for setup up the pre-14.0 DBC.COLUMNS meta data view.  It is
	/// overridden for 14.0 DBC.COLUMNSV type models.
	/// </summary>
	internal class SchemaTableColumnsObsolete : SchemaSQLBase
    {
        public SchemaTableColumnsObsolete(TdConnection tdConnection)
            : base(tdConnection, TeraMetaDataCollections.Columns)
        {
        }

        /// <summary>
        /// Lets subclasses reuse this pipeline under another collection type, as
        /// SchemaInternalViewColumns does.
        /// </summary>
        protected SchemaTableColumnsObsolete(TdConnection tdConnection, String collectionType)
            : base(tdConnection, collectionType)
        {
        }

		protected override int SchemaRestrictionIndex
        {
            get { return 0; }
        }

		protected override string SqlClause
		{
			get { return _sqlClause; }
		}

		/// <summary>
		/// Rewrites only {LOCK} and {FROM}. Below version 14 the tokens pass through untouched, and
		/// a query without them is unaffected at any version. The version-14 FROM text keeps table
		/// kinds 'T', 'V' and 'O'.
		/// </summary>
		protected override string BuildSQL(string baseSql, string[] colNames, string[] restrictions)
		{
			if ((int)this.Connection.InternalConnection.SessionContext.DbsVersion >= 14)
			{
				baseSql = baseSql.Replace("{LOCK}", "Columns[X] FOR ACCESS LOCK VIEW DBC.Tables[X]");
				baseSql = baseSql.Replace("{FROM}", "DBC.Columns[X] c, DBC.Tables[X] t WHERE c.TableName = t.TableName and c.DatabaseName = t.DatabaseName and t.TableKind in ('T', 'V', 'O')");
			}
			return base.BuildSQL(baseSql, colNames, restrictions);
		}

		/// <summary>
		/// Runs in two phases that must stay in this order. First the row loop assigns REQUEST_NO
		/// and builds the HELP statements; then MergeViewTables reads that column through its
		/// DataView before the column is dropped. Rows are expected to arrive sorted by schema and
		/// table, because a duplicate statement is collapsed only against the one added just before
		/// it.
		/// </summary>
		protected override void PostProcessSchemaTable(DataTable schemaTable)
		{
			// The underscore runs are placeholders that are replaced by each row's normalized
			// database and table names; the template asks for every column of that table.
			String DATA_COLLECTION_REQUEST_EXPLAIN_COLUMN_TEXT =
				"DATABASE__________________NAME." +
				"TABLE_____________________NAME.*;";
			String REQUEST_EXPLAIN_FOR_COLUMN_TEXT = "help column " +
				DATA_COLLECTION_REQUEST_EXPLAIN_COLUMN_TEXT;

			List<string> arraySQL = new List<string>(schemaTable.Rows.Count);
			DataColumn dataColumn1 = schemaTable.Columns[SchemaTableColumnsColumnList.TABLE_SCHEMA];
			DataColumn dataColumn2 = schemaTable.Columns[SchemaTableColumnsColumnList.TABLE_NAME];
			DataColumn dataColumn3 = schemaTable.Columns[SchemaTableColumnsColumnList.COLUMN_TYPE];
			DataColumn dataColumn4 = schemaTable.Columns[SchemaTableColumnsColumnList.NUMERIC_PRECISION];
			DataColumn dataColumn5 = schemaTable.Columns[SchemaTableColumnsColumnList.NUMERIC_SCALE];						
			DataColumn dataColumn6 = schemaTable.Columns[SchemaTableColumnsColumnList.PROVIDER_DBTYPE];
			// The temporary column is Int32 with no default, so rows that already have a type keep
			// a null REQUEST_NO and fall outside the "REQUEST_NO > 0" filter in MergeViewTables.
			using (DataColumn dataColumn = new DataColumn())
			{
				dataColumn.DataType = typeof(Int32);
				dataColumn.ColumnName = SchemaTableColumnsColumnList.REQUEST_NO;
				schemaTable.Columns.Add(dataColumn);
				StringBuilder stringBuilder = new StringBuilder(REQUEST_EXPLAIN_FOR_COLUMN_TEXT);
				int overallRequestNumber = 0;
				WpSessionContext sessionCtx = this.Connection.InternalConnection.SessionContext;
				foreach (DataRow row in schemaTable.Rows)
				{
					// An empty COLUMN_TYPE (a null cell prints as an empty string) marks a row
					// whose type must come from HELP COLUMN; other rows are finished at once by
					// SetPrecisionAndDataType.
					if (string.IsNullOrEmpty(row[dataColumn3].ToString()))
					{
						stringBuilder.Replace("DATABASE__________________NAME", UtlSqlParser.NormalizeSqlObjectNames(row[dataColumn1].ToString(), sessionCtx[WpSessionContext.DbsFeatures.EONUnicodeVarChar128], sessionCtx.Encoding));					
						stringBuilder.Replace("TABLE_____________________NAME", UtlSqlParser.NormalizeSqlObjectNames(row[dataColumn2].ToString(), sessionCtx[WpSessionContext.DbsFeatures.EONUnicodeVarChar128], sessionCtx.Encoding));
						// Consecutive rows of the same table produce the same text, so they share
						// one statement. Example: rows for D.A, D.A and D.B give two statements,
						// one for D.A and one for D.B, with REQUEST_NO values 1, 1 and 2.
						if (overallRequestNumber == 0 || !arraySQL[overallRequestNumber - 1].Equals(stringBuilder.ToString()))
						{
							arraySQL.Add(stringBuilder.ToString());
							overallRequestNumber++;
						}
						// REQUEST_NO is 1-based: it equals the number of statements so far, which
						// is this row's statement index plus one.
						row[dataColumn] = overallRequestNumber;
						// Resets the builder to the template so the placeholders can be replaced
						// again for the next row.
						stringBuilder.Length = 0;
						stringBuilder.Append(REQUEST_EXPLAIN_FOR_COLUMN_TEXT);
					}
					else
					{
						SetPrecisionAndDataType(row, dataColumn3, dataColumn4, dataColumn5,  dataColumn6);
					}
				}				
				// Skipped when every row already had a type, so no HELP request is sent.
				if (arraySQL.Count > 0)
				{
					MergeViewTables(schemaTable, arraySQL);
				}
				// Removed before AcceptChanges so the temporary column is not left in the returned
				// table.
				schemaTable.Columns.Remove(dataColumn);
				schemaTable.AcceptChanges();
			}
		}
		/// <summary>
		/// Sends the HELP statements in batches and copies their results into the rows tagged with
		/// the matching REQUEST_NO. A batch keeps appending statements until its text exceeds the
		/// limit, and the statement that crosses the limit is still included. Example with a limit
		/// of 100 and 40-character statements: statements 0, 1 and 2 (120 characters) form the
		/// first batch, and the next batch starts at 3. If a batch fails with at least one listed
		/// error code, its statements are retried one by one.
		/// </summary>
		private void MergeViewTables(DataTable schemaTable, List<string> arraySQL)
		{
			// Subtracted from the session's MaxBytesRequest to get the batch limit: 276 when the
			// EONUnicodeVarChar128 feature is on, otherwise 80.
			uint helpCommandLength;

			if (this.Connection.InternalConnection.SessionContext[WpSessionContext.DbsFeatures.EONUnicodeVarChar128])
			{
				helpCommandLength = 276;
			}
			else
			{
				helpCommandLength = 80;
			}
			int requestNumber = 0;
			int iStringBuilderEndLocation = 0;
			int iStringBuilderStartLocation = 0;
			StringBuilder stringBuilder = new StringBuilder(arraySQL.Count * 64);
			// Sorted on REQUEST_NO and then COLUMN_NAME so that UpdateDataTable can Find a row by
			// the pair (request number, column name); only rows tagged in PostProcessSchemaTable
			// are visible.
			using (DataView viewColumnName = new DataView(schemaTable, "REQUEST_NO > 0", "REQUEST_NO, COLUMN_NAME", DataViewRowState.CurrentRows))
			{
				uint maxBytesRequest = this.Connection.InternalConnection.SessionContext[WpSessionContext.SessionLimits.MaxBytesRequest] - helpCommandLength;				
				do
				{
					stringBuilder.Length = 0;
					// Records the batch's first statement so that result sets can be numbered from
					// it and the fallback loop knows which statements to retry.
					iStringBuilderStartLocation = requestNumber;
					while (requestNumber < arraySQL.Count)
					{
						stringBuilder.Append(arraySQL[requestNumber]);
						iStringBuilderEndLocation = requestNumber;
						// The break leaves requestNumber on the statement just appended; the
						// increment after a successful or retried batch then steps past it.
						if (stringBuilder.Length > maxBytesRequest)
							break;
						requestNumber++;
					}
					TdCommand myTdCommand = this.Connection.CreateCommand();
                    // A timeout of 0 lets the HELP batches run with no time limit.
                    myTdCommand.CommandTimeout = 0;
                    try
					{
						myTdCommand.CommandText = stringBuilder.ToString();
						using (TdDataReader tdDataReader = myTdCommand.ExecuteReader())
						{
							// Adding 1 turns the 0-based list position into the 1-based REQUEST_NO
							// of the first result set; UpdateDataTable then advances it for each
							// result set.
							UpdateDataTable(viewColumnName, tdDataReader, iStringBuilderStartLocation + 1, myTdCommand.Connection.InternalConnection.SessionContext);
							// When the inner loop ran to the end, requestNumber already equals the
							// list count, so this increment goes one past it and the do-while
							// still stops.
							requestNumber++;
						}
					}
					catch (TdException e)
					{
						// Starts as "rethrow". One listed code among the errors is enough to
						// switch to per-statement retries, while an exception carrying only
						// unlisted codes propagates.
						bool fDontCheckErrorCodes = true;
                        for(int indexError = 0; indexError < e.Errors.Count; indexError++)
                        {
                            if (AcceptableDBSErrors(e.Errors[indexError].Number))
                            {
                                fDontCheckErrorCodes = false;
                            }
                        }
                        if(fDontCheckErrorCodes != false)
							throw;
						// Retries every statement of the failed batch by itself.
						for(int iSqlPosition = iStringBuilderStartLocation; iSqlPosition <= iStringBuilderEndLocation; iSqlPosition++)
						{
							try
							{
								myTdCommand.CommandText = arraySQL[iSqlPosition].ToString();
								using (TdDataReader tdDataReader = myTdCommand.ExecuteReader())
								{
									UpdateDataTable(viewColumnName, tdDataReader, iSqlPosition + 1, myTdCommand.Connection.InternalConnection.SessionContext);
								}
							}
							catch (TdException e2)
							{
                                // A per-statement failure is swallowed only when all of its error
                                // codes are listed, and that statement's rows keep the values the
                                // query returned.
                                for(int indexError = 0; indexError < e2.Errors.Count; indexError++)
                                {
                                    if (!AcceptableDBSErrors(e2.Errors[indexError].Number))
                                    {
                                        throw;
                                    }
                                }
							}
						}
						// Moves past the batch's last statement, as the success path does.
						requestNumber++;
					}
				} while (requestNumber < arraySQL.Count);
			}
		}
		/// <summary>
		/// Returns true only for the listed codes; the callers use it to decide whether a failed
		/// HELP request may be skipped rather than failing the whole collection.
		/// </summary>
		private static bool AcceptableDBSErrors(int dbError)
		{
			switch (dbError)
			{
				//9.0, 9.1 HELP Statements
				case 3523:
				case 3524:
				case 3844:
				case 3869:
				case 3807:
				case 3810:
				case 5795: // Does not exist or not authorized
					return true;
			}
			return false;
		}//AcceptableDBSErrors

		/// <summary>
		/// Copies one HELP COLUMN reader, which may hold several result sets, into the schema rows.
		/// key1 is the REQUEST_NO of the first result set and grows by one per result set, so the
		/// result sets must arrive in the order the statements were appended. Optional output
		/// columns are detected once, from their names at fixed ordinals.
		/// </summary>
		private static void UpdateDataTable(DataView schemaView, TdDataReader tdDataReader, int key1, WpSessionContext sessionCtx)
		{
			bool temporal = false;
			bool inlineColumnInfo = false;
			bool columnInfo = false;
			bool storageFormatAvailable = false;

			// The FieldCount checks come before each GetName, so a narrower reader only leaves a
			// flag false; the flags then gate reads of ordinals 19, 29 to 31 and 44 to 46.
			if ((tdDataReader.FieldCount > 19) &&
				(string.Compare("Temporal Column", tdDataReader.GetName(19), StringComparison.OrdinalIgnoreCase) == 0))
			{
				temporal = true;
			}

			if ((tdDataReader.FieldCount > 30) &&
				(string.Compare("Derived_UDTFieldID", tdDataReader.GetName(30), StringComparison.OrdinalIgnoreCase) == 0))
			{
				inlineColumnInfo = true;
			}

			// Storage-format fields are written only when the reader has Inline Length at ordinal
			// 46 and the schema table has an INLINE_LENGTH column to receive them.
			if ((tdDataReader.FieldCount > 46) &&
				(string.Compare("Inline Length", tdDataReader.GetName(46), StringComparison.OrdinalIgnoreCase) == 0) &&
				schemaView.Table.Columns.Contains(SchemaTableColumnsColumnList.INLINE_LENGTH))
			{
				storageFormatAvailable = true;
			}

			if (schemaView.Table.Columns.Contains(SchemaTableColumnsColumnList.COLUMN_INFO))
			{
				columnInfo = true;
			}


			// Column data types (Ref: SqlBulkCopy.cs. Search for the last occurance of "case "CV": case "CF": case "CO":")
			String[] typesWithColumnLength = new String[]
			{
					"BF", // BYTE_BLKID_ATR
					"BO", // VARBYTE_BLKID_ATR
					"BV", // VARBYTE_ATR
					"CF", // CHAR_BLKID_ATR
					"CO", // VARCHAR_BLKID_ATR
					"CV", // VARCHAR_ATR
					"DH", // INTERVAL_DAY_TO_HOUR_ATR
					"DM", // INTERVAL_DAY_TO_MINUTE_ATR
					"DS", // INTERVAL_DAY_TO_SECOND_ATR
					"DT", // ANSIDATE_ATR
					"DY", // INTERVAL_DAY_ATR
					"HM", // INTERVAL_HOUR_TO_MINUTE_ATR
					"HR", // INTERVAL_HOUR_ATR
					"HS", // INTERVAL_HOUR_TO_SECOND_ATR
					"JN", // JSON_BLKID_ATR
					"MI", // INTERVAL_MINUTE_ATR
					"MO", // INTERVAL_MONTH_ATR
					"MS", // INTERVAL_MINUTE_TO_SECOND_ATR
					"SC", // INTERVAL_SECOND_ATR
					"XM", // XML_BLKID_ATR
					"YM", // INTERVAL_YEAR_TO_MONTH_ATR
					"YR" // INTERVAL_YEAR_ATR
			};

			// The outer loop walks result sets and the inner loop walks rows; key1 advances even
			// for an empty result set, so later sets keep their numbers.
			while (true)
			{
				while (tdDataReader.Read())
				{
					// A null name cannot be matched to a row, so the whole collection fails.
					if (tdDataReader.IsDBNull(0))
					{
						throw UtlTrace.TraceException(new TdException("SchemaFactoryNullColumnName"));
					}
					
					// With the extended layout (Derived_UDTFieldID at ordinal 30), the name is
					// read from ordinal 31 instead of ordinal 0.
					string columnName = EONColumnName(inlineColumnInfo, tdDataReader, 0, 31);
					// Returns -1 for HELP output columns that have no row in the view under this
					// key, and those columns are skipped.
					int index = schemaView.Find(new object[] { key1, columnName });
					if (-1 != index)
					{
						DataRowView dataRowView = schemaView[index];

						// We always have NumericPrecision from SQLColumns
						int maxlength = 0;
						TdType dataType = 0;
						Int16 chartype = 0;
						Int16 fractionalDigits = 0;
						Int16 decimalTotalDigits = 0;
						string columnType = string.Empty;

						// Ordinals 4, 5 and 6 are read into locals first because the later length,
						// precision and scale steps depend on them; a null leaves the local at 0.
						if (!tdDataReader.IsDBNull(5))
						{
							decimalTotalDigits = tdDataReader.GetInt16(5);
							dataRowView[SchemaTableColumnsColumnList.NUMERIC_PRECISION] = decimalTotalDigits;
						}

						if (!tdDataReader.IsDBNull(6))
						{
							fractionalDigits = tdDataReader.GetInt16(6);
						}

						if (!tdDataReader.IsDBNull(4))
						{
							maxlength = tdDataReader.GetInt32(4);
						}

						// Format
						SetRowViewValues(tdDataReader, dataRowView, 3, SchemaTableColumnsColumnList.FORMAT);

						// Label
						SetRowViewValues(tdDataReader, dataRowView, 14, SchemaTableColumnsColumnList.LABEL);

						// Basic Type
						CalcColumnType(tdDataReader, sessionCtx, dataRowView, out dataType, out columnType);

						// Char type, if any
						if (!tdDataReader.IsDBNull(16))
						{
							chartype = tdDataReader.GetInt16(16);
							dataRowView[SchemaTableColumnsColumnList.CHAR_TYPE] = chartype;
						}

						// Nullable
						SetRowViewValues(tdDataReader, dataRowView, 2, SchemaTableColumnsColumnList.IS_NULLABLE);

						// Column extended attribute
						SetRowViewValues(tdDataReader, dataRowView, 19, SchemaTableColumnsColumnList.TEMPORAL_TYPE, temporal);

						// Column pseudo UDT type
						SetRowViewValues(tdDataReader, dataRowView, 29, SchemaTableColumnsColumnList.COLUMN_INFO, inlineColumnInfo);

						SetRowViewValues(tdDataReader, dataRowView, 44, SchemaTableColumnsColumnList.STORAGE_FORMAT, storageFormatAvailable);
						SetRowViewValues(tdDataReader, dataRowView, 46, SchemaTableColumnsColumnList.INLINE_LENGTH, storageFormatAvailable);
						SetRowViewValues(tdDataReader, dataRowView, 45, SchemaTableColumnsColumnList.DATASET_SCHEMA, storageFormatAvailable);

						if (!tdDataReader.IsDBNull(17) && schemaView.Table.Columns.Contains(SchemaTableColumnsColumnList.IDCOLTYPE)) { dataRowView[SchemaTableColumnsColumnList.IDCOLTYPE] = tdDataReader.GetString(17); }

						// A length of 0 or a null length leaves both length columns as the query
						// returned them. Example: a CV column of length 200 with char type 2 gets
						// an octet length of 200 and a maximum length of 100; a type not in the
						// list gets both set to null.
						if (0 < maxlength)
						{
							// BinarySearch needs typesWithColumnLength kept in ascending order; a
							// code inserted out of order may not be found.
							if (0 <= Array.BinarySearch(typesWithColumnLength, columnType))
							{
								int lengthValue = ProcessColumnLength(maxlength, chartype);
								dataRowView[SchemaTableColumnsColumnList.CHARACTER_OCTET_LENGTH] = maxlength;
								dataRowView[SchemaTableColumnsColumnList.CHARACTER_MAXIMUM_LENGTH] = lengthValue;
							}
							else
							{
								dataRowView[SchemaTableColumnsColumnList.CHARACTER_OCTET_LENGTH] = DBNull.Value;
								dataRowView[SchemaTableColumnsColumnList.CHARACTER_MAXIMUM_LENGTH] = DBNull.Value;
							}
						}

						//When Numeric Precision is not populated by using totalDigits, using the Tera to provider type mapping 
						//so that byte hex values get mapped in GetTable()

						Int16 precisionValue;
						// Runs after the precision from ordinal 5 was written, so a mapped
						// provider type replaces it; the N step below can replace it again.
						if (TeraPrecisionTypeToProviderType.Mappings.TryGetValue(dataType, out precisionValue))
						{
							dataRowView[SchemaTableColumnsColumnList.NUMERIC_PRECISION] = precisionValue;
						}

						ProcessFractionalDigits(columnType, dataRowView, fractionalDigits, decimalTotalDigits);

						if (columnType == "N")
						{
							ProcessNumberType(dataRowView, fractionalDigits, decimalTotalDigits);
						}

						if (columnInfo)
						{
							ProcessColumnInfo(columnType, dataRowView, decimalTotalDigits);
						}
					} // index
				}
				// Advanced once per result set, in step with the statements of the batch.
				key1++;
				if (!tdDataReader.NextResult())
					break;
			}
		} // UpdateDataTable()


		/// <summary>
		/// Decodes the type code at ordinal 1. A code with a TdType in this session sets
		/// COLUMN_TYPE to the descriptor's name and PROVIDERDBTYPE to the enum value. A mapped code
		/// without a TdType takes its name from ordinal 18 (ordinal 40 with the extended-name
		/// feature) with any leading SYSUDTLIB. removed, so SYSUDTLIB.Point becomes Point. An
		/// unmapped code is stored as it is, with a null provider type. If ordinal 1 is null,
		/// dataType stays 0 and columnType stays empty.
		/// </summary>
		private static void CalcColumnType(TdDataReader tdDataReader, WpSessionContext sessionCtx, DataRowView rowView, out TdType dataType, out string columnType)
		{
			dataType = 0;
			columnType = string.Empty;
			bool eonColumnNames = sessionCtx[WpSessionContext.DbsFeatures.EONUnicodeVarChar128];
			if (!tdDataReader.IsDBNull(1))
			{
				columnType = tdDataReader.GetString(1).TrimEnd();
				Tera2CharTypeCode.TeraTypeCodeDescriptor typeCodeDesc;
				if (Tera2CharTypeCode.Mappings.TryGetValue(columnType, out typeCodeDesc))
				{
					TdType? tdType = typeCodeDesc.GetTdType(sessionCtx);
					if (tdType.HasValue)
					{
						rowView[SchemaTableColumnsColumnList.COLUMN_TYPE] = typeCodeDesc.TypeName;
						rowView[SchemaTableColumnsColumnList.PROVIDER_DBTYPE] = (int)tdType.Value;
						dataType = tdType.Value;
					}
					else
					{
						rowView[SchemaTableColumnsColumnList.PROVIDER_DBTYPE] = DBNull.Value;
						if (!tdDataReader.IsDBNull(18))
						{
							string typeName = EONColumnName(eonColumnNames, tdDataReader, 18, 40).TrimEnd();
							if (typeName.StartsWith(@"SYSUDTLIB.", StringComparison.OrdinalIgnoreCase))
								rowView[SchemaTableColumnsColumnList.COLUMN_TYPE] = typeName.Substring(@"SYSUDTLIB.".Length);
							else
								rowView[SchemaTableColumnsColumnList.COLUMN_TYPE] = typeName;
						}
						else
						{
							//There are situations, where Pridevik cannot get UDT name for Binary Extended UDT
							//Use the type name provided by Pridevik.GetColInfo
							rowView[SchemaTableColumnsColumnList.COLUMN_TYPE] = typeCodeDesc.TypeName;
						}
					}					
				}
				else
				{
					rowView[SchemaTableColumnsColumnList.PROVIDER_DBTYPE] = DBNull.Value;
					rowView[SchemaTableColumnsColumnList.COLUMN_TYPE] = columnType;
				}
			}
		} // CalcColumnType()

		/// <summary>
		/// Halves the byte length for char types 2 and 4 using integer division, so 101 becomes 50;
		/// any other char type returns the length unchanged.
		/// </summary>
		private static int ProcessColumnLength(int maxlength, short chartype)
		{
			int num = 1;

			if (chartype == 2 || chartype == 4)
				num = 2;

			int precisionlength = maxlength / num;

			return precisionlength;
		}
		/// <summary>
		/// Writes scale or precision only for the listed codes; other types keep the values the
		/// query produced.
		/// </summary>
		private static void ProcessFractionalDigits(string columnType, DataRowView rowView, Int16 fractionalDigits, Int16 decimalTotalDigits)
		{
			switch (columnType)
			{
				case "D":
					rowView[SchemaTableColumnsColumnList.NUMERIC_SCALE] = fractionalDigits;
					break;

				// These codes get the fractional digits as DATETIME_PRECISION and the total digits
				// as INTERVAL_PRECISION.
				case "DS":
				case "HS":
				case "MS":
				case "SC":
					rowView[SchemaTableColumnsColumnList.DATETIME_PRECISION] = fractionalDigits;
					rowView[SchemaTableColumnsColumnList.INTERVAL_PRECISION] = decimalTotalDigits;
					break;

				case "PM":
				case "PS":
				case "PT":
				case "PZ":
				case "SZ":
				case "TS":
				case "TZ":
				case "AT":
					rowView[SchemaTableColumnsColumnList.DATETIME_PRECISION] = fractionalDigits;
					break;

				case "DM":
				case "HM":
				case "YM":
				case "DH":
				case "DY":
				case "HR":
				case "YR":
				case "MI":
				case "MO":
					rowView[SchemaTableColumnsColumnList.INTERVAL_PRECISION] = decimalTotalDigits;
					break;
			}
		} // ProcessFractionalDigits()

		/// <summary>
		/// A value of -128 is replaced in either field: precision becomes 38 and scale becomes
		/// null. Other values are copied, so 10 and 2 stay 10 and 2.
		/// </summary>
		private static void ProcessNumberType(DataRowView rowView, short fractionalDigits, short decimalTotalDigits)
		{
			rowView[SchemaTableColumnsColumnList.NUMERIC_PRECISION] = decimalTotalDigits == -128 ? (Int16)38 : decimalTotalDigits;

			if (fractionalDigits == -128)
				rowView[SchemaTableColumnsColumnList.NUMERIC_SCALE] = DBNull.Value;
			else
				rowView[SchemaTableColumnsColumnList.NUMERIC_SCALE] = fractionalDigits;
		}

		/// <summary>
		/// Only N columns get a value: FLOAT when the total digits are -128 and FIXED otherwise.
		/// Because this runs later, it overwrites any pseudo type written from ordinal 29.
		/// </summary>
		private static void ProcessColumnInfo(string columnType, DataRowView rowView, Int16 decimalTotalDigits)
		{
			if (columnType == "N")
				rowView[SchemaTableColumnsColumnList.COLUMN_INFO] = decimalTotalDigits == -128 ? "FLOAT" : "FIXED";
		}

		/// <summary>
		/// A null value leaves the row unchanged. Ordinal 29 is handled specially: its code is
		/// translated through TeraPseudoUDTType and, when ordinal 30 is present, followed by ": "
		/// and that text. An unknown code writes nothing.
		/// </summary>
		private static void SetRowViewValues(TdDataReader tdDataReader, DataRowView rowView, int ordinal, string column)
		{
			if (!tdDataReader.IsDBNull(ordinal))
			{
				if (ordinal == 29)
				{
					string pseudoType = null;
					StringBuilder column_info = new StringBuilder();
				   
					try
					{
						SchemaSQLBase.TeraPseudoUDTType.TryGetValue(tdDataReader.GetString(ordinal).TrimEnd(), out pseudoType);

					}
					catch (ArgumentNullException) {}

					if (string.IsNullOrEmpty(pseudoType))
						return;

					column_info.Append(pseudoType);

					if (!tdDataReader.IsDBNull(30))
					{
						column_info.Append(": ");
						column_info.Append(tdDataReader.GetString(30).TrimEnd());
					}

					rowView[column] = column_info.ToString();
				}
				else
					rowView[column] = tdDataReader.GetString(ordinal).TrimEnd();
			}
		}

		/// <summary>
		/// Lets callers skip an ordinal that the reader's layout may not have.
		/// </summary>
		private static void SetRowViewValues(TdDataReader tdDataReader, DataRowView rowView, int ordinal, string column, bool columnAvailable)
		{
			if (columnAvailable)
				SetRowViewValues(tdDataReader, rowView, ordinal, column);
		}

		/// <summary>
		/// Picks the extended-name ordinal when the flag is set, otherwise the classic ordinal.
		/// </summary>
		private static string EONColumnName(bool eonColumnNames, TdDataReader tdDataReader, int ordinalNumber, int eonOrdinal)
		{
			return eonColumnNames ? tdDataReader.GetString(eonOrdinal) : tdDataReader.GetString(ordinalNumber);
		}

        /// <summary>
        /// Returned by SqlClause and inherited by subclasses that do not override it.
        /// </summary>
        private static String _sqlClause = " WHERE ";
    }
}
