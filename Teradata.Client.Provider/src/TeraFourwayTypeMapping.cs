using System;
using System.Data;
using System.IO;
using Teradata.Net.Security;
using System.Xml;
namespace Teradata.Client.Provider
{
    /// <summary>
    /// Each row links a server type code, a TdType, a DbType and a .NET type, with a flag on each
    /// column saying whether the row is the primary mapping for that key.
    /// </summary>
    internal class TeraFourWayTypeMapping
    {
        #region Public Data Members
        /// <summary>
        /// One of the ways to specify datatype for given fromat parcel
        /// </summary>
        public readonly TeraType TeraType;
        /// <summary>
        /// To determine if TeraType is the primary mapping
        /// </summary>
        public readonly bool IsTeraTypePrimaryMapping;
        /// <summary>
        /// One of the ways to specify datatype for given fromat parcel
        /// </summary>
        public readonly DbType DbType;
        /// <summary>
        /// To determine if DbType is the primary mapping
        /// </summary>
        public readonly bool IsDbTypePrimaryMapping;
        /// <summary>
        /// One of the ways to specify datatype for given fromat parcel
        /// </summary>
        public readonly TdType TdType;
        /// <summary>
        /// To determine if TdType is the primary mapping
        /// </summary>
        public readonly bool IsTdTypePrimaryMapping;
        /// <summary>
        ///  One of the ways to specify datatype for given fromat parcel
        /// </summary>
        public readonly Type NetType;
        /// <summary>
        /// To determine if NetType is the primary mapping
        /// </summary>
        public readonly bool IsNetTypePrimaryMapping;

        /// <summary>
        /// The DbType and TdType arguments are given in a different order from the fields they set,
        /// so argument positions must follow this signature.
        /// </summary>
        public TeraFourWayTypeMapping(TeraType teraType, bool isTeraPrimMapping, TdType tdType, bool isTdPrimMapping, DbType dbType, bool isDbPrimMapping, Type netType, bool isNetPrimMapping)
        {
            TeraType = teraType;
            IsTeraTypePrimaryMapping = isTeraPrimMapping;
            DbType = dbType;
            IsDbTypePrimaryMapping = isDbPrimMapping;
            TdType = tdType;
            IsTdTypePrimaryMapping = isTdPrimMapping;
            NetType = netType;
            IsNetTypePrimaryMapping = isNetPrimMapping;
        }

        // AllSupportedTypes defines all data types that may be utilized by the user in referencing TeraTypes
        public static readonly TeraFourWayTypeMapping[] AllSupportedTypes =
    {
		#region Group: TeraType
		/* VARCHAR TYPE */
		new TeraFourWayTypeMapping(TeraType.VarChar, false, TdType.VarChar, false, DbType.AnsiString, true, typeof(string), true),
		new TeraFourWayTypeMapping(TeraType.VarChar, false, TdType.VarChar, false, DbType.AnsiString, false, typeof(char[]), true),

		/* CHAR TYPE */
		new TeraFourWayTypeMapping(TeraType.Char, false, TdType.Char, false, DbType.AnsiStringFixedLength, true, typeof(string), false),
		
		/* VARBYTE */
		new TeraFourWayTypeMapping(TeraType.VarByte, true, TdType.VarByte, true, DbType.Binary, true, typeof(Byte[]), true),

		/* BYTE */
		new TeraFourWayTypeMapping(TeraType.Byte, true, TdType.Byte, true, DbType.Binary, false, typeof(Byte[]), false),

		/* DATE */
		new TeraFourWayTypeMapping(TeraType.DateAnsi, true, TdType.Date, true, DbType.Date, true, typeof(DateTime), false),
		// Please note that this will prevent the ability to define a DATE with a NetType of TdDate using legacy C# code
		// in the provider-only scenario. This is because TdType = TdValue will preclude setting this
		// to PrimaryMapping since we already have Date/DateTime set to be the primary type mapping to DateAnsi.
		new TeraFourWayTypeMapping(TeraType.DateAnsi, false, TdType.Date, false, DbType.Date, false, typeof(TdDate), true),		

		/* TIMESTAMP */
		new TeraFourWayTypeMapping(TeraType.Timestamp, true, TdType.Timestamp, true, DbType.DateTime, true, typeof(DateTime), true),
		// Please note that this will prevent the ability to define a TIMESTAMP with a NetType of TdTimestamp using legacy C# code
		// in the provider-only scenario. This is because TdType = TdValue will preclude setting this
		// to PrimaryMapping since we already have Timestamp/DateTime set to be the primary type mapping to Timestamp.
		new TeraFourWayTypeMapping(TeraType.Timestamp, false, TdType.Timestamp, false, DbType.DateTime, false, typeof(TdTimestamp), true),	

		/* Decimal (SmallDecimal or LargeDecimal) */
		new TeraFourWayTypeMapping(TeraType.Decimal, true, TdType.Decimal, true, DbType.Decimal, true, typeof(Decimal), true),	
		// Please note that this will prevent the ability to define a NUMERIC with a NetType of TdDecimal using legacy C# code
		// in the provider-only scenario. This is because TdType = TdValue will preclude setting this
		// to PrimaryMapping since we already have Decimal/Decimal set to be the primary type mapping to Decimal.
		new TeraFourWayTypeMapping(TeraType.Decimal, false, TdType.Decimal, false, DbType.Decimal, false, typeof(TdDecimal), true),

		/* FLOAT or DOUBLE */
		new TeraFourWayTypeMapping(TeraType.Double, true, TdType.Double, true, DbType.Double, true, typeof(double), true),

		/* SmallInt or Int16 */
		new TeraFourWayTypeMapping(TeraType.SmallInteger, true, TdType.SmallInt, true, DbType.Int16, true, typeof(short), true),
		new TeraFourWayTypeMapping(TeraType.SmallInteger, false, TdType.SmallInt, false, DbType.Byte, false, typeof(Byte), true),
		new TeraFourWayTypeMapping(TeraType.Byte, false, TdType.Byte, false, DbType.Byte, true, typeof(Byte[]), false),

		/* INTEGER or INT32 */
		new TeraFourWayTypeMapping(TeraType.Integer, true, TdType.Integer, true, DbType.Int32, true, typeof(int), true),

		/* ByteInt or SByte */
		new TeraFourWayTypeMapping(TeraType.ByteInteger, true, TdType.ByteInt, true, DbType.SByte, true, typeof(sbyte), true),

		/* Real or Single or Float*/
		new TeraFourWayTypeMapping(TeraType.Double, false, TdType.Double, false, DbType.Single, true, typeof(float), true),

		/* VARCHAR TYPE as a String*/
		new TeraFourWayTypeMapping(TeraType.VarChar, true, TdType.VarChar, true, DbType.String, true, typeof(string), false),
		new TeraFourWayTypeMapping(TeraType.VarChar, false, TdType.VarChar, false, DbType.String, false, typeof(DBNull), true),

		/* CHAR TYPE as a String*/
		new TeraFourWayTypeMapping(TeraType.Char, true, TdType.Char, true, DbType.StringFixedLength, true, typeof(string), false),

		/* TIME TYPE */
		new TeraFourWayTypeMapping(TeraType.Time, true, TdType.Time, true, DbType.Time, true, typeof(TimeSpan), true),
		// Please note that this will prevent the ability to define a TIME with a NetType of TdTime using legacy C# code
		// in the provider-only scenario. This is because TdType = TdValue will preclude setting this
		// to PrimaryMapping since we already have TIME/TimeSpan set to be the primary type mapping to Time.
		new TeraFourWayTypeMapping(TeraType.Time, false, TdType.Time, false, DbType.Time, false, typeof(TdTime), true),	
		
		/* Blob TYPE */
		new TeraFourWayTypeMapping(TeraType.Blob, true, TdType.Blob, true, DbType.Binary, false, typeof(Byte[]), false),

		/* Clob TYPE */
		new TeraFourWayTypeMapping(TeraType.Clob, true, TdType.Clob, true, DbType.String, false, typeof(char[]), false),

		/* Graphic TYPE */
		new TeraFourWayTypeMapping(TeraType.Graphic, true, TdType.Graphic, true, DbType.StringFixedLength, false, typeof(String), false),

		/* TimeWithZone TYPE 0x8C */
		new TeraFourWayTypeMapping(TeraType.TimeWithZone, true, TdType.TimeWithZone, true, DbType.String, false, typeof(TdTimeWithTimeZone), true),
		
		/* TimestampWithZone TYPE 0x8D */
		new TeraFourWayTypeMapping(TeraType.TimestampWithZone, true, TdType.TimestampWithZone, true, DbType.DateTimeOffset, true, typeof(DateTimeOffset), true),
		// Please note that this will prevent the ability to define a TIMESTAMPWITHTIMEZONE with a NetType of TdTimestampWithTimeZone using legacy C# code
		// in the provider-only scenario. This is because TdType = TdValue will preclude setting this
		// to PrimaryMapping since we already have TIMESTAMPWITHTIMEZONE/DateTimeOffset set to be the primary type mapping to TIMESTAMPWITHTIMEZONE.
		new TeraFourWayTypeMapping(TeraType.TimestampWithZone, false, TdType.TimestampWithZone, false, DbType.DateTimeOffset, false, typeof(TdTimestampWithTimeZone), true),	
		
		/* VarGraphic TYPE 0x8E */
		new TeraFourWayTypeMapping(TeraType.VarGraphic, true, TdType.VarGraphic, true, DbType.String, false, typeof(string), false),

		/* BlobDeferred TYPE 0x8F */
		new TeraFourWayTypeMapping(TeraType.BlobDeferred, true, TdType.Blob, false, DbType.Binary, false, typeof(Stream), true),

		/* ClobDeferred TYPE 0x90 */
		new TeraFourWayTypeMapping(TeraType.ClobDeferred, true, TdType.Clob, false, DbType.String, false, typeof(TextReader), true),

		/* BigInt or Int64, TeraType 0x058 */
		new TeraFourWayTypeMapping(TeraType.BigInt, true, TdType.BigInt, true, DbType.Int64, true, typeof(Int64), true),

		/* Period Date, TeraType 0x0a0 */
		new TeraFourWayTypeMapping(TeraType.PeriodDate, true, TdType.PeriodDate, true, DbType.String, false, typeof(TdPeriodDate), true),

		/* Period Time, TeraType 0x0a4 */
		new TeraFourWayTypeMapping(TeraType.PeriodTime, true, TdType.PeriodTime, true, DbType.String, false, typeof(TdPeriodTime), true),

		/* Period Time With Time Zone, TeraType 0x0a8 */
		new TeraFourWayTypeMapping(TeraType.PeriodTimeWithTimeZone, true, TdType.PeriodTimeWithTimeZone, true, DbType.String, false, typeof(TdPeriodTimeWithTimeZone), true),

		/* Period TimeStamp, TeraType 0x0ac */
		new TeraFourWayTypeMapping(TeraType.PeriodTimestamp, true, TdType.PeriodTimestamp, true, DbType.String, false, typeof(TdPeriodTimestamp), true),
		/* Period TimeStamp With Time Zone, TeraType 0x0b0 */
		new TeraFourWayTypeMapping(TeraType.PeriodTimestampWithTimeZone, true, TdType.PeriodTimestampWithTimeZone, true, DbType.String, false, typeof(TdPeriodTimestampWithTimeZone), true),

		#endregion

		/* Interval Day type 0x0E4 */
		new TeraFourWayTypeMapping(TeraType.IntervalDay, true, TdType.IntervalDay, true, DbType.Object, false, typeof(TdIntervalDay), true),

		/* Interval DayToHour type 0x0E8 */
		new TeraFourWayTypeMapping(TeraType.IntervalDayToHour, true, TdType.IntervalDayToHour, true, DbType.Object, false, typeof(TdIntervalDayToHour), true),

		/* Interval DayToMinute type 0x0EC */
		new TeraFourWayTypeMapping(TeraType.IntervalDayToMinute, true, TdType.IntervalDayToMinute, true, DbType.Object, false, typeof(TdIntervalDayToMinute), true),

		/* Interval DayToSecond type 0x0F0 */
		new TeraFourWayTypeMapping(TeraType.IntervalDayToSecond, true, TdType.IntervalDayToSecond, true, DbType.Object, false, typeof(TdIntervalDayToSecond), true),
		new TeraFourWayTypeMapping(TeraType.IntervalDayToSecond, false, TdType.IntervalDayToSecond, false, DbType.Object, false, typeof(TimeSpan), false),

		/* Interval Hour type 0x0F4 */
		new TeraFourWayTypeMapping(TeraType.IntervalHour, true, TdType.IntervalHour, true, DbType.Object, false, typeof(TdIntervalHour), true),

		/* Interval HourToMinute type 0x0F8 */
		new TeraFourWayTypeMapping(TeraType.IntervalHourToMinute, true, TdType.IntervalHourToMinute, true, DbType.Object, false, typeof(TdIntervalHourToMinute), true),

		/* Interval HourToSecond type 0x0FC */
		new TeraFourWayTypeMapping(TeraType.IntervalHourToSecond, true, TdType.IntervalHourToSecond, true, DbType.Object, false, typeof(TdIntervalHourToSecond), true),

		/* Interval Minute type 0x100 */
		new TeraFourWayTypeMapping(TeraType.IntervalMinute, true, TdType.IntervalMinute, true, DbType.Object, false, typeof(TdIntervalMinute), true),

		/* Interval MinuteToSecond type 0x104 */
		new TeraFourWayTypeMapping(TeraType.IntervalMinuteToSecond, true, TdType.IntervalMinuteToSecond, true, DbType.Object, false, typeof(TdIntervalMinuteToSecond), true),

		/* Interval Second type 0x108 */
		new TeraFourWayTypeMapping(TeraType.IntervalSecond, true, TdType.IntervalSecond, true, DbType.Object, false, typeof(TdIntervalSecond), true),

		/* Interval Year type 0x10C */
		new TeraFourWayTypeMapping(TeraType.IntervalYear, true, TdType.IntervalYear, true, DbType.StringFixedLength, false, typeof(TdIntervalYear), true),

		/* Interval YearToMonth type 0x110 */
		new TeraFourWayTypeMapping(TeraType.IntervalYearToMonth, true, TdType.IntervalYearToMonth, true, DbType.StringFixedLength, false, typeof(TdIntervalYearToMonth), true),

		/* Interval Month type 0x114 */
		new TeraFourWayTypeMapping(TeraType.IntervalMonth, true, TdType.IntervalMonth, true, DbType.StringFixedLength, false, typeof(TdIntervalMonth), true),

		/* Teradata AnyType type: Returns as unspecified value, intended for use on Stored Procedure parameters */
		new TeraFourWayTypeMapping(TeraType.Td_AnyType, true, TdType.AnyType, true, DbType.Object, true, typeof(object), false),

		/* Number type */
		new TeraFourWayTypeMapping(TeraType.Number, true, TdType.Number, true, DbType.Double, false, typeof(TdNumber), false),

		/* Xml TYPE */
		new TeraFourWayTypeMapping(TeraType.Xml, true, TdType.Xml, true, DbType.Xml, true, typeof(XmlReader), true),
		
		/* XmlDeferred TYPE */
		new TeraFourWayTypeMapping(TeraType.XmlDeferred, true, TdType.Xml, false, DbType.String, false, typeof(TextReader), false),

        /* JSON TYPE */
        new TeraFourWayTypeMapping(TeraType.Json, true, TdType.Json, true, DbType.String, false, typeof(char[]), false),
	};
        #endregion Public Data Members
    }
}
