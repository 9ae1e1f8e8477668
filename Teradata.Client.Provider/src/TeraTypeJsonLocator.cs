using System;
using Teradata.Client.Provider;

namespace Teradata.Client.Provider
{
    /// <summary>
    ///     TeraType Implementation for a TD JSON locator
    /// </summary>
    internal sealed class TeraTypeJsonLocator : TeraTypeClobLocator
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="maxLength">The length of the string.</param>
        /// <param name="maxCharCount">The number of characters in the string.</param>
        /// <param name="isNullable">A flag which indicated whether the type is nullable or not.</param>
        public TeraTypeJsonLocator(ulong maxLength, ulong maxCharCount, bool isNullable) : base(maxLength, maxCharCount, isNullable)
        {
            // Nothing to do here
        }

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="value">The value for the TeraType, either DBNull or of NetType String.</param>
        /// <param name="size">The length of valid data in the value</param>
        /// <param name="nullable"></param>
        public TeraTypeJsonLocator(byte[] value, int size, bool nullable) : base(value, size, nullable)
        {
            // Nothing to do here
        }

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="value">The value for the TeraType, either DBNull or of NetType String.</param>
        public TeraTypeJsonLocator(DBNull value) : base(value)
        {
            // Nothing to do here
        }

        public override Type NetType => typeof(string);

        /// <summary>
        /// The provider-specific value is a TdClob; JSON is read through the CLOB locator path.
        /// </summary>
        public override Type ProviderSpecificType => typeof(TdClob);

        // The Json data type of this TeraType instance
        public override TdType TdType => Provider.TdType.Json;

        // The Json type name of this TeraType
        public override string TdTypeName => "Json";

        /// <summary>
        /// Nullability here decides between the locator TeraTypes, not between the inline JSON
        /// ones.
        /// </summary>
        public override TeraType TeraType => IsNullable ? Provider.TeraType.JsonLocatorNull : Provider.TeraType.JsonLocator;

        /// <inheritdoc cref="TeraTypeFactory"/>
        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // Metadata without a character count gives 0 characters; the instance is always
            // nullable.
            return new TeraTypeJsonLocator(metadata.MaxDataLengthInBytes, metadata.MaxNumberOfCharacters.GetValueOrDefault(), true);
        }
    }
}
