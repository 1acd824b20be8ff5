using Android.Content;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using Android.Support.V4.Content;
using TalvoMex.Droid.Utilities;

namespace TalvoMex.Droid.Controls
{
    /// <summary>
    /// Shows a question label in bold primary colour after a leading dash marker, laid out side by
    /// side in one horizontal row.
    /// </summary>
    class RHSSeriousProblemControl:LinearLayout
    {
        TextView _txt;
        TextView _txtQuestion;

        public RHSSeriousProblemControl(Context context, QuestionDto question) : base(context)
        {
            // WrapContent lets the dash take only its own width, so the label gets the rest of the
            // row.
            _txt = new TextView(context) { LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent) { MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(8) : Helper.ConvertDpToPx(5) } };
            _txt.Text = "-";
            _txt.Typeface = Helper.GetCustomBoldFont();
            _txt.SetTextColor(ContextCompat.GetColorStateList(context, Droid.Resource.Color.primary));

            // MatchParent with Weight 1 lets the label fill the remaining width and wrap its text
            // instead of pushing the dash out of the row.
            _txtQuestion = new TextView(context) { LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) { MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(8) : Helper.ConvertDpToPx(5), BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(8) : Helper.ConvertDpToPx(5), Weight = 1 } };
            _txtQuestion.Text = question.Label;
            _txtQuestion.Typeface = Helper.GetCustomBoldFont();
            _txtQuestion.SetTextColor(ContextCompat.GetColorStateList(context, Droid.Resource.Color.primary));

            this.AddView(_txt);
            this.AddView(_txtQuestion);
            this.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            this.Orientation = Orientation.Horizontal;
        }
    }
}
