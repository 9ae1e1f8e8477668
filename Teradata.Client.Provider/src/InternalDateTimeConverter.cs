using System;
using System.ComponentModel;
using System.Globalization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Type converter of the date query band values of <see cref="TdQueryBand"/> (Deadline,
    /// JobDeadline, StartTime). Those properties hold <see cref="DateTimeOffset.MinValue"/> when
    /// the value is not set, and assigning MinValue removes the entry. The converter shows that
    /// default as an empty string and turns an empty string back into MinValue, so a value can be
    /// cleared in a property grid. Other values convert as <see cref="DateTimeOffsetConverter"/>
    /// does.
    /// </summary>
    internal class InternalDateTimeConverter : DateTimeOffsetConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null && text.Trim().Length == 0)
            {
                return DateTimeOffset.MinValue;
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is DateTimeOffset && (DateTimeOffset)value == DateTimeOffset.MinValue)
            {
                return string.Empty;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
