/*
 * Extends IDataRecord with getters, each taking a column ordinal, that return Teradata provider
 * types such as period, LOB, TdDate, TdDecimal and TdNumber values, alongside DateTime,
 * DateTimeOffset and TimeSpan results.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.Data;

    /// <summary>
    ///      Wraps the IDataRecord IValue access
    /// </summary>
    internal interface ITdDataRecord : IDataRecord
    {
        DateTime GetDate(int ordinal);
        DateTimeOffset GetDateTimeOffset(int ordinal);
        TdBlob GetTdBlob(int ordinal);
        TdClob GetTdClob(int ordinal);
        TimeSpan GetTime(int ordinal);
        TimeSpan GetTimeSpan(int ordinal);
        /// <summary>
        /// IDataRecord.GetBytes copies into a caller buffer and returns a count; this overload
        /// takes only the ordinal and returns a byte array.
        /// </summary>
        Byte[] GetBytes(int ordinal);
        TdPeriodTimestamp GetTdPeriodTimestamp(int ordinal);
        TdPeriodDate GetTdPeriodDate(int ordinal);
        TdPeriodTime GetTdPeriodTime(int ordinal);
        TdPeriodTimeWithTimeZone GetTdPeriodTimeWithTimeZone(int ordinal);
        TdPeriodTimestampWithTimeZone GetTdPeriodTimestampWithTimeZone(int ordinal);
        TdDate GetTdDate(int ordinal);
        TdDecimal GetTdDecimal(int ordinal);
        TdTime GetTdTime(int ordinal);
        TdTimestamp GetTdTimestamp(int ordinal);
        TdTimestampWithTimeZone GetTdTimestampWithTimeZone(int ordinal);
        TdTimeWithTimeZone GetTdTimeWithTimeZone(int ordinal);
        TdNumber GetTdNumber(int ordinal);
    }
}
