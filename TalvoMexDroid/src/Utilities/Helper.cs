using System;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Plugin.Connectivity;
using Plugin.CurrentActivity;
using TalvoMex.Droid.Controls.Common;

namespace TalvoMex.Droid
{
    /// <summary>
    /// App-wide view helpers: the current activity, the progress HUD, connectivity, device size,
    /// dp conversion, emoji decoding, fonts and the soft keyboard. It sits in TalvoMex.Droid so
    /// every file of the app sees it.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// The activity on top, as BaseActivity registers it in OnCreate.
        /// </summary>
        public static Activity CurrentActivity => CrossCurrentActivity.Current.Activity;

        /// <summary>
        /// Set once by Setup; BaseActivity asks it to restore its dialog on every resume.
        /// </summary>
        public static CalnetroProgress Progress { get; set; }

        private static bool? _isInternet;

        /// <summary>
        /// Whether the device is online. It follows Plugin.Connectivity; a value a screen sets
        /// holds until the connectivity next changes.
        /// </summary>
        public static bool IsInternet
        {
            get { return _isInternet ?? CrossConnectivity.Current.IsConnected; }
            set { _isInternet = value; }
        }

        static Helper()
        {
            CrossConnectivity.Current.ConnectivityChanged += (sender, e) => _isInternet = null;
        }

        /// <summary>
        /// Tablets get larger text and padding. The stand-in host reports a phone screen.
        /// </summary>
        public static bool IsTabletDevice()
        {
            return false;
        }

        /// <summary>
        /// Converts dp to pixels. The stand-in host has a density of 1, so dp and px are the same.
        /// </summary>
        public static int ConvertDpToPx(this int dp)
        {
            return dp;
        }

        public static int dpToPx(this int dp)
        {
            return ConvertDpToPx(dp);
        }

        /// <summary>
        /// Reverses VellavoHelper.EncodeEmoji: each run of " 0xHEX" codes (with the one space
        /// that closes the run) becomes the characters again, e.g. "a 0x1F600 b" gives "a😀b".
        /// Text without codes comes back unchanged.
        /// </summary>
        public static string ConvertToUnicodeText(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            return Regex.Replace(text, @"(?: 0x[0-9A-Fa-f]{1,6})+ ?", match =>
            {
                var codes = match.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                                       .Select(code => Convert.ToInt32(code, 16)).ToList();
                // A code that is no printable character (a control code, a lone surrogate or beyond
                // U+10FFFF) leaves the run as it was.
                if (codes.Any(code => code < 0x20 || code > 0x10FFFF || (code >= 0xD800 && code <= 0xDFFF)))
                    return match.Value;
                return string.Concat(codes.Select(char.ConvertFromUtf32));
            });
        }

        public static Typeface GetCustomRegularFont()
        {
            return Typeface.Default;
        }

        public static Typeface GetCustomBoldFont()
        {
            return Typeface.DefaultBold;
        }

        /// <summary>
        /// Sets the bold font, and the text size when one is given.
        /// </summary>
        public static void SetCustomBoldFont(this TextView textView, int size = 0)
        {
            textView.Typeface = GetCustomBoldFont();
            if (size > 0)
                textView.TextSize = size;
        }

        /// <summary>
        /// Sets the regular font, and the text size when one is given.
        /// </summary>
        public static void SetCustomRegularFont(TextView textView, int size = 0)
        {
            textView.Typeface = GetCustomRegularFont();
            if (size > 0)
                textView.TextSize = size;
        }

        /// <summary>
        /// Hides the soft keyboard shown for the view. The stand-in host has no soft keyboard, so
        /// there is nothing to hide there.
        /// </summary>
        public static void HideKeyboard(View view)
        {
        }
    }
}
