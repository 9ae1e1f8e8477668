/*
 * Supplies the UDF parameter metadata collection and reshapes its result after the query runs.
 * PostProcessSchemaTable first sets precision and provider type through SetPrecisionAndDataType.
 * It then replaces PARAMETER_HASDEFAULT and IS_NULLABLE, which arrive as -1/0 numbers, with
 * Boolean columns, and re-creates INTERVAL_PRECISION as an Int16 column. Each replacement adds a
 * temporary column, copies the values row by row, drops the original and renames the temporary
 * column to the original name.
 */
using System;
using System.Collections.Generic;
using System.Data;
namespace Teradata.Client.Provider
{
	#region class SchemaUserDefinedFunctionParameters : SchemaSQLBase

	internal sealed class SchemaUserDefinedFunctionParameters : SchemaSQLBase
	{
		#region Private fields

		/// <summary>
		/// Returned by SqlClause; this collection uses AND where the columns collection uses WHERE.
		/// </summary>
		private static String _sqlClause = " AND ";

		#endregion

		public SchemaUserDefinedFunctionParameters(TdConnection tdConnection)
			: base(tdConnection, TeraMetaDataCollections.UserDefinedFunctionParameters)
		{
		}

		/// <summary>
		/// Factory that returns the new instance typed as SchemaBase.
		/// </summary>
		public static SchemaBase CreateInstance(TdConnection connection)
		{
			return new SchemaUserDefinedFunctionParameters(connection);
		}

		#region Protected methods

		protected override int SchemaRestrictionIndex
		{
			get { return 0; }
		}

		protected override string SqlClause
		{
			get { return _sqlClause; }
		}

		protected override void PostProcessSchemaTable(DataTable schemaTable)
		{

			SetPrecisionAndDataType(schemaTable, SchemaUserDefinedFunctionParametersColumnsList.DATA_TYPE, SchemaUserDefinedFunctionParametersColumnsList.NUMERIC_PRECISION,
			SchemaUserDefinedFunctionParametersColumnsList.NUMERIC_SCALE, SchemaUserDefinedFunctionParametersColumnsList.PROVIDER_DBTYPE);

			// The temporary names must differ from every existing column, because they are added
			// beside the originals before those are removed.
			string nulltable = "IS_NULLABLE_tmp";
			string defaulttable = "PARAMETER_HASDEFAULT_tmp";
			string precisiontable = "INTERVAL_PRECISION_tmp";

			DataColumn dataColumn1 = null;
			DataColumn dataColumn2 = null;
			DataColumn dataColumn3 = null;

			try
			{
				DataColumn parameterHasDefault = schemaTable.Columns[SchemaUserDefinedFunctionParametersColumnsList.PARAMETER_HASDEFAULT];
				DataColumn nullable = schemaTable.Columns[SchemaUserDefinedFunctionParametersColumnsList.IS_NULLABLE];
				DataColumn intervalPrecision = schemaTable.Columns[SchemaUserDefinedFunctionParametersColumnsList.INTERVAL_PRECISION];

				// With a default of false, a flag other than -1 ends up false: 0 gives false and
				// -1 gives true.
				dataColumn1 = new DataColumn(defaulttable, typeof(Boolean)) { DefaultValue = false };

				dataColumn2 = new DataColumn(nulltable, typeof(Boolean)) { DefaultValue = false };

				dataColumn3 = new DataColumn(precisiontable, typeof(Int16));
				schemaTable.Columns.Add(dataColumn1);
				schemaTable.Columns.Add(dataColumn2);
				schemaTable.Columns.Add(dataColumn3);
				foreach (DataRow row in schemaTable.Rows)
				{
					// Convert.ToInt16 accepts the flag whatever numeric type the query returned;
					// only -1 counts as true.
					if (Convert.ToInt16(row[parameterHasDefault]) == -1)
					{
						row[dataColumn1] = true;
					}
					if (Convert.ToInt16(row[nullable]) == -1)
					{
						row[dataColumn2] = true;
					}
					// Assigning into the Int16 column converts the copied value to Int16.
					row[dataColumn3] = row[intervalPrecision];
				}
				// After the removals and renames, the three columns sit at the end of the table
				// rather than in their former positions.
				schemaTable.Columns.Remove(parameterHasDefault);
				schemaTable.Columns.Remove(nullable);
				schemaTable.Columns.Remove(intervalPrecision);
				schemaTable.Columns[defaulttable].ColumnName = SchemaUserDefinedFunctionParametersColumnsList.PARAMETER_HASDEFAULT;
				schemaTable.Columns[nulltable].ColumnName = SchemaUserDefinedFunctionParametersColumnsList.IS_NULLABLE;
				schemaTable.Columns[precisiontable].ColumnName = SchemaUserDefinedFunctionParametersColumnsList.INTERVAL_PRECISION;
				schemaTable.AcceptChanges();
			}
			finally
			{
				dataColumn1?.Dispose();
				dataColumn2?.Dispose();
				dataColumn3?.Dispose();
			}
		}		
		#endregion

		#region Nested Types

		internal static class SchemaUserDefinedFunctionParametersColumnsList
		{
			public static readonly String UDF_CATALOG = "UDF_CATALOG";
			public static readonly String UDF_SCHEMA = "UDF_SCHEMA";
			public static readonly String UDF_NAME = "UDF_NAME";
			public static readonly String PARAMETER_NAME = "PARAMETER_NAME";
			public static readonly String PARAMETER_MODE = "PARAMETER_MODE";
			public static readonly String PARAMETER_DEFAULT = "PARAMETER_DEFAULT";
			public static readonly String DATA_TYPE = "DATA_TYPE";
			public static readonly String CHARACTER_MAXIMUM_LENGTH = "CHARACTER_MAXIMUM_LENGTH";
			public static readonly String CHARACTER_OCTET_LENGTH = "CHARACTER_OCTET_LENGTH";
			public static readonly String NUMERIC_PRECISION = "NUMERIC_PRECISION";
			public static readonly String NUMERIC_SCALE = "NUMERIC_SCALE";
			public static readonly String DATETIME_PRECISION = "DATETIME_PRECISION";
			public static readonly String REMARKS = "REMARKS";
			public static readonly String FORMAT = "FORMAT";
			/// <summary>
			/// The provider type column is named PROVIDERDBTYPE, with no underscore, which matches
			/// the alias used in the column queries.
			/// </summary>
			public static readonly String PROVIDER_DBTYPE = "PROVIDERDBTYPE";
			public static readonly String PARAMETER_HASDEFAULT = "PARAMETER_HASDEFAULT";
			public static readonly String IS_NULLABLE = "IS_NULLABLE";
			public static readonly String INTERVAL_PRECISION = "INTERVAL_PRECISION";
			public static readonly String COLUMN_INFO = "COLUMN_INFO";
			public static readonly String STORAGE_FORMAT = "STORAGE_FORMAT";
			public static readonly String INLINE_LENGTH = "INLINE_LENGTH";
		}

		#endregion
	}

	#endregion
}
