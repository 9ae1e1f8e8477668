/*
 * Supplies the UDT metadata collection with no post-processing of its own: it sets only the
 * collection type, a restriction index of 0 and an SqlClause of " AND ". The nested list names the
 * result columns.
 */
using System;
namespace Teradata.Client.Provider
{
	#region class SchemaUserDefinedTypes : SchemaSQLBase

	internal sealed class SchemaUserDefinedTypes : SchemaSQLBase
	{
		#region Private fields

		private static String _sqlClause = " AND ";

		#endregion

		public SchemaUserDefinedTypes(TdConnection tdConnection)
			: base(tdConnection, TeraMetaDataCollections.UserDefinedTypes)
		{
		}

		/// <summary>
		/// Factory that returns the new instance typed as SchemaBase.
		/// </summary>
		public static SchemaBase CreateInstance(TdConnection connection)
		{
			return new SchemaUserDefinedTypes(connection);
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

		#endregion

		#region Nested Types

		internal static class SchemaUserDefinedTypesColumnList
		{
			public static readonly String UDT_CATALOG = "UDT_CATALOG";
			public static readonly String UDT_SCHEMA = "UDT_SCHEMA";
			public static readonly String UDT_NAME = "UDT_NAME";
			public static readonly String CREATOR_NAME = "CREATOR_NAME";
			public static readonly String DATE_CREATED = "DATE_CREATED";
			public static readonly String DATE_MODIFIED = "DATE_MODIFIED";
			public static readonly String UDT_DEFINITION = "UDT_DEFINITION";
			public static readonly String REMARKS = "REMARKS";
		}

		#endregion
	}

	#endregion
}
