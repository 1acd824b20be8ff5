/*
 * Shows a single-line text question in a floating-hint TextInputLayout, with a clear icon placed
 * over its end inside a FrameLayout. Each text change copies the text into Question.Value and
 * shows or hides the clear icon. QuestionUpdatedMessage is published only when the field loses
 * focus or the clear icon is tapped. Focus changes set the underline tint: primary while focused
 * or filled, custom_green when empty and unfocused.
 */
using Android.Content;
using Android.Support.Design.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Content;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Droid.Utilities;
using Microsoft.AppCenter.Crashes;
using Calnetro.Core;
using Calnetro.Core.Core;
using Calnetro.Droid.Controls;

namespace TalvoMex.Droid.Controls
{
    public class TextControl : FormBaseControl
    {
        private TextInputEditText _txtAnswer;
        private TextInputLayout _tlAnswer;
        private FrameLayout _flMain;
        private ImageView _btnClear;

        public TextControl(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            _context = context;
            _txtAnswer = new TextInputEditText(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent),
                TextSize = Helper.IsTabletDevice() ? 20 : 16,
                Typeface = Helper.GetCustomRegularFont(),
                ImeOptions = Android.Views.InputMethods.ImeAction.Done,
            };
            _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.custom_green);
            // The 40dp end padding leaves room for the 25dp clear icon so the text does not run
            // under it.
            _txtAnswer.SetPadding(Helper.ConvertDpToPx(5), Helper.ConvertDpToPx(10), Helper.ConvertDpToPx(40), Helper.ConvertDpToPx(15));
            _tlAnswer = new TextInputLayout(new ContextThemeWrapper(context, Resource.Style.MyHintStyleText))
            {
                LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent)
            }; ;
            _tlAnswer.AddView(_txtAnswer);

            _btnClear = new ImageView(context);
            _btnClear.Visibility = ViewStates.Gone;
            _btnClear.LayoutParameters = new FrameLayout.LayoutParams(Helper.ConvertDpToPx(25),
                Helper.ConvertDpToPx(25), (Android.Views.GravityFlags.CenterVertical | Android.Views.GravityFlags.End))
            {
                MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(8) : Helper.ConvertDpToPx(5)
            };
            _btnClear.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.remove));
            _btnClear.Click += (sender, e) =>
            {
                // When the field is not focused, clearing it returns the tint to the empty color.
                // A focused field keeps the focused tint.
                if (!_txtAnswer.HasFocus)
                {
                    _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.custom_green);
                }
                // The text is cleared before the value is set, so Question.Value ends up null
                // whatever TextChanged wrote for the emptied text.
                _txtAnswer.Text = null;
                Question.Value = null;
                Resolver.CurrentResolver.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(
                    new TalvoMex.Core.Messages.QuestionUpdatedMessage(this, Question));
            };
            _flMain = new FrameLayout(context)
            {
                LayoutParameters = new FrameLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent),
            };
            _flMain.AddView(_tlAnswer);
            _flMain.AddView(_btnClear);
            _llContent.AddView(_flMain);

            _txtAnswer.TextChanged += Text_TextChanged; ;
            _txtAnswer.FocusChange += TxtAnswerFocusChange;
            




            // In review mode the field is disabled, and the text color is set to black so the
            // answer stays readable.
            if (IsReview)
            {
                _txtAnswer.Enabled = false;
                _txtAnswer.SetTextColor(Android.Graphics.Color.Black);
            }
            else
            {
                _txtAnswer.Enabled = true;
            }

            // Hides the base question row, because the label is shown as the field's hint instead.
            _llQuestion.Visibility = ViewStates.Gone;

            PopulateControl();
        }

        private void TxtAnswerFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Losing focus is the point where an edit counts as finished. The tint is set from
            // whether the field has text, and the update message is published.
            if(!e.HasFocus)
            {
                if (string.IsNullOrEmpty(_txtAnswer.Text))
                {
                    _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.custom_green);
                }
                else
                {
                    _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.primary);
                }

                Resolver.CurrentResolver.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(
                    new TalvoMex.Core.Messages.QuestionUpdatedMessage(this, Question));
                return;
            }
            _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.primary);
        }

        private void Text_TextChanged(object sender, TextChangedEventArgs e)
        {
            // In review mode, text changes touch neither Question.Value nor the clear icon.
            if (IsReview == false)
            {
                if (!string.IsNullOrEmpty(_txtAnswer.Text))
                {
                    _btnClear.Visibility = ViewStates.Visible;
                }
                else
                {
                    _btnClear.Visibility = ViewStates.Gone;
                }
                // Only stores the text and publishes nothing. Listeners learn of the value when
                // focus is lost or the field is cleared.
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
            // Only a null label falls back to the localized prompt; an empty label gives an empty
            // hint.
            _tlAnswer.Hint = Question.Label ?? TextSource.GetText("msgEnterAnswer");

            _txtAnswer.SetSingleLine(true);
            _txtAnswer.InputType = Android.Text.InputTypes.ClassText;
        }

        /// <summary>
        /// Reloads the text from the new question. The text change this causes also goes through
        /// Text_TextChanged.
        /// </summary>
        public override void Update(QuestionDto question)
        {
            base.Update(question);
            PopulateControl();
        }
    }
}
