/*
 * Builds a vertical list of checkboxes for one sub-question, with a free-text field under the last
 * option, and writes answers straight back into the QuestionDto it was given. The constructor
 * creates the label, content layout and text field and hooks the field's events; PopulateControl
 * then adds one checkbox per option. Ticking writes IsSelected on the matching option, and typing
 * writes Value while the last option is ticked. Toggles, and leaving the field, call
 * OnValueChanged. In review mode every control is disabled and coloured, and no handler changes
 * the question.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Core;

namespace TalvoMex.Droid.Controls
{
    /// <summary>
    /// Sub-question checkbox list whose last option is "other" with a free-text field, used
    /// inside ISTitle and RHS score questions. The typed text is stored in Question.Value as
    /// "&lt;other option text&gt;|||&lt;typed text&gt;". Every change is published and raised
    /// through ValueChanged.
    /// </summary>
    public class SubCheckboxListWithOptions : LinearLayout
    {
        /// <summary>
        /// Shared with the caller and changed in place, so IsSelected and Value hold the answer
        /// after editing.
        /// </summary>
        QuestionDto Question;
        /// <summary>
        /// Checkboxes in option order, so the list index, the Tag and the option index all match.
        /// </summary>
        List<CheckBox> _buttonList = new List<CheckBox>();
        TextView Label;
        /// <summary>
        /// Created here but added to the layout only after the last checkbox, so with no options it
        /// never appears.
        /// </summary>
        EditText _etOthers;
        bool _isReview;
        LinearLayout _llContent;

        Context _context;

        public event EventHandler ValueChanged;

        public SubCheckboxListWithOptions(Context context, QuestionDto question, bool isReview = false) : base(context)
        {
            _isReview = isReview;
            Question = question;
            _context = context;

            this.SetBackgroundResource(Android.Resource.Color.Transparent);
            this.Orientation = Orientation.Vertical;
            // Tablets get larger sizes throughout: label text 20 against 16, option and field text
            // 18 against 14, and bottom margins of 10 against 5 dp.
            this.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) { Gravity = GravityFlags.Left, BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5) };

            Label = new TextView(context);
            Label.TextSize = Helper.IsTabletDevice() ? 20 : 16;
            Label.SetTextColor(Resources.GetColor(Droid.Resource.Color.primary));
            Label.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) { BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5) };
            this.AddView(Label);

            _llContent = new LinearLayout(context) { LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) };
            _llContent.Orientation = Orientation.Vertical;
            this.AddView(_llContent);

            _etOthers = new EditText(context);
            _etOthers.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            _etOthers.TextSize = Helper.IsTabletDevice() ? 18 : 14;
            _etOthers.Gravity = GravityFlags.Top;
            _etOthers.SetSingleLine(true);
            _etOthers.InputType = InputTypes.ClassText | InputTypes.TextVariationFilter;
            _etOthers.ImeOptions = ImeAction.Done;

            // Handlers are attached before PopulateControl sets the saved text, so that assignment
            // fires TextChanged. With the last option ticked, a saved "Other|||abc" is rewritten
            // from the current option text, and stays the same only if that text is still "Other".
            _etOthers.TextChanged += OthersText_TextChanged;
            _etOthers.EditorAction += OthersText_EditorAction;
            _etOthers.FocusChange += OthersText_FocusChange;

            PopulateControl();
        }

        private void OthersText_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Publishing waits until the field loses focus; TextChanged updates Value on each
            // keystroke without notifying anyone.
            if (!e.HasFocus && !_isReview)
                OnValueChanged();
        }

        private void OthersText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Done)
            {
                // Clearing focus fires FocusChange, so outside review pressing Done also calls
                // OnValueChanged.
                Helper.HideKeyboard(_etOthers);
                _etOthers.ClearFocus();
            }
        }

        private void OthersText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typed text is kept only while the last ("other") option is ticked.
            if (!_isReview && Question.Options != null && Question.Options.Count > 0 && Question.Options.Last().IsSelected)
            {
                // Example: option "Other" and typed "xyz" give Value "Other|||xyz". With "other"
                // unticked, typing leaves Value untouched.
                Question.Value = Question.Options.Last().OptionText + "|||" + _etOthers.Text;
            }
        }

        private void PopulateControl()
        {
            Label.Text = Question.Label.ConvertToUnicodeText();
            // The next line splits the saved Value into at most two parts, so "Other|||a|||b"
            // restores "a|||b" and a Value without "|||" restores an empty field.
            Label.Visibility = string.IsNullOrEmpty(Question.Label) ? ViewStates.Gone : ViewStates.Visible;

            // The saved text after the first "|||" goes back into the field.
            _etOthers.Text = string.IsNullOrEmpty(Question.Value) ? string.Empty : Question.Value.Split(new[] { "|||" }, 2, StringSplitOptions.None).ElementAtOrDefault(1) ?? string.Empty;

            // With no options the method returns here, before any checkbox is built, before the
            // text field is added and before the review settings at the end.
            if (Question.Options == null || Question.Options.Count == 0)
                return;

            for (int i = 0; i < Question.Options.Count; i++)
            {
                OptionDto item = Question.Options[i];
                CheckBox checkbox = LmsViewHelper.CreateCheckBox(Context, item.OptionText);
                // The index in Tag lets the one shared handler find its option.
                checkbox.Tag = i;
                checkbox.TextSize = Helper.IsTabletDevice() ? 18 : 14;
                checkbox.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) { BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5) };

                // The check is strictly above 21, so API level 21 keeps the default tint.
                if ((int)Build.VERSION.SdkInt > 21)
                {
                    checkbox.ButtonTintList = ContextCompat.GetColorStateList(_context, Droid.Resource.Color.colorPrimary);
                }
                _buttonList.Add(checkbox);
                _llContent.AddView(checkbox);
                // The free-text field sits right under the last option.
                if (i == Question.Options.Count - 1)
                {
                    _llContent.AddView(_etOthers);
                }

                // Review colouring as in SubCheckboxListControl.
                if (_isReview)
                {
                    checkbox.Enabled = false;
                    if (Question.IsSurveyQuestion)
                    {
                        checkbox.SetTextColor(Resources.GetColor(Droid.Resource.Color.primary));
                        if (item.IsSelected)
                            checkbox.Typeface = Helper.GetCustomBoldFont();
                    }
                    else if (item.IsAnswer)
                    {
                        checkbox.SetTextColor(Resources.GetColor(Droid.Resource.Color.green));
                    }
                    else
                    {
                        checkbox.SetTextColor(Resources.GetColor(item.IsSelected ? Droid.Resource.Color.red : Droid.Resource.Color.primary));
                    }
                }
                else
                {
                    checkbox.Clickable = true;
                }

                // The saved selection is applied before the handler is attached, so restoring it
                // changes nothing.
                if (item.IsSelected)
                {
                    // _buttonList[i] is the checkbox just created in this pass.
                    _buttonList[i].Checked = true;
                }

                checkbox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                {
                    if (_isReview)
                        return;

                    CheckBox btn = sender as CheckBox;
                    int pos = (int)btn.Tag;
                    // IsSelected is written first so that the TextChanged fired by clearing the
                    // text below sees the option unticked and does not rewrite Value.
                    Question.Options[pos].IsSelected = btn.Checked;

                    // Ticking "other" moves focus to its text field; unticking it clears the text
                    // and the stored Value.
                    if (pos == Question.Options.Count - 1)
                    {
                        if (btn.Checked)
                        {
                            _etOthers.RequestFocus();
                        }
                        else
                        {
                            _etOthers.Text = string.Empty;
                            Question.Value = string.Empty;
                        }
                    }
                    OnValueChanged();
                };
            }

            if (_isReview)
            {
                _etOthers.Enabled = false;
                _etOthers.SetTextColor(Color.Black);
                // In review the field is shown only when a Value was saved.
                _etOthers.Visibility = string.IsNullOrEmpty(Question.Value) ? ViewStates.Gone : ViewStates.Visible;
            }
            else
            {
                _etOthers.Enabled = true;
            }
        }

        /// <summary>
        /// Publishes the sub-question like the other sub-controls do, then tells the parent.
        /// </summary>
        private void OnValueChanged()
        {
            // The messenger is resolved on each call, and the message is published before the
            // ValueChanged handlers run.
            Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
