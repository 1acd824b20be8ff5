/*
 * Renders a multi-select question like a plain checkbox list, with a single-line text field added
 * after the last option to serve as a free-text "other" entry. While the last option is selected,
 * typing stores Question.Value as that option's text, then "|||", then the typed text. Unchecking
 * the last option clears both the field and Value. Checkbox toggles publish a
 * QuestionUpdatedMessage, and so does the field losing focus, including when Done clears it. The
 * field is created once in the constructor and re-added on every repopulate, so its handlers stay
 * attached exactly once across Update calls.
 */
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Localization;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Core;
using static Acr.UserDialogs.UserDialogs;
using static Android.Widget.RadioGroup;
using static Android.Widget.TextView;

namespace TalvoMex.Droid.Controls
{
    public class CheckboxlistControlWithOptions : FormBaseControl
    {
        /// <summary>
        /// Created once and reused: ClearItems removes it from the layout, and PopulateControl adds
        /// it back after the last checkbox.
        /// </summary>
        private EditText _etOthers;
        private List<CheckBox> _buttonList = new List<CheckBox>();

        public CheckboxlistControlWithOptions(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            // It must exist before PopulateControl, which adds it to the layout.
            _etOthers = new EditText(context);

            LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

            _etOthers.LayoutParameters = lp;
            _etOthers.TextSize = Helper.IsTabletDevice() ? 18 : 16;
            _etOthers.Gravity = GravityFlags.Top;
            _etOthers.SetSingleLine(true);
            _etOthers.InputType = InputTypes.ClassText | InputTypes.TextVariationFilter;
            // Gives the keyboard a Done action, which OthersText_EditorAction handles.
            _etOthers.ImeOptions = ImeAction.Done;

            _etOthers.TextChanged += OthersText_TextChanged;
            _etOthers.EditorAction += OthersText_EditorAction;
            _etOthers.FocusChange += OthersText_FocusChange;

            PopulateControl();
        }

        private void OthersText_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
                Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
        }

        private void OthersText_EditorAction(object sender, EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Done)
            {
                Helper.HideKeyboard(_etOthers);
                // Clearing focus fires OthersText_FocusChange, which is what publishes the typed
                // text.
                _etOthers.ClearFocus();
            }
        }

        private void OthersText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Typed text is stored only while the last option is checked. For example, with
            // options A, B and Other, Other checked and "late" typed, Value becomes
            // "Other|||late".
            if (Question.Options.Last().IsSelected)
            {
                Question.Value = Question.Options.Last().OptionText + "|||" + _etOthers.Text;
            }
        }

        public override void Update(QuestionDto question)
        {
            base.Update(question);
            ClearItems();
            PopulateControl();
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();

            // Visibility is set only when there is no saved value: in review an empty field is
            // hidden, and otherwise the field keeps its current visibility.
            if (string.IsNullOrEmpty(Question.Value))
            {
                _etOthers.Text = string.Empty;
                _etOthers.Visibility = IsReview ? ViewStates.Gone : ViewStates.Visible;
            }
            else
            {
                // The saved text after the first "|||" is restored into the field, so text that
                // itself contains '|' comes back whole.
                _etOthers.Text = Question.Value.Split(new[] { "|||" }, 2, System.StringSplitOptions.None).ElementAtOrDefault(1) ?? string.Empty;
            }

            for (int i = 0; i < Question.Options.Count; i++)
            {
                var option = Question.Options.ElementAt(i);

                var checkbox = LmsViewHelper.CreateCheckBox(Context, option.OptionText);
                checkbox.Tag = i;

                checkbox.TextSize = Helper.IsTabletDevice() ? 18 : 14;

                checkbox.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

                if ((int)Android.OS.Build.VERSION.SdkInt > 21)
                    checkbox.ButtonTintList = ContextCompat.GetColorStateList(_context, Resource.Color.colorAccent);

                _buttonList.Add(checkbox);
                _llInternalControls.AddView(checkbox);
                // The text field is inserted directly after the last checkbox.
                if (i == Question.Options.Count - 1)
                {
                    _llInternalControls.AddView(_etOthers);
                }

                if (IsReview)
                {
                    // Review colouring: a correct option is shown in review_item_selected, a
                    // chosen wrong option in review_item_default_two, and every other option in
                    // black. Chosen survey options are black and bold.
                    if (option.IsSelected)
                    {
                        if (Question.IsSurveyQuestion)
                        {
                            checkbox.SetTextColor(Resources.GetColor(Resource.Color.cwf_black));
                            checkbox.Typeface = Helper.GetCustomBoldFont();
                        }
                        else if (option.IsAnswer)
                        {
                            checkbox.SetTextColor(Resources.GetColor(Resource.Color.review_item_selected));
                        }
                        else
                        {
                            checkbox.SetTextColor(Resources.GetColor(Resource.Color.review_item_default_two));
                        }
                    }
                    else
                    {
                        if (Question.IsSurveyQuestion)
                        {
                            checkbox.SetTextColor(Resources.GetColor(Resource.Color.cwf_black));
                        }
                        else if (option.IsAnswer)
                        {
                            checkbox.SetTextColor(Resources.GetColor(Resource.Color.review_item_selected));
                        }
                        else
                        {
                            checkbox.SetTextColor(Resources.GetColor(Resource.Color.cwf_black));
                        }
                    }
                    checkbox.Clickable = false;
                }
                else
                {
                    checkbox.Clickable = true;
                }

                // Checked is set before the handler below is attached, so restoring a saved
                // selection neither publishes nor clears the field.
                if (option.IsSelected)
                {
                    _buttonList[i].Checked = true;
                }

                checkbox.CheckedChange += (sender, e) =>
                {
                    if (IsReview)
                        return;

                    var cb = sender as CheckBox;
                    // The Tag index tells whether this is the last, free-text option.
                    int pos = (int)cb.Tag;

                    if (!cb.Checked)
                    {
                        // IsSelected is cleared before the field is emptied, so the TextChanged
                        // raised by clearing the field doesn't rebuild Value. Value is then
                        // emptied outright.
                        Question.Options.FirstOrDefault(x => x.OptionText == cb.Text).IsSelected = false;
                        if (pos == Question.Options.Count - 1)
                        {
                            _etOthers.Text = string.Empty;
                            Question.Value = string.Empty;
                        }
                    }
                    else if (cb.Checked)
                    {
                        Question.Options.FirstOrDefault(x => x.OptionText == cb.Text).IsSelected = true;
                        if (pos == Question.Options.Count - 1)
                        {
                            // Checking the last option moves focus into the field. Value is
                            // written only once the field's text changes.
                            _etOthers.RequestFocus();
                        }
                    }
                    Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
                };

                // This runs on every loop pass with the same result: in review the field is
                // read-only and drawn in black.
                if (IsReview)
                {
                    _etOthers.Enabled = false;
                    _etOthers.SetTextColor(Color.Black);
                }
                else
                {
                    _etOthers.Enabled = true;
                }
            }

        }

        private void ClearItems()
        {
            // This also removes _etOthers, which PopulateControl re-adds.
            _llInternalControls.RemoveAllViews();
            _buttonList.Clear();
        }
    }
}
