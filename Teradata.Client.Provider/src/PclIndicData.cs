namespace Teradata.Client.Provider
{
    /// <summary>
    /// One parameter row of the indicator protocol. The body is the null indicator, one bit per
    /// parameter of the row with the most significant bit first (parameter 0 is 0x80 of byte 0, a
    /// set bit means NULL), followed by each parameter value as its TeraType writes it: fixed
    /// length types take their full width even when NULL, variable length types carry their own
    /// length prefix. BindParameters decides which values go in the parcel; Write writes them.
    /// </summary>
    internal class PclIndicData : IParcelWrite
    {
        private readonly ParcelFlavor _flavor;
        private readonly ParcelHeader _headerType;

        private TeraTypeBase[] _parameters;
        private bool _firstParcel;
        private uint _firstParameterIndex;
        private uint _lastParameterIndex;
        private bool _anyParameterBound;
        private uint _bodyLength;

        public PclIndicData(ParcelHeader headerType)
            : this(ParcelFlavor.IndicatorData, headerType)
        {
        }

        protected PclIndicData(ParcelFlavor flavor, ParcelHeader headerType)
        {
            _flavor = flavor;
            _headerType = headerType;
        }

        /// <summary>
        /// Bytes of the null indicator of a row with the given number of parameters, one bit each
        /// rounded up to whole bytes: 8 parameters need 1 byte, 9 need 2.
        /// </summary>
        public static uint CalculateNullIndicatorBits(uint numberOfParameters)
        {
            return (numberOfParameters + 7u) / 8u;
        }

        /// <summary>
        /// Binds the parameters of a row, from startingIndex on, that fit in maxBytes of parcel
        /// body. The null indicator is written only in the first parcel of a row and counts
        /// towards maxBytes. Binding stops at the first value that does not fit whole.
        /// </summary>
        /// <param name="writer">Writer of the parcel; the TeraTypes size themselves with it.</param>
        /// <param name="parameters">The parameter row.</param>
        /// <param name="firstParcel">True when this parcel starts the row and carries the null
        /// indicator.</param>
        /// <param name="maxBytes">The most bytes the body may take.</param>
        /// <param name="startingIndex">Index of the first parameter to bind.</param>
        /// <param name="lastParameterIndex">Index of the last parameter bound, startingIndex - 1
        /// when none fits.</param>
        /// <param name="lastParameterContinues">True when a value did not fit, so the row goes on
        /// in another parcel.</param>
        public void BindParameters(ParcelWriter writer, TeraTypeBase[] parameters, bool firstParcel, uint maxBytes,
            uint startingIndex, out uint lastParameterIndex, out bool lastParameterContinues)
        {
            uint bodyLength = 0;
            if (firstParcel)
            {
                bodyLength = CalculateNullIndicatorBits((uint)parameters.Length);
            }

            lastParameterIndex = startingIndex - 1;
            lastParameterContinues = false;
            bool anyParameterBound = false;

            for (uint i = startingIndex; i < parameters.Length; i++)
            {
                TeraTypeBase parameter = parameters[i];
                // Sizes the value; the TeraTypes keep what an earlier call worked out.
                parameter.BeginWrite(writer);

                if (bodyLength > maxBytes || !parameter.SetParcelBindings(maxBytes - bodyLength, writer))
                {
                    lastParameterContinues = true;
                    break;
                }

                bodyLength += parameter.CurrentLength;
                lastParameterIndex = i;
                anyParameterBound = true;
            }

            _parameters = parameters;
            _firstParcel = firstParcel;
            _firstParameterIndex = startingIndex;
            _lastParameterIndex = lastParameterIndex;
            _anyParameterBound = anyParameterBound;
            _bodyLength = bodyLength;
        }

        public uint Write(ParcelWriter writer)
        {
            uint bytesWritten = 0;

            // The header is filled in from what the values actually wrote, which BindParameters
            // has already sized as _bodyLength.
            Parcel parcel = new Parcel(_headerType, _flavor, 0);
            parcel.BeginWrite(writer);

            if (_firstParcel)
            {
                bytesWritten += WriteNullIndicator(writer);
            }

            if (_anyParameterBound)
            {
                for (uint i = _firstParameterIndex; i <= _lastParameterIndex; i++)
                {
                    bytesWritten += _parameters[i].Write(writer);
                }
            }

            bytesWritten += parcel.EndWrite(writer);

            return bytesWritten;
        }

        public uint GetMaxLength(ParcelWriter writer)
        {
            return Parcel.GetLength(_headerType, _bodyLength);
        }

        private uint WriteNullIndicator(ParcelWriter writer)
        {
            uint numberOfBytes = CalculateNullIndicatorBits((uint)_parameters.Length);
            uint bytesWritten = 0;

            for (int i = 0; i < numberOfBytes; i++)
            {
                byte indicatorByte = 0;
                int endIndex = System.Math.Min(_parameters.Length, (i + 1) * 8);
                for (int p = i * 8; p < endIndex; p++)
                {
                    if (_parameters[p].IsNull)
                    {
                        indicatorByte |= (byte)(0x80 >> (p % 8));
                    }
                }
                bytesWritten += writer.WriteByte(indicatorByte);
            }

            return bytesWritten;
        }
    }
}
