/*
 * Shows a question as a checkbox inside a rounded box, with a three-line answer field below it
 * that is shown only while the box is ticked. A tap updates Question.IsSelected, shows or hides
 * the field and publishes a QuestionUpdatedMessage. Typed text is written to Question.Value on
 * every change, but the message for it is published only when the field loses focus.
 * PopulateControl restyles the whole control from the question, including the incomplete state,
 * and runs again on each Update. In review mode the checkbox cannot be clicked and typed text is
 * not copied into the question.
 */
using TalvoMex.Core.Course.Contract.Dto;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using TalvoMex.Core.Messages;
using Calnetro.Core.Core;
using MvvmCross.Plugins.Messenger;
using TalvoMex.Droid.Utilities;
using Android.Support.V4.Content;
using Android.OS;
using MvvmCross.Platform;
using MvvmCross.Localization;
using Android.Text.Style;
using Android.Text;

namespace TalvoMex.Droid.Controls
{
    class SingleCheckboxWithTextControl : FormBaseControl
    {
        CheckBox Checkbox;
        EditText _txtAnswer;
        LinearLayout _llMain;
        LinearLayout _llCheckBox;

        public SingleCheckboxWithTextControl(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            Checkbox = LmsViewHelper.CreateCheckBox(Context, Question.Label);
            Checkbox.TextSize = Helper.IsTabletDevice() ? 20 : 16;
            Checkbox.Gravity = GravityFlags.Top;
            Checkbox.SetPadding(Helper.ConvertDpToPx(5), Helper.ConvertDpToPx(5), 0, 0);

            if ((int)Build.VERSION.SdkInt > 21)
            {
                Checkbox.ButtonTintList = ContextCompat.GetColorStateList(context, Droid.Resource.Color.colorPrimary);
            }

            Checkbox.LayoutParameters = new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) { Weight = 1, MarginStart = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10), MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10), TopMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10), BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10) };

            // The start margin is larger than the checkbox's margins, so the answer field sits
            // indented under the checkbox.
            _txtAnswer = new EditText(context) { LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) { TopMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10), MarginStart = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(40) : Helper.ConvertDpToPx(30) } };
            _txtAnswer.TextSize = Helper.IsTabletDevice() ? 18 : 14;
            _txtAnswer.ImeOptions = ImeAction.Done;
            _txtAnswer.SetBackgroundResource(Droid.Resource.Drawable.rounded_edittext);
            // The field starts hidden. PopulateControl and the click handler show it only while
            // the box is checked.
            _txtAnswer.Visibility = ViewStates.Gone;
            // SetLines(3) fixes the field's height at three lines, however much text is entered.
            _txtAnswer.SetLines(3);
            _txtAnswer.Gravity = GravityFlags.Top;
            _txtAnswer.Typeface = Helper.GetCustomRegularFont();

            if(Helper.IsTabletDevice())
            {
                _txtAnswer.SetPadding(Helper.ConvertDpToPx(20), Helper.ConvertDpToPx(20), Helper.ConvertDpToPx(20), Helper.ConvertDpToPx(20));
            }
            else
            {
                _txtAnswer.SetPadding(Helper.ConvertDpToPx(15), Helper.ConvertDpToPx(15), Helper.ConvertDpToPx(15), Helper.ConvertDpToPx(15));
            }

            _llMain = new LinearLayout(context) { LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent), Orientation=Orientation.Vertical };
            _llCheckBox = new LinearLayout(context) { LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent), Orientation = Orientation.Vertical };
            _llCheckBox.AddView(Checkbox);
            _llCheckBox.SetBackgroundResource(Droid.Resource.Drawable.rounded_edittext);
            _llMain.AddView(_llCheckBox);
            _llMain.AddView(_txtAnswer);

            if (IsReview)
            {
                if (Question.IsSelected)
                {
                    Checkbox.SetTextColor(Resources.GetColor(Droid.Resource.Color.primary));
                    Checkbox.Typeface = Helper.GetCustomBoldFont();
                }
                else
                {
                    Checkbox.SetTextColor(Resources.GetColor(Droid.Resource.Color.primary));
                }

                Checkbox.Clickable = false;
            }
            else
            {
                Checkbox.Clickable = true;
            }

            // This control has no CheckedChange handler, so IsSelected is kept in step with the
            // box here. By the time this runs, Android has already toggled Checked.
            Checkbox.Click += (sender, e) =>
            {
                if (IsReview)
                    return;

                CheckBox btn = sender as CheckBox;
                if (!btn.Checked)
                {
                    Question.IsSelected = false;
                    _txtAnswer.Visibility = ViewStates.Gone;
                }
                else if (btn.Checked)
                {
                    Question.IsSelected = true;
                    _txtAnswer.Visibility = ViewStates.Visible;
                }

                // The message is published after IsSelected and the field's visibility are
                // updated, so listeners receive the new state.
                Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
                return;
            };

            _llQuestion.AddView(_llMain, 0);
            _txtQuestion.Visibility = ViewStates.Gone;
            _txtAnswer.TextChanged += Text_TextChanged;
            _txtAnswer.FocusChange += TxtAnswerFocusChange;
            PopulateControl();
        }

        /// <summary>
        /// Text_TextChanged has already stored each keystroke, so this handler only announces the
        /// finished edit, once per loss of focus.
        /// </summary>
        private void TxtAnswerFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
            }
        }

        private void Text_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (!IsReview)
            {
                // This also runs when PopulateControl assigns Text, which writes Question.Value
                // back into itself.
                Question.Value = _txtAnswer.Text;
            }
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();
            // Sets zero padding on every side, so the inner layouts span the full area of the
            // control.
            this.SetPadding(Helper.dpToPx(0), Helper.dpToPx(0), Helper.dpToPx(0), Helper.dpToPx(0));
            this.SetBackgroundResource(Droid.Resource.Color.white);

            // An incomplete question swaps both rounded backgrounds for the incomplete drawable
            // and shows the base control's incomplete row. Otherwise both backgrounds return to
            // the normal drawable and the row is hidden.
            if (Question.IsIncomplete)
            {
                _llCheckBox.SetBackgroundResource(Droid.Resource.Drawable.rounded_edittext_incomplete);
                _txtAnswer.SetBackgroundResource(Droid.Resource.Drawable.rounded_edittext_incomplete);
                _llIncomplete.Visibility = ViewStates.Visible;
            }
            else
            {
                _llCheckBox.SetBackgroundResource(Droid.Resource.Drawable.rounded_edittext);
                _txtAnswer.SetBackgroundResource(Droid.Resource.Drawable.rounded_edittext);
                _llIncomplete.Visibility = ViewStates.Gone;
            }
            if (!IsReview)
            {
                    // When the question has no hint of its own, the localised msgEnterAnswer text
                    // is used instead.
                    _txtAnswer.Hint = Question.Hint ?? TextSource.GetText("msgEnterAnswer");
            }

            Checkbox.SetText(Question.Label, TextView.BufferType.Normal);
            Checkbox.Checked = Question.IsSelected;

            // This applies the same visibility rule as the click handler, so a question changed
            // through Update also shows or hides the field.
            if (Checkbox.Checked)
            {
                _txtAnswer.Visibility = ViewStates.Visible;
            }
            else
            {
                _txtAnswer.Visibility = ViewStates.Gone;
            }
            // In review mode this still shows the stored answer, because Text_TextChanged copies
            // text back only outside review.
            _txtAnswer.Text = Question.Value;
        }

        public override void Update(QuestionDto question)
        {
            base.Update(question);
            PopulateControl();
        }
    }
}
