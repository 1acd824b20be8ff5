/*
 * Shows a choice question as a drop-down whose first entry is blank, followed by the question's
 * options. Below it is a single-line text field that appears only when the last option is chosen
 * and serves as an "other" answer. Picking an entry updates each option's IsSelected flag. For the
 * last option it also writes Question.Value as that option's text, "|||" and the typed text.
 * PopulateControl rebuilds the list from Question on construction and on Update, and changes are
 * announced by publishing a QuestionUpdatedMessage from the spinner handler or when the text field
 * loses focus.
 */
using System.Collections.Generic;
using System.Linq;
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
    public class DropDownControlWithOptions : FormBaseControl
    {
        private EditText _etOthers;
        Spinner spinner;
        /// <summary>
        /// Spinner entries: a blank OptionDto at index 0 followed by Question.Options, so spinner
        /// position n maps to option n-1; rebuilt on every PopulateControl.
        /// </summary>
        private List<OptionDto> AvailableValues = new List<OptionDto>();

        /// <summary>
        /// Both views are appended to _llContent after the question row and inner container that
        /// the base constructor created; PopulateControl runs last because it reads and sets both
        /// views.
        /// </summary>
        public DropDownControlWithOptions(
            Android.Content.Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            spinner = new Spinner(context);
            spinner.Background = null;
            spinner.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            spinner.ItemSelected += Spinner_ItemSelected;
            _llContent.AddView(spinner);

            _etOthers = new EditText(context);
            _etOthers.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            _etOthers.TextSize = Helper.IsTabletDevice() ? 18 : 16;
            _etOthers.Gravity = GravityFlags.Top;
            _etOthers.SetSingleLine(true);
            _etOthers.InputType = InputTypes.ClassText | InputTypes.TextVariationFilter;
            _etOthers.ImeOptions = ImeAction.Done;
            _etOthers.TextChanged += OthersText_TextChanged;
            _etOthers.EditorAction += OthersText_EditorAction;
            _etOthers.FocusChange += OthersText_FocusChange;
            _llContent.AddView(_etOthers);

            PopulateControl();
        }

        /// <summary>
        /// Typing alone never publishes; the answer is sent once when the field loses focus, which
        /// also happens after the Done key.
        /// </summary>
        private void OthersText_FocusChange(object sender, FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
            }
        }

        /// <summary>
        /// The Done key hides the keyboard and clears focus, which leads to the focus-change
        /// handler publishing the answer.
        /// </summary>
        private void OthersText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Done)
            {
                Helper.HideKeyboard(_etOthers);
                _etOthers.ClearFocus();
            }
        }

        private void OthersText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (Question.Options.Last().IsSelected)
            {
                // Stores "<other option text>|||<typed text>", only while the last ("other")
                // option is chosen.
                Question.Value = Question.Options.Last().OptionText + "|||" + _etOthers.Text;
            }
        }

        /// <summary>
        /// SelectedItemId is compared with positions, which works because an ArrayAdapter uses the
        /// position as the item id. The blank and ordinary branches publish at the end; the
        /// last-option branch returns early and relies on the text field's focus loss to publish.
        /// </summary>
        private void Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Position 0 is the blank entry inserted in PopulateControl, so choosing it clears the
            // answer and every option's selection.
            if (spinner.SelectedItemId == 0)
            {
                foreach (var option in Question.Options)
                    option.IsSelected = false;
                Question.Value = null;
            }
            else if (spinner.SelectedItemId == Question.Options.Count)
            {
                // With 3 options the spinner has positions 0 to 3, so position 3 is the last
                // option, and only that option is marked selected.
                foreach (var option in Question.Options)
                    option.IsSelected = option == Question.Options.Last();
                // AvailableValues[Options.Count] is the same last option, shifted by the blank
                // entry; text already in the field is kept in the value.
                Question.Value = AvailableValues[Question.Options.Count].OptionText + "|||" + _etOthers.Text;
                _etOthers.Enabled = true;
                _etOthers.Visibility = ViewStates.Visible;
                return;
            }
            else
            {
                // Ordinary choice: options are matched by comparing OptionText with the selected
                // item's string form, so options sharing the same text are all marked selected.
                foreach (var option in Question.Options)
                {
                    if (!option.OptionText.Equals(spinner.SelectedItem.ToString()))
                    {
                        option.IsSelected = false;
                    }
                    else
                    {
                        option.IsSelected = true;
                    }
                }

                // Emptying the field clears the other answer; the field itself stays visible until
                // the next PopulateControl sets its visibility.
                _etOthers.Enabled = false;
                _etOthers.Text = string.Empty;
                _etOthers.ClearFocus();
                Helper.HideKeyboard(_etOthers);
            }

            Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
        }

        public override void Update(QuestionDto question)
        {
            base.Update(question);
            PopulateControl();
        }

        /// <summary>
        /// Each call replaces the adapter and recomputes selection, field text, visibility and
        /// enabled state from Question, so it can run again after Update.
        /// </summary>
        protected override void PopulateControl()
        {
            base.PopulateControl();

            if (string.IsNullOrEmpty(Question.Value))
            {
                _etOthers.Text = string.Empty;
            }
            else
            {
                // Takes the text after the first "|||". For "Other|||a|b" this gives "a|b"; a value
                // without the separator leaves the field empty.
                _etOthers.Text = Question.Value.Split(new[] { "|||" }, 2, System.StringSplitOptions.None).ElementAtOrDefault(1) ?? string.Empty;
            }

            // Copying Options keeps the inserted blank entry out of the question's own list.
            AvailableValues = new List<OptionDto>(Question.Options);
            AvailableValues.Insert(0, new OptionDto { OptionText = string.Empty });

            var dataAdapter = new ArrayAdapter(Context, Android.Resource.Layout.SimpleSpinnerDropDownItem, AvailableValues);
            spinner.Adapter = dataAdapter;
            // Selects the first selected entry; its index is already shifted by one, so Options[1]
            // selects spinner position 2. With nothing selected, the blank entry is shown.
            if (AvailableValues.Any(x => x.IsSelected))
            {
                for (int i = 0; i < AvailableValues.Count; i++)
                {
                    if (AvailableValues[i].IsSelected)
                    {
                        spinner.SetSelection(i);
                        break;
                    }
                }
            }
            else
            {
                spinner.SetSelection(0);
            }

            // The field is shown only while the last option is selected; a null or empty option
            // list leaves its visibility unchanged.
            if (Question.Options != null && Question.Options.Count > 0)
            {
                OptionDto last_op = Question.Options.Last<OptionDto>();
                _etOthers.Visibility = last_op.IsSelected ? ViewStates.Visible : ViewStates.Gone;
            }

            // Review mode locks both views so the stored answer is shown read-only.
            if (IsReview)
            {
                _etOthers.Enabled = false;
                _etOthers.SetTextColor(Android.Graphics.Color.Black);
                spinner.Enabled = false;
                spinner.Clickable = false;
            }
            else
            {
                // The question's own hint takes priority; otherwise the localized "msgcomments"
                // text from TextSource is used.
                _etOthers.Hint = Question.Hint ?? TextSource.GetText("msgcomments");
                _etOthers.Enabled = true;
            }
        }
    }

}
