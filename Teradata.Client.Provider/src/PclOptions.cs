/*
 * Builds the fixed-size Options parcel. The constructor turns enum arguments and bits of a
 * PclOptionFlags mask into one sbyte code per option. Write emits the parcel header followed by 22
 * one-byte fields in a fixed order. GetMaxLength gives the length from the header type and the
 * same body size, so a caller can reserve space before writing. Fields are assigned only in the
 * constructor, so repeated Write calls send the same field values.
 */
namespace Teradata.Client.Provider
{
    internal sealed class PclOptions : IParcelWrite
    {
        private sbyte _responseMode;

        private sbyte _executionMode;

        private sbyte _lobResponseMode;

        private sbyte _decimalPrecision;

        private sbyte _generatedDataBehavior;

        private sbyte _aphResponse;

        private sbyte _returnStatementInfo;

        private sbyte _dynamicResultSetsAllowed;

        private sbyte _eonResponseMode;

        private sbyte _trustedRequest;

        private sbyte _statementIndependence;

        private ParcelHeader _headerType;

        private const sbyte _spReturnResult = 0;

        private sbyte _arrayTransformsOff;

        private const sbyte XML_DATA_FORMAT = 67;

        private readonly sbyte _includeCatalogName;

        /// <summary>
        /// Must equal the bytes Write emits after the header: 22 WriteSByte calls of one byte each.
        /// Adding or removing a field means changing this too.
        /// </summary>
        public const uint PARCEL_BODY_SIZE = 22u;

        public static ParcelFlavor Flavor => ParcelFlavor.Options;

        /// <summary>
        /// Each flag is tested with (optionFlags &amp; flag) &gt; 0, so flags combine. Example:
        /// APHResponse | StatementIndependence (0x81) sets _aphResponse to Option.Enabled and
        /// _statementIndependence to YesNoOption.Enabled. Every other flag-driven field takes its
        /// enum's Disabled value.
        /// </summary>
        public PclOptions(ResponseMode respMode, ExecutionMode exeMode, LobResponseMode lobMode, ParcelHeader headerType, sbyte decimalPrecision, GeneratedDataBehavior generatedDataMode, PclOptionFlags optionFlags)
        {
            _responseMode = (sbyte)respMode;
            _executionMode = (sbyte)exeMode;
            _lobResponseMode = (sbyte)lobMode;
            _decimalPrecision = decimalPrecision;
            _generatedDataBehavior = (sbyte)generatedDataMode;
            // The enums differ on "off": Option.Disabled and EONResponseMode.Disabled are 0, while
            // YesNoOption.Disabled is 78. Each field must keep the enum it uses now, or its off
            // byte changes.
            if ((optionFlags & PclOptionFlags.TrustedRequest) > 0)
            {
                _trustedRequest = (sbyte)YesNoOption.Enabled;
            }
            else
            {
                _trustedRequest = (sbyte)YesNoOption.Disabled;
            }

            if ((optionFlags & PclOptionFlags.DynamicResultSet) > 0)
            {
                _dynamicResultSetsAllowed = (sbyte)Option.Enabled;
            }
            else
            {
                _dynamicResultSetsAllowed = (sbyte)Option.Disabled;
            }

            if ((optionFlags & PclOptionFlags.APHResponse) > 0)
            {
                _aphResponse = (sbyte)Option.Enabled;
            }
            else
            {
                _aphResponse = (sbyte)Option.Disabled;
            }

            if ((optionFlags & PclOptionFlags.EnhancedSchemaTable) > 0)
            {
                _returnStatementInfo = (sbyte)Option.Enabled;
            }
            else
            {
                _returnStatementInfo = (sbyte)Option.Disabled;
            }

            if ((optionFlags & PclOptionFlags.StatementIndependence) > 0)
            {
                _statementIndependence = (sbyte)YesNoOption.Enabled;
            }
            else
            {
                _statementIndependence = (sbyte)YesNoOption.Disabled;
            }

            if ((optionFlags & PclOptionFlags.ExtendedObjectNames) > 0)
            {
                _eonResponseMode = (sbyte)EONResponseMode.Enabled;
            }
            else
            {
                _eonResponseMode = (sbyte)EONResponseMode.Disabled;
            }

            if ((optionFlags & PclOptionFlags.ArrayTransformsOff) > 0)
            {
                _arrayTransformsOff = (sbyte)Option.Enabled;
            }
            else
            {
                _arrayTransformsOff = (sbyte)Option.Disabled;
            }

            if ((optionFlags & PclOptionFlags.IncludeCatalogName) > 0)
            {
                _includeCatalogName = (sbyte)YesNoOption.Enabled;
            }
            else
            {
                _includeCatalogName = (sbyte)YesNoOption.Disabled;
            }

            _headerType = headerType;
        }

        // prevent accidental usage
        private PclOptions()
        {
        }

        /// <summary>
        /// The body size is constant, so the result depends only on _headerType.
        /// </summary>
        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, PARCEL_BODY_SIZE);
        }

        /// <summary>
        /// Returns the header's byte count plus one per field. The write order below is the body
        /// layout, so reordering these lines changes what the receiver reads.
        /// </summary>
        public uint Write(ParcelWriter writer)
        {
            uint bytesWritten = Parcel.Write(writer, _headerType, Flavor, PARCEL_BODY_SIZE);
            bytesWritten += writer.WriteSByte(_responseMode);
            bytesWritten += writer.WriteSByte(_executionMode);
            bytesWritten += writer.WriteSByte(_lobResponseMode);
            // Literal zeros hold their positions in the layout so that later fields stay at their
            // offsets.
            bytesWritten += writer.WriteSByte(0);
            bytesWritten += writer.WriteSByte(_aphResponse);
            bytesWritten += writer.WriteSByte(_returnStatementInfo);
            bytesWritten += writer.WriteSByte(0);
            bytesWritten += writer.WriteSByte(_decimalPrecision);
            bytesWritten += writer.WriteSByte(_generatedDataBehavior);
            bytesWritten += writer.WriteSByte(_dynamicResultSetsAllowed);
            bytesWritten += writer.WriteSByte(0);
            bytesWritten += writer.WriteSByte(0);
            bytesWritten += writer.WriteSByte(_eonResponseMode);
            bytesWritten += writer.WriteSByte(_trustedRequest);
            bytesWritten += writer.WriteSByte(_statementIndependence);
            bytesWritten += writer.WriteSByte(_arrayTransformsOff);
            // These literal bytes are the same for every instance, whatever the constructor
            // received.
            bytesWritten += writer.WriteSByte(67);
            bytesWritten += writer.WriteSByte(78);
            bytesWritten += writer.WriteSByte(78);
            bytesWritten += writer.WriteSByte(78);
            bytesWritten += writer.WriteSByte(1);
            // Twenty-second and last body byte, matching PARCEL_BODY_SIZE.
            bytesWritten += writer.WriteSByte(_includeCatalogName);
            return bytesWritten;
        }

        private enum Option : sbyte
        {
            Enabled = 89,
            Disabled = 0
        }

        private enum YesNoOption : sbyte
        {
            Enabled = 89,
            Disabled = 78
        }

        private enum EONResponseMode : sbyte
        {
            Enabled = 1,
            Disabled = 0
        }

        /// <summary>
        /// Distinct bit values, so callers can OR flags into one mask for the constructor.
        /// </summary>
        public enum PclOptionFlags
        {
            None = 0,
            APHResponse = 1,
            EnhancedSchemaTable = 2,
            DynamicResultSet = 4,
            PeriodsAsStructs = 8,
            ExtendedObjectNames = 0x10,
            TrustedRequest = 0x20,
            TrustedSession = 0x40,
            StatementIndependence = 0x80,
            ArrayTransformsOff = 0x100,
            IncludeCatalogName = 0x200
        }

        /// <summary>
        /// Character codes cast to sbyte; the constructor casts the chosen value and Write sends it
        /// unchanged as the first body byte.
        /// </summary>
        public enum ResponseMode : sbyte
        {
            Indicator = (sbyte)'I',
            MultiIndicator = (sbyte)'M'
        }

        public enum ExecutionMode : sbyte
        {
            PrepareAndExecute = 66,
            Prepare = 83,
            Execute = 69,
            Multistatement = 77
        }

        public enum LobResponseMode : sbyte
        {
            Inline = 73,
            StaticLocator = 83,
            TransactionLocator = 76,
            NotSupported = 0
        }
    }

}
