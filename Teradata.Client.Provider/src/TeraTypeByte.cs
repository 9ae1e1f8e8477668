using System;
using System.Data;
using System.IO;

#pragma warning disable 1591

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Facade for a Byte content type.
    /// </summary>
    internal class TeraTypeByte : TeraTypeBase
    {
        protected byte[] _value;
        protected int _offset;
        protected int _size;

        /// <summary>
        /// Constructor used when reading a value from the DB.
        /// </summary>
        public TeraTypeByte(ulong maxLength, bool isNullable)
            : base(maxLength, isNullable)
        {
        }

        /// <summary>
        /// Constructor used when reading a value from the DB.
        /// </summary>
        protected TeraTypeByte(bool isVarLengthType, ulong maxLength, bool isNullable)
            : base(isVarLengthType, maxLength, isNullable)
        {
        }

        /// <summary>
        /// Constructor used when writing a value to the DB.
        /// </summary>
        public TeraTypeByte(object value, int size, int offset, bool nullable, ParameterDirection direction)
             : base(nullable, direction, size == 0)
        {
            if (offset < 0)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("offset"));
            }

            // A negative offset is rejected before this check, even for a null value.
            if (Convert.IsDBNull(value))
            {
                IsNull = true;
                _size = size;
                _offset = offset;
                return;
            }

            Type dataType = value.GetType();
            if (dataType == typeof(byte[]))
            {
                _value = (byte[])value;
                if (offset > _value.Length)
                {
                    throw UtlTrace.TraceException(new TdException("InvalidOffset"));
                }

                _size = (size == 0) ? _value.Length : size;
                _offset = offset;
            }
            else if (dataType == typeof(byte))
            {
                if (offset != 0)
                {
                    throw UtlTrace.TraceException(new TdException("InvalidOffset"));
                }

                _value = new byte[1];
                _value[0] = (byte)value;
                _size = (size == 0) ? 1 : size;
                _offset = 0;
            }
            else
            {
                // Anything other than byte[], byte or Stream is rejected.
                Stream sm = value as Stream;
                if (sm == null)
                {
                    throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TeraTypeCannotConvert", "Byte")));
                }

                // We should really wait until BeginWrite to do this calculation.  We
                // did it this way to support Length and LengthWritten methods so the user
                // would get the correct result.
                TeraTypeLobUtilities.SkipPositionInStream(sm, offset);
                _offset = 0;

                _value = new byte[64000];
                // One Read of at most 64000 bytes; a short read or a longer stream keeps only what
                // this call returns.
                int bytesRead = sm.Read(_value, 0, 64000);

                Array.Resize(ref _value, bytesRead);

                // An explicit size is kept even when it exceeds the bytes read; Write then
                // zero-pads up to it.
                _size = (size == 0) ? bytesRead : size;
            }
        }

        //-------------
        // Parcelable
        //-------------
        /// <summary>
        /// See <see cref="TeraTypeBase.BeginWrite"/>.
        /// </summary>
        public override void BeginWrite(ParcelWriter writer)
        {
            // A fixed Byte column always takes _size bytes, and Write pads with zeros to fill it.
            this.MaxByteLength = (UInt64)_size;
            this.ActualByteLength = (UInt64)_size;
            this.CurrentLength = 0;
            this.BytesRemaining = (UInt64)_size;
        }

        /// <summary>
        /// See <see cref="TeraTypeBase.Write"/>.
        /// </summary>
        public override UInt32 Write(ParcelWriter writer)
        {
            UInt32 numberOfBytesWroteInMethod = writer.Position;

            if (!this.IsNull)
            {
                writer.WriteBytes(_value, _offset, ActualSize);
            }

            // pad the data if the caller didn't fill the entire container
            this.CurrentLength -= (UInt32)(writer.Position - numberOfBytesWroteInMethod);

            if (this.CurrentLength > 0)
            {
                // The padding is zero bytes, e.g. 3 data bytes in a 5-byte slot add 2 zeros.
                byte[] PadValue = new byte[(Int32)this.CurrentLength];
                writer.WriteBytes(PadValue, 0, PadValue.Length);
            }

            this.CurrentLength = 0;

            return writer.Position - numberOfBytesWroteInMethod;
        }

        /// <summary>
        /// The net type associated with this type wrapper.
        /// </summary>
        public override Type NetType
        {
            get { return typeof(byte[]); }
        }

        /// <summary>
        /// Gets the <see cref="TdType"/> that describes the Teradata content type of the values this instance represents.
        /// </summary>
        public override TdType TdType
        {
            get { return TdType.Byte; }
        }

        /// <summary>
        /// String representation of the The Teradata content type this instance represents.
        /// </summary>
        public override string TdTypeName
        {
            get { return "Byte"; }
        }

        /// <summary>
        /// See <see cref="TeraTypeBase.TeraType"/>.
        /// </summary>
        public override TeraType TeraType
        {
            get { return IsNullable ? TeraType.ByteNull : TeraType.Byte; }
        }

        /// <summary>
        /// Gets the maximum number of bytes in the data.
        /// </summary>
        public override UInt64 Size
        {
            get { return (UInt64)_size; }
            set { _size = (Int32)value; }
        }

        //-------------------
        // public interface
        //-------------------

        /// <summary>
        /// See <see cref="IDataRecord.GetByte"/>.
        /// </summary>
        public override Byte GetByte(ParcelReader reader)
        {
            return reader.ReadByte(this.PositionWithinParcel);
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetBytes"/>.
        /// </summary>
        public override Byte[] GetBytes(ParcelReader reader)
        {
            return reader.ReadBytes(this.CurrentLength, this.PositionWithinParcel);
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetBytes"/>.
        /// </summary>
        public override long GetBytes(ParcelReader reader, long fieldOffset, byte[] buffer, int bufferOffset, int length)
        {
            // If the buffer is null, then return the length of the field,
            // otherwise, return the number of bytes read.
            if (buffer == null)
            {
                return this.CurrentLength;
            }

            // If we're at the end of the read buffer, return 0
            if (fieldOffset >= this.CurrentLength)
            {
                return 0;
            }

            // A buffer index past the end is an error, but a zero-length copy at a valid index is
            // not.
            if (bufferOffset >= buffer.Length)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException("bufferOffset"));
            }

            // The copy is clamped to the bytes left after fieldOffset.
            if (length > this.CurrentLength - fieldOffset)
            {
                 length = (int)(this.CurrentLength - fieldOffset);
            }

            // Copy requested bytes to supplied buffer.
            reader.ReadBytes(buffer, (uint)bufferOffset, (uint)length, (uint)this.PositionWithinParcel + (uint)fieldOffset);
            return length;
        }

        /// <summary>
        /// See <see cref="IDataRecord.GetValue"/>.
        /// </summary>
        public override object GetValue(ParcelReader reader)
        {
            return this.GetBytes(reader);
        }

        /// <summary>
        /// For a byte type, return the bounded length or the actual length
        /// if bounding is not required.
        /// </summary>
        protected int ActualSize
        {
            get
            {
                // Size zero or a short value sends everything from the offset; otherwise at most
                // _size bytes.
                if (((_value.Length - _offset) >= _size) && (_size != 0))
                {
                    return _size;
                }

                return _value.Length - _offset;
            }
        }

        /// <summary>
        /// Create an instance of an BYTE data type wrapper.
        /// </summary>
        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            return new TeraTypeByte(metadata.MaxDataLengthInBytes,
                         true);         // Size is always specified by the DB so treat as nullable
        }

        /// <summary>
        /// Create a TeraTypeByte.
        /// </summary>
        /// This is a call back that is handed to TypeFactory and invoked
        /// for OD/LOB of for native parameters that call GetInstance().
        public static TeraTypeBase CreateInstance(
            TeraType teraType,
            Int32 size,
            Byte precision,
            Byte scale,
            Int32 offset,
            Boolean deriveTeraTypeFromDbType,
            Boolean sizeInBytes,
            WpSessionContext sessionContext,
            ParameterDirection direction,
            object value)
        {
            return new TeraTypeByte(value, size, offset, (teraType == TeraType.ByteNull), direction);
        }
    }
}
