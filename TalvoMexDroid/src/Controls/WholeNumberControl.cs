/*
 * Presents a single-line numeric answer field with a floating hint and a clear button, and keeps
 * the question's Value in step with the typed text. Each text change copies the text into
 * Question.Value unless in review mode. The update message is published only when the field loses
 * focus or the clear button is tapped. The underline tint is orange while focused or when text
 * remains after focus leaves, and the secondary black when the field is empty and unfocused.
 * PopulateControl, run at construction and on Update, reloads the text and hint from the question.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using Calnetro.Core.Core.Resolver;
using MvvmCross.Plugins.Messenger;

namespace TalvoMex.Droid.Controls
{
	public class WholeNumberControl : FormBaseControl
	{
		TextInputEditText _txtAnswer;
		TextInputLayout _tlAnswer;
		FrameLayout _flMain;
		ImageView _btnClear;

		public WholeNumberControl(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
		{
			_context = context;
			_txtAnswer = new TextInputEditText(context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(
				LinearLayout.LayoutParams.MatchParent,
				LinearLayout.LayoutParams.WrapContent),
				TextSize = Helper.IsTabletDevice() ? 20 : 16,
				Typeface = Helper.GetCustomRegularFont(),
				ImeOptions = ImeAction.Done
			};
			_txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.blackSecondary);
			// The 40 dp end padding leaves room for the 25 dp clear button that overlays the end
			// of the field.
			_txtAnswer.SetPadding(Helper.ConvertDpToPx(5), Helper.ConvertDpToPx(10),
								  Helper.ConvertDpToPx(40), Helper.ConvertDpToPx(15));

			// Built from a themed wrapper so the floating hint picks up DynamicLayoutHintStyle.
			_tlAnswer = new TextInputLayout(new ContextThemeWrapper(context, Resource.Style.DynamicLayoutHintStyle))
			{
				LayoutParameters = new ViewGroup.LayoutParams(
				ViewGroup.LayoutParams.MatchParent,
				ViewGroup.LayoutParams.WrapContent)
			};
			_tlAnswer.AddView(_txtAnswer);

			_btnClear = new ImageView(context);
			FrameLayout.LayoutParams flParams = new FrameLayout.LayoutParams(
				Helper.ConvertDpToPx(25), Helper.ConvertDpToPx(25), GravityFlags.End | GravityFlags.CenterVertical);
			flParams.MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(8) : Helper.ConvertDpToPx(5);
			_btnClear.Visibility = ViewStates.Gone;
			_btnClear.LayoutParameters = flParams;
			_btnClear.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.ic_close));
			// Setting Text fires Text_TextChanged, which hides this button. Value is then forced
			// to null and the message published right away, since no focus change follows.
			_btnClear.Click += (sender, e) =>
							{
								if (!_txtAnswer.HasFocus)
								{
									_txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.blackSecondary);
								}
								_txtAnswer.Text = null;
								Question.Value = null;
								CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
							};

			_flMain = new FrameLayout(context)
			{
				LayoutParameters = new FrameLayout.LayoutParams(
				LinearLayout.LayoutParams.MatchParent,
				LinearLayout.LayoutParams.WrapContent)
			};
			_flMain.AddView(_tlAnswer);
			_flMain.AddView(_btnClear);
			_llContent.AddView(_flMain);
			_txtAnswer.TextChanged += Text_TextChanged;
			_txtAnswer.FocusChange += TxtAnswerFocusChange;

			// In review the field is disabled, but its text is drawn in black so the stored answer
			// stays readable.
			if (IsReview)
			{
				_txtAnswer.Enabled = false;
				_txtAnswer.SetTextColor(Color.Black);
			}
			else
				_txtAnswer.Enabled = true;

			_llQuestion.Visibility = ViewStates.Gone;
			PopulateControl();
		}

		void TxtAnswerFocusChange(object sender, View.FocusChangeEventArgs e)
		{
			// Losing focus is, besides clearing, the only point where the update message goes out;
			// typing alone doesn't publish it.
			if (!e.HasFocus)
			{
				if (string.IsNullOrEmpty(_txtAnswer.Text))
				{
					_txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.blackSecondary);
				}
				else
				{
					_txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.mainOrange);
				}

				CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
			}
			else
			{
				_txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.mainOrange);
			}
		}

		void Text_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			// PopulateControl's own Text assignment also passes through here, writing the same
			// value back to Question.Value and showing the clear button for a stored answer.
			if (!IsReview)
			{
				if (!string.IsNullOrEmpty(_txtAnswer.Text))
					_btnClear.Visibility = ViewStates.Visible;
				else
					_btnClear.Visibility = ViewStates.Gone;

				Question.Value = _txtAnswer.Text;
			}
		}

		protected override void PopulateControl()
		{
			base.PopulateControl();
			if (!string.IsNullOrEmpty(Question.Value))
			{
				_txtAnswer.Text = Question.Value;
			}
			else
			{
				_txtAnswer.Text = string.Empty;
			}
			// When the question has no label, the hint falls back to the msgEnterAnswer text.
			_tlAnswer.Hint = Question.Label ?? TextSource.GetText("msgEnterAnswer");
			// ClassNumber brings up a digit keyboard without sign or decimal flags.
			_txtAnswer.InputType = Android.Text.InputTypes.ClassNumber;
			_txtAnswer.SetSingleLine(true);
		}

		public override void Update(QuestionDto question)
		{
			// Refills the text and hint after the base class has handled the new question.
			base.Update(question);
			PopulateControl();
		}
	}
}
