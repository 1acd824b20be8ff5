/*
 * Formats a bound DateTime with the standard "d" pattern, the short date of the culture MvvmCross
 * passes in, and drops the time.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace TalvoMex.Droid.Converters
{
    public class DateTimeToStringValueConverter : MvxValueConverter<DateTime, string>
    {
        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            return value.ToString("d", cultureInfo);
        }
    }
}
