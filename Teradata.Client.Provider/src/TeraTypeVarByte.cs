using System;
using System.IO;

#pragma warning disable 1591

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Facade for a VarByte content type.
    /// </summary>
    internal class TeraTypeVarByte : TeraTypeByte
    {
        /// <summary>
        /// Constructor used when reading a value from the DB.
        /// </summary>
        public TeraTypeVarByte(ulong maxLength, bool isNullable)
            : base(true, maxLength, isNullable)
        {
        }

        /// <summary>
        /// Constructor used when writing a value to the DB.
        /// </summary>
        public TeraTypeVarByte(object value, int size, int offset, bool nullable, System.Data.ParameterDirection direction)
             : base(value, size, offset, nullable, direction)
        {
        }

        //-------------
        // Parcelable
        //-------------
        /// <summary>
        /// See <see cref="TeraTypeBase.BeginWrite"/>.
        /// </summary>
        public override void BeginWrite(ParcelWriter writer)
        {
            // The declared maximum is the parameter size, while the bytes sent are the real data
            // plus the 2-byte prefix.
            this.MaxByteLength = (UInt64)_size;

            if (this.IsNull)
            {
                // A null VarByte is sent as a zero length prefix, which takes 2 bytes.
                this.ActualByteLength = 2;  // length is UInt16
            }
            else
            {
                this.ActualByteLength = (UInt64)ActualSize + 2;  // 2 is for the length
            }

            this.CurrentLength = 0;
            this.BytesRemaining = this.ActualByteLength;
        }

        /// <summary>
        /// See <see cref="TeraTypeBase.Write"/>.
        /// </summary>
        public override UInt32 Write(ParcelWriter writer)
        {
            UInt32 numberOfBytesWroteInMethod = writer.Position;

            if (this.IsNull)
            {
                writer.WriteUInt16(0);
            }
            else
            {
                writer.WriteVarBytes(_value, _offset, ActualSize);
            }

            this.CurrentLength -= (uint)(writer.Position - numberOfBytesWroteInMethod);

            return writer.Position - numberOfBytesWroteInMethod;
        }

        /// <summary>
        /// See <see cref="TeraTypeBase.TdType"/>.
        /// </summary>
        public override TdType TdType
        {
            get { return TdType.VarByte; }
        }

        /// <summary>
        /// See <see cref="TeraTypeBase.TeraType"/>.
        /// </summary>
        public override TeraType TeraType
        {
            get { return IsNullable ? TeraType.VarByteNull : TeraType.VarByte; }
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetStream"/>.
        /// </summary>
        public override Stream GetStream(ParcelReader reader)
        {
            return new MemoryStream(this.GetBytes(reader));
        }

        /// <summary>
        /// Determine the actual size of the data in the body of a parcel.
        /// </summary>
        protected override ulong ReadActualLength(ref uint position, ParcelReader reader)
        {
            ulong actualLength = reader.ReadVarByteLength(position);
            // The 2-byte length prefix is skipped so the position then points at the data.
            position = position + 2;

            return actualLength;
        }

        /// <summary>
        /// Create an instance of an VARBYTE data type wrapper.
        /// </summary>
        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            return new TeraTypeVarByte(metadata.MaxDataLengthInBytes,
                         true);          // Size is always specified by the DB so treat as nullable
        }

        /// <summary>
        /// Create a TeraTypeVarByte.
        /// </summary>
        /// This is a call back that is handed to TypeFactory and invoked
        /// for OD/LOB type parameters.
        public static TeraTypeBase CreateInstance(
            TeraType teraType,
            Int32 size,
            Byte precision,
            Byte scale,
            Int32 offset,
            Boolean deriveTeraTypeFromDbType,
            Boolean sizeInBytes,
            WpSessionContext sessionContext,
            System.Data.ParameterDirection direction,
            object value)
        {
            TeraTypeBase typeInst = null;

            // Only a size derived from the DbType and over 64000 is promoted to BLOB; otherwise
            // large data stays VarByte.
            if ((deriveTeraTypeFromDbType) &&
                size > 64000)
            {
                typeInst = new TeraTypeBlobWrapper(value, offset, size, (teraType == TeraType.VarByteNull), direction, sessionContext);
            }
            else
            {
                typeInst = new TeraTypeVarByte(value, size, offset, (teraType == TeraType.VarByteNull), direction);
            }

            return typeInst;
        }
    }
}
