/*
 * Shows a guide entry as a centered bold label above a thin gray separator line, and hides itself
 * when the question is not visible. It extends LinearLayout directly, so it has none of the
 * FormBaseControl frame, incomplete marker or Update. The label and visibility are set once from
 * the question in the constructor.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Droid.Utilities;

namespace TalvoMex.Droid.Controls
{
    public class ISGuideControl : LinearLayout
    {
        private QuestionDto _question;
        private TextView Label;
        private View _viewSeparator;
        private bool _isReview;

        public ISGuideControl(Context context, QuestionDto question, bool isReview = false) : base(context)
        {
            _isReview = isReview;
            _question = question;

            Orientation = Android.Widget.Orientation.Vertical;
            LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { BottomMargin = Helper.ConvertDpToPx(10) };
            Focusable = true;
            FocusableInTouchMode = true;

            Label = new TextView(context);
            Label.TextSize = Helper.IsTabletDevice() ? 18 : 14;
            Label.SetTextColor(Android.Graphics.Color.Black);
            Label.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { BottomMargin = Helper.ConvertDpToPx(3) };
            Label.Gravity = GravityFlags.CenterHorizontal;
            Helper.SetCustomBoldFont(Label, 6);

            AddView(Label);

            _viewSeparator = new View(context);
            // A 1dp-high line inset 5dp on each side.
            _viewSeparator.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, Helper.ConvertDpToPx(1)) { LeftMargin = Helper.ConvertDpToPx(5), RightMargin = Helper.ConvertDpToPx(5) };
            _viewSeparator.SetBackgroundColor(Resources.GetColor(Resource.Color.gray));
            AddView(_viewSeparator);

            PopulateControl();
        }

        private void PopulateControl()
        {
            // Label text goes through the same Helper.ConvertToUnicodeText conversion that
            // FormBaseControl uses for question labels.
            Label.Text = Helper.ConvertToUnicodeText(_question.Label);
            Visibility = _question.IsVisible ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
