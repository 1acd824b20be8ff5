/*
 * Builds a multi-line free-text answer field for a form question, placed in the base control's
 * content layout with a clear icon overlaid at its top-end corner. Typing writes straight into
 * Question.Value and toggles the clear icon. Losing focus tints the underline by whether text is
 * present and publishes a QuestionUpdatedMessage through the messenger from the resolver.
 * PopulateControl loads the question's stored value and label into the field; it runs at the end
 * of the constructor, after the handlers are attached, and again on every Update. In review mode
 * the field is disabled and edits are not written back.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;

using MvvmCross.Plugins.Messenger;


using TalvoMex.Core;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;

using Calnetro.Core;
using Calnetro.Core.Core;

namespace TalvoMex.Droid.Controls
{
    public class MultilineTextControl: FormBaseControl, View.IOnTouchListener
    {
        TextInputEditText _txtAnswer;
        TextInputLayout _tlAnswer;
        FrameLayout _flMain;
        ImageView _btnClear;
        private Context _context;

        public MultilineTextControl(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            _context = context;
            // The height is fixed at 100 dp, so longer text scrolls inside the box instead of
            // growing the layout; the scrolling movement method set further down supports this.
            _txtAnswer = new TextInputEditText(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent,
                    100.ConvertDpToPx()),
                Gravity = GravityFlags.Top,
                TextSize = Helper.IsTabletDevice() ? 20 : 16,
                Typeface = Helper.GetCustomRegularFont(),
                ImeOptions = Android.Views.InputMethods.ImeAction.Done,
                SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color._primary)
            };
            _txtAnswer.SetMaxLines(5);
            // The 40 dp end padding keeps typed text from running under the 25 dp clear icon that
            // overlays the right side of the box.
            _txtAnswer.SetPadding(5.ConvertDpToPx(), 10.ConvertDpToPx(), 40.ConvertDpToPx(), 15.ConvertDpToPx());

            _tlAnswer = new TextInputLayout(new ContextThemeWrapper(context, Resource.Style.edit))
            {
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent)
            };
            _tlAnswer.AddView(_txtAnswer);

            _btnClear = new ImageView(context);

            // The icon is pinned to the top-end of the frame with a 15 dp top margin (20 dp on
            // tablets), so it stays near the top of the tall box instead of centring on it.
            FrameLayout.LayoutParams cancelIconParams = new FrameLayout.LayoutParams(25.ConvertDpToPx(),
                25.ConvertDpToPx(), GravityFlags.Top | GravityFlags.End)
            {
                TopMargin = Helper.IsTabletDevice() ? 20.ConvertDpToPx() : 15.ConvertDpToPx()
            };
            cancelIconParams.MarginEnd = Helper.IsTabletDevice() ? 8.ConvertDpToPx() : 5.ConvertDpToPx();
            // Hidden until Text_TextChanged sees non-empty text.
            _btnClear.Visibility = ViewStates.Gone;
            _btnClear.LayoutParameters = cancelIconParams;
            _btnClear.SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.ic_time_cancel));

            // The clear button first clears the text, then checks focus: if the box is unfocused,
            // no focus-loss event will follow, so the tint reset and update message happen here.
            // If it is focused, the message waits until focus leaves. Either way the message
            // carries the cleared value.
            _btnClear.Click += (sender, e) =>
            {
                _txtAnswer.Text = null;
                if (!_txtAnswer.HasFocus)
                {
                    _txtAnswer.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color._primary);
                    Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, this.Question));
                }
            };

            // The frame stacks the icon over the text layout; because the icon is added second, it
            // is drawn on top.
            _flMain = new FrameLayout(context)
            {
                LayoutParameters = new FrameLayout.LayoutParams(
                    FrameLayout.LayoutParams.MatchParent,
                    FrameLayout.LayoutParams.WrapContent)
            };
            _flMain.AddView(_tlAnswer);
            _flMain.AddView(_btnClear);

            _llContent.AddView(_flMain);

            // Handlers are attached before PopulateControl, so setting the initial text there also
            // runs Text_TextChanged, which shows or hides the icon and writes the same value back
            // to Question.Value.
            _txtAnswer.TextChanged += Text_TextChanged;
            _txtAnswer.FocusChange += TxtAnswerFocusChange;

            _txtAnswer.SetOnTouchListener(this);
            _txtAnswer.MovementMethod = Android.Text.Method.ScrollingMovementMethod.Instance;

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
        /// Gaining focus always applies _primary1. Losing focus applies _primary to an empty field
        /// and _primary1 otherwise, then publishes the update, so an edit is reported once each
        /// time focus leaves, not on every keystroke.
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
        /// Runs on every text change, including the ones from PopulateControl and the clear button.
        /// In review mode nothing happens, so Question.Value keeps what was loaded.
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

            // A null or empty stored value both leave the field as an empty string.
            if (!string.IsNullOrEmpty(Question.Value))
            {
                _txtAnswer.Text = Question.Value;
            }
            else
            {
                _txtAnswer.Text = string.Empty;
            }
            // The localized msgEnterAnswer text is used only when Label is null; an empty label
            // stays empty.
            _tlAnswer.Hint = Question.Label ?? TextSource.GetText("msgEnterAnswer");
        }

        public override void Update(QuestionDto question)
        {
            base.Update(question);
            // Repopulating reloads text and hint; because the handlers stay attached, this also
            // reruns Text_TextChanged.
            PopulateControl();
        }

        /// <summary>
        /// Stopping the parent chain from intercepting lets vertical drags scroll the text inside
        /// the box rather than the surrounding views. Returning false leaves the touch to the
        /// EditText's normal handling; the text is also made selectable on touch.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            v.Parent.RequestDisallowInterceptTouchEvent(true);
            _txtAnswer.SetTextIsSelectable(true);
            return false;
        }
    }
}
