/*
 * Exercises the Teradata interval value types by calling their constructors, parsers, operators
 * and casts and checking the results against each other and against the sibling interval types.
 * Each test builds values, round-trips them through ToString and Parse, or drives them into
 * overflow, format, divide-by-zero and Null cases. The tests share no state. The XML test sends
 * arrays through XmlSerializer with the RoundTrip helper, which bounds the read with a timeout so
 * a reader that never advances fails the test instead of hanging it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Teradata.Client.Provider;
using Xunit;

namespace Security.Tests.Values
{
    /// <summary>
    /// The interval types Year, YearToMonth, Day, DayToHour and Second, checked against the rules
    /// their siblings (Month, Hour, HourToMinute, MinuteToSecond) follow: text forms, ordering,
    /// conversions, arithmetic, XML serialization and the error paths.
    /// </summary>
    public class IntervalTests
    {
        [Fact]
        public void YearMonth_ParseFormatLikeMonth()
        {
            // Same text layout as the sibling: sign column plus Precision digits.
            Assert.Equal(new TdIntervalMonth(-7, 2).ToString(), new TdIntervalYear(-7, 2).ToString());
            // The plain form is a sign column followed by Precision digits, so precision 2 gives
            // three characters: " -7".
            Assert.Equal(" -7", new TdIntervalYear(-7, 2).ToString());
            Assert.Equal("INTERVAL -'12' YEAR", new TdIntervalYear(-12).ToString("L"));
            // Both fields carry the sign and the month field is always two digits, so -7 years -3
            // months prints as " -7-03".
            Assert.Equal(" -7-03", new TdIntervalYearToMonth(-7, -3, 2).ToString());
            Assert.Equal("INTERVAL '12-03' YEAR TO MONTH", new TdIntervalYearToMonth(12, 3).ToString("L"));

            TdIntervalYear y = TdIntervalYear.Parse("INTERVAL -'125' YEAR");
            // The precision comes from the digit count of the literal: '125' has three digits, so
            // Precision is 3.
            Assert.Equal((-125, (byte)3), (y.Years, y.Precision));
            // Leading blanks count toward the width: "   42" is five characters, one sign column
            // plus four digits, so Precision is 4.
            Assert.Equal(new TdIntervalYear(42, 4), TdIntervalYear.Parse("   42"));
            Assert.Equal(4, TdIntervalYear.Parse("   42").Precision);
            TdIntervalYearToMonth ym = TdIntervalYearToMonth.Parse("INTERVAL '12-03' YEAR TO MONTH");
            // TotalMonths is 12 years times 12 plus 3, which is 147.
            Assert.Equal((12, 3, 147), (ym.Years, ym.Months, ym.TotalMonths));
            Assert.Equal(new TdIntervalYearToMonth(-5, -11), TdIntervalYearToMonth.Parse("-5-11"));
            // Round trip of every form.
            foreach (var v in new[] { new TdIntervalYearToMonth(-9999, -11, 4), new TdIntervalYearToMonth(0, 1) })
            {
                Assert.Equal(v, TdIntervalYearToMonth.Parse(v.ToString()));
                Assert.Equal(v, TdIntervalYearToMonth.Parse(v.ToString("L")));
            }
            // Parsing the word null, in any letter case, yields the Null value rather than
            // throwing.
            Assert.True(TdIntervalYear.Parse("null").IsNull);
        }

        [Fact]
        public void YearMonth_CompareConvertCompute()
        {
            Assert.True(new TdIntervalYear(2) > new TdIntervalYear(-3));
            Assert.True(new TdIntervalYear(1) == new TdIntervalYear(1, 4));
            // Null orders below every value, including MinValue.
            Assert.Equal(-1, TdIntervalYear.Null.CompareTo(TdIntervalYear.MinValue));
            Assert.True(new TdIntervalYearToMonth(1, 0) > new TdIntervalYearToMonth(0, 11));
            // Compare looks only at the value, so a precision of 2 or 4 makes no difference.
            Assert.Equal(0, TdIntervalYearToMonth.Compare(new TdIntervalYearToMonth(1, 2), new TdIntervalYearToMonth(1, 2, 4)));

            // Conversions: year -> month, year -> year-to-month, month -> year, int.
            Assert.Equal(new TdIntervalMonth(36), (TdIntervalMonth)new TdIntervalYear(3));
            // Widening from year to year-to-month is implicit and fills the month field with zero.
            TdIntervalYearToMonth widened = new TdIntervalYear(3);
            Assert.Equal((3, 0), (widened.Years, widened.Months));
            // Narrowing truncates: 29 months is 2 years and 5 months, and the 5 months are
            // dropped.
            Assert.Equal(new TdIntervalYear(2), (TdIntervalYear)new TdIntervalMonth(29));
            Assert.Equal(-3, (int)new TdIntervalYear(-3));
            Assert.Equal(new TdIntervalYear(-8), (TdIntervalYear)(-8));

            // Arithmetic rules of TdIntervalMonth: result precision 4, division truncates.
            TdIntervalYear sum = new TdIntervalYear(3) + new TdIntervalYear(10);
            Assert.Equal((13, (byte)4), (sum.Years, sum.Precision));
            Assert.Equal(-7, (new TdIntervalYear(3) - 10).Years);
            // Division truncates toward zero: -7 / 2 is -3.5, which becomes -3, not -4.
            Assert.Equal(-3, (new TdIntervalYear(-7) / 2).Years);
            Assert.Equal(21, (3 * new TdIntervalYear(7)).Years);
            // The sum is 20 + 7 = 27 months, which normalizes to 2 years 3 months.
            TdIntervalYearToMonth t = new TdIntervalYearToMonth(1, 8) + new TdIntervalYearToMonth(0, 7);
            Assert.Equal((2, 3), (t.Years, t.Months));
            // 12 - 25 gives -13 months, so both fields come out negative: -1 year -1 month.
            t = new TdIntervalYearToMonth(1, 0) - new TdIntervalYearToMonth(2, 1);
            Assert.Equal((-1, -1), (t.Years, t.Months));
            // 17 months times 3 is 51 months, or 4 years 3 months.
            t = new TdIntervalYearToMonth(1, 5) * 3;
            Assert.Equal((4, 3), (t.Years, t.Months));
            // 17 months / 2 is 8.5 months, truncated to 8.
            t = new TdIntervalYearToMonth(1, 5) / 2;
            Assert.Equal((0, 8), (t.Years, t.Months));
        }

        [Fact]
        public void DayTime_ParseFormatLikeSiblings()
        {
            Assert.Equal(new TdIntervalHour(-7, 2).ToString(), new TdIntervalDay(-7, 2).ToString());
            Assert.Equal("INTERVAL -'12' DAY", new TdIntervalDay(-12).ToString("L"));
            // The day field takes the sign column and Precision digits, then a blank and a
            // two-digit hour.
            Assert.Equal("  5 07", new TdIntervalDayToHour(5, 7, 2).ToString());
            Assert.Equal("INTERVAL -'12 05' DAY TO HOUR", new TdIntervalDayToHour(-12, -5).ToString("L"));
            // The arguments are seconds, microseconds, precision and scale, so 250000 microseconds
            // at scale 2 prints as ".25".
            Assert.Equal("  7.25", new TdIntervalSecond(7, 250000, 2, 2).ToString());
            Assert.Equal("INTERVAL -'7.25' SECOND", new TdIntervalSecond(-7, -250000, 2, 2).ToString("L"));
            // At scale 0 the text has no decimal point.
            Assert.Equal("INTERVAL '7' SECOND", new TdIntervalSecond(7, 0, 1, 0).ToString("L"));

            Assert.Equal(new TdIntervalDay(125), TdIntervalDay.Parse("INTERVAL '125' DAY"));
            Assert.Equal(3, TdIntervalDay.Parse("INTERVAL '125' DAY").Precision);
            TdIntervalDayToHour dh = TdIntervalDayToHour.Parse("INTERVAL -'12 05' DAY TO HOUR");
            Assert.Equal((-12, -5), (dh.Days, dh.Hours));
            Assert.Equal(new TdIntervalDayToHour(12, 10), TdIntervalDayToHour.Parse(" 12 10"));
            TdIntervalSecond s = TdIntervalSecond.Parse("INTERVAL '12.345' SECOND");
            // Scale is the number of fraction digits in the text, and the fraction is stored as
            // microseconds: .345 becomes 345000.
            Assert.Equal((12, 345000, (byte)3), (s.Seconds, s.Microseconds, s.Scale));
            Assert.Equal(new TdIntervalSecond(-3, -500000), TdIntervalSecond.Parse("-3.5"));
            foreach (var v in new[] { new TdIntervalSecond(-9999, -999999, 4, 6), new TdIntervalSecond(0, 1) })
            {
                Assert.Equal(v, TdIntervalSecond.Parse(v.ToString()));
                Assert.Equal(v, TdIntervalSecond.Parse(v.ToString("L")));
            }
            // MinValue is included so the widest negative day field survives both text forms.
            foreach (var v in new[] { TdIntervalDayToHour.MinValue, new TdIntervalDayToHour(0, 1) })
            {
                Assert.Equal(v, TdIntervalDayToHour.Parse(v.ToString()));
                Assert.Equal(v, TdIntervalDayToHour.Parse(v.ToString("L")));
            }
            Assert.True(TdIntervalSecond.Parse("NULL").IsNull);
        }

        [Fact]
        public void DayTime_CompareConvertCompute()
        {
            Assert.True(new TdIntervalDay(1) > new TdIntervalDay(-1));
            // One day outranks 23 hours because the comparison uses the whole span, not the hour
            // field alone.
            Assert.True(new TdIntervalDayToHour(1, 0) > new TdIntervalDayToHour(0, 23));
            Assert.True(new TdIntervalSecond(1, 1) > new TdIntervalSecond(1, 0));
            // Equality ignores precision and scale.
            Assert.True(new TdIntervalSecond(1, 500000, 4, 6) == new TdIntervalSecond(1, 500000));
            Assert.Equal(-1, TdIntervalSecond.Null.CompareTo(TdIntervalSecond.MinValue));

            // TimeSpan in and out; fields finer than the type are dropped.
            TdIntervalDay d = new TdIntervalDay(new TimeSpan(1, 3, 45, 0));
            // The 3 hours 45 minutes are below the day unit and are dropped, so Value is exactly
            // one day.
            Assert.Equal((1, TimeSpan.FromDays(1)), (d.Days, d.Value));
            // The cast keeps days and hours with their sign and drops the -30 minutes.
            TdIntervalDayToHour dh = (TdIntervalDayToHour)new TimeSpan(-2, -5, -30, 0);
            Assert.Equal((-2, -5), (dh.Days, dh.Hours));
            Assert.Equal(new TimeSpan(0, 0, 0, 2, 500), (TimeSpan)new TdIntervalSecond(2, 500000));
            // A TimeSpan of 5 ticks is 500 nanoseconds, which is less than one microsecond, so
            // nothing is kept.
            Assert.Equal(0, new TdIntervalSecond(new TimeSpan(5)).Microseconds); // below a microsecond
            Assert.Equal(9, (int)new TdIntervalDay(9));
            // Widening to the wider sibling types keeps the value.
            TdIntervalDayToSecond ds = new TdIntervalDayToHour(2, 3);
            Assert.Equal(new TimeSpan(2, 3, 0, 0), ds.Value);
            TdIntervalDayToHour fromDay = new TdIntervalDay(4);
            Assert.Equal((4, 0), (fromDay.Days, fromDay.Hours));
            // 125 seconds widens to 2 minutes 5 seconds.
            TdIntervalMinuteToSecond ms = new TdIntervalSecond(125, 5);
            Assert.Equal((2, 5), (ms.Minutes, ms.Seconds));
            Assert.Equal(1, ((TdIntervalMinuteToSecond)TdIntervalSecond.Parse("61.0")).Scale); // keeps the scale
            Assert.Equal(1, ((TdIntervalDayToSecond)(TdIntervalHourToSecond)TdIntervalMinuteToSecond.Parse("1:01.0")).Scale);
            // A Null widens to the wider type's Null, as the year-month types convert; its Scale, which refuses a Null, is not read.
            Assert.True(((TdIntervalMinuteToSecond)TdIntervalSecond.Null).IsNull);
            Assert.True(((TdIntervalHourToSecond)TdIntervalSecond.Null).IsNull);
            Assert.True(((TdIntervalDayToSecond)TdIntervalSecond.Null).IsNull);
            Assert.True(((TdIntervalHourToSecond)TdIntervalMinuteToSecond.Null).IsNull);
            Assert.True(((TdIntervalDayToSecond)TdIntervalMinuteToSecond.Null).IsNull);
            Assert.True(((TdIntervalDayToSecond)TdIntervalHourToSecond.Null).IsNull);
            Assert.True(((TdIntervalDayToSecond)TdIntervalDayToMinute.Null).IsNull);
            Assert.True(((TdIntervalHourToMinute)TdIntervalMinute.Null).IsNull);

            // Day arithmetic follows the year rules, including truncating division: -7 / 2 gives
            // -3.
            Assert.Equal(13, (new TdIntervalDay(3) + new TdIntervalDay(10)).Days);
            Assert.Equal(-7, (new TdIntervalDay(3) - 10).Days);
            Assert.Equal(-3, (new TdIntervalDay(-7) / 2).Days);
            // 44 hours plus 5 hours is 49 hours, which becomes 2 days 1 hour.
            TdIntervalDayToHour h = new TdIntervalDayToHour(1, 20) + new TdIntervalDayToHour(0, 5);
            Assert.Equal((2, 1), (h.Days, h.Hours));
            // 25 hours / 2 is 12.5 hours, truncated to 12.
            h = new TdIntervalDayToHour(1, 1) / 2;
            Assert.Equal((0, 12), (h.Days, h.Hours));
            TdIntervalSecond sec = new TdIntervalSecond(1, 750000) * 3;
            // 1.75 s times 3 is 5.25 s.
            Assert.Equal((5, 250000), (sec.Seconds, sec.Microseconds));
            sec = new TdIntervalSecond(1, 0) - new TdIntervalSecond(2, 500000);
            // 1 - 2.5 is -1.5 s, and both fields carry the negative sign.
            Assert.Equal((-1, -500000), (sec.Seconds, sec.Microseconds));
            // Division keeps the scale: 10 / 4 is 2.5 at scale 1 and 2 at scale 0, as in MinuteToSecond.
            sec = new TdIntervalSecond(10, 0, 2, 1) / 4;
            Assert.Equal((2, 500000), (sec.Seconds, sec.Microseconds));
            Assert.Equal(0, (new TdIntervalSecond(10, 0) / 4).Microseconds);
        }

        [Fact]
        public void Errors_OverflowFormatDivideByZeroAndNull()
        {
            // Overflow: constructors, arithmetic, conversions, parse.
            Assert.Throws<OverflowException>(() => new TdIntervalYear(10000));
            Assert.Throws<OverflowException>(() => TdIntervalYear.MaxValue + 1);
            Assert.Throws<OverflowException>(() => TdIntervalYear.MaxValue * int.MaxValue);
            // 834 years is 10008 months, above the four-digit month limit of 9999; 833 years, 9996
            // months, would still fit.
            Assert.Throws<OverflowException>(() => (TdIntervalMonth)new TdIntervalYear(834));
            Assert.Throws<OverflowException>(() => TdIntervalYearToMonth.MaxValue + new TdIntervalYearToMonth(0, 1));
            // A month field of 12 is out of range; the months must stay below one year.
            Assert.Throws<OverflowException>(() => new TdIntervalYearToMonth(9999, 12));
            Assert.Throws<OverflowException>(() => TdIntervalYear.Parse("INTERVAL '10000' YEAR"));
            Assert.Throws<OverflowException>(() => new TdIntervalDay(10000));
            Assert.Throws<OverflowException>(() => TdIntervalDay.MinValue - 1);
            // An hour field of 24 is out of range, as months are for year-to-month.
            Assert.Throws<OverflowException>(() => new TdIntervalDayToHour(9999, 24));
            Assert.Throws<OverflowException>(() => TdIntervalDayToHour.MaxValue * 2);
            Assert.Throws<OverflowException>(() => new TdIntervalSecond(10000, 0));
            Assert.Throws<OverflowException>(() => TdIntervalSecond.MaxValue + new TdIntervalSecond(0, 1));
            Assert.Throws<OverflowException>(() => TdIntervalSecond.Parse("INTERVAL '10000.1' SECOND"));
            // Precision/scale arguments.
            Assert.Throws<ArgumentException>(() => new TdIntervalYear(123, 2));
            // A precision of 5 is refused, while 4 is accepted elsewhere in these tests.
            Assert.Throws<ArgumentOutOfRangeException>(() => new TdIntervalDay(1, 5));
            // A scale of 7 is refused; 6, microsecond resolution, is the finest accepted.
            Assert.Throws<ArgumentOutOfRangeException>(() => new TdIntervalSecond(1, 0, 1, 7));
            // Bad text and format specifiers.
            Assert.Throws<FormatException>(() => TdIntervalYear.Parse("INTERVAL '12' MONTH"));
            Assert.Throws<FormatException>(() => TdIntervalYearToMonth.Parse("12:03"));
            Assert.Throws<FormatException>(() => TdIntervalDay.Parse("-"));
            Assert.Throws<FormatException>(() => TdIntervalDayToHour.Parse("INTERVAL '1 2' DAY"));
            Assert.Throws<FormatException>(() => TdIntervalSecond.Parse("1.2.3"));
            Assert.Throws<FormatException>(() => new TdIntervalDay(1).ToString("X"));
            Assert.Throws<FormatException>(() => TdIntervalSecond.Null.ToString("X"));
            // A failed TryParse reports false and sets the out value to Null.
            Assert.False(TdIntervalYearToMonth.TryParse("abc", out var bad));
            Assert.True(bad.IsNull);
            Assert.Throws<ArgumentNullException>(() => TdIntervalSecond.Parse(null));
            // Divide by zero, except Null which stays Null.
            Assert.Throws<DivideByZeroException>(() => new TdIntervalYear(1) / 0);
            Assert.Throws<DivideByZeroException>(() => new TdIntervalYearToMonth(1, 1) / 0);
            Assert.Throws<DivideByZeroException>(() => new TdIntervalDay(1) / 0);
            Assert.Throws<DivideByZeroException>(() => new TdIntervalDayToHour(1, 1) / 0);
            Assert.Throws<DivideByZeroException>(() => new TdIntervalSecond(1, 0) / 0);
            // Null divided by zero stays Null instead of throwing.
            Assert.True((TdIntervalYear.Null / 0).IsNull);
            Assert.True((TdIntervalSecond.Null / 0).IsNull);
            // Null propagates and has no value.
            Assert.True((TdIntervalYearToMonth.Null + new TdIntervalYearToMonth(1, 1)).IsNull);
            Assert.True((new TdIntervalDayToHour(1, 1) - TdIntervalDayToHour.Null).IsNull);
            Assert.True((TdIntervalDay.Null * 3).IsNull);
            Assert.True(((TdIntervalMonth)TdIntervalYear.Null).IsNull);
            // Reading a field of Null throws TdException, as the siblings do.
            Assert.Throws<TdException>(() => TdIntervalHour.Null.Value);
            Assert.Throws<TdException>(() => TdIntervalMonth.Null.Months);
            Assert.Throws<TdException>(() => TdIntervalDay.Null.Value);
            Assert.Throws<TdException>(() => TdIntervalDayToHour.Null.Hours);
            Assert.Throws<TdException>(() => TdIntervalSecond.Null.Value);
            Assert.Throws<TdException>(() => TdIntervalYear.Null.Years);
            Assert.Throws<TdException>(() => TdIntervalYearToMonth.Null.TotalMonths);
            // Null still hashes, and TryParse refuses a width that leading blanks make too large.
            Assert.Equal(TdIntervalYear.Null.GetHashCode(), TdIntervalYear.Null.GetHashCode());
            // "  1234" is six characters, which implies a precision of 5, so TryParse returns
            // false even though 1234 would fit.
            Assert.False(TdIntervalMonth.TryParse("  1234", out _));
            Assert.False(TdIntervalDay.TryParse("  1234", out _));
        }

        [Fact]
        public void Xml_ArraysHoldingNullReadBack()
        {
            // ReadXml must move past a nil element, or the serializer reads it again for ever.
            RoundTrip(new[] { TdIntervalYear.Null, new TdIntervalYear(3) });
            RoundTrip(new[] { TdIntervalDayToSecond.Null, new TdIntervalDayToSecond(1, 2, 3, 4, 5) });
            RoundTrip(new[] { TdTimestamp.Null, new TdTimestamp(2024, 1, 2, 3, 4, 5) });
        }

        /// <summary>
        /// Serializes the array to text, then deserializes it on a worker task and compares the two
        /// by their ToString forms.
        /// </summary>
        private static void RoundTrip<T>(T[] values)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T[]));
            StringWriter text = new StringWriter();
            serializer.Serialize(text, values);
            // The read runs on a separate task so a reader that loops can be abandoned after the
            // wait.
            Task<T[]> read = Task.Run(() => (T[])serializer.Deserialize(new StringReader(text.ToString())));
            // Ten seconds is the limit; if it is passed, the test fails with the type name instead
            // of hanging.
            Assert.True(read.Wait(10000), typeof(T).Name + " did not read past its nil element");
            // Joining with "|" compares the element count, the order and each element's text in a
            // single assertion.
            Assert.Equal(string.Join("|", values), string.Join("|", read.Result));
        }
    }
}
