/*
 * Lists a question's options as a column of checkboxes, one per entry in Question.Options, under a
 * label that is shown only when the question has one. Each box keeps its option index in Tag.
 * Ticking or unticking a box sets IsSelected on that option and publishes a
 * QuestionUpdatedMessage. In review mode the boxes are disabled and coloured to show selected,
 * correct and wrong options. The boxes are tracked in _buttonList so that ClearItems can remove
 * them from the content layout.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using System.Linq;
using TalvoMex.Droid.Utilities;
using Android.Support.V4.Content;
using TalvoMex.Core.Messages;
using Calnetro.Core.Core;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Localization;
using Calnetro.Core;

namespace TalvoMex.Droid.Controls
{
    public class SubCheckboxListControl : LinearLayout
    {
        QuestionDto Question;
        List<CheckBox> _buttonList = new List<CheckBox>();
        TextView Label;
        bool _isReview;
        LinearLayout _llContent;

        Context _context;

        /// <summary>
        /// Each read builds a new MvxLanguageBinder from the configured namespace and resource file
        /// name.
        /// </summary>
        public IMvxLanguageBinder TextSource => new MvxLanguageBinder(Constants.Instance.GeneralNamespace, Constants.Instance.ResourceFileName);

        public SubCheckboxListControl(Context context, QuestionDto question, bool isReview = false) : base(context)
        {
            _isReview = isReview;
            Question = question;
            _context = context;

            this.SetBackgroundResource(Android.Resource.Color.Transparent);
            this.Orientation = Orientation.Vertical;
            this.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) { Gravity = GravityFlags.Left ,BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5)};

            Label = new TextView(context);
            Label.TextSize = Helper.IsTabletDevice() ? 20 : 16;
            Label.SetTextColor(Resources.GetColor(Droid.Resource.Color.primary));
            Label.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) { BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5) };
            this.AddView(Label);

            // _llContent holds only the option boxes, so they can be removed without touching the
            // label.
            _llContent = new LinearLayout(context) { LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) };
            _llContent.Orientation = Orientation.Vertical;
            this.AddView(_llContent);

            PopulateControl();
        }

        private void PopulateControl()
        {
            Label.Text = Question.Label.ConvertToUnicodeText();
            // The label is hidden when Question.Label is null or empty, leaving only the options.
            Label.Visibility = string.IsNullOrEmpty(Question.Label)? ViewStates.Gone:ViewStates.Visible;

            for (int i = 0; i < Question.Options.Count; i++)
            {
                OptionDto item = Question.Options[i];
                CheckBox checkbox = LmsViewHelper.CreateCheckBox(Context, item.OptionText);
                // The index is stored boxed as an int, and the change handler casts it back with
                // (int) to find the option.
                checkbox.Tag = i;
                checkbox.TextSize = Helper.IsTabletDevice() ? 18 : 14;
                checkbox.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) { BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5) };

                if ((int)Build.VERSION.SdkInt > 21)
                {
                    checkbox.ButtonTintList = ContextCompat.GetColorStateList(_context, Droid.Resource.Color.colorPrimary);
                }
                _buttonList.Add(checkbox);
                _llContent.AddView(checkbox);

                // Review colours for each option: in a survey every box is primary, and a selected
                // box is also bold. Otherwise a selected correct answer is green, a selected wrong
                // option red, an unselected correct answer green, and anything else primary. For
                // example, option A (the answer, unticked) and option B (ticked, not the answer)
                // show A green and B red.
                if (_isReview)
                {
                    // Disabling the box blocks taps; the handler below also returns early in
                    // review mode.
                    checkbox.Enabled = false;
                    if (item.IsSelected)
                    {
                        if (Question.IsSurveyQuestion)
                        {
                            checkbox.SetTextColor(Resources.GetColor(Droid.Resource.Color.primary));
                            checkbox.Typeface = Helper.GetCustomBoldFont();
                        }
                        else if (item.IsAnswer)
                        {
                            checkbox.SetTextColor(Resources.GetColor(Droid.Resource.Color.green));
                        }
                        else
                        {
                            checkbox.SetTextColor(Resources.GetColor(Droid.Resource.Color.red));
                        }
                    }
                    else
                    {
                        if (Question.IsSurveyQuestion)
                        {
                            checkbox.SetTextColor(Resources.GetColor(Droid.Resource.Color.primary));
                        }
                        else if (item.IsAnswer)
                        {
                            checkbox.SetTextColor(Resources.GetColor(Droid.Resource.Color.green));
                        }
                        else
                        {
                            checkbox.SetTextColor(Resources.GetColor(Droid.Resource.Color.primary));
                        }
                    }
                }
                else
                {
                    checkbox.Clickable = true;
                }

                // Checked is set before CheckedChange is subscribed, so restoring a saved
                // selection neither changes the question nor publishes a message. _buttonList[i]
                // is the box just added, because the list is empty when the constructor calls this
                // method.
                if (item.IsSelected)
                {
                    _buttonList[i].Checked = true;
                }

                checkbox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                {
                    if (_isReview)
                        return;

                    CheckBox btn = sender as CheckBox;
                    if (!btn.Checked)
                    {
                        // The option is found by the index in the Tag, so two options with the
                        // same text each keep their own selection.
                        Question.Options[(int)btn.Tag].IsSelected = false;
                    }

                    else if (btn.Checked)
                    {
                        Question.Options[(int)btn.Tag].IsSelected = true;
                    }

                    // The message is published for both ticking and unticking, and carries the
                    // whole question.
                    Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
                    return;
                };
            }
        }

        /// <summary>
        /// Removes every tracked box from _llContent and empties the list. The label and its
        /// visibility are left as they are.
        /// </summary>
        void ClearItems()
        {
            foreach (CheckBox item in _buttonList)
            {
                _llContent.RemoveView(item);
            }

            _buttonList.Clear();
        }
    }
}
