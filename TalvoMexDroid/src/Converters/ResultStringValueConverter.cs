/*
 * Renders a double as a two-decimal percentage in invariant culture without scaling, so 87.5
 * becomes "87.50 %" and 0.5 becomes "0.50 %".
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace TalvoMex.Droid.Converters
{
    public class ResultStringValueConverter : MvxValueConverter<double,string>
    {
        protected override string Convert(double value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            return String.Format(CultureInfo.InvariantCulture,"{0:###0.00} %", value);
        }
    }
}
