/*
 * Formats a bound value with the converter parameter used as its format string, so "N2" turns
 * 1234.5 into "1,234.50" in en-US. A null value or parameter passes through unchanged.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace TalvoMex.Droid.Converters
{
    public class StringFormatValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (parameter == null)
            {
                return value;
            }

            // The parameter is spliced into a composite format item, so braces inside it cause a
            // FormatException.
            return String.Format("{0:" + parameter.ToString() + "}", value);
        }
    }
}
