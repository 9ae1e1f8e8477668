using System;
using System.IO;
using System.Text;

#pragma warning disable 1591

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Facade for a VarChar content type.
    /// </summary>
    internal class TeraTypeVarChar : TeraTypeChar
    {
        /// <summary>
        /// Constructor used when reading a value from the DB.
        /// </summary>
        public TeraTypeVarChar(UInt64 maxLength, UInt64 maxCharCount, Boolean isNullable)
        : base(true, maxLength, maxCharCount, isNullable)
        {
        }

        /// <summary>
        /// Constructor used when writing a value to the DB.
        /// </summary>
        public TeraTypeVarChar(object value, Int32 size, Int32 offset, bool sizeInBytes, Boolean nullable, System.Data.ParameterDirection direction)
             : base(value, size, offset, sizeInBytes, nullable, direction)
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
            if (this.BeginWriteHasBeenCalled == false)
            {
                this.BeginWriteHasBeenCalled = true;

                // No padding as this is a Variable length string type. But still 
                // need to subtract padding as it is automatically added by the ParcelWriter.
                if (!_sizeInBytes)
                {
                    // The spare character the writer counts is dropped here too, though no padding
                    // is written.
                    int maxByteCount = writer.GetMaxByteCount(_size) - writer.BytesPerCharacter;

                    // The byte length is capped at 64000, the VarChar limit that also decides CLOB
                    // promotion in CreateInstance.
                    this.MaxByteLength = (UInt32)maxByteCount > 64000 ? (UInt32)64000 : (UInt32)maxByteCount;
                }
                else
                {
                    this.MaxByteLength = (UInt64)_size;
                }

                if (this.IsNull)
                {
                    // A null VarChar is still sent as a zero length prefix, which takes 2 bytes.
                    this.ActualByteLength = 2; // length is UInt16
                }
                else if (_valueChars != null)
                {
                    Int32 totalByteCount;
                    if(!_sizeInBytes)
                    {
                        // The worst-case byte count is used for the slice, so the reserved length
                        // can exceed what the encoded text needs.
                        totalByteCount = writer.GetMaxByteCount(this.ActualSize);
                        this.ActualByteLength = (UInt64)totalByteCount + 2;  // 2 is for the length
                    }
                    else
                    {
                        totalByteCount = (writer.GetMaxByteCount(_valueChars.Length)) - (writer.GetMaxByteCount(_offset));
                        // The byte-sized case reserves the tail from the offset, capped at _size,
                        // plus the 2-byte prefix.
                        this.ActualByteLength = (UInt64)(totalByteCount > _size ? _size : totalByteCount) + 2; // 2 is for the length
                    }
                }
                else
                {
                    this.ActualByteLength = (UInt32)(writer.GetMaxByteCount(_valueString.Length) + 2); // 2 is for the length
                }

                this.CurrentLength = 0;
                this.BytesRemaining = this.ActualByteLength;
            }
        }

        /// <summary>
        /// See <see cref="TeraTypeBase.Write"/>.
        /// </summary>
        public override UInt32 Write(ParcelWriter writer)
        {
            UInt32 numberOfBytesWroteInMethod = 0;

            if (this.IsNull)
            {
                // Null is sent as a zero length with no body.
                numberOfBytesWroteInMethod += writer.WriteVarCharLength((UInt32)0);
            }
            else if (_valueString != null)
            {
                numberOfBytesWroteInMethod = writer.WriteVarChar(_valueString);
            }
            else
            {
                numberOfBytesWroteInMethod = writer.WriteVarChar(_valueChars, _offset, _valueChars.Length - _offset, _sizeInBytes, _size);
            }

            // Unlike the Char path, nothing is padded here; the length prefix makes the actual
            // size explicit.
            this.CurrentLength -= numberOfBytesWroteInMethod;

            return numberOfBytesWroteInMethod;
        }

        /// <summary>
        /// See <see cref="ITeraTypeWrite.Reset"/>.
        /// </summary>
        public override void Reset()
        {
            // Resetting the remaining bytes lets the same value be written again.
            this.BytesRemaining = this.ActualByteLength;
        }

        /// <summary>
        /// Gets the <see cref="TdType"/> that describes the Teradata content type of the values this instance represents.
        /// </summary>
        public override TdType TdType
        {
            get { return TdType.VarChar; }
        }

        /// <summary>
        /// String representation of the The Teradata content type this instance represents.
        /// </summary>
        public override string TdTypeName
        {
            get { return "VarChar"; }
        }

        /// <summary>
        /// See <see cref="TeraTypeBase.TeraType"/>.
        /// </summary>
        public override TeraType TeraType
        {
            get { return IsNullable ? TeraType.VarCharNull : TeraType.VarChar; }
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetTextReader"/>.
        /// </summary>
        public override System.IO.TextReader GetTextReader(ParcelReader reader)
        {
            return new System.IO.StringReader(this.GetString(reader));
        }

        /// <summary>
        /// Determine the actual size of the data in the body of a parcel.
        /// </summary>
        protected override ulong ReadActualLength(ref uint position, ParcelReader reader)
        {
            ulong actualLength = reader.ReadVarCharLength(position);
            // The 2-byte length prefix is skipped so the position then points at the data.
            position = position + 2;

            return actualLength;
        }

        /// <summary>
        /// Create an instance of an VARCHAR data type wrapper.
        /// </summary>
        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            return new TeraTypeVarChar(metadata.MaxDataLengthInBytes, 
                         metadata.MaxNumberOfCharacters.GetValueOrDefault(),
                         true);          // Size is always specified by the DB so treat as nullable
        }

        /// <summary>
        /// Create a TeraTypeVarChar.
        /// </summary>
        /// This is a call back that is handed to TypeFactory and invoked
        /// for VARCHAR or CLOB type parameters.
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

            int byteSize = size;
            // With no explicit size, the character count of the value stands in for the byte size
            // to decide VarChar versus CLOB.
            if (byteSize == 0)
            {
                Type type = value.GetType();

                if (typeof(string) == type)
                {
                    byteSize = ((string)value).Length;
                }
                else if (typeof(System.Char[]) == type)
                {
                    byteSize = ((char[])value).Length;
                }
                else if (typeof(System.IO.TextReader) == type.BaseType)
                {
                    // Determine if we need to create a CLOB.
                    // If we've got a TextReader, the only way to tell if we need to create a CLOB is
                    // look at the size, which we assume is the total length of the Reader.
                    byteSize = 64001;
                }
                else
                {
                    byteSize = System.Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture).Length;
                }
            }

            // Past 64000 the value goes as a CLOB; the original size (maybe 0) is passed, not
            // byteSize.
            if (byteSize > 64000)
            {
                // Data too big for the server so just write a CLOB
                typeInst = new TeraTypeClobWrapper(value, offset, size, sizeInBytes, (teraType == TeraType.VarCharNull), direction, sessionContext);
            }
            else
            { 
                typeInst = new TeraTypeVarChar(value, size, offset, sizeInBytes, (teraType == TeraType.VarCharNull), direction); 
            }

            return typeInst;
        }
    }
}
