/*
 * Builds radio buttons and checkboxes in code, sized full width and to the height of their
 * content, ready to add to a LinearLayout or a RadioGroup.
 */
using Android.Content;
using Android.Widget;

namespace Calnetro.Droid.Controls
{
    public class ViewHelper
    {
        public static RadioButton CreateRadioButton(Context context, string text)
        {
            // These are LinearLayout parameters, so they suit a LinearLayout or RadioGroup parent;
            // the MatchParent width stretches the button across the row.
            var radioButton = new RadioButton(context) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
            radioButton.SetText(text, TextView.BufferType.Normal);

            return radioButton;
        }

        public static CheckBox CreateCheckbox(Context context, string text)
        {
            var checkbox = new CheckBox(context) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) };
            // BufferType.Normal stores the label as a plain buffer that is neither editable nor
            // spannable.
            checkbox.SetText(text, TextView.BufferType.Normal);

            return checkbox;
        }
    }
}
