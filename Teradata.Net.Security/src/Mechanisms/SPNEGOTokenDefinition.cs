/*
 * Defines the SPNEGO token layout on top of the base definitions. It adds version 2, the key,
 * confirmation, log-data and not-applicable message subtypes, and the LogData capability. It sets
 * a one-byte QoP field and resets several component offsets. SPNEGOSession uses this layout for
 * its handshake and log-data tokens until TD2 wrapping replaces it.
 */
using Teradata.Net.Security.Cryptography;


namespace Teradata.Net.Security.Mechanisms
{
    public sealed class SPNEGOTokenDefinition : TdatTokenDefinition
    {
        private const int SSPIFlagsOffsetV1 = 8;
        private const int SSPIReservedOffsetV1 = 9;

        public SPNEGOTokenDefinition()
        {
            AddDefaultlBaseDefinitions();
            AddLegalVersion(TdatTokenVersion.Version2);
            AddLegalMessageSubType(TdatTokenMessageSubType.KeyMsg);
            AddLegalMessageSubType(TdatTokenMessageSubType.ConfirmationMsg);
            AddLegalMessageSubType(TdatTokenMessageSubType.LogDataMsg);
            AddLegalMessageSubType(TdatTokenMessageSubType.NotApplicable);
            AddLegalCapabilities(TdatTokenCapabilities.LogData);

            Qop = new byte[1];
            // Bit3 and SequenceNumber get offset -1, while Class sits at byte 8 and both Reserved
            // and Reserved2 share byte 9.
            Offsets[(int)TdatTokenComponent.Bit3] = -1;             //Bit 3
            Offsets[(int)TdatTokenComponent.Class] = SSPIFlagsOffsetV1;        //Class
            Offsets[(int)TdatTokenComponent.Reserved] = SSPIReservedOffsetV1;       //Reserved
            Offsets[(int)TdatTokenComponent.SequenceNumber] = -1;     //SequenceNumber
            Offsets[(int)TdatTokenComponent.Reserved2] = SSPIReservedOffsetV1;       //Reserved
        }
    }
}
