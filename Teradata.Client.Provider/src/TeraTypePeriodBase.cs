/*
 * Common base for PERIOD column and parameter types. It holds the scale and the sizing rules, and
 * concrete period types supply WriteBound and WriteEmptyPeriod to write their values. Reading
 * instances are sized from metadata and get their actual length from a 2-byte prefix through
 * ReadActualLength. Writing instances first check that the session's database supports period
 * types. Scale is limited to 0..6 in both the constructor and the setter.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

namespace Teradata.Client.Provider
{
    internal abstract class TeraTypePeriodBase : TeraTypeBase
    {
        #region Fields

        private Byte _scale;

        #endregion

        #region Abstract Methods

        protected abstract void WriteBound(object value, ParcelWriter writer);

        protected abstract void WriteEmptyPeriod(ParcelWriter writer);

        #endregion

        #region Constructors

        /// <summary>
        /// The maximum, actual and current lengths all start at the metadata length.
        /// </summary>
        public TeraTypePeriodBase(bool isVarLength, ulong maxLength, Byte scale, Boolean isNullable)
            : base(isVarLength, maxLength, isNullable)
        {
            _scale = scale;
            this.MaxByteLength = maxLength;
            this.ActualByteLength = maxLength;
            this.CurrentLength = (UInt32)maxLength;
        }

        public TeraTypePeriodBase(WpSessionContext sessionContext, Byte scale, Boolean isNullable, ParameterDirection direction)
            : base(isNullable, direction)
        {
            // sanity check for the db features
            if (sessionContext[WpSessionContext.DbsFeatures.PeriodTypes] == false)
            {
                throw UtlTrace.
                    TraceException(new TdException("TdPeriodNotSupported"));
            }

            // sanity check for the scale
            if (scale > 6)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.
                    Instance.GetString("TdPeriodInvalidScale")));
            }

            _scale = scale;
        }                

        #endregion

        #region Public Methods

        /// <summary>
        /// With scale 0 and Precision still 0, a size within minPrecision..maxPrecision is used as
        /// given, and any other size, including 0, falls back to minPrecision. With scale 0 and
        /// Precision already set, the precision argument replaces it. A nonzero scale adds two per
        /// step of scale + 1; for example, minPrecision 10 with scale 3 gives 10 + 4 * 2 = 18.
        /// </summary>
        public virtual void SetPrecisionScale(int size, Byte precision, Byte scale, Byte minPrecision, Byte maxPrecision)
        {
            if (scale == 0)
            {
                if (this.Precision == 0)
                {
                    if ((size == 0) ||
                        (size > maxPrecision) ||
                        (size < minPrecision))
                    {
                        this.Precision = minPrecision;
                    }
                    else
                    {
                        this.Precision = (Byte)size;
                    }
                }
                else
                {
                    this.Precision = precision;
                }
            }
            else
            {
                this.Precision = (Byte)(minPrecision + ((scale + 1) * 2));
            }
        }

        public override object GetValue(ParcelReader reader)
        {
            if (!this.IsNull)
                return this.GetString(reader);

            // Values are exposed as text through GetString, and a null becomes DBNull.
            return DBNull.Value;
        }

        protected override ulong ReadActualLength(ref uint position, ParcelReader reader)
        {
            UInt64 value = reader.ReadPeriodLength(position);
            // Steps past the 2-byte length so that position points at the period data.
            position += 2;
            return value;
        }        

        public override Byte Scale
        {
            get { return _scale; }
            set
            {
                // Range is checked before storing, so Scale never holds more than 6.
                if (value > 6)
                    throw UtlTrace.TraceException(new TdException("TdPeriodInvalidScale"));
                _scale = value;
            }
        }

        #endregion
    }
}
