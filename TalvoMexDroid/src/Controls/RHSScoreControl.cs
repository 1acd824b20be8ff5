/*
 * Builds and drives a form row for a question with two three-way ratings (0, 0.5, 1), one labelled
 * external and one internal, plus four answer checkboxes. The constructor creates every view in
 * code, stacks them into the base _llContent, and wires handlers that write each choice straight
 * into Question.RHS. Click handlers then publish a QuestionUpdatedMessage so listeners see the
 * change. PopulateControl runs at the end of the constructor and again from Update; it copies the
 * current Question back into the views and applies the incomplete-state styling. Choosing an
 * external score resets the sub-questions tied to the other two scores, and
 * ShowExternalSubQuestion rebuilds the sub-question panel from
 * Question.RHS.SelectedExternalQuestion.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using MvvmCross.Localization;
using MvvmCross.Plugins.Messenger;
using TalvoMex.Core;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using Calnetro.Core.Core;

namespace TalvoMex.Droid.Controls
{
    /// <summary>
    /// Lays out the rating form inside the base control's _llContent. The inherited question row is
    /// hidden and replaced by this class's own row.
    /// </summary>
    public class RHSScoreControl : FormBaseControl
    {
		/// <summary>
		/// Containers built in the constructor. _llQuestion hides the base field of the same name,
		/// so plain _llQuestion is this class's row and base._llQuestion is the inherited one.
		/// </summary>
		LinearLayout _llMain, _llQuestion, _llExternalRating, _llExternalContent, _llExternalQuestion, _llExternalIncomplete;
		TextView _txtQuestion,_txtBonus,_txtExternalRating,_txtInternalRating,_txtAsterisk,_txtProcessUsed;
		CheckBox _cbObservation, _cbDocuments, _cbChild, _cbStaff;
		/// <summary>
		/// Plain RadioButtons inside LinearLayouts rather than RadioGroups, so the CheckedChange
		/// handlers keep one button per row checked by unchecking the other two themselves.
		/// </summary>
		RadioButton _rbExt0, _rbExt05, _rbExt1, _rbInt0, _rbInt05, _rbInt1;
		LinearLayout _rgExternalRating, _rgInternalRating;
		ImageView _ivFlagged, _ivInfo;
		/// <summary>
		/// A 4dp red stripe at the left of the external panel, shown only when the question is
		/// externally incomplete.
		/// </summary>
		View _viewExternalIncomplete;
		View _popupView;
		PopupWindow _popupWindow;
		/// <summary>
		/// Passed on to each SubCheckboxListWithOptions that ShowExternalSubQuestion builds.
		/// </summary>
		bool IsReview;
		/// <summary>
		/// True while the info popup is shown. The info icon's click reads it to choose between
		/// show and hide.
		/// </summary>
		public bool IsPopupOpen { get; set; }

		/// <summary>
		/// Each read builds a new MvxLanguageBinder, and GetText on it looks up the localised label
		/// strings used below.
		/// </summary>
		public IMvxLanguageBinder TextSource => new MvxLanguageBinder(Calnetro.Core.Constants.Instance.GeneralNamespace, Calnetro.Core.Constants.Instance.ResourceFileName);

        public RHSScoreControl(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {

			// Removes all padding; spacing comes from the margins set on the child views below.
			SetPadding(Helper.dpToPx(0), Helper.dpToPx(0), Helper.dpToPx(0), Helper.dpToPx(0));

			// Hides the inherited question row. The row built below, with its flag and info icon,
			// takes its place.
			base._llQuestion.Visibility = ViewStates.Gone;
			this.IsReview = isReview;

			const int matchParent = LinearLayout.LayoutParams.MatchParent;
			const int wrapContent = LinearLayout.LayoutParams.WrapContent;
			// Margins differ by device: on a tablet the top margin is 5dp and the bottom 15dp, on
			// a phone the top is 15dp and the bottom 5dp. PopulateControl sets visibility from the
			// question type.
			_txtBonus = new TextView(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(wrapContent, wrapContent) { TopMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(5) : Helper.ConvertDpToPx(15), MarginStart = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(5) : Helper.ConvertDpToPx(15), BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(5) },
				Text = TextSource.GetText("msgBonus"),
				TextSize = Helper.IsTabletDevice() ? 18:15,
			};
			_txtBonus.SetTextColor(Resources.GetColor(Resource.Color.color_text_grey_dark));


			if (Helper.IsTabletDevice())
			{
				_txtBonus.SetPadding(Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(7), Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(7));
			}
			else {
				_txtBonus.SetPadding(Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(7), Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(7));
			}

			_txtBonus.SetBackgroundResource(Resource.Drawable.rounded_bonus);

			_ivFlagged = new ImageView(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(Helper.ConvertDpToPx(25), Helper.ConvertDpToPx(25)) { MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10) },
			};
			_ivFlagged.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.icon_flagged));

			_txtQuestion = new TextView(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(matchParent, wrapContent) { Weight = 1, BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10) },
				TextSize = Helper.IsTabletDevice() ? 20 : 16,
			};
			_txtQuestion.SetTextColor(Resources.GetColor(Resource.Color.color_text_grey));
			_txtQuestion.Typeface = Helper.GetCustomBoldFont();

			_ivInfo = new ImageView(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(Helper.ConvertDpToPx(20), Helper.ConvertDpToPx(20)),
			};
			_ivInfo.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.icon_info));

			// The info popup is inflated once here and reused; ShowInfoPopup only refills its
			// text. It is 350dp wide on tablets and 250dp on phones, and its height wraps the
			// content.
			var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			_popupView = inflater.Inflate(Resource.Layout.info_popup, null);
			_popupWindow = new PopupWindow(_popupView, Helper.IsTabletDevice() ? Helper.ConvertDpToPx(350) : Helper.ConvertDpToPx(250), wrapContent);
			_popupWindow.SetBackgroundDrawable(new BitmapDrawable());
			_popupWindow.OutsideTouchable = true;
			// A popup closed by an outside touch is no longer open either.
			_popupWindow.DismissEvent += (sender, e) => IsPopupOpen = false;
			// The info icon toggles the popup. IsPopupOpen records whether it is open.
			_ivInfo.Click += (sender, e) =>
			{
				if (IsPopupOpen)
				{
					HideInfoPopup();
				}
				else
				{
					ShowInfoPopup();
				}
			};

			_llQuestion = new LinearLayout(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(matchParent, wrapContent) { MarginStart = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(25) : Helper.ConvertDpToPx(15), MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(25) : Helper.ConvertDpToPx(15), BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(20) : Helper.ConvertDpToPx(15),TopMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(25) : Helper.ConvertDpToPx(15)},
			};
			_llQuestion.AddView(_ivFlagged);
			_llQuestion.AddView(_txtQuestion);
			// The info icon is added only when the question has info text, so the popup can be
			// opened only then.
			if(!String.IsNullOrEmpty(Question.Info)){
				_llQuestion.AddView(_ivInfo);
            }

			_txtExternalRating = new TextView(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(wrapContent, wrapContent) { MarginEnd = Helper.IsTabletDevice()?Helper.ConvertDpToPx(5):Helper.ConvertDpToPx(5)},
				Text = TextSource.GetText("msgExternalRating"),
				TextSize = Helper.IsTabletDevice() ? 24 : 20,
			};
			_txtExternalRating.Typeface = Helper.GetCustomBoldFont();

			_txtAsterisk = new TextView(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(wrapContent, wrapContent),
				Text = "*",
				TextSize = Helper.IsTabletDevice() ? 24 : 20,
			};
			_txtAsterisk.SetTextColor(Resources.GetColor(Resource.Color.color_secondary_blocker));
			_txtAsterisk.Typeface = Helper.GetCustomBoldFont();

			// Header row: the external rating label followed by a coloured asterisk.
			_llExternalRating = new LinearLayout(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(matchParent, wrapContent) { MarginStart = Helper.IsTabletDevice()?Helper.ConvertDpToPx(5):Helper.ConvertDpToPx(15), MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(5) : Helper.ConvertDpToPx(15), BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10) },
			};
			_llExternalRating.AddView(_txtExternalRating);
			_llExternalRating.AddView(_txtAsterisk);

			_rbExt0 = new RadioButton(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(Helper.IsTabletDevice() ? Helper.ConvertDpToPx(100) : Helper.ConvertDpToPx(75), wrapContent),
				Text = TextSource.GetText("msg0"),
				TextSize = Helper.IsTabletDevice() ? 20 : 16,
			};
			_rbExt0.SetTextColor(Resources.GetColor(Resource.Color.color_text_grey));
			_rbExt0.Typeface = Helper.GetCustomBoldFont();
			// The tint is applied only when the SDK level is above 21; at 21 and below the default
			// button look stays. Every button and checkbox below uses the same check.
			if ((int)Build.VERSION.SdkInt > 21)
				_rbExt0.ButtonTintList = ContextCompat.GetColorStateList(context, Resource.Color.checkbox_tint);

			_rbExt05 = new RadioButton(context)
			{

				LayoutParameters = new LinearLayout.LayoutParams(Helper.IsTabletDevice() ? Helper.ConvertDpToPx(120) : Helper.ConvertDpToPx(90), wrapContent),
				Text = TextSource.GetText("msg0.5"),
				TextSize = Helper.IsTabletDevice() ? 20 : 16,
			};
			_rbExt05.SetTextColor(Resources.GetColor(Resource.Color.color_text_grey));
			_rbExt05.Typeface = Helper.GetCustomBoldFont();
			if ((int)Build.VERSION.SdkInt > 21)
				_rbExt05.ButtonTintList = ContextCompat.GetColorStateList(context, Resource.Color.checkbox_tint);

			_rbExt1 = new RadioButton(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(Helper.IsTabletDevice() ? Helper.ConvertDpToPx(100) : Helper.ConvertDpToPx(75), wrapContent),
				Text = TextSource.GetText("msg1"),
				TextSize = Helper.IsTabletDevice() ? 20 : 16,
			};
			_rbExt1.SetTextColor(Resources.GetColor(Resource.Color.color_text_grey));
			_rbExt1.Typeface = Helper.GetCustomBoldFont();
			if ((int)Build.VERSION.SdkInt > 21)
				_rbExt1.ButtonTintList = ContextCompat.GetColorStateList(context, Resource.Color.checkbox_tint);

			// Holds the three external buttons side by side, in the order 0, 0.5, 1.
			_rgExternalRating = new LinearLayout(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(wrapContent, wrapContent) { MarginStart = Helper.IsTabletDevice()?Helper.ConvertDpToPx(5):Helper.ConvertDpToPx(10), MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(5) : Helper.ConvertDpToPx(10), BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10) },
			};
			_rgExternalRating.Orientation = Orientation.Horizontal;
			_rgExternalRating.AddView(_rbExt0);
			_rgExternalRating.AddView(_rbExt05);
			_rgExternalRating.AddView(_rbExt1);


			// Panel under the external ratings: the red stripe beside a column that holds the
			// sub-question and the next-incomplete control. It starts hidden, and
			// ShowExternalSubQuestion shows it only when a sub-question is selected.
			_llExternalContent = new LinearLayout(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(matchParent, wrapContent) { BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(20) : Helper.ConvertDpToPx(15) },
				Visibility = ViewStates.Gone,
			};
			_llExternalContent.Orientation = Orientation.Horizontal;

			_viewExternalIncomplete = new View(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(Helper.ConvertDpToPx(4), matchParent) { RightMargin = Helper.IsTabletDevice()?Helper.ConvertDpToPx(10):Helper.ConvertDpToPx(5) },
				Visibility = ViewStates.Gone,
			};
			_viewExternalIncomplete.SetBackgroundColor(Color.Red);

			_llExternalQuestion = new LinearLayout(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(matchParent, wrapContent),
				Orientation = Orientation.Vertical,
			};

			var llExternalQuestionContainer = new LinearLayout(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(matchParent, wrapContent) { MarginStart = Helper.IsTabletDevice()?Helper.ConvertDpToPx(5):Helper.ConvertDpToPx(10), MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(5) : Helper.ConvertDpToPx(10)},
				Orientation = Orientation.Vertical,
			};
			llExternalQuestionContainer.AddView(_llExternalQuestion);

			// NextIncompleteQuestionControl is assigned to a LinearLayout field, so it derives
			// from LinearLayout. It is shown only in the external-incomplete state.
			_llExternalIncomplete = new NextIncompleteQuestionControl(_context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { TopMargin = Helper.IsTabletDevice() ? Helper.dpToPx(5) : Helper.dpToPx(5), BottomMargin = Helper.IsTabletDevice() ? Helper.dpToPx(10) : Helper.dpToPx(5), MarginStart = Helper.IsTabletDevice() ? Helper.dpToPx(10) :  Helper.dpToPx(5), },
				Visibility = ViewStates.Gone,
			};
			llExternalQuestionContainer.AddView(_llExternalIncomplete);


			_llExternalContent.AddView(_viewExternalIncomplete);
			_llExternalContent.AddView(llExternalQuestionContainer);

			_txtInternalRating = new TextView(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(wrapContent, wrapContent) { MarginStart = Helper.IsTabletDevice()?Helper.ConvertDpToPx(5):Helper.ConvertDpToPx(15), MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(5) : Helper.ConvertDpToPx(15), BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10) },
				Text = TextSource.GetText("msgInternalRating"),
				TextSize = Helper.IsTabletDevice() ? 24 : 20,
			};
			_txtInternalRating.Typeface = Helper.GetCustomBoldFont();

			_rbInt0 = new RadioButton(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(Helper.IsTabletDevice() ? Helper.ConvertDpToPx(100) : Helper.ConvertDpToPx(75), wrapContent),
				Text = TextSource.GetText("msg0"),
				TextSize = Helper.IsTabletDevice() ? 20 : 16,
			};
			_rbInt0.SetTextColor(Resources.GetColor(Resource.Color.color_text_grey));
			_rbInt0.Typeface = Helper.GetCustomBoldFont();
			if ((int)Build.VERSION.SdkInt > 21)
				_rbInt0.ButtonTintList = ContextCompat.GetColorStateList(context, Resource.Color.checkbox_tint);

			_rbInt05 = new RadioButton(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(Helper.IsTabletDevice() ? Helper.ConvertDpToPx(120) : Helper.ConvertDpToPx(90), wrapContent),
				Text = TextSource.GetText("msg0.5"),
				TextSize = Helper.IsTabletDevice() ? 20 : 16,
			};
			_rbInt05.SetTextColor(Resources.GetColor(Resource.Color.color_text_grey));
			_rbInt05.Typeface = Helper.GetCustomBoldFont();
			if ((int)Build.VERSION.SdkInt > 21)
				_rbInt05.ButtonTintList = ContextCompat.GetColorStateList(context, Resource.Color.checkbox_tint);

			_rbInt1 = new RadioButton(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(Helper.IsTabletDevice() ? Helper.ConvertDpToPx(100) : Helper.ConvertDpToPx(75), wrapContent),
				Text = TextSource.GetText("msg1"),
				TextSize = Helper.IsTabletDevice() ? 20 : 16,
			};
			_rbInt1.SetTextColor(Resources.GetColor(Resource.Color.color_text_grey));
			_rbInt1.Typeface = Helper.GetCustomBoldFont();
			if ((int)Build.VERSION.SdkInt > 21)
				_rbInt1.ButtonTintList = ContextCompat.GetColorStateList(context, Resource.Color.checkbox_tint);

			_rgInternalRating = new LinearLayout(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(wrapContent, wrapContent) { MarginStart = Helper.IsTabletDevice()?Helper.ConvertDpToPx(5):Helper.ConvertDpToPx(10), MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(5) : Helper.ConvertDpToPx(10), BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(20) : Helper.ConvertDpToPx(15) },
			};
			_rgInternalRating.Orientation = Orientation.Horizontal;
			_rgInternalRating.AddView(_rbInt0);
			_rgInternalRating.AddView(_rbInt05);
			_rgInternalRating.AddView(_rbInt1);

			_txtProcessUsed = new TextView(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(wrapContent, wrapContent) { MarginStart = Helper.IsTabletDevice()?Helper.ConvertDpToPx(5):Helper.ConvertDpToPx(15), MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(5) : Helper.ConvertDpToPx(15), BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10) },
				Text = TextSource.GetText("msgProcessUsed"),
				TextSize = Helper.IsTabletDevice() ? 24 : 20,
			};
			_txtProcessUsed.Typeface = Helper.GetCustomBoldFont();


			// The checkbox texts are set in PopulateControl, because they depend on the question's
			// marked flags.
			_cbObservation = new CheckBox(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(wrapContent, wrapContent) { MarginStart = Helper.IsTabletDevice()?Helper.ConvertDpToPx(5):Helper.ConvertDpToPx(10), MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(5) : Helper.ConvertDpToPx(10) },
				TextSize = Helper.IsTabletDevice() ? 20 : 16,
			};
			_cbObservation.Typeface = Helper.GetCustomRegularFont();
			_cbObservation.SetTextColor(Resources.GetColor(Resource.Color.color_text_grey));
			if ((int)Build.VERSION.SdkInt > 21)
				_cbObservation.ButtonTintList = ContextCompat.GetColorStateList(context, Resource.Color.checkbox_tint);

			_cbDocuments = new CheckBox(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(wrapContent, wrapContent) { MarginStart = Helper.IsTabletDevice()?Helper.ConvertDpToPx(5):Helper.ConvertDpToPx(10), MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(5) : Helper.ConvertDpToPx(10) },
				TextSize = Helper.IsTabletDevice() ? 20 : 16,
			};
			_cbDocuments.Typeface = Helper.GetCustomRegularFont();
			_cbDocuments.SetTextColor(Resources.GetColor(Resource.Color.color_text_grey));
			if ((int)Build.VERSION.SdkInt > 21)
				_cbDocuments.ButtonTintList = ContextCompat.GetColorStateList(context, Resource.Color.checkbox_tint);

			_cbChild = new CheckBox(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(wrapContent, wrapContent) { MarginStart = Helper.IsTabletDevice()?Helper.ConvertDpToPx(5):Helper.ConvertDpToPx(10), MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(5) : Helper.ConvertDpToPx(10) },
				TextSize = Helper.IsTabletDevice() ? 20 : 16,
			};
			_cbChild.Typeface = Helper.GetCustomRegularFont();
			_cbChild.SetTextColor(Resources.GetColor(Resource.Color.color_text_grey));
			if ((int)Build.VERSION.SdkInt > 21)
				_cbChild.ButtonTintList = ContextCompat.GetColorStateList(context, Resource.Color.checkbox_tint);

			_cbStaff = new CheckBox(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(wrapContent, wrapContent) { MarginStart = Helper.IsTabletDevice()?Helper.ConvertDpToPx(5):Helper.ConvertDpToPx(10), MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(5) : Helper.ConvertDpToPx(10), BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(5) : Helper.ConvertDpToPx(10) },
				TextSize = Helper.IsTabletDevice() ? 20 : 16,
			};
			_cbStaff.Typeface = Helper.GetCustomRegularFont();
			_cbStaff.SetTextColor(Resources.GetColor(Resource.Color.color_text_grey));
			if ((int)Build.VERSION.SdkInt > 21)
				_cbStaff.ButtonTintList = ContextCompat.GetColorStateList(context, Resource.Color.checkbox_tint);

			// The order of these calls is the on-screen order, top to bottom. The base
			// _llIncomplete banner is not added here; PopulateControl appends it at the end when
			// needed.
			_llContent.AddView(_txtBonus);
			_llContent.AddView(_llQuestion);
			_llContent.AddView(_llExternalRating);
			_llContent.AddView(_rgExternalRating);
			_llContent.AddView(_llExternalContent);
			_llContent.AddView(_txtInternalRating);
			_llContent.AddView(_rgInternalRating);
			_llContent.AddView(_txtProcessUsed);
			_llContent.AddView(_cbObservation);
			_llContent.AddView(_cbDocuments);
			_llContent.AddView(_cbChild);
			_llContent.AddView(_cbStaff);

			// CheckedChange fires for taps and for Checked set from code, both on check and on
			// uncheck. On check, choosing 0 keeps Question1, resets Question2 and Question3,
			// stores the score and unchecks the other two buttons. In every case the sub-question
			// panel is rebuilt.
			_rbExt0.CheckedChange += (sender, e) =>
			{
				if (_rbExt0.Checked)
				{
					if (Question.RHS.Question2 != null)
						VellavoHelper.ResetQuestion(Question.RHS.Question2);

					if (Question.RHS.Question3 != null)
						VellavoHelper.ResetQuestion(Question.RHS.Question3);

					Question.RHS.ExternalScore = 0;
					_rbExt05.Checked = false;
					_rbExt1.Checked = false;
				}

				ShowExternalSubQuestion();
			};

			// Example: tapping 0.5 while 0 is checked resets Question1 and Question3, sets
			// ExternalScore to 0.5 and unchecks _rbExt0. The handler of _rbExt0 then runs with
			// Checked false and only refreshes the sub-question panel.
			_rbExt05.CheckedChange += (sender, e) =>
			{
				if (_rbExt05.Checked)
				{
					if (Question.RHS.Question1 != null)
						VellavoHelper.ResetQuestion(Question.RHS.Question1);

					if (Question.RHS.Question3 != null)
						VellavoHelper.ResetQuestion(Question.RHS.Question3);

					Question.RHS.ExternalScore = 0.5;
					_rbExt0.Checked = false;
					_rbExt1.Checked = false;
				}

				ShowExternalSubQuestion();
			};

			_rbExt1.CheckedChange += (sender, e) =>
			{
				if (_rbExt1.Checked)
				{
					if (Question.RHS.Question1 != null)
						VellavoHelper.ResetQuestion(Question.RHS.Question1);

					if (Question.RHS.Question2 != null)
						VellavoHelper.ResetQuestion(Question.RHS.Question2);

					Question.RHS.ExternalScore = 1;
					_rbExt05.Checked = false;
					_rbExt0.Checked = false;
				}
				ShowExternalSubQuestion();
			};

			// Click runs only on user taps, after the checked state has already changed, so the
			// message carries the new score. Tapping a button that is already checked still
			// publishes.
			_rbExt0.Click += (sender, e) =>
			{
				Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
			};
			_rbExt05.Click += (sender, e) =>
			{
				Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
			};
			_rbExt1.Click += (sender, e) =>
			{
				Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
			};

			// Internal ratings only store the score and keep their row exclusive; they have no
			// sub-questions to reset.
			_rbInt0.CheckedChange += (sender, e) =>
			{
				if (_rbInt0.Checked)
				{
					Question.RHS.InternalScore = 0;
					_rbInt05.Checked = false;
					_rbInt1.Checked = false;
				}
			};

			_rbInt05.CheckedChange += (sender, e) =>
			{
				if (_rbInt05.Checked)
				{
					Question.RHS.InternalScore = 0.5;
					_rbInt0.Checked = false;
					_rbInt1.Checked = false;
				}
			};

			_rbInt1.CheckedChange += (sender, e) =>
			{
				if (_rbInt1.Checked)
				{
					Question.RHS.InternalScore = 1;
					_rbInt05.Checked = false;
					_rbInt0.Checked = false;
				}
			};

			_rbInt0.Click += (sender, e) =>
			{
				Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
			};
			_rbInt05.Click += (sender, e) =>
			{
				Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
			};
			_rbInt1.Click += (sender, e) =>
			{
				Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
			};

			// Each checkbox writes its state straight into the matching answer on Question.RHS.
			_cbObservation.CheckedChange += (sender, e) =>
			{
				Question.RHS.IsObservationAns = _cbObservation.Checked;
			};

			_cbDocuments.CheckedChange += (sender, e) =>
			{
				Question.RHS.IsDocumentAns = _cbDocuments.Checked;
			};

			_cbChild.CheckedChange += (sender, e) =>
			{
				Question.RHS.IsChildAns = _cbChild.Checked;
			};

			_cbStaff.CheckedChange += (sender, e) =>
			{
				Question.RHS.IsStaffAns = _cbStaff.Checked;
			};

			_cbObservation.Click += (sender, e) =>
			{
				Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
			};
			_cbDocuments.Click += (sender, e) =>
			{
				Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
			};
			_cbChild.Click += (sender, e) =>
			{
				Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
			};
			_cbStaff.Click += (sender, e) =>
			{
				Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
			};

			// Runs last because it reads and sets every view built above.
			PopulateControl();
		}

		/// <summary>
		/// Copies the state of Question into the views and applies the incomplete styling. Setting
		/// Checked here fires the CheckedChange handlers, so restoring an external score stores the
		/// same score again and resets the sub-questions of the other two values.
		/// </summary>
		protected override void PopulateControl()
		{
			base.PopulateControl();

			// The base incomplete banner gets its margins here because it is placed at the end of
			// this control's content.
			_llIncomplete.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { 
				TopMargin = Helper.IsTabletDevice()?Helper.dpToPx(0):Helper.dpToPx(0), 
				BottomMargin = Helper.IsTabletDevice()? Helper.dpToPx(10):Helper.dpToPx(15),
				MarginStart = Helper.IsTabletDevice()? Helper.dpToPx(10):Helper.dpToPx(15)};
			
			// If Bonus Question
			if (Question.Type == QuestionType.BonusQuestion)
			{
				_txtBonus.Visibility = ViewStates.Visible;
			}
			else
			{
				_txtBonus.Visibility = ViewStates.Gone;
			}


			_txtQuestion.Text = Question.Label;
			_ivFlagged.Visibility = Question.IsFlagged ? ViewStates.Visible : ViewStates.Gone;

			// A " *" suffix shows that a source is marked on the question; for example, the
			// observation text gets " *" when IsObservationMarked is true.
			_cbObservation.Text = TextSource.GetText("msgObservation") + (Question.RHS.IsObservationMarked ? " *" : "");
			_cbDocuments.Text = TextSource.GetText("msgDocuments") + (Question.RHS.IsDocumentsMarked ? " *" : "");
			_cbChild.Text = TextSource.GetText("msgConversationWithChild") + (Question.RHS.IsChildMarked ? " *" : "");
			_cbStaff.Text = TextSource.GetText("msgConversationWithStaff") + (Question.RHS.IsStaffMarked ? " *" : "");

			// set external retings
			if (Question.RHS.ExternalScore == null)
			{
				_rbExt0.Checked = false;
				_rbExt05.Checked = false;
				_rbExt1.Checked = false;
			}
			else {
				// A null score leaves all three buttons unchecked. A value other than 0, 0.5 or 1
				// matches no branch and leaves the buttons as they were.
				if (Question.RHS.ExternalScore == 0)
				{
					_rbExt0.Checked = true;
					_rbExt05.Checked = false;
					_rbExt1.Checked = false;
				}
				else if (Question.RHS.ExternalScore == 0.5)
				{
					_rbExt0.Checked = false;
					_rbExt05.Checked = true;
					_rbExt1.Checked = false;
				}
				else if (Question.RHS.ExternalScore == 1)
				{
					_rbExt0.Checked = false;
					_rbExt05.Checked = false;
					_rbExt1.Checked = true;
				}
			}

			// Called after the buttons are restored, so the panel also matches a score that did
			// not change and therefore fired no CheckedChange.
			ShowExternalSubQuestion();

			// set internal ratings
			if (Question.RHS.InternalScore == null)
			{
				_rbInt0.Checked = false;
				_rbInt05.Checked = false;
				_rbInt1.Checked = false;
			}
			else
			{
				if (Question.RHS.InternalScore == 0)
				{
					_rbInt0.Checked = true;
					_rbInt05.Checked = false;
					_rbInt1.Checked = false;
				}
				else if (Question.RHS.InternalScore == 0.5)
				{
					_rbInt0.Checked = false;
					_rbInt05.Checked = true;
					_rbInt1.Checked = false;
				}
				else if (Question.RHS.InternalScore == 1)
				{
					_rbInt0.Checked = false;
					_rbInt05.Checked = false;
					_rbInt1.Checked = true;
				}
			}

			// set conversation
			if (Question.RHS.IsObservationAns.HasValue)
			{
				// Nullable answers: a stored value is shown as it is, and null shows as unchecked.
				_cbObservation.Checked = Question.RHS.IsObservationAns.Value;
			}
			else
			{
				_cbObservation.Checked = false;
			}

			if (Question.RHS.IsDocumentAns.HasValue)
			{
				_cbDocuments.Checked = Question.RHS.IsDocumentAns.Value;
			}
			else
			{
				_cbDocuments.Checked = false;
			}

			if (Question.RHS.IsChildAns.HasValue)
			{
				_cbChild.Checked = Question.RHS.IsChildAns.Value;
			}
			else
			{
				_cbChild.Checked = false;
			}

			if (Question.RHS.IsStaffAns.HasValue)
			{
				_cbStaff.Checked = Question.RHS.IsStaffAns.Value;
			}
			else
			{
				_cbStaff.Checked = false;
			}

			// Three states. Incomplete but not externally: the base incomplete banner is appended
			// on a white background. Incomplete externally: the red stripe and the next-incomplete
			// control show on the external panel colour, and the banner is removed. Otherwise
			// neither marker shows.
			if (Question.IsIncomplete && !Question.IsExternalIncomplete)
			{
				SetBackgroundResource(Resource.Color.color_main_white);
				_viewExternalIncomplete.Visibility = ViewStates.Gone;
				_llExternalIncomplete.Visibility = ViewStates.Gone;

				try
				{
					// AddView throws if the banner already has a parent, as after an earlier
					// PopulateControl in this state; the empty catch ignores that.
					_llContent.AddView(_llIncomplete);
				}
				catch (Exception)
				{
				}
			}
			else if (Question.IsIncomplete && Question.IsExternalIncomplete)
			{
				SetBackgroundResource(Resource.Color.color_external_panel);
				_viewExternalIncomplete.Visibility = ViewStates.Visible;
				_llExternalIncomplete.Visibility = ViewStates.Visible;

				try
				{
					// The banner is taken out so it never appears alongside the external markers;
					// any exception from the removal is ignored.
					_llContent.RemoveView(_llIncomplete);
				}
				catch (Exception)
				{
				}
			}
			else
			{
				SetBackgroundResource(Resource.Color.color_external_panel);
				_viewExternalIncomplete.Visibility = ViewStates.Gone;
				_llExternalIncomplete.Visibility = ViewStates.Gone;
				try
				{
					_llContent.RemoveView(_llIncomplete);
				}
				catch (Exception)
				{
				}
			}

			// Closes any open info popup, so a refresh never leaves one showing.
			IsPopupOpen = false;
			HideInfoPopup();
		}

		/// <summary>
		/// Lets the base handle the new question, then refreshes every view with PopulateControl.
		/// </summary>
		public override void Update(QuestionDto question)
		{
			base.Update(question);

			PopulateControl();
		}

		/// <summary>
		/// Rebuilds the external sub-question panel from scratch on each call. The old
		/// SubCheckboxListWithOptions is removed, and the new one publishes QuestionUpdatedMessage
		/// whenever its value changes. With no selected sub-question the whole panel is hidden.
		/// </summary>
		void ShowExternalSubQuestion()
		{
			if (Question.RHS.SelectedExternalQuestion == null)
			{
				_llExternalContent.Visibility = ViewStates.Gone;
				return;
			}

			_llExternalContent.Visibility = ViewStates.Visible;
			_llExternalQuestion.Visibility = ViewStates.Visible;

			_llExternalQuestion.RemoveAllViews();
			var control = new SubCheckboxListWithOptions(_context, Question.RHS.SelectedExternalQuestion, IsReview)
			{
				LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { BottomMargin = Helper.ConvertDpToPx(5), Gravity = GravityFlags.Left }
			};
			control.ValueChanged += (sender, e) =>
			{
				Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
			};
			_llExternalQuestion.AddView(control);
		}
		/// <summary>
		/// Refills the popup text from Question.Info on each show, so the text follows an updated
		/// question, and anchors the popup just below the info icon.
		/// </summary>
		void ShowInfoPopup()
		{
			if (_popupView == null)
			{
				return;
			}

			var content = _popupView.FindViewById<TextView>(Resource.Id.info_content);
			content.Text = Question.Info;
			content.Typeface = Helper.GetCustomRegularFont();
			_popupWindow.ShowAsDropDown(_ivInfo, 0, 0);
			IsPopupOpen = true;
		}

		/// <summary>
		/// Dismissing a shown popup also raises DismissEvent, which clears IsPopupOpen; the flag is
		/// cleared here as well. The null-conditional skips the call when no popup exists.
		/// </summary>
		void HideInfoPopup()
		{
			_popupWindow?.Dismiss();
			IsPopupOpen = false;
		}

	}
}
