/*
 * Turns a timestamp into an English relative phrase for MvvmCross bindings. The value is moved to
 * local time and subtracted from the current local time. The first band the span fits into picks
 * the wording: 60 seconds, 60 minutes, 24 hours, 30 days, 365 days, or beyond.
 */
using System;
using System.Globalization;
using TalvoMex.Core.ViewModels.Common;
using MvvmCross.Platform.Converters;

namespace TalvoMex.Droid.Converters
{
    public class CreatedDateToStringValueConverter : MvxValueConverter<DateTime, string>
    {

        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            var timeStr = string.Empty;
            // ToLocalTime treats a value of Unspecified kind as UTC and leaves a Local one
            // unchanged.
            var localTime = value.ToLocalTime();

            TimeSpan span = DateTime.Now.Subtract(localTime);
            // A time in the future gives a negative span, which also passes this test.
            if (span <= TimeSpan.FromSeconds(60))
                timeStr = string.Format("{0} seconds ago", span.Seconds);

            else if (span <= TimeSpan.FromMinutes(60)) {
                timeStr = span.Minutes > 1 ? string.Format("about {0} minutes ago", span.Minutes) : "about a minute ago";
            }
            else if (span <= TimeSpan.FromHours(24))
            {
                timeStr = span.Hours > 1 ? string.Format("about {0} hours ago", span.Hours) : "about an hour ago";
            }
            else if (span <= TimeSpan.FromDays(30))
            {
                timeStr = span.Days > 1 ? string.Format("about {0} days ago", span.Days) : "yesterday";
            }
            else if (span <= TimeSpan.FromDays(365))
            {
                // Months are counted as whole 30-day blocks, so 95 days gives 95 / 30 = 3, "about
                // 3 months ago".
                timeStr = span.Days > 30 ? string.Format("about {0} months ago", span.Days / 30) : "about a month ago";
            }
            else
            {
                // Years are counted as whole 365-day blocks, so 800 days gives "about 2 years
                // ago".
                timeStr = span.Days > 365 ? string.Format("about {0} years ago", span.Days / 365) : "about a year ago";
            }

            return timeStr;
        }
    }
}
