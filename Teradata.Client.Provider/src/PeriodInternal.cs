/*
 * Defines what a date or time wrapper must offer to be a period bound: granule stepping, scale
 * adjustment, comparison, parsing, formatting, and null, min, max and until-changed flags. The
 * delegate builds PeriodInternals from begin and end bound strings.
 */
using System;


namespace Teradata.Client.Provider
{
    internal delegate PeriodInternals<T, V> CreatePeriodTypeMethod<T, V>(string beginBound, string endBound)
        where T : IDateAndTimeWrapper<T, V>, IDateAndTimeOperators, new();

    internal interface IDateAndTimeOperators
    {
        bool IsNull { get; }
        byte Scale { get; }
        bool IsMaxValue { get; }
        bool IsMinValue { get; }
        bool IsUntilChanged { get; }
        string ToString(string format, IFormatProvider provider);
        string ToStringXml();
    }

    internal interface IDateAndTimeWrapper<T, V>
    {
        V Value { get; }
        T Add(TimeSpan ts);
        T Subtract(TimeSpan ts);
        /// <summary>
        /// Subtracting a raw V yields a TimeSpan, while subtracting a TimeSpan yields another T.
        /// </summary>
        TimeSpan Subtract(V value);
        T MinusOneGranule();
        T AddOneGranule();
        int CompareTo(T value);
        T AdjustScale(byte scale);
        T Parse(string value, IFormatProvider provider);
        bool TryParse(string value, IFormatProvider provider, out T outValue);
    }
}
