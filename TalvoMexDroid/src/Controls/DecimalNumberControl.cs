/*
 * Shows a free-text decimal answer in a labelled input field, with a clear icon laid over the
 * field's end. Typing copies the text into Question.Value without parsing it. A
 * QuestionUpdatedMessage is published only when the field loses focus or the clear icon is tapped.
 * Focus and content also decide the tint of the field's underline. PopulateControl loads the
 * stored value, sets the hint from the question label and limits input to numbers with a decimal
 * point, and Update runs it again after the base update.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Core.Resolver;

namespace TalvoMex.Droid.Controls
{
    public class DecimalNumberControl : FormBaseControl
    {
        TextInputEditText _txtAnswer;
        TextInputLayout _tlAnswer;
        FrameLayout _flMain;
        ImageView _btnClear;

        public DecimalNumberControl(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            _context = context;
            _txtAnswer = new TextInputEditText(context);
            _txtAnswer.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            _txtAnswer.TextSize = Helper.IsTabletDevice() ? 20 : 16;
            _txtAnswer.Typeface = Helper.GetCustomRegularFont();
            _txtAnswer.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
            _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.colorAccent);
            // The 40 dp end padding is wider than the 25 dp clear icon plus its 5 or 8 dp margin,
            // so typed text stops before it reaches the icon.
            _txtAnswer.SetPadding(Helper.ConvertDpToPx(5), Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(40), Helper.ConvertDpToPx(15));
            _tlAnswer = new TextInputLayout(new ContextThemeWrapper(context, Resource.Style.EditTextTheme)) { LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent) };
            _tlAnswer.AddView(_txtAnswer);

            // The icon starts hidden. Text_TextChanged shows it whenever the field holds text
            // outside review mode.
            _btnClear = new ImageView(context);
            var lpClear = new FrameLayout.LayoutParams(Helper.ConvertDpToPx(25), Helper.ConvertDpToPx(25), Android.Views.GravityFlags.End | Android.Views.GravityFlags.Center)
            {
                MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(8) : Helper.ConvertDpToPx(5) // this value in pixels
            };
            _btnClear.Visibility = ViewStates.Gone;
            _btnClear.LayoutParameters = lpClear;
            _btnClear.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.ic_close));
            _btnClear.Click += (object sender, System.EventArgs e) => {
                // A field that is emptied while unfocused gets the accent underline, the same look
                // TxtAnswerFocusChange gives an empty field on blur.
                if (!_txtAnswer.HasFocus)
                {
                    _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.colorAccent);
                }
                // Setting the text raises Text_TextChanged, which hides the icon and, outside
                // review mode, copies the text into Question.Value. The next line then sets the
                // value to null.
                _txtAnswer.Text = null;
                Question.Value = null;
                CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
            };

            // The frame stacks the icon on top of the input layout rather than beside it.
            _flMain = new FrameLayout(context) { LayoutParameters = new FrameLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) };
            _flMain.AddView(_tlAnswer);
            _flMain.AddView(_btnClear);

            _llContent.AddView(_flMain);
            // These handlers are attached before PopulateControl runs, so loading a stored value
            // also shows the clear icon.
            _txtAnswer.TextChanged += Text_TextChanged;
            _txtAnswer.FocusChange += TxtAnswerFocusChange;

            if (IsReview)
            {
                _txtAnswer.Enabled = false;
                _txtAnswer.SetTextColor(Android.Graphics.Color.Black);
            }
            else
                _txtAnswer.Enabled = true;
            _llQuestion.Visibility = ViewStates.Gone;

            PopulateControl();
        }

        private void TxtAnswerFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Edits are announced when the field loses focus. The underline turns to the accent
            // colour if the field is empty, and to the darker primary colour otherwise.
            if (!e.HasFocus)
            {
                if (string.IsNullOrEmpty(_txtAnswer.Text))
                {
                    _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.colorAccent);
                }
                else
                {
                    _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.colorPrimaryDark);
                }
                CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
            }
            else
            {
                _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.colorPrimaryDark);
            }
        }

        void Text_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (!IsReview)
            {
                if (!string.IsNullOrEmpty(_txtAnswer.Text))
                    _btnClear.Visibility = ViewStates.Visible;
                else
                    _btnClear.Visibility = ViewStates.Gone;

                // The text is stored exactly as typed, so listeners receive a partial entry such
                // as "12." when the field loses focus.
                Question.Value = _txtAnswer.Text;
            }
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();
            if (!string.IsNullOrEmpty(Question.Value))
            {
                // Outside review mode, setting the text raises Text_TextChanged, which writes the
                // same text back to Question.Value.
                _txtAnswer.Text = Question.Value;
            }
            else
            {
                _txtAnswer.Text = string.Empty;
            }

            // Show question text as hint
            _tlAnswer.Hint = Question.Label ?? TextSource.GetText("msgEnterAnswer");
            _txtAnswer.SetSingleLine(true);
            // The number class with the decimal flag lets the keyboard accept digits and a decimal
            // point. It accepts no sign, because the signed flag is not set.
            _txtAnswer.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;
        }

        public override void Update(QuestionDto question)
        {
            base.Update(question);
            PopulateControl();
        }
    }
}
