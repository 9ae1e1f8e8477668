using System;
using System.Data;

namespace Teradata.Client.Provider
{
    // Base class for Interval implementations
    internal abstract class TeraTypeIntervalBase<T> : TeraTypeBase
    {
        private byte _precision;
        private byte _scale;

        private bool _enableTdIntervals;

        public TeraTypeIntervalBase(ulong maxLength, ulong precision, ulong scale, bool enableTdIntervals, bool isNullable)
            : base(maxLength, isNullable)
        {
            // The narrowing cast comes before the check, so a metadata value above 255 wraps
            // around before AssertPrecision sees it.
            _precision = (byte)precision;
            AssertPrecision(_precision);
            _scale = (byte)scale;
            AssertScale(_scale);

            _enableTdIntervals = enableTdIntervals;
        }

        // Used when constructing a parameter
        public TeraTypeIntervalBase(bool isNullable, ParameterDirection direction)
            : base(isNullable, direction)
        {
        }

        protected abstract string SampleInterval { get; }

        protected abstract object ToTeradataValue { get; }

        #region TeraTypeBase

        // Called once to setup the space needed to send parameters over the n/w
        public override void BeginWrite(ParcelWriter writer)
        {
            // Always uses non-indicator bytes
            MaxByteLength = writer.GetByteLength(SampleInterval);

            ActualByteLength = MaxByteLength;
            CurrentLength = 0;
            BytesRemaining = ActualByteLength;
        }

        // Called for each parameter sent over the n/w
        public override uint Write(ParcelWriter writer)
        {
            // Write the parameter as its native type
            if (IsNull)
                writer.WriteString(SampleInterval);
            else
                writer.WriteString((string)ToTeradataValue);

            CurrentLength = 0;
            // Reports the reserved length, not the length of the string written; the two agree
            // only when the value is padded to the same width.
            return (uint)ActualByteLength;
        }

        // Accessor used by DbValue
        public override string GetString(ParcelReader reader)
        {
            var result = reader.ReadString(PositionWithinParcel, CurrentLength);
            return result;
        }

        // Force the base size calculations
        public override long GetChars(ParcelReader reader, long fieldOffset, char[] buffer, int bufferOffset, int length)
        {
            // Test the sanity of the charArray reference
            if (null == buffer)
            {
                // A null buffer asks only for the length, following the ADO.NET GetChars
                // convention.
                return reader.ReadCharCount(PositionWithinParcel, CurrentLength);
            }
            else
            {
                // Allow charArray to be filled directly from app-frame buffer
                var values = reader.ReadChars(PositionWithinParcel, CurrentLength);

                // Test pointer sanity
                if (fieldOffset >= values.Length)
                    return 0;

                // Characters left from fieldOffset; for example a length of 9 at offset 3 leaves
                // 6, so a request of 10 copies 6.
                long available = values.Length - fieldOffset;

                // Build safeContext array using passed-in parameters
                if (length < available) // fits within length
                {
                    Array.Copy(values, fieldOffset, buffer, bufferOffset, length);

                    // Return the physical count of elements copied
                    var elementsCopied = length;
                    return elementsCopied;
                }
                else
                {
                    Array.Copy(values, fieldOffset, buffer, bufferOffset, available);

                    // Return the physical count of elements copied
                    var elementsCopied = available;
                    return elementsCopied;
                }
            }
        }

        public override Type ProviderSpecificType => _enableTdIntervals ? typeof(T) : NetType;

        #endregion TeraTypeBase

        protected bool EnableTdIntervals => _enableTdIntervals;

        protected byte InternalPrecision
        {
            get => _precision;
            set => _precision = value;
        }

        protected byte InternalScale
        {
            get => _scale;
            set => _scale = value;
        }

        protected static void AssertPrecision(byte value)
        {
            // The valid range is 1 to 4 digits, matching the four sample strings in each derived
            // class.
            if (value > 4 || value < 1)
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidParameter", "precision")));
        }

        protected static void AssertScale(byte value)
        {
            // Scale runs from 0 to 6, matching the seven fractional sample strings indexed by
            // scale.
            if (value > 6)
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdIntervalInvalidParameter", "scale")));
        }
    }
}
