/*
 * Describes a CLOB column that the server hands back as a locator instead of inline text. The
 * metadata constructor keeps the byte limit in the base and a separate character count here, so
 * Size and MaxByteLength report different things. GetLobLocator reads the locator bytes at the
 * current parcel position and wraps them in a new instance, but only when the caller asks for a
 * CLOB-compatible .NET type.
 */
using System;
using System.IO;


namespace Teradata.Client.Provider
{
    internal class TeraTypeClobLocator : TeraTypeLobLocator
    {
        #region private fields

        /// <summary>
        /// Character limit from column metadata, reported by Size. It stays zero for instances
        /// built from bytes or from DBNull, because those constructors never set it.
        /// </summary>
        ulong _maxCharCount;

        #endregion

        #region Constructors

        public TeraTypeClobLocator(ulong maxLength,  ulong maxCharCount, bool isNullable) 
            : base(maxLength, isNullable)
        {
            _maxCharCount = maxCharCount;
        }

        public TeraTypeClobLocator(byte[] value, int size, bool nullable) : base(value, size, nullable) { }

        public TeraTypeClobLocator(DBNull value) : base(value) { }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets the native .Net System.Type
        /// </summary>
        public override Type NetType
        {
            get { return typeof(System.String); } 
        }

        public override Type ProviderSpecificType
        {
            get { return typeof(TdClob); }
        }

        /// <summary>
        /// Gets the Teradata data type
        /// </summary>
        public override TdType TdType
        {
            get { return TdType.Clob; }
        }

        /// <summary>
        /// Gets the Teradata data type name
        /// </summary>
        public override string TdTypeName
        {
            get { return TdType.Clob.ToString(); }
        }

        public override TeraType TeraType
        {
            get
            {
                return (IsNullable) ? TeraType.ClobLocatorNull : TeraType.ClobLocator;
            }
        }

        /// <summary>
        /// The getter returns a fixed limit and does not read back what the setter stores in the
        /// base.
        /// </summary>
        public override ulong MaxByteLength 
        {
            get { return 2097088000UL; }
            set { base.MaxByteLength = value; }
        }

        /// <summary>
        /// Reports the character count, not the value the setter passes to the base, so Size and
        /// MaxByteLength can differ for the same column.
        /// </summary>
        public override ulong Size 
        { 
            get { return _maxCharCount; } 
            set { base.Size = value; }
        }

        #endregion

        #region Core Methods

        public override TeraTypeLobLocator GetLobLocator(ParcelReader reader, System.Type type)
        {
            TeraTypeClobLocator clobLocator = null;

            // Only these four target types produce a locator; for any other type the method
            // returns null.
            if ((type == typeof(TdClob)) || 
                (type == typeof(TextReader)) ||
                (type == typeof(string)) ||
                (type == typeof(char[])))
            {
                if (IsNull)
                {
                    clobLocator = new TeraTypeClobLocator(DBNull.Value);
                }
                else
                {
                    // The new locator is sized with the fixed maximum byte length, not the number
                    // of bytes just read.
                    clobLocator = new TeraTypeClobLocator(GetBytes(reader), (int)MaxByteLength, IsNullable);
                }
            }

            return clobLocator;
        }

        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            // A missing character count becomes zero, and a column built from metadata is always
            // marked nullable.
            return new TeraTypeClobLocator(metadata.MaxDataLengthInBytes,
                                            metadata.MaxNumberOfCharacters.GetValueOrDefault(),
                                            true);
        }
        #endregion

   }
}
