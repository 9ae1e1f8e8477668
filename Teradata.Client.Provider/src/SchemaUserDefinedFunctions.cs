/*
 * Supplies the UDF metadata collection. After the query, it replaces each FUNCTION_TYPE code with
 * the trimmed name from TeraFunctionTypeMap and writes Undefined when the lookup yields null. The
 * restriction index is 0, and SqlClause returns " AND ".
 */
using System;
using System.Data;

namespace Teradata.Client.Provider
{
	#region class SchemaUserDefinedFunctions

	internal sealed class SchemaUserDefinedFunctions : SchemaSQLBase
	{
		#region Private fields

		private static String _sqlClause = " AND ";

		#endregion

		public SchemaUserDefinedFunctions(TdConnection tdConnection)
			: base(tdConnection, TeraMetaDataCollections.UserDefinedFunctions)
		{
		}

		public static SchemaBase CreateInstance(TdConnection connection)
		{
			return new SchemaUserDefinedFunctions(connection);
		}

		#region Protected methods

		protected override void PostProcessSchemaTable(DataTable schemaTable)
		{
			DataColumn dataColumn1 = schemaTable.Columns[SchemaUserDefinedFunctionsColumnList.FUNCTION_TYPE];
			foreach (DataRow row in schemaTable.Rows)
			{
				// The raw cell value is the lookup key; a null result becomes "Undefined" rather
				// than a null name.
				Object mapString = TeraFunctionTypeMap.Mappings[row[dataColumn1]];

				row[dataColumn1] = mapString == null ? "Undefined" : mapString.ToString().Trim();
			}
			// Commits the rewritten values so the rows are not reported as modified.
			schemaTable.AcceptChanges();
		}

		protected override int SchemaRestrictionIndex
		{
			get { return 0; }
		}

		protected override string SqlClause
		{
			get { return _sqlClause; }
		}

		#endregion



		#region Nested Types

		internal static class SchemaUserDefinedFunctionsColumnList
		{
			public static readonly String UDF_CATALOG = "UDF_CATALOG";
			public static readonly String UDF_SCHEMA = "UDF_SCHEMA";
			public static readonly String UDF_NAME = "UDF_NAME";
			public static readonly String CREATOR_NAME = "CREATOR_NAME";
			public static readonly String DATE_CREATED = "DATE_CREATED";
			public static readonly String DATE_MODIFIED = "DATE_MODIFIED";
			public static readonly String UDF_DEFINITION = "UDF_DEFINITION";
			public static readonly String REMARKS = "REMARKS";
			public static readonly String FUNCTION_TYPE = "FUNCTION_TYPE";
		}

		#endregion
	}

	#endregion
}
