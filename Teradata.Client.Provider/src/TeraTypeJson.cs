using System;
using System.Data;

namespace Teradata.Client.Provider
{
    /// <inheritdoc />
    internal class TeraTypeJson : TeraTypeClob
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="maxLength">The length of the string.</param>
        /// <param name="maxCharCount">The number of characters in the string.</param>
        /// <param name="isNullable">A flag which indicated whether the type is nullable or not.</param>
        protected TeraTypeJson(ulong maxLength, ulong maxCharCount, bool isNullable) : base(maxLength, maxCharCount, isNullable)
        {
            // Nothing to do here
        }

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="value">
        ///     The value for the TeraType, either DBNull or of NetType String or one of the possible valid
        ///     LOB providers.
        /// </param>
        /// <param name="size">The length of valid data in the value</param>
        /// <param name="offset">
        ///     The offset to start reading from or writing to
        /// </param>
        /// <param name="sizeInBytes">
        ///     Flag to tell if the size is in bytes or chars
        /// </param>
        /// <param name="nullable"></param>
        /// <param name="direction">The <see cref="ParameterDirection">ParameterDirection</see> for this parameter.</param>
        public TeraTypeJson(object value, ulong size, uint offset, bool sizeInBytes, bool nullable, ParameterDirection direction) : base(value, size, offset, sizeInBytes, nullable, direction)
        {
            // Nothing to do here
        }

        // Necessary overrides to return the data as a Text type
        public override Type NetType => typeof(string);

        public override TdType TdType => Provider.TdType.Json;

        public override string TdTypeName => "Json";

        public override TeraType TeraType => IsNullable ? Provider.TeraType.JsonNull : Provider.TeraType.Json;

        /// <inheritdoc />
        public override void BeginWrite(ParcelWriter writer)
        {
            // The base sizing runs first; the cap is applied afterwards so it is never
            // overwritten.
            base.BeginWrite(writer);
            // Adjust the size if its too big and send as a CLOB
            if (MaxByteLength > 16776192)
                MaxByteLength = 16776192;
        }

        /// <inheritdoc cref="TeraTypeFactory" />
        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // Metadata without a character count gives 0 characters.
            return new TeraTypeJson(metadata.MaxDataLengthInBytes, metadata.MaxNumberOfCharacters.GetValueOrDefault(), true);
        }
    }
}
