/*
 * Serves as the base for the form's question controls. It builds a horizontal row holding a
 * vertical content column, with the question label on top and an inner container for answer
 * widgets, and keeps the QuestionDto being shown. Subclasses add their widgets to _llContent or
 * _llInternalControls and call PopulateControl themselves, since the constructor only builds the
 * layout. PopulateControl applies the shared parts of the question: visibility, label, an
 * incomplete marker and indentation. Update only swaps Question, so overriding classes repopulate
 * after calling it.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Droid.Utilities;
using MvvmCross.Localization;
using System;
using CalnetroConstants = Calnetro.Core.Constants;

namespace TalvoMex.Droid.Controls
{
    public class FormBaseControl : AssessmentControl
    {
        public QuestionDto Question { get; set; }

        public TextView _txtQuestion;
        public LinearLayout _llQuestion;
        public LinearLayout _llContent;
        public LinearLayout _llInternalControls;
        public LinearLayout _llIncomplete;
        public ImageView _ivFlag;
        public Context _context;

        public bool IsReview;

        /// <summary>
        /// Builds a new language binder on each access, reading text from the general namespace and
        /// resource file named in the Calnetro constants.
        /// </summary>
        public IMvxLanguageBinder TextSource => new MvxLanguageBinder(CalnetroConstants.Instance.GeneralNamespace, CalnetroConstants.Instance.ResourceFileName);

        public FormBaseControl(Context context, QuestionDto question, bool isReview = false) : base(context)
        {
            Question = question;
            IsReview = isReview;
            _context = context;

            Orientation = Android.Widget.Orientation.Horizontal;
            // Default margins of 10dp; PopulateControl replaces these to match the question's
            // indentation.
            LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Left, BottomMargin = Helper.ConvertDpToPx(10), RightMargin = Helper.ConvertDpToPx(10), LeftMargin = Helper.ConvertDpToPx(10) };
            Focusable = true;
            FocusableInTouchMode = true;

            _llContent = new LinearLayout(context);
            _llContent.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            _llContent.Orientation = Android.Widget.Orientation.Vertical;
            AddView(_llContent);

            _llQuestion = new LinearLayout(context);
            _llQuestion.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            _llQuestion.Orientation = Android.Widget.Orientation.Horizontal;

            _txtQuestion = new TextView(context);
            _txtQuestion.TextSize = Helper.IsTabletDevice() ? 20 : 16;
            _txtQuestion.SetTextColor(Resources.GetColor(Resource.Color.black));
            _txtQuestion.Typeface = Helper.GetCustomRegularFont();
            // Weight 1 lets the label take the remaining width of the question row.
            _txtQuestion.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { MarginStart = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5), BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10), Weight = 1 };
            _llQuestion.AddView(_txtQuestion);

            _llContent.AddView(_llQuestion);

            _llInternalControls = new LinearLayout(context);
            _llInternalControls.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            _llInternalControls.Orientation = Android.Widget.Orientation.Vertical;
            _llContent.AddView(_llInternalControls);

            // Created once and reused; PopulateControl adds or removes this same instance as the
            // question's incomplete state changes.
            _llIncomplete = new NextIncompleteQuestionControl(context);
        }

        protected virtual void PopulateControl()
        {
            Visibility = Question.IsVisible ? ViewStates.Visible : ViewStates.Gone;
            _txtQuestion.Text = Helper.ConvertToUnicodeText(Question.Label);

            // The banner is appended after everything already in _llContent. AddView throws when
            // the view already has a parent, so repopulating an incomplete question ends in the
            // empty catch and the banner appears only once.
            if (Question.IsIncomplete)
            {
                SetBackgroundResource(Resource.Drawable.bg_border_red_no_radius);
                try
                {
                    _llContent.AddView(_llIncomplete);
                }
                catch (Exception)
                { }
            }
            else
            {
                SetBackgroundResource(Resource.Drawable.bg_border_gray_no_radius);
                try
                {
                    _llContent.RemoveView(_llIncomplete);
                }
                catch (Exception)
                { }
            }

            // Indented questions get a 50dp left margin instead of 10dp; the other margins match
            // the constructor's.
            if (Question.IsIndented)
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Left, BottomMargin = Helper.ConvertDpToPx(10), RightMargin = Helper.ConvertDpToPx(10), LeftMargin = Helper.ConvertDpToPx(50) };
            else
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Gravity = GravityFlags.Left, BottomMargin = Helper.ConvertDpToPx(10), RightMargin = Helper.ConvertDpToPx(10), LeftMargin = Helper.ConvertDpToPx(10) };
        }

        /// <summary>
        /// Replaces the question without redrawing; overrides call PopulateControl afterwards to
        /// show it.
        /// </summary>
        public override void Update(QuestionDto question)
        {
            this.Question = question;
        }
    }
}
