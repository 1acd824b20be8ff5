// Stand-in for Android.Text (InputTypes, TextChangedEventArgs), Android.Text.Format.DateFormat,
// Android.Text.Method.ScrollingMovementMethod, and the imported-but-unused Android.Text.Style.
using System;
using System.Globalization;
using Android.Content;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        NumberVariationNormal = 0,
        NumberVariationPassword = 16,
        NumberFlagDecimal = 8192,
        TextVariationEmailAddress = 32,
        TextVariationPassword = 128,
        TextVariationFilter = 176,
        TextFlagMultiLine = 131072,
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public string Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
}

namespace Android.Text.Format
{
    public static class DateFormat
    {
        /// <summary>
        /// Is24HourFormat ignores the context and only checks whether the current .NET culture's
        /// short time pattern contains an H; Android reads the device's 24-hour clock setting.
        /// </summary>
        public static bool Is24HourFormat(Context context) =>
            CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("H");
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod
    {
    }

    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static ScrollingMovementMethod Instance { get; } = new ScrollingMovementMethod();
    }
}

namespace Android.Text.Style
{
    /// <summary>Placeholder: the app imports this namespace but uses nothing from it.</summary>
    public static class NamespacePlaceholder
    {
    }
}
