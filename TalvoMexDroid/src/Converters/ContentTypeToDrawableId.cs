/*
 * MvvmCross value converter from a bound string to a drawable resource id; as written it returns 0
 * for any input.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace TalvoMex.Droid.Converters
{
    public class ContentTypeToDrawableId : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var contentType = (string)value;

            return 0;
        }
    }
}
