/*
 * Shows a question's label as a bold grey subheader in an assessment form, indenting it further
 * for questions marked as indented. The constructor builds the label and its styling once.
 * PopulateControl then fills in the text and sets the outer margins. Update swaps in a new
 * question and repeats that step, so the same view can be reused.
 */
using System.Runtime.CompilerServices;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Droid.Utilities;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
namespace TalvoMex.Droid.Controls
{
    public class SubTitleControl : AssessmentControl
    {
        #region Instance variables
        QuestionDto Question;
        TextView Label;
        private bool _isReview;
        #endregion

        #region Constants

        #endregion

        #region Static fields
        #endregion

        #region Constructors
        public SubTitleControl(Context context, QuestionDto question, bool isReview = false) : base(context)
        {

            Question = question;
            _isReview = isReview;
            Orientation = global::Android.Widget.Orientation.Vertical;
            // These layout parameters are provisional; PopulateControl, called at the end of the
            // constructor, replaces them with the final margins.
            LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { Gravity = GravityFlags.Left, BottomMargin = Helper.ConvertDpToPx(5) };
            SetPadding(Helper.dpToPx(10), Helper.dpToPx(0), Helper.dpToPx(10), Helper.dpToPx(5));
            // The header can take focus even in touch mode, so tapping it can draw focus away from
            // other inputs.
            Focusable = true;
            FocusableInTouchMode = true;
            SetBackgroundResource(Resource.Drawable.group_subheader_bg);

            Label = new TextView(context);
            Label.TextSize = Helper.IsTabletDevice() ? 20 : 16;
            Label.Typeface = Helper.GetCustomBoldFont();
            Label.SetTextColor(Resources.GetColor(Resource.Color.font_grey));
            Label.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { LeftMargin = Helper.ConvertDpToPx(20), TopMargin = Helper.ConvertDpToPx(10) };

            AddView(Label);

            PopulateControl();
        }
        #endregion
        #region Events

        #endregion

        #region Private or protected methods
        /// <summary>
        /// The label text is passed through Helper.ConvertToUnicodeText before display. Indented
        /// questions get a 50 dp left margin and others 10 dp; both kinds get 10 dp right and
        /// bottom margins.
        /// </summary>
        void PopulateControl()
        {
            Label.Text = Helper.ConvertToUnicodeText(Question.Label);
            if (Question.IsIndented)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { Gravity = GravityFlags.Left, BottomMargin = Helper.ConvertDpToPx(10), RightMargin = Helper.ConvertDpToPx(10), LeftMargin = Helper.ConvertDpToPx(50) };
                return;
            }

            LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { Gravity = GravityFlags.Left, BottomMargin = Helper.ConvertDpToPx(10), RightMargin = Helper.ConvertDpToPx(10), LeftMargin = Helper.ConvertDpToPx(10) };
        }

        /// <summary>
        /// Refreshes the view for a new question by replacing the stored question and recomputing
        /// the text and margins. Fonts, colours, background and padding set in the constructor stay
        /// as they are.
        /// </summary>
        public override void Update(QuestionDto question)
        {
            Question = question;
            PopulateControl();
        }
        #endregion

        #region Static methods
        #endregion

        #region Static properties
        #endregion
    }
}
