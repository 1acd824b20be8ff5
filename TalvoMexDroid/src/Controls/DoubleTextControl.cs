/*
 * Edits one question's answer as two side-by-side text fields and stores it in Question.Value as
 * the first field's text, then "||", then the second's. Outside review, each keystroke in either
 * field rebuilds Question.Value. Leaving either field publishes a QuestionUpdatedMessage, so
 * listeners hear of a change once per edit rather than once per key. PopulateControl runs from the
 * constructor and from Update; it splits the stored value back into the fields, shapes the first
 * field for the question type and sets hints.
 */
using System;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using TalvoMex.Droid.Utilities;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Core;

using ScrollingMovementMethod = Android.Text.Method.ScrollingMovementMethod;

namespace TalvoMex.Droid.Controls
{
    internal class DoubleTextControl : FormBaseControl, View.IOnTouchListener
    {
        /// <summary>
        /// First field; it alone gets the type-specific input type, size, scrolling and review
        /// styling.
        /// </summary>
        EditText _txtAnswerActual;
        /// <summary>
        /// Second field; only its text, hint and background are set, so it keeps the constructor's
        /// layout for every question type.
        /// </summary>
        EditText _txtAnswerMet;
        LinearLayout _llMain;

        public DoubleTextControl(Context context, QuestionDto question, bool isReview = false) : base(context,
            question, isReview)
        {
            _llMain = new LinearLayout(context)
            {
                Orientation = Orientation.Horizontal,
                LayoutParameters = new LinearLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent)
            };

            // Weight 1 on both fields makes them share the row's width. Tablets get 10 dp margins
            // and 18 sp text, phones 5 dp and 14 sp.
            _txtAnswerActual = new EditText(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
                    {BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5), Weight = 1, MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(20) : Helper.ConvertDpToPx(10),},
                TextSize = Helper.IsTabletDevice() ? 18 : 14,
                ImeOptions = Android.Views.InputMethods.ImeAction.Done
            };
            _txtAnswerActual.SetBackgroundResource(Resource.Drawable.rounded_border_convert_edittext);
            // Handlers are attached before PopulateControl runs, so the texts it assigns also fire
            // them.
            _txtAnswerActual.TextChanged += Actual_TextChanged;
            _txtAnswerActual.FocusChange += TxtAnswerActualFocusChange;
            
            _txtAnswerMet = new EditText(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
                    {BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5),Weight=1},
                TextSize = Helper.IsTabletDevice() ? 18 : 14,
                ImeOptions = Android.Views.InputMethods.ImeAction.Done,
            };
            _txtAnswerMet.SetBackgroundResource(Resource.Drawable.rounded_border_convert_edittext);
            _txtAnswerMet.TextChanged += Met_TextChanged;
            _txtAnswerMet.FocusChange += TxtAnswerMetFocusChange;
           
            _llMain.AddView(_txtAnswerActual);
            _llMain.AddView(_txtAnswerMet);
            _llContent.AddView(_llMain);
            
            // Lets a tall descriptive answer scroll inside the field rather than the drag moving
            // the surrounding view.
            if (question.Type == QuestionType.Descriptive)
            {
                _txtAnswerActual.SetOnTouchListener(this);
                _txtAnswerActual.MovementMethod = ScrollingMovementMethod.Instance;
            }
            
            // In review only the first field is disabled; black overrides the disabled text
            // colour.
            if (IsReview)
            {
                _txtAnswerActual.Enabled = false;
                _txtAnswerActual.SetTextColor(Color.Black);
            }
            else
            {
                _txtAnswerActual.Enabled = true;
            }

            PopulateControl();
        }
        
        private void TxtAnswerActualFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Publishes only when focus is lost, sending the whole question with the value the
            // text handlers already built.
            if (!e.HasFocus)
            {
                Resolver.CurrentResolver.Resolve<IMvxMessenger>()
                .Publish(new QuestionUpdatedMessage(this, Question));
            }
        }

        void Actual_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Skipped in review, so showing a stored answer never rewrites it. Example: "12" and
            // "9" give "12||9"; two empty fields give "||".
            if (!IsReview)
            {
                Question.Value = _txtAnswerActual.Text + "||" + _txtAnswerMet.Text;
            }
        }

        private void TxtAnswerMetFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                Resolver.CurrentResolver.Resolve<IMvxMessenger>()
                    .Publish(new QuestionUpdatedMessage(this, Question));
            }
        }

        void Met_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsReview)
            {
                Question.Value = _txtAnswerActual.Text + "||" + _txtAnswerMet.Text;
            }
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();

            if (!string.IsNullOrEmpty(Question.Value))
            {
                // The split is taken before assigning. Setting the first field fires
                // Actual_TextChanged, which outside review rewrites Question.Value with the second
                // field's old text, and the values array still holds the second part. Example:
                // "5||7" with the second field empty becomes "5||" after the first assignment,
                // then "5||7" after the second. Pieces past the second are ignored.
                string[] values = Question.Value.Split(new string[] {"||"}, StringSplitOptions.None);

                _txtAnswerActual.Text = values[0];

                _txtAnswerMet.Text = values[1];
            }
            else
            {
                // Outside review these assignments fire the text handlers, so Question.Value
                // becomes "||".
                _txtAnswerActual.Text = string.Empty;
                _txtAnswerMet.Text = string.Empty;
            }

            // Each type branch replaces the first field's layout params, dropping the
            // constructor's weight and end margin; other types keep the constructor's params.
            if (Question.Type == QuestionType.Text)
            {
                _txtAnswerActual.SetSingleLine(true);
                _txtAnswerActual.InputType = InputTypes.ClassText;
                _txtAnswerActual.LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
                    {BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5)};
            }
            else if (Question.Type == QuestionType.Descriptive)
            {
                // A fixed 100 dp height with text pinned to the top makes a multi-line box.
                _txtAnswerActual.Gravity = GravityFlags.Top;
                _txtAnswerActual.LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent, Helper.ConvertDpToPx(100))
                    {BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5)};
            }
            else if (Question.Type == QuestionType.Numeric)
            {
                // Numeric types get a fixed 120 by 35 dp box. This empty hint lasts only in
                // review; otherwise it is overwritten below.
                _txtAnswerActual.Hint = "";
                _txtAnswerActual.InputType = InputTypes.ClassNumber;
                _txtAnswerActual.LayoutParameters = new LinearLayout.LayoutParams(Helper.ConvertDpToPx(120),
                    Helper.ConvertDpToPx(35))
                {
                    TopMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5),
                    BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5)
                };
            }
            else if (Question.Type == QuestionType.DecimalNumeric)
            {
                _txtAnswerActual.Hint = "";
                _txtAnswerActual.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                _txtAnswerActual.LayoutParameters = new LinearLayout.LayoutParams(Helper.ConvertDpToPx(120),
                    Helper.ConvertDpToPx(35))
                {
                    TopMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5),
                    BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5)
                };
            }

            if (IsReview)
            {
                if (!string.IsNullOrEmpty(Question.Value))
                {
                    string[] reviewValues = Question.Value.Split(new string[] {"||"}, StringSplitOptions.None);

                    _txtAnswerActual.Text = reviewValues[0];

                    _txtAnswerMet.Text = reviewValues[1];
                }
            }
            else
            {
                // Falls back to the localized prompt only when Hint is null; an empty Hint shows
                // no prompt.
                _txtAnswerActual.Hint = Question.Hint ?? TextSource.GetText("msgEnterAnswer");
              _txtAnswerMet.Hint = Question.Hint ?? TextSource.GetText("msgEnterAnswer");
            }
        }

        public override void Update(QuestionDto question)
        {
            base.Update(question);
            PopulateControl();
        }
        public bool OnTouch(View v, MotionEvent e)
        {
            // Stops the parent from intercepting this gesture so the field can scroll its own
            // text; returning false lets the EditText still handle the touch.
            v.Parent.RequestDisallowInterceptTouchEvent(true);
            _txtAnswerActual.SetTextIsSelectable(true);
            return false;
        }
    }
}
