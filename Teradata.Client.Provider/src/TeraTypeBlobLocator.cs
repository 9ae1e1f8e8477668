using System;


namespace Teradata.Client.Provider
{
	/// <summary>
	/// This is the External Representation of the native client level Blob locator
	/// represented by the .NET Provider data types.
	/// </summary>
	internal sealed class TeraTypeBlobLocator : TeraTypeLobLocator
	{
		/// <summary>
		/// This constructor is used when we are creating a TeraTypeBlobLocator for a
		/// recieving day 1 metadata type.  The TeraType contains the information needed
		/// for this recieved column type
		/// </summary>
		/// <param name="maxLength">The maximum length in bytes of the recieved column type</param>
		/// <param name="isNullable">If the column is nullable</param>
		public TeraTypeBlobLocator(UInt64 maxLength, bool isNullable)
			: base(maxLength, isNullable)
		{
		}

		/// <summary>
		/// This constructor is used when we are creating a TeraTypeBlobLocator for the output 
		/// parameter. This contains the value retrieved from the native client type
		/// </summary>
		/// <param name="value">The value to be stored in the TeraType for the parcel</param>
		/// <param name="size">The maximum length to be stored in the TeraType for the parcel</param>
		/// <param name="nullable">If the param is a nullable param</param>
		public TeraTypeBlobLocator(Byte[] value, Int32 size, bool nullable)
			: base(value, size, nullable)
		{
		}

		/// <summary>
		/// This constructor is used when we are creating a TeraTypeBlobLocator from
		/// a TeraTypeLobLocator empty place holder for the databinding out parameter
		/// </summary>
		/// <param name="value">provided to create a null databinding parameter</param>
		public TeraTypeBlobLocator(DBNull value)
			: base(value)
		{
		}

		/// <summary>
		/// Gets the system type of the param -- in this case byte[]
		/// </summary>
		/// <returns>a native .NET type</returns>
		public override System.Type NetType 
		{
			get
			{
				return typeof(byte[]);
			}
		}

		/// <summary>
		/// Gets the provider specific type of the param -- in this case TdBlob
		/// </summary>
		/// <returns>a native .NET type</returns>
		public override System.Type ProviderSpecificType 
		{
			get
			{
				return typeof(TdBlob);
			}
		}

		/// <summary>
		/// Gets the wrapper data base type of the param -- in this case Blob
		/// </summary>
		/// <returns>a tera data type data enum type</returns>
		public override TdType TdType
		{
			get 
			{
				return TdType.Blob;
			}
		}

		/// <summary>
		/// Gets the wrapper data base type name of the param -- in this case Blob
		/// </summary>
		/// <returns>a tera data type data string name </returns>
		public override string TdTypeName
		{
			get
			{
				return "Blob";
			}
		}

		/// <summary>
		/// Gets the tera type of the param -- in this case BlobLocatorNull or BlobLocator
		/// </summary>
		/// <returns>a tera type schema enumeration type</returns>
		public override TeraType TeraType 
		{
			get 
			{ 
				if(IsNullable) 
				{
					return TeraType.BlobLocatorNull;
				}
				return TeraType.BlobLocator;
			}
		}

		/// <summary>
		/// Handles the databinding logic for all possible system types for
		/// out data parameters
		/// </summary>
		/// <param name="reader">The parcel reader holding the data</param>
		/// <param name="type">The native client representation of the column type</param>
		/// <returns>The columns value</returns>
		public override TeraTypeLobLocator GetLobLocator(ParcelReader reader, Type type)
		{
			// Stays null for requested types other than TdBlob, Stream and byte[], so the caller
			// gets null for those.
			TeraTypeBlobLocator result = null;

			if (type == typeof(TdBlob) || type == typeof(System.IO.Stream) || type == typeof(Byte[]))
			{
				if (IsNull)
					result = new TeraTypeBlobLocator(System.DBNull.Value);
				else
                    result = new TeraTypeBlobLocator(GetBytes(reader), (int)MaxByteLength, IsNullable);
			}

			return result;
		}


		public static	TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
		{
			// Locator columns built from metadata are always treated as nullable.
			return new TeraTypeBlobLocator(metadata.MaxDataLengthInBytes, true);
		}
	} // TeraTypeBlobLocator
} // namespace
