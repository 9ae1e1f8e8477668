/*
 * Describes an XML column returned as a locator rather than as data, reporting itself as string to
 * .NET callers and as TdXml as the provider-specific type. GetLobLocator builds a new standalone
 * locator holding the bytes read through GetBytes when the requested type is one an XML value can
 * be read as.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace Teradata.Client.Provider
{
    [DebuggerDisplay("TeraType={this.TeraType}, Size={this.Size}, SubType={this._subtype}")]
    internal sealed class TeraTypeXmlLocator : TeraTypeLobLocator
    {
        public TeraTypeXmlLocator(ulong maxLength, bool isNullable) : base(maxLength, isNullable)
        {
        }

        public TeraTypeXmlLocator(byte[] value, int size, bool nullable) : base(value, size, nullable)
        {
        }

        // Constructor which allows for the creation of a NULL value.
        public TeraTypeXmlLocator(DBNull value) : base(value)
        {
        }


        public override Type NetType
        {
            get { return typeof (String); }
        }

        public override Type ProviderSpecificType
        {
            get { return typeof (TdXml); }
        }

        public override TdType TdType
        {
            get { return TdType.Xml; }
        }

        public override string TdTypeName
        {
            get { return "XML"; }
        }

        public override TeraType TeraType
        {
            get
            {
                if (IsNullable)
                    return TeraType.XmlLocatorNull;
                else
                    return TeraType.XmlLocator;
            }
        }

        public override TeraTypeLobLocator GetLobLocator(ParcelReader reader, Type type)
        {
            TeraTypeXmlLocator teraTypeXmlLocator = null;
            // Any other requested type yields null; a null column gives a DBNull locator,
            // otherwise the locator bytes from GetBytes with MaxByteLength as size.
            if (type == typeof(TdXml) || type == typeof(XmlReader) || type == typeof(string) || type == typeof(char[]))
            {
                if (IsNull)
                    teraTypeXmlLocator = new TeraTypeXmlLocator(DBNull.Value);
                else
                    teraTypeXmlLocator = new TeraTypeXmlLocator(GetBytes(reader), (int)MaxByteLength, IsNullable);
            }
            return teraTypeXmlLocator;
        }


        public static TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            return new TeraTypeXmlLocator(metadata.MaxDataLengthInBytes, true) { };
        }

    }
}
