/*
 * Displays a question's label as a bold heading inside a focusable, highlighted vertical layout.
 * The constructor sets default margins and padding and adds the label. PopulateControl then writes
 * the text and replaces the layout parameters depending on whether the question is indented.
 * Update swaps in a new question and repeats that step.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Droid.Utilities;

namespace TalvoMex.Droid.Controls
{
	public class TitleControl : AssessmentControl
	{
		QuestionDto Question;
		TextView Label;
		bool _isReview;

		public TitleControl(Context context, QuestionDto question, bool isReview = false) : base(context)
		{
			Question = question;
			_isReview = isReview;
			Orientation = Android.Widget.Orientation.Vertical;
			LayoutParameters = new LinearLayout.LayoutParams(
				LinearLayout.LayoutParams.MatchParent,
				LinearLayout.LayoutParams.WrapContent)
			{
				Gravity = GravityFlags.Left,
				BottomMargin = Helper.ConvertDpToPx(5),
				TopMargin = Helper.ConvertDpToPx(10)
			};
			SetPadding(Helper.dpToPx(10), Helper.dpToPx(0), Helper.dpToPx(10), Helper.dpToPx(5));

			Focusable = true;
			FocusableInTouchMode = true;
			SetBackgroundResource(Resource.Drawable.ScanHighlightBackground);

			Label = new TextView(context)
			{
				TextSize = Helper.IsTabletDevice() ? 24 : 20,
				Typeface = Helper.GetCustomBoldFont(),
				LayoutParameters = new LinearLayout.LayoutParams(
					LinearLayout.LayoutParams.MatchParent,
					LinearLayout.LayoutParams.WrapContent)
			};
			AddView(Label);

			PopulateControl();
		}

		void PopulateControl()
		{
			Label.Text = Helper.ConvertToUnicodeText(Question.Label);

			// Indented titles get a 50 dp left inset instead of 10 dp and a 10 dp bottom margin
			// with no top margin. Both branches overwrite the margins set in the constructor.
			if (Question.IsIndented)
			{
				LayoutParameters = new LinearLayout.LayoutParams(
					LinearLayout.LayoutParams.MatchParent,
					LinearLayout.LayoutParams.WrapContent)
				{
					Gravity = GravityFlags.Left,
					BottomMargin = Helper.ConvertDpToPx(10),
					RightMargin = Helper.ConvertDpToPx(10),
					LeftMargin = Helper.ConvertDpToPx(50)
				};
			}
			else
			{
				LayoutParameters = new LinearLayout.LayoutParams(
				LinearLayout.LayoutParams.MatchParent,
				LinearLayout.LayoutParams.WrapContent)
				{
					Gravity = GravityFlags.Left,
					BottomMargin = Helper.ConvertDpToPx(5),
					TopMargin = Helper.ConvertDpToPx(10),
					RightMargin = Helper.ConvertDpToPx(10),
					LeftMargin = Helper.ConvertDpToPx(10)
				};
			}
		}

		/// <summary>
		/// Reuses this view for another question; the layout parameters are rebuilt, so a change in
		/// IsIndented moves the title.
		/// </summary>
		public override void Update(QuestionDto question)
		{
			Question = question;
			PopulateControl();
		}
	}
}
