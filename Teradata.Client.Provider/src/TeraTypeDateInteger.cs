/*
 * Reads DATE columns that arrive as a 32-bit integer rather than as text, splitting the integer
 * into year, month and day with TdDate.ExtractDateComponent. Writing, GetValue and
 * GetProviderSpecificValue are inherited from TeraTypeDate, and their calls reach these overrides,
 * so both DateTime and TdDate results come from the integer form.
 */
using System;
using System.Globalization;
using System.Data.SqlTypes;

namespace Teradata.Client.Provider
{
    internal class TeraTypeDateInteger : TeraTypeDate
    {
        #region Constructors

        public TeraTypeDateInteger(UInt64 maxLength, Boolean enableTdDateTime, Boolean isNullable) : base(maxLength, enableTdDateTime, isNullable) { }

        #endregion


        #region Public Methods

        public override TeraType TeraType
        {
            get
            {
                if (IsNullable)
                    return TeraType.DateNull;
                else
                    return TeraType.Date;
            }
        }

        public override System.DateTime GetDateTime(ParcelReader reader)
        {
            int year;
            int month;
            int day;
            // Only the integer at the field's position is read; CurrentLength is not used, unlike
            // the text form in the base class.
            TdDate.ExtractDateComponent(reader.ReadInt32(PositionWithinParcel), out year, out month, out day);
            return new DateTime(year, month, day);
        }

        public override System.DateTime GetDate(ParcelReader reader)
        {
            return GetDateTime(reader);
        }

        public override TdDate GetTdDate(ParcelReader reader)
        {
            if (!IsNull)
            {
                return new TdDate(reader.ReadInt32(PositionWithinParcel));
            }
            return TdDate.Null;
        }

        public override string GetString(ParcelReader reader)
        {
            // The parcel holds no characters to return, so the text is rebuilt in yyyy-MM-dd form
            // with the invariant culture.
            return GetDateTime(reader).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static new TeraTypeBase CreateInstance(Metadata metadata, WpSessionContext sessionCtx)
        {
            return new TeraTypeDateInteger(metadata.MaxDataLengthInBytes, sessionCtx[WpSessionContext.SessionOptions.EnableTdDateTime], true);
        }

        #endregion
    }
}
