/*
 * Shows a question as a checkbox that, once ticked, reveals three text boxes for a number, an area
 * and a free comment, and keeps their text in the question's RHS object. The constructor builds
 * and styles the views, nests them under _llMain, attaches the handlers and then calls
 * PopulateControl, which copies the RHS values and the selection state back into the views. Typing
 * writes straight into RHS. A message announcing the changed question goes out when the checkbox
 * changes or when a text box loses focus. In review mode the checkbox is greyed out, ignores taps,
 * and its change handler does nothing.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Widget;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using Calnetro.Core.Core;

namespace TalvoMex.Droid.Controls
{
    /// <summary>
    /// A FormBaseControl whose selection is Question.IsSelected and whose answers are the three
    /// PhysicalInfra strings on Question.RHS.
    /// </summary>
    class PhysicalInfrastuctureControl : FormBaseControl
    {
        // checkbox
        CheckBox Checkbox;

        // text boxes
        EditText _txtNumber;
        /// <summary>
        /// Unlike _txtNumber, this box sets no InputType, so the EditText default text input
        /// applies.
        /// </summary>
        EditText _txtArea;
        EditText _txtComment;

        // inner layouts
        LinearLayout _llMain;
        /// <summary>
        /// Wraps only the checkbox, so PopulateControl can swap the error background around the
        /// checkbox row on its own.
        /// </summary>
        LinearLayout _llCheckBox;

        /// <summary>
        /// All views get their handlers before PopulateControl runs, so the Checked assignment
        /// there already goes through the check handler.
        /// </summary>
        public PhysicalInfrastuctureControl(Context context, Core.Course.Contract.Dto.QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            Checkbox = LmsViewHelper.CreateCheckBox(Context, Question.Label);
            // The label is 18 on tablets and 16 on phones, while the three boxes below use 18 and
            // 14.
            Checkbox.TextSize = Helper.IsTabletDevice() ? 18 : 16;

            // Full width with weight 1, and margins of 15dp on tablets or 10dp on phones on every
            // side.
            Checkbox.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
            {
                Weight = 1f,
                TopMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10),
                BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10),
                MarginStart = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10),
                MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10),
            };
            // The tint is applied only when the SDK level is above 21, so at level 21 and below
            // the checkbox keeps its theme tint.
            if ((int)Build.VERSION.SdkInt > 21)
            {
                Checkbox.ButtonTintList = ContextCompat.GetColorStateList(context, Resource.Color.colorPrimary);
            }

            // number
            _txtNumber = new EditText(context) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { TopMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10), MarginStart = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(40) : Helper.ConvertDpToPx(30), BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10) } };
            // The three boxes are indented under the checkbox by 40dp on tablets or 30dp on
            // phones, and all of them start hidden.
            _txtNumber.Typeface = Helper.GetCustomRegularFont();
            _txtNumber.TextSize = Helper.IsTabletDevice() ? 18 : 14;
            _txtNumber.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
            _txtNumber.SetBackgroundResource(Resource.Drawable.add_bk);
            _txtNumber.Visibility = Android.Views.ViewStates.Gone;
            // Numeric keyboard that also allows a decimal point; the value is still stored as a
            // string.
            _txtNumber.InputType = Android.Text.InputTypes.NumberFlagDecimal | Android.Text.InputTypes.ClassNumber;
            _txtNumber.TextChanged += (sender, e) =>
            {
                // Stores every edit in RHS without publishing anything; listeners hear of it when
                // focus leaves the box. PopulateControl creates RHS before any text is set.
                Question.RHS.PhysicalInfraNumber = e.Text.ToString();
            };

            if (Helper.IsTabletDevice())
            {
                _txtNumber.SetPadding(Helper.ConvertDpToPx(20), Helper.ConvertDpToPx(20), Helper.ConvertDpToPx(20), Helper.ConvertDpToPx(20));
            }
            else
            {
                _txtNumber.SetPadding(Helper.ConvertDpToPx(15), Helper.ConvertDpToPx(15), Helper.ConvertDpToPx(15), Helper.ConvertDpToPx(15));
            }

            // area
            _txtArea = new EditText(context) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { MarginStart = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(40) : Helper.ConvertDpToPx(30), BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(15) : Helper.ConvertDpToPx(10) } };
            _txtArea.Typeface = Helper.GetCustomRegularFont();
            _txtArea.TextSize = Helper.IsTabletDevice() ? 18 : 14;
            _txtArea.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
            _txtArea.SetBackgroundResource(Resource.Drawable.add_bk);
            _txtArea.Visibility = Android.Views.ViewStates.Gone;
            _txtArea.TextChanged += (sender, e) =>
            {
                Question.RHS.PhysicalInfraArea = e.Text.ToString();
            };

            if (Helper.IsTabletDevice())
            {
                _txtArea.SetPadding(Helper.ConvertDpToPx(20), Helper.ConvertDpToPx(20), Helper.ConvertDpToPx(20), Helper.ConvertDpToPx(20));
            }
            else
            {
                _txtArea.SetPadding(Helper.ConvertDpToPx(15), Helper.ConvertDpToPx(15), Helper.ConvertDpToPx(15), Helper.ConvertDpToPx(15));
            }

            // comment
            _txtComment = new EditText(context) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { MarginStart = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(40) : Helper.ConvertDpToPx(30) } };
            _txtComment.Typeface = Helper.GetCustomRegularFont();
            _txtComment.SetLines(3);
            _txtComment.TextSize = Helper.IsTabletDevice() ? 18 : 14;
            _txtComment.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
            _txtComment.SetBackgroundResource(Resource.Drawable.add_bk);
            _txtComment.Visibility = Android.Views.ViewStates.Gone;
            // Pins the first line of the three-line box to the top instead of centring the text
            // vertically.
            _txtComment.Gravity = Android.Views.GravityFlags.NoGravity | Android.Views.GravityFlags.Top;
            _txtComment.TextChanged += (sender, e) =>
            {
                Question.RHS.PhysicalInfraComment = e.Text.ToString();
            };
            if (Helper.IsTabletDevice())
            {
                _txtComment.SetPadding(Helper.ConvertDpToPx(20), Helper.ConvertDpToPx(20), Helper.ConvertDpToPx(20), Helper.ConvertDpToPx(20));
            }
            else
            {
                _txtComment.SetPadding(Helper.ConvertDpToPx(15), Helper.ConvertDpToPx(15), Helper.ConvertDpToPx(15), Helper.ConvertDpToPx(15));
            }

            // layout contents

            _llMain = new LinearLayout(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent),
                Orientation = Android.Widget.Orientation.Vertical
            };

            _llCheckBox = new LinearLayout(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent),
                Orientation = Android.Widget.Orientation.Vertical
            };
            _llCheckBox.AddView(Checkbox);
            _llCheckBox.SetBackgroundResource(Resource.Drawable.add_bk);
            _llMain.AddView(_llCheckBox);
            _llMain.AddView(_txtNumber);
            _llMain.AddView(_txtArea);
            _llMain.AddView(_txtComment);
            if (IsReview)
            {
                // Runs after the primary tint was set above, so the grey tint replaces it.
                if ((int)Build.VERSION.SdkInt > 21)
                {
                    Checkbox.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor("#A9A9A9"));
                }

                // Selected and unselected labels share the correct_answer colour; only a selected
                // label is also bold.
                if (Question.IsSelected)
                {
                    Checkbox.SetTextColor(Resources.GetColor(Resource.Color.correct_answer));
                    Checkbox.Typeface = Helper.GetCustomBoldFont();
                }
                else
                {
                    Checkbox.SetTextColor(Resources.GetColor(Resource.Color.correct_answer));
                }
                // This blocks taps; the IsReview check in the handler also ignores changes made in
                // code, such as the Checked assignment in PopulateControl.
                Checkbox.Clickable = false;
            }
            else
            {
                Checkbox.Clickable = true;
            }

            Checkbox.CheckedChange += (sender, e) =>
            {
                if (IsReview)
                {
                    return;
                }
                var cb = sender as CheckBox;

                // Unticking hides the three boxes but keeps their text and their RHS values, so
                // ticking again shows the earlier input.
                if (!cb.Checked)
                {
                    Question.IsSelected = false;
                    _txtNumber.Visibility = Android.Views.ViewStates.Gone;
                    _txtArea.Visibility = Android.Views.ViewStates.Gone;
                    _txtComment.Visibility = Android.Views.ViewStates.Gone;
                }
                else if (cb.Checked)
                {
                    Question.IsSelected = true;
                    _txtNumber.Visibility = Android.Views.ViewStates.Visible;
                    _txtArea.Visibility = Android.Views.ViewStates.Visible;
                    _txtComment.Visibility = Android.Views.ViewStates.Visible;
                }

                // Hints are assigned here and nowhere else, so the boxes have no hint until the
                // checkbox has changed once.
                _txtNumber.Hint = TextSource.GetText("msgNumber");
                _txtArea.Hint = TextSource.GetText("msgArea");
                _txtComment.Hint = TextSource.GetText("msgAnyComment");
                // Published on every change, so listeners see the new IsSelected at once.
                Resolver.CurrentResolver.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
            };

            // _llMain is inserted at index 0 of _llQuestion, ahead of its other children, and
            // _txtQuestion is hidden while the checkbox shows Question.Label.
            _llQuestion.AddView(_llMain, 0);
            _txtQuestion.Visibility = Android.Views.ViewStates.Gone;

            _txtNumber.TextChanged += (sender, e) =>
            {
                Question.RHS.PhysicalInfraNumber = e.Text.ToString();
            };

            // Typed values reach listeners only through this focus-loss message; the area and
            // comment boxes below follow the same pattern.
            _txtNumber.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    // let listeners know that answer is changed
                    Resolver.CurrentResolver.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
                }
            };

            _txtArea.TextChanged += (sender, e) =>
            {
                Question.RHS.PhysicalInfraArea = e.Text.ToString();
            };

            _txtArea.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    // let listeners know that answer is changed
                    Resolver.CurrentResolver.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
                }
            };

            _txtComment.TextChanged += (sender, e) =>
            {
                Question.RHS.PhysicalInfraComment = e.Text.ToString();
            };

            _txtComment.FocusChange += (sender, e) =>
            {
                if (!e.HasFocus)
                {
                    // let listeners know that answer is changed
                    Resolver.CurrentResolver.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
                }
            };

            // Called last, so for a question that is already selected outside review mode, setting
            // Checked to true fires the handler, which shows the boxes, sets the hints and
            // publishes a message. In review mode the handler returns first, so the boxes stay
            // hidden.
            PopulateControl();
        }

        /// <summary>
        /// Also used by Update: the views are not rebuilt, only restyled and refilled from the
        /// current Question.
        /// </summary>
        protected override void PopulateControl()
        {
            base.PopulateControl();

            // Removes all padding from the whole control, since dpToPx(0) is 0 on every side.
            SetPadding(Helper.dpToPx(0), Helper.dpToPx(0), Helper.dpToPx(0), Helper.dpToPx(0));
            SetBackgroundResource(Resource.Color.common_question_bk);

            // An incomplete question gets error backgrounds on the checkbox row and all three
            // boxes, and _llIncomplete is shown. Otherwise the normal backgrounds come back and
            // _llIncomplete is hidden, so a later Update clears the error look.
            if (Question.IsIncomplete)
            {
                _llCheckBox.SetBackgroundResource(Resource.Drawable.add_bk_error);
                _txtNumber.SetBackgroundResource(Resource.Drawable.add_bk_error);
                _txtArea.SetBackgroundResource(Resource.Drawable.add_bk_error);
                _txtComment.SetBackgroundResource(Resource.Drawable.add_bk_error);
                _llIncomplete.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                _llCheckBox.SetBackgroundResource(Resource.Drawable.add_bk);
                _txtNumber.SetBackgroundResource(Resource.Drawable.add_bk);
                _txtArea.SetBackgroundResource(Resource.Drawable.add_bk);
                _txtComment.SetBackgroundResource(Resource.Drawable.add_bk);
                _llIncomplete.Visibility = Android.Views.ViewStates.Gone;
            }

            // A question without RHS gets an empty one, so the boxes show nothing and what is
            // typed into them has somewhere to go.
            Question.RHS = Question.RHS ?? new Core.Course.Contract.Dto.RHSQuestionDto();
            if (Question.RHS != null)
            {
                // A null or empty value shows as an empty box, so stale text from an earlier
                // Update does not remain.
                if (!string.IsNullOrEmpty(Question.RHS.PhysicalInfraNumber))
                {
                    _txtNumber.Text = Question.RHS.PhysicalInfraNumber;
                }
                else
                {
                    _txtNumber.Text = string.Empty;
                }

                if (!string.IsNullOrEmpty(Question.RHS.PhysicalInfraArea))
                {
                    _txtArea.Text = Question.RHS.PhysicalInfraArea;
                }
                else
                {
                    _txtArea.Text = string.Empty;
                }

                if (!string.IsNullOrEmpty(Question.RHS.PhysicalInfraComment))
                {
                    _txtComment.Text = Question.RHS.PhysicalInfraComment;
                }
                else
                {
                    _txtComment.Text = string.Empty;
                }
            }

            Checkbox.SetText(Question.Label, TextView.BufferType.Normal);
            // CheckedChange fires only when this value differs from the current state, so an
            // Update with an unchanged IsSelected leaves the boxes' visibility as it was.
            Checkbox.Checked = Question.IsSelected;
        }

        /// <summary>
        /// The handlers attached in the constructor stay in place; PopulateControl only refreshes
        /// what the views show.
        /// </summary>
        public override void Update(Core.Course.Contract.Dto.QuestionDto question)
        {
            base.Update(question);
            PopulateControl();
        }
    }
}
