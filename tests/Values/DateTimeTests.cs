using System;
using System.Globalization;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Values
{
    /// <summary>
    /// Date, time and timestamp with and without zone: text forms, ordering, conversions, interval
    /// arithmetic and the error paths.
    /// </summary>
    public class DateTimeTests
    {
        /// <summary>
        /// Invariant culture keeps parsing and formatting independent of the machine's settings.
        /// </summary>
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        [Fact]
        public void Date_ParseFormatCompareCompute()
        {
            TdDate d = TdDate.Parse("2024-02-28", Inv);
            Assert.Equal("2024-02-28", d.ToString());
            Assert.Equal("DATE'2024-02-28'", d.ToString("L"));
            Assert.Equal(d, TdDate.Parse("DATE'2024-02-28'", Inv));
            // The wire integer is (year - 1900) * 10000 + month * 100 + day.
            Assert.Equal(d, new TdDate(1240228));
            // 101 is 0 * 10000 + 1 * 100 + 1, which gives 1900-01-01. Likewise 1240228 is 124 *
            // 10000 + 2 * 100 + 28.
            Assert.Equal(new TdDate(1900, 1, 1), new TdDate(101));
            // -10000 + 1231 = -8769 stands for year -1 + 1900 = 1899, month 12, day 31.
            Assert.Equal(new TdDate(1899, 12, 31), new TdDate(-10000 + 1231));
            // 2024 is a leap year: one day on is Feb 29, two is Mar 1.
            Assert.Equal(new TdDate(2024, 2, 29), d + 1);
            Assert.Equal(new TdDate(2024, 3, 1), d + 2);
            Assert.Equal(new TdDate(2025, 2, 28), d + new TdIntervalYearToMonth(1, 0));
            Assert.Equal(new TdDate(2024, 4, 28), d.AddMonths(2));
            // Feb 29 plus a year falls back to Feb 28, since 2025 has no Feb 29. The two dates are
            // 365 days apart.
            Assert.Equal(new TdDate(2024, 2, 29).AddYears(1), new TdDate(2025, 2, 28));
            Assert.Equal(365, new TdDate(2025, 2, 28) - new TdDate(2024, 2, 29));
            Assert.True(d < new TdDate(2024, 2, 29));
            // Null sorts below every value, MinValue included.
            Assert.Equal(-1, TdDate.Null.CompareTo(TdDate.MinValue));
            Assert.Equal(new DateTime(2024, 2, 28), (DateTime)d);
            // The cast keeps the date and drops the time of day.
            Assert.Equal(d, (TdDate)new TdTimestamp(2024, 2, 28, 23, 59, 59));
            Assert.True(TdDate.Parse("null").IsNull);
            Assert.Throws<FormatException>(() => TdDate.Parse("2024-02-30", Inv));
            Assert.Throws<ArgumentOutOfRangeException>(() => new TdDate(2024, 13, 1));
            Assert.Throws<OverflowException>(() => TdDate.MaxValue + 1);
            Assert.Throws<FormatException>(() => d.ToString("Q"));
            Assert.False(TdDate.TryParse("x", out _));
            // TryParse reads what Parse reads: the 'L' literal and the word NULL.
            Assert.True(TdDate.TryParse(d.ToString("L", null), Inv, out TdDate r) && r == d);
            Assert.True(TdDate.TryParse(d.ToString("L", null), out r) && r == d);
            Assert.True(TdDate.TryParse("NULL", out r) && r.IsNull);
            Assert.True(TdDate.TryParse("null", Inv, out r) && r.IsNull);
        }

        [Fact]
        public void TimeAndTimestamp_ScaleFormatCompareCompute()
        {
            // The fraction is in microseconds and the last argument is the scale: 120000 µs shown
            // to 3 digits is ".120".
            TdTime t = new TdTime(13, 5, 9, 120000, 3);
            Assert.Equal("13:05:09.120", t.ToString());
            Assert.Equal(t, TdTime.Parse("13:05:09.120", Inv));
            Assert.Equal(3, TdTime.Parse("13:05:09.120", Inv).Scale);
            // Without a scale no fraction is printed.
            Assert.Equal("13:05:09", new TdTime(13, 5, 9).ToString());
            Assert.Equal(new TdTime(0, 5, 9, 120000, 3), t + TimeSpan.FromHours(11)); // wraps at midnight
            Assert.Equal(TimeSpan.FromMinutes(5), new TdTime(13, 10, 9, 120000, 3) - t);
            Assert.True(new TdTime(1, 0, 0) < t);
            Assert.Throws<ArgumentOutOfRangeException>(() => new TdTime(24, 0, 0));
            Assert.Throws<FormatException>(() => TdTime.Parse("25:00:00", Inv));

            TdTimestamp ts = new TdTimestamp(2024, 2, 28, 23, 30, 0, 500000, 2);
            Assert.Equal("2024-02-28 23:30:00.50", ts.ToString());
            Assert.Equal(ts, TdTimestamp.Parse("2024-02-28 23:30:00.50", Inv));
            Assert.Equal(2, TdTimestamp.Parse("2024-02-28 23:30:00.50", Inv).Scale);
            // The second argument is hours: 23:30 plus one hour moves to 00:30 on Feb 29.
            TdTimestamp next = ts + new TdIntervalDayToSecond(0, 1, 0, 0, 0);
            Assert.Equal((2024, 2, 29, 0, 30), (next.Year, next.Month, next.Day, next.Hour, next.Minute));
            Assert.Equal(new TdTimestamp(2025, 2, 28, 23, 30, 0, 500000, 2), (ts + new TdIntervalYearToMonth(0, 12)));
            // Month and year steps keep the scale, as a day-time step does.
            TdTimestamp zeros = TdTimestamp.Parse("2024-02-29 10:00:00.000000", Inv);
            Assert.Equal("2024-03-29 10:00:00.000000", (zeros + new TdIntervalYearToMonth(0, 1)).ToString());
            Assert.Equal(6, zeros.AddYears(1).Scale);
            Assert.Equal(TimeSpan.FromHours(1), next - ts);
            Assert.True(ts < next);
            // 500000 µs at scale 2 prints ".50" and converts to 500 ms.
            Assert.Equal(new DateTime(2024, 2, 28, 23, 30, 0, 500), (DateTime)ts);
            Assert.Equal(new TdTimestamp(2024, 2, 28), (TdTimestamp)new TdDate(2024, 2, 28));
            Assert.Throws<ArgumentOutOfRangeException>(() => new TdTimestamp(2024, 2, 30));
            Assert.Throws<FormatException>(() => TdTimestamp.Parse("2024-02-28 23:61:00", Inv));
            Assert.True(TdTimestamp.Null.CompareTo(TdTimestamp.MinValue) < 0);
        }

        [Fact]
        public void WithTimeZone_CompareInUtcAndConvertZones()
        {
            TimeSpan plus2 = TimeSpan.FromHours(2);
            TdTimeWithTimeZone tz = new TdTimeWithTimeZone(14, 0, 0, 0, 0, plus2);
            Assert.Equal("14:00:00+02:00", tz.ToString());
            Assert.Equal(tz, TdTimeWithTimeZone.Parse("14:00:00+02:00", Inv));
            TdTimeWithTimeZone utc = new TdTimeWithTimeZone(12, 0, 0, 0, 0, TimeSpan.Zero);
            // The same instant in other zones compares equal.
            Assert.Equal(0, tz.CompareTo(utc));
            // 14:00 at +02:00 is 12:00 UTC; at -05:00 it is 07:00.
            Assert.Equal(new TimeSpan(12, 0, 0), tz.ToUtcTime());
            TdTimeWithTimeZone ny = tz.ToTimeZone(TimeSpan.FromHours(-5));
            Assert.Equal((7, TimeSpan.FromHours(-5)), (ny.Hour, ny.UtcOffset));
            Assert.Equal(new TdTime(12, 0, 0), (TdTime)tz); // the UTC time

            TdTimestampWithTimeZone tsz = new TdTimestampWithTimeZone(2024, 1, 1, 1, 30, 0, 0, 0, plus2);
            Assert.Equal("2024-01-01 01:30:00+02:00", tsz.ToString());
            Assert.Equal(tsz, TdTimestampWithTimeZone.Parse("2024-01-01 01:30:00+02:00", Inv));
            // 01:30 at +02:00 on Jan 1 is 23:30 UTC on the day before, across a year boundary.
            TdTimestampWithTimeZone utcStamp = new TdTimestampWithTimeZone(2023, 12, 31, 23, 30, 0, 0, 0, TimeSpan.Zero);
            Assert.Equal(0, tsz.CompareTo(utcStamp));
            Assert.Equal(tsz, new TdTimestampWithTimeZone(new DateTimeOffset(2024, 1, 1, 1, 30, 0, plus2), 0));
            // The date cast keeps the local date, 2024-01-01, not the UTC date, 2023-12-31,
            // whereas the TdTime cast above yields the UTC time.
            Assert.Equal(new TdDate(2024, 1, 1), (TdDate)tsz);
            Assert.Equal(new TdTimeWithTimeZone(1, 30, 0, 0, 0, plus2), (TdTimeWithTimeZone)tsz);
            Assert.Equal(TimeSpan.Zero, tsz - utcStamp);
            Assert.Equal(3, (TdTimestampWithTimeZone.Parse("2024-01-01 01:30:00.000+02:00", Inv) + new TdIntervalYearToMonth(0, 1)).Scale);

            // An offset of 15 hours is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => new TdTimeWithTimeZone(1, 0, 0, 0, 0, TimeSpan.FromHours(15)));
            // The offset needs hours and minutes; "+2" alone is refused.
            Assert.Throws<FormatException>(() => TdTimestampWithTimeZone.Parse("2024-01-01 01:30:00+2", Inv));
            Assert.True(TdTimeWithTimeZone.Parse("NULL").IsNull);
        }
    }
}
