using System;
using System.Data;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents the LOB Locator used interacting with LOBs in DBS.  This class also used interacting with XML.  For now, the
    /// space for XML being the same as the LOB Locator space is accepted.
    /// </summary>
    abstract class TeraTypeLobLocator : TeraTypeVarByte
    {
        /// <summary>
        /// The input constructor
        /// </summary>
        /// <param name="maxLength"></param>
        /// <param name="isNullable"></param>
        public TeraTypeLobLocator (ulong maxLength, bool isNullable)
            : base(maxLength, isNullable)
        {
            LobOptimizationSetting = LobOptimization.Locator;
        }

        /// <summary>
        /// The stored procedure constructor.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="size"></param>
        /// <param name="nullable"></param>
        public TeraTypeLobLocator (Byte[] value, int size, bool nullable)
            : base((object)value, size, 0, nullable, ParameterDirection.Input)
        {
            LobOptimizationSetting = LobOptimization.Locator;
        }

        /// <summary>
        /// The null input constructor.
        /// </summary>
        /// <param name="value"></param>
        public TeraTypeLobLocator (DBNull value)
            : base((object)value, 1, 0, true, ParameterDirection.Input)
        {
            LobOptimizationSetting = LobOptimization.Locator;
        }

        /// <summary>
        /// GetByte() may be available as the length in the first bytes of the data.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override byte GetByte (ParcelReader reader)
        {
            ThrowInvalidCast("System.Byte");
            return 1;
        }

        /// <summary>
        /// Almost as raw write as VarByte, but we must drop the lob length and save it for later.
        /// </summary>
        /// <param name="writer"></param>
        public override void BeginWrite (ParcelWriter writer)
        {
            // The user size becomes the maximum length; the actual length adds 2 bytes for the
            // length prefix of the locator bytes.
            this.MaxByteLength = (ulong)_size;

            if (this.IsNull)
            {
                // A null locator still takes 2 bytes: a zero length.
                this.ActualByteLength = 2;
            }
            else
            {
                this.ActualByteLength = (ulong)(_value.Length /*for the lob itself*/ + 2/*2 bytes that the LOB needs to write the length of the LOB*/);
            }

            this.CurrentLength = 0;
            this.BytesRemaining = this.ActualByteLength;
        }

        /// <summary>
        /// Write into the parcel
        /// </summary>
        /// <param name="writer">parcel writer to use.</param>
        /// <returns>Number of bytes written.</returns>
        public override uint Write (ParcelWriter writer)
        {
            uint startPosition = writer.Position;

            if (this.IsNull)
            {
                writer.WriteUInt16(0);
            }
            else
            {
                // Leaves off the first couple of bytes (2) - the length is already in the value being written into the writer.
                // Offset & Size are the values sent by the user as the start and size.  Prior to Draper/V2R6.0 and native mode only
                // vallue from start through a length of 65520.  For Draper anything up to the PSCF has been sent.
                writer.WriteVarBytes(_value, _offset, _value.Length);
            }

            // Takes the written bytes off CurrentLength; the setter throws if the result wraps
            // below zero.
            this.CurrentLength -= writer.Position - startPosition;
            return writer.Position - startPosition;
        }

        /// <summary>
        /// This method is used to decode the length of Lob from Lob Locator - specificaly for multi-statement response.
        /// Currently this is supproted for only API 
        /// </summary>
        /// <returns>Returns LobLength</returns>
        public ulong DecodeLobLength()
        {
            if (_value != null)
            {
                // The decode is simply from the first 8 bytes after reading the value - then converted to an unsigned 64-bit integer.
                // This is the actual length of the lob.
                return BitConverter.ToUInt64(_value, 0);
            }
            return 0;
        }

        public override bool IsLob
        {
            get
            {
                return true;
            }
        }

        public override ulong Size
        {
            get
            {
                // Size reports the maximum length; the actual byte length also counts the 2-byte
                // length prefix.
                return this.MaxByteLength;// Because the max length is really always the size.  The byte length has the network info in it.
            }
            set
            {
            }
        }
    }
}
