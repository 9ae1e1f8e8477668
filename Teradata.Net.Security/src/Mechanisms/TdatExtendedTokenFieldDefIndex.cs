namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// Positions in the offset table (TdatTokenDefinition.GetFieldOffsets) of the fields of an
    /// extended (EncryptMsg2, SignatureMsg2) token header.
    /// </summary>
    public enum TdatExtendedTokenFieldDefIndex
    {
        Version = TdatTokenDefinition.VersionIndex,
        MessageType = TdatTokenDefinition.MessageTypeIndex,
        MessageLength = TdatTokenDefinition.MessageLengthIndex,
        QopIndex = TdatTokenDefinition.QopIndex,
        Flags = TdatTokenDefinition.FlagsIndex,
        SequenceNumber = TdatTokenDefinition.SequenceNumberIndex
    }
}
