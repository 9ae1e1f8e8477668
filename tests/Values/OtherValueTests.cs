/*
 * Exercises three value families with xUnit assertions: NUMBER parsing, arithmetic and casts, date
 * and timestamp periods with their set operations, and the query band dictionary. The number tests
 * pass the invariant culture so the decimal separator does not depend on the machine. The period
 * test builds one set of dates and periods and checks every relation between them. The query band
 * test mutates a single band step by step, so each later assertion depends on the keys set or
 * removed before it.
 */
using System;
using System.Globalization;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Values
{
    /// <summary>
    /// The value families that are not date/time: NUMBER, periods and the query band.
    /// </summary>
    public class OtherValueTests
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        [Fact]
        public void Number_ParseFormatCompareConvertCompute()
        {
            // Trailing zeros are not kept, so "-1234.5000" prints as "-1234.5".
            TdNumber n = TdNumber.Parse("-1234.5000", Inv);
            Assert.Equal("-1234.5", n.ToString(Inv));
            // Exponent notation parses to the same value: -1.2345 times 10 cubed is -1234.5.
            Assert.Equal(n, TdNumber.Parse("-1.2345E3", Inv));
            Assert.True(TdNumber.Parse("1.5", Inv) == TdNumber.Parse("1.50", Inv));
            Assert.True(TdNumber.Parse("-2", Inv) < TdNumber.Parse("-1.99", Inv));
            Assert.True(TdNumber.Null.CompareTo(TdNumber.MinValue) < 0);
            // Division does not stop at decimal's 28 digits; it fills the full fraction width of
            // the type.
            Assert.Equal("0.3333333333333333333333333333333333333333", (new TdNumber(1) / new TdNumber(3)).ToString(Inv));
            Assert.Equal("3.375", (TdNumber.Parse("1.5", Inv) * TdNumber.Parse("2.25", Inv)).ToString(Inv));
            // Forty nines plus one carries through every digit into 1e40 without losing precision.
            Assert.Equal(TdNumber.Parse("1e40", Inv), TdNumber.Parse(new string('9', 40), Inv) + 1);
            Assert.Equal(-1234.5, (double)n);
            Assert.Equal(0.3, (double)TdNumber.Parse("0.3", Inv));
            Assert.Equal(-1234.5m, (decimal)n);
            // The conversion to int truncates: -1234.5 becomes -1234.
            Assert.Equal(-1234, (int)n);
            Assert.Equal(new TdDecimal(-1234.5m), (TdDecimal)n);
            Assert.Equal("1E+100", TdNumber.Parse("1e100", Inv).ToString("E0", Inv));
            Assert.Throws<DivideByZeroException>(() => new TdNumber(1) / new TdNumber(0));
            // 3000000000 is above int.MaxValue, so the cast throws instead of wrapping.
            Assert.Throws<OverflowException>(() => (int)TdNumber.Parse("3000000000", Inv));
            // 1e200 is outside the range of NUMBER, so Parse itself throws.
            Assert.Throws<OverflowException>(() => TdNumber.Parse("1e200", Inv));
            Assert.Throws<FormatException>(() => TdNumber.Parse("1..2", Inv));
            Assert.True((TdNumber.Null + 1).IsNull);
        }

        [Fact]
        public void Period_HalfOpenBoundsAndRelations()
        {
            TdDate d1 = new TdDate(2024, 1, 1), d5 = new TdDate(2024, 1, 5), d3 = new TdDate(2024, 1, 3), d8 = new TdDate(2024, 1, 8);
            TdPeriodDate p15 = new TdPeriodDate(d1, d5), p38 = new TdPeriodDate(d3, d8), p58 = new TdPeriodDate(d5, d8);
            // The plain form is both bounds in parentheses; "L" wraps it as a PERIOD literal.
            Assert.Equal("(2024-01-01, 2024-01-05)", p15.ToString());
            Assert.Equal("PERIOD'(2024-01-01, 2024-01-05)'", p15.ToString("L"));
            Assert.Equal(p15, TdPeriodDate.Parse("(2024-01-01, 2024-01-05)"));
            Assert.Equal(p15, TdPeriodDate.Parse(p15.ToString("L")));
            // The end bound is excluded, so Last is the day before the end, 2024-01-04.
            Assert.Equal(new TdDate(2024, 1, 4), p15.Last);
            // Begin included, end excluded.
            Assert.True(p15.Contains(d1));
            Assert.False(p15.Contains(d5));
            // p15 ends on the day p58 begins, so the two meet with no overlap.
            Assert.True(p15.Meets(p58) && p15.Precedes(p58) && p58.Succeeds(p15));
            // p38 begins on 2024-01-03, inside p15, so p15 does not precede it.
            Assert.False(p15.Precedes(p38));
            Assert.Equal(new TdPeriodDate(d3, d5), TdPeriodDate.Intersect(p15, p38));
            // Periods that only meet share no day, so the intersection is Null.
            Assert.True(TdPeriodDate.Intersect(p15, p58).IsNull);
            // Normalize joins the two periods that meet into one, from 2024-01-01 to 2024-01-08.
            Assert.Equal(new TdPeriodDate(d1, d8), TdPeriodDate.Normalize(p15, p58));
            // LeftDiff keeps the part of p15 before p38 begins; RightDiff keeps the part of p38
            // after p15 ends.
            Assert.Equal(new TdPeriodDate(d1, d3), TdPeriodDate.LeftDiff(p15, p38));
            Assert.Equal(new TdPeriodDate(d5, d8), TdPeriodDate.RightDiff(p15, p38));
            // The span runs from the begin to the excluded end: January 1 to January 5 is 4 days.
            Assert.Equal(TimeSpan.FromDays(4), p15.IntervalTimeSpan());
            // Adding an interval moves both bounds, here by one month.
            Assert.Equal(new TdPeriodDate(new TdDate(2024, 2, 1), new TdDate(2024, 2, 5)), p15 + new TdIntervalYearToMonth(0, 1));
            Assert.True(p15 < p38);
            TdPeriodTimestamp pts = TdPeriodTimestamp.Parse("(2024-01-01 10:00:00.50, 2024-01-01 12:00:00.50)");
            Assert.Equal("(2024-01-01 10:00:00.50, 2024-01-01 12:00:00.50)", pts.ToString());
            // 10:00:00.50 to 12:00:00.50 is exactly two hours; the fraction cancels.
            Assert.Equal(TimeSpan.FromHours(2), pts.IntervalTimeSpan());
            // A Null period with a zone converts to a Null date period, as one without a zone does.
            Assert.True(((TdPeriodDate)TdPeriodTimestampWithTimeZone.Null).IsNull);
            Assert.True(((TdPeriodDate)TdPeriodTimestampWithTimeZone.Parse("NULL")).IsNull);
            // An end before the begin is refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => new TdPeriodDate(d5, d1));
            // A Null bound is refused with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new TdPeriodDate(TdDate.Null, d1));
            Assert.Throws<FormatException>(() => TdPeriodDate.Parse("(2024-01-01; 2024-01-05)"));
            Assert.False(TdPeriodDate.TryParse("x", out _));
        }

        [Fact]
        public void QueryBand_ParseTypedKeysDefaultsAndText()
        {
            // Four pairs separated by semicolons; the blank inside "a b" stays part of the value.
            var qb = new TdQueryBand("action=load;MaxQueryTime=30;Deadline=2024-01-02T03:04:05.000000Z;team=a b;");
            Assert.Equal("load", qb.Action);
            // MaxQueryTime and Deadline are typed keys parsed to int and DateTimeOffset.
            Assert.Equal(30, qb.MaxQueryTime);
            Assert.Equal(new DateTimeOffset(2024, 1, 2, 3, 4, 5, TimeSpan.Zero), qb.Deadline);
            Assert.Equal("a b", qb["TEAM"]);
            Assert.Equal(4, qb.Count);
            // Keys are case-insensitive; Add refuses an existing key.
            Assert.True(qb.ContainsKey("Team"));
            Assert.Throws<ArgumentException>(() => qb.Add("ACTION", "x"));
            // Quotes in values pick the other quote kind so the text parses back.
            qb["note"] = "it's";
            Assert.Equal("it's", new TdQueryBand(qb.QueryBandString)["NOTE"]);
            // Setting a reserved key to its default, or any key to empty, removes it.
            qb.MaxQueryTime = -1;
            qb["team"] = "";
            Assert.False(qb.ContainsKey("MAXQUERYTIME") || qb.ContainsKey("team"));
            // A missing reserved key reads back its default, -1 for MaxQueryTime.
            Assert.Equal(-1, qb.MaxQueryTime);
            // ClientUser is never set here, so it reads as an empty string.
            Assert.Equal(string.Empty, qb.ClientUser);
            var copy = (TdQueryBand)qb.Clone();
            // The clone's text is compared without regard to letter case.
            Assert.Equal(qb.QueryBandString, copy.QueryBandString, ignoreCase: true);
            Assert.Equal(qb.Deadline, copy.Deadline);
            // A date in another offset is sent in UTC, so the copy names the same instant.
            qb.Deadline = new DateTimeOffset(2024, 1, 2, 5, 4, 5, TimeSpan.FromHours(2));
            Assert.Equal(qb.Deadline, ((TdQueryBand)qb.Clone()).Deadline);
            // An empty band clears the transaction band with the NONE keyword.
            Assert.Equal("SET QUERY_BAND = NONE FOR TRANSACTION;", new TdQueryBand().QueryBandTransactionStmt);
            qb.QueryBandString = "A=1;";
            // ToString returns the band text exactly as it was assigned.
            Assert.Equal("A=1;", qb.ToString());
            // A typed key whose value does not parse to its type is refused with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => new TdQueryBand("MaxQueryTime=soon;"));
            Assert.Throws<ArgumentException>(() => new TdQueryBand("StartTime=yesterday;"));
            Assert.Throws<ArgumentNullException>(() => qb.Add(null, "x"));
        }
    }
}
