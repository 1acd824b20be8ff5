/*
 * Static factories that build radio buttons, check boxes and text views in code with shared
 * styling. Each view gets the custom regular typeface and a text size of 18 on tablets or 14
 * otherwise. Each returns a new view that has not been added to a parent, and its layout params
 * are LinearLayout params. The two radio-button variants differ only in orientation: the vertical
 * one fills the width with a bottom margin, and the horizontal one wraps its content with a right
 * margin.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;

namespace TalvoMex.Droid.Utilities
{
    public class LmsViewHelper
    {
        public static RadioButton CreateRadioButton(Context context, string text)
        {
            // These margins are raw pixel values (10 or 5). CreateCheckBox converts its margins
            // from dp to px, so the radio spacing looks smaller on dense screens.
            var radioButton = new RadioButton(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                        LinearLayout.LayoutParams.WrapContent)
                { BottomMargin = Helper.IsTabletDevice() ? 10 : 5 },
                TextSize = Helper.IsTabletDevice() ? 18 : 14,
                Typeface = Helper.GetCustomRegularFont(),
            };
            radioButton.SetText(text, TextView.BufferType.Normal);
            // The tint is applied only when the SDK level is above 21; otherwise the platform's
            // default button colour stays.
            if ((int)Build.VERSION.SdkInt > 21)
                radioButton.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor("#4A66E3"));
            return radioButton;
        }

        public static RadioButton CreateRadioButtonHorizontal(Context context, string text)
        {
            var radioButton = new RadioButton(context)
            {
                LayoutParameters =
                    new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent)
                        { RightMargin = Helper.IsTabletDevice() ? 20 : 10 },
                TextSize = Helper.IsTabletDevice() ? 18 : 14,
                Typeface = Helper.GetCustomRegularFont()
            };
            radioButton.SetText(text, TextView.BufferType.Normal);
            if ((int)Build.VERSION.SdkInt > 21)
                radioButton.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor("#4A66E3"));
            return radioButton;
        }

        public static CheckBox CreateCheckBox(Context context, string text)
        {
            var checkBox = new CheckBox(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent)
                { BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5) },
                TextSize = Helper.IsTabletDevice() ? 18 : 14,
                Typeface = Helper.GetCustomRegularFont(),
            };
            checkBox.SetText(text, TextView.BufferType.Normal);
            // Unlike the radio buttons, the check-box tint comes from the colorPrimary resource
            // and is set without an API-level check.
            checkBox.ButtonTintList = ContextCompat.GetColorStateList(context, Resource.Color.colorPrimary);
            // Top gravity places the content at the top of the view instead of centring it
            // vertically, which matters when the label wraps onto several lines.
            checkBox.Gravity = GravityFlags.Top;
            checkBox.SetPadding(Helper.ConvertDpToPx(5), Helper.ConvertDpToPx(5), 0, 0);
            return checkBox;
        }

        /// <summary>
        /// Same font and size rules as the other factories, but with no margins.
        /// </summary>
        public static TextView CreateTextView(Context context, string text)
        {
            var textView = new TextView(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent),
                Text = text,
                TextSize = Helper.IsTabletDevice() ? 18 : 14,
                Typeface = Helper.GetCustomRegularFont()
            };

            return textView;
        }

    }
}
