namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Positions in the offset table (TdatTokenDefinition.GetFieldOffsets) of the fields of a
    /// full-format (version 1 and 2) token header.
    /// </summary>
    public enum TdatFullTokenFieldDefIndex
    {
        Version = TdatTokenDefinition.VersionIndex,
        MessageType = TdatTokenDefinition.MessageTypeIndex,
        MessageSubType = TdatTokenDefinition.MessageSubTypeIndex,
        Source = TdatTokenDefinition.SourceIndex,
        MessageLength = TdatTokenDefinition.MessageLengthIndex,
        QopIndex = TdatTokenDefinition.QopIndex,
        Flags = TdatTokenDefinition.FlagsIndex,
        Reserved = TdatTokenDefinition.ReservedIndex,
        Capabilities = TdatTokenDefinition.CapabilitiesIndex
    }
}
