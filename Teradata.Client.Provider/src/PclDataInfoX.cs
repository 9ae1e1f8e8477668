using System.Collections.Generic;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Data layout parcel: the type and length of each field of a row, with no names. The client
    /// sends it before parameter rows when the database takes no StatementInfo, and the database
    /// sends it before result rows. Body: the field count (16 bits), then per field the type code
    /// (16 bits) and the length, 64 bits in this extended flavor and 16 bits in PclDataInfo.
    /// The length is the byte length, except for DECIMAL, where it is the precision times 256
    /// plus the scale, and for NUMBER in the extended flavor, where the high 32 bits hold the
    /// precision and the low 32 bits the scale (-128 each for a NUMBER parameter).
    /// </summary>
    internal class PclDataInfoX : IParcelWrite
    {
        private const short NUMBER_UNSPECIFIED = -128;

        private readonly ParcelFlavor _flavor;
        private readonly ParcelHeader _headerType;
        private readonly TeraTypeBase[] _parameters;
        private readonly Metadata[] _columns;
        private readonly WpSessionContext _sessionCtx;

        /// <summary>
        /// Describes the parameters of a request, one field per parameter of the row.
        /// </summary>
        public PclDataInfoX(TeraTypeBase[] parameters, ParcelHeader headerType)
            : this(ParcelFlavor.DataInfoX, parameters, headerType)
        {
        }

        protected PclDataInfoX(ParcelFlavor flavor, TeraTypeBase[] parameters, ParcelHeader headerType)
        {
            _flavor = flavor;
            _parameters = parameters;
            _headerType = headerType;
        }

        /// <summary>
        /// Reads the layout of a result row.
        /// </summary>
        public PclDataInfoX(ParcelReader reader, WpSessionContext ctx)
            : this(ParcelFlavor.DataInfoX, reader, ctx)
        {
        }

        protected PclDataInfoX(ParcelFlavor flavor, ParcelReader reader, WpSessionContext ctx)
        {
            _flavor = flavor;
            _sessionCtx = ctx;

            ushort fieldCount = reader.ReadUInt16();
            _columns = new Metadata[fieldCount];

            for (int i = 0; i < fieldCount; i++)
            {
                TeraType dataType = (TeraType)reader.ReadUInt16();
                ulong length = IsExtended ? reader.ReadUInt64() : reader.ReadUInt16();
                _columns[i] = CreateMetadata(dataType, length);
            }
        }

        /// <summary>
        /// The TeraTypes that read the fields of a result row, or the parameters this parcel
        /// describes.
        /// </summary>
        public TeraTypeBase[] TeraTypes
        {
            get
            {
                if (_columns == null)
                {
                    return _parameters;
                }

                // Not cached; each access builds new TeraTypes, as PclPrepInfoX does.
                return TeraTypeFactory.GetTeraTypes(_columns, _sessionCtx);
            }
        }

        private bool IsExtended => _flavor == ParcelFlavor.DataInfoX;

        private uint LengthSize => IsExtended ? 8u : 2u;

        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, GetBodyLength());
        }

        /// <summary>
        /// The parameters must have been sized (BeginWrite) before, as they are when their row
        /// parcels are bound.
        /// </summary>
        public uint Write(ParcelWriter writer)
        {
            uint bytesWritten = Parcel.Write(writer, _headerType, _flavor, GetBodyLength());
            bytesWritten += writer.WriteUInt16((ushort)_parameters.Length);

            foreach (TeraTypeBase parameter in _parameters)
            {
                bytesWritten += writer.WriteUInt16((ushort)parameter.TeraType);

                ulong length = GetFieldLength(parameter);
                if (IsExtended)
                {
                    bytesWritten += writer.WriteUInt64(length);
                }
                else
                {
                    bytesWritten += writer.WriteUInt16((ushort)length);
                }
            }

            return bytesWritten;
        }

        private uint GetBodyLength()
        {
            return 2u + (uint)_parameters.Length * (2u + LengthSize);
        }

        private ulong GetFieldLength(TeraTypeBase parameter)
        {
            switch (parameter.TeraType)
            {
                case TeraType.Decimal:
                case TeraType.DecimalNull:
                case TeraType.DecimalInput:
                case TeraType.DecimalInputOutput:
                case TeraType.DecimalOutput:
                    return ((ulong)parameter.Precision << 8) | parameter.Scale;

                case TeraType.Number:
                case TeraType.NumberNull:
                case TeraType.NumberInput:
                case TeraType.NumberInputOutput:
                case TeraType.NumberOutput:
                    if (IsExtended)
                    {
                        ulong unspecified = unchecked((uint)NUMBER_UNSPECIFIED);
                        return (unspecified << 32) | unspecified;
                    }
                    return parameter.MaxByteLength16;

                default:
                    return IsExtended ? parameter.MaxByteLength : parameter.MaxByteLength16;
            }
        }

        /// <summary>
        /// The field's type, its nullability from the type code, and its byte length; DECIMAL and
        /// NUMBER lengths are turned into precision and scale the way PclPrepInfoX does it.
        /// </summary>
        private Metadata CreateMetadata(TeraType dataType, ulong length)
        {
            Dictionary<Metadata.IntegerProperty, ulong?> integerProps = new Dictionary<Metadata.IntegerProperty, ulong?>();
            Dictionary<Metadata.BooleanProperty, bool?> booleanProps = new Dictionary<Metadata.BooleanProperty, bool?>();
            Dictionary<Metadata.SessionOptionProperty, bool?> sessionOptionProps = new Dictionary<Metadata.SessionOptionProperty, bool?>()
            {
                { Metadata.SessionOptionProperty.EnableTdDateTime, _sessionCtx[WpSessionContext.SessionOptions.EnableTdDateTime] },
                { Metadata.SessionOptionProperty.EnableTdDecimal, _sessionCtx[WpSessionContext.SessionOptions.EnableTdDecimal] },
                { Metadata.SessionOptionProperty.EnableTdIntervals, _sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals] },
            };

            integerProps[Metadata.IntegerProperty.DataType] = (ushort)dataType;
            integerProps[Metadata.IntegerProperty.TeraType] = (ushort)dataType;
            integerProps[Metadata.IntegerProperty.MaxDataLengthInBytes] = length;
            booleanProps[Metadata.BooleanProperty.MaybeNull] = PclPrepInfoX.DeriveIsNullableFromDataType(dataType);
            booleanProps[Metadata.BooleanProperty.IsCaseSensitive] = false;

            ulong precisionScaleEncoding = length;
            // The short flavor has no room for a NUMBER's precision and scale; its length stays
            // a byte length.
            ulong precision = 0;
            ulong scale = 0;
            if ((IsExtended && PclPrepInfoX.DeriveNumberPrecisionAndScaleFromMaxByteLength(dataType, ref precisionScaleEncoding, out precision, out scale))
                || PclPrepInfoX.DeriveDecimalPrecisionAndScaleFromMaxByteLength(dataType, ref precisionScaleEncoding, out precision, out scale))
            {
                integerProps[Metadata.IntegerProperty.TotalNumberOfDigits] = precision;
                integerProps[Metadata.IntegerProperty.FractionalDigits] = scale;
                integerProps[Metadata.IntegerProperty.MaxDataLengthInBytes] = precisionScaleEncoding;
            }
            else if (PclPrepInfoX.DerivePeriodScaleFromMaxByteLength(dataType, length, out ulong byteLength, out scale))
            {
                integerProps[Metadata.IntegerProperty.FractionalDigits] = scale;
                integerProps[Metadata.IntegerProperty.MaxDataLengthInBytes] = byteLength;
            }

            return new Metadata(integerProps, null, booleanProps, sessionOptionProps);
        }

        /// <summary>
        /// Factory entry point, in the form the parcel factory calls.
        /// </summary>
        public static object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclDataInfoX(reader, sessionContext);
        }
    }

    /// <summary>
    /// The short flavor of PclDataInfoX, with a 16-bit length per field. The indicator protocol
    /// sends it before IndicData rows.
    /// </summary>
    internal sealed class PclDataInfo : PclDataInfoX
    {
        public PclDataInfo(TeraTypeBase[] parameters, ParcelHeader headerType)
            : base(ParcelFlavor.DataInfo, parameters, headerType)
        {
        }

        public PclDataInfo(ParcelReader reader, WpSessionContext ctx)
            : base(ParcelFlavor.DataInfo, reader, ctx)
        {
        }

        public static new object CreateInstance(ParcelReader reader, WpSessionContext sessionContext)
        {
            return new PclDataInfo(reader, sessionContext);
        }
    }
}
