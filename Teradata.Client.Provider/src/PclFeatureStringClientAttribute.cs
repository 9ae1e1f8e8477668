using System.Text;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// A client attribute whose value is text. The value is sent as UTF-8 after the charset marker
    /// that PclFeatureClientAttribute writes; a null or empty value sends the header alone.
    /// </summary>
    internal sealed class PclFeatureStringClientAttribute : PclFeatureClientAttribute
    {
        /// <summary>
        /// The text attributes, with the codes of PclClientAttribute.ClientAttributeFeature.
        /// </summary>
        internal enum AttributeId : ushort
        {
            // The data source as the connection string names it, or the host name for Unity.
            TeradataDataSourceInfo = (ushort)PclClientAttribute.ClientAttributeFeature.HostName,
            ProcessId = (ushort)PclClientAttribute.ClientAttributeFeature.ProcessThreadID,
            UserName = (ushort)PclClientAttribute.ClientAttributeFeature.UserName,
            ProgramName = (ushort)PclClientAttribute.ClientAttributeFeature.ProgramName,
            OperatingSystem = (ushort)PclClientAttribute.ClientAttributeFeature.OpSysName,
            ClientInterfaceKind = (ushort)PclClientAttribute.ClientAttributeFeature.ClientInterfaceName,
            ClientInterfaceVersion = (ushort)PclClientAttribute.ClientAttributeFeature.ClientInterfaceVersion,
            ClientAttributesExtended = (ushort)PclClientAttribute.ClientAttributeFeature.ClientAttributesEx,
            ClientIPAddress = (ushort)PclClientAttribute.ClientAttributeFeature.ClientIPAddress,
            ServerIPAddress = (ushort)PclClientAttribute.ClientAttributeFeature.ServerIPAddress,
            ClientCOPSuffixedName = (ushort)PclClientAttribute.ClientAttributeFeature.ClientSuffixedCopName,
        }

        internal PclFeatureStringClientAttribute(AttributeId attributeId, string value)
            : base((ushort)attributeId, Encoding.UTF8.GetBytes(value ?? string.Empty))
        {
        }
    }
}
