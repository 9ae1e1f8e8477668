namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// The slots of a token definition's offset table under the names of the SSPI layout: the
    /// class (SSPI flags) byte sits in the flags slot, Bit3 in the QOP slot (which TdatToken skips
    /// when it holds -1), and the second reserved field in the capabilities slot.
    /// </summary>
    public enum TdatTokenComponent
    {
        Version = TdatTokenDefinition.VersionIndex,
        MessageType = TdatTokenDefinition.MessageTypeIndex,
        MessageSubType = TdatTokenDefinition.MessageSubTypeIndex,
        Source = TdatTokenDefinition.SourceIndex,
        MessageLength = TdatTokenDefinition.MessageLengthIndex,
        Bit3 = TdatTokenDefinition.QopIndex,
        Class = TdatTokenDefinition.FlagsIndex,
        Reserved = TdatTokenDefinition.ReservedIndex,
        SequenceNumber = TdatTokenDefinition.SequenceNumberIndex,
        Reserved2 = TdatTokenDefinition.CapabilitiesIndex
    }
}
