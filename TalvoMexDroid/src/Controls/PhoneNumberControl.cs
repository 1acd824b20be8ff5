/*
 * Builds a single-line phone number answer field for a form question, with a clear icon overlaid
 * at the vertical centre of its end side. Typing writes Question.Value and toggles the icon.
 * Losing focus tints the underline and publishes a QuestionUpdatedMessage through the messenger
 * from the resolver. PopulateControl loads the value and label at construction and on each Update,
 * and reapplies the phone input type and single-line mode each time it runs. Review mode disables
 * editing and stops writes back to the question.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using TalvoMex.Droid.Utilities;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Core;

using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;


using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Graphics;

namespace TalvoMex.Droid.Controls
{
    public class PhoneNumberControl: FormBaseControl
    {
        TextInputEditText _txtAnswer;
        TextInputLayout _tlAnswer;
        FrameLayout _flMain;
        ImageView _btnClear;

        public PhoneNumberControl(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            // Stored before the initializer below, which reads it for the tint lookup.
            _context = context;
            _txtAnswer = new TextInputEditText(context){ 
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent),
                TextSize = Helper.IsTabletDevice() ? 20 : 16,
                Typeface = Helper.GetCustomRegularFont(),
                ImeOptions = Android.Views.InputMethods.ImeAction.Done,
                SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color._primary)
            };
            // The 40 dp end padding keeps digits clear of the 25 dp clear icon overlaid on the
            // right.
            _txtAnswer.SetPadding(5.ConvertDpToPx(), 10.ConvertDpToPx(), 40.ConvertDpToPx(), 15.ConvertDpToPx());

            _tlAnswer = new TextInputLayout(new ContextThemeWrapper(context, Resource.Style.edit))
            {
                LayoutParameters = new ViewGroup.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent)
            };
            _tlAnswer.AddView(_txtAnswer);

            _btnClear = new ImageView(context);
            // The icon is centred vertically, which suits a field that holds a single line.
            FrameLayout.LayoutParams cancelIconParams = new FrameLayout.LayoutParams(25.ConvertDpToPx(),
                25.ConvertDpToPx(), GravityFlags.CenterVertical | GravityFlags.End);
            cancelIconParams.MarginEnd = Helper.IsTabletDevice() ? 8.ConvertDpToPx() : 5.ConvertDpToPx();
            _btnClear.Visibility = ViewStates.Gone;
            _btnClear.LayoutParameters = cancelIconParams;
            _btnClear.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.ic_time_cancel));

            // The publish happens while the old text is still in the field, before Text is
            // cleared; clearing then runs Text_TextChanged, which sets Question.Value to the empty
            // text and hides the icon. When the field is focused, no message is sent here, and the
            // focus-loss handler publishes later. The tint reset runs in both cases.
            _btnClear.Click += (sender, e) =>
            {
                if (!_txtAnswer.HasFocus)
                {
                    Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, this.Question));
                }
                _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color._primary);
                _txtAnswer.Text = null;
            };

            _flMain = new FrameLayout(context)
            {
                LayoutParameters = new FrameLayout.LayoutParams(
                    FrameLayout.LayoutParams.MatchParent,
                    FrameLayout.LayoutParams.WrapContent)
            };
            _flMain.AddView(_tlAnswer);
            _flMain.AddView(_btnClear);

            _llContent.AddView(_flMain);

            // Attached before PopulateControl, so the initial text also passes through
            // Text_TextChanged.
            _txtAnswer.TextChanged += Text_TextChanged;
            _txtAnswer.FocusChange += TxtAnswerFocusChange;

            // In review mode the text is forced to black so a disabled answer stays readable.
            if (IsReview)
            {
                _txtAnswer.Enabled = false;
                _txtAnswer.SetTextColor(Color.Black);
            }
            else
            {
                _txtAnswer.Enabled = true;
            }

            // The base question header is hidden; the label is shown as the floating hint instead.
            _llQuestion.Visibility = ViewStates.Gone;
            PopulateControl();
        }

        /// <summary>
        /// Gaining focus applies _primary1. Losing focus applies _primary to an empty field and
        /// _primary1 otherwise, then publishes, so each edit is reported once focus leaves.
        /// </summary>
        void TxtAnswerFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                if (string.IsNullOrEmpty(_txtAnswer.Text))
                {
                    _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color._primary);
                }
                else
                {
                    _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color._primary1);
                }
                Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, this.Question));
            }
            else
            {
                _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color._primary1);
            }
        }

        /// <summary>
        /// In review mode this does nothing, so Question.Value keeps its loaded value.
        /// </summary>
        void Text_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        { 
            if (!IsReview)
            {
                if (!string.IsNullOrEmpty(_txtAnswer.Text))
                {
                    _btnClear.Visibility = ViewStates.Visible;
                }
                else
                {
                    _btnClear.Visibility = ViewStates.Gone;
                }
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
            // The localized msgEnterAnswer text is used only when Label is null.
            _tlAnswer.Hint = Question.Label ?? TextSource.GetText("msgEnterAnswer");
            // ClassPhone asks for a phone-style keyboard; setting this here means every Update
            // reapplies it together with single-line mode.
            _txtAnswer.InputType = Android.Text.InputTypes.ClassPhone | Android.Text.InputTypes.NumberVariationNormal;
            _txtAnswer.SetSingleLine(true);
        }

        public override void Update(QuestionDto question)
        {
            base.Update(question);
            // Repopulating reloads text, hint and input type; the attached TextChanged handler
            // runs again as the text is set.
            PopulateControl();
        }
    }
}
