/*
 * Renders a multi-select question as one CheckBox per entry in Question.Options, placed inside the
 * base class's _llInternalControls. Each checkbox writes its checked state back to the matching
 * option's IsSelected and publishes a QuestionUpdatedMessage. In review mode the boxes are made
 * unclickable and coloured to show each selection against the correct answers. Update rebuilds the
 * list from scratch by clearing the views before repopulating.
 */
using System.Collections.Generic;
using System.Linq;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Localization;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Core;
using static Android.Widget.RadioGroup;

namespace TalvoMex.Droid.Controls
{
    public class CheckBoxListControl : FormBaseControl
    {
        /// <summary>
        /// Holds the checkboxes in option order, so index i matches Question.Options.ElementAt(i).
        /// </summary>
        private List<CheckBox> _buttonList = new List<CheckBox>();

        public CheckBoxListControl(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            PopulateControl();
        }

        public override void Update(QuestionDto question)
        {
            base.Update(question);
            // Clearing first keeps a repopulate from appending a second set of checkboxes.
            ClearItems();
            PopulateControl();
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();

            for (int i = 0; i < Question.Options.Count; i++)
            {
                var option = Question.Options.ElementAt(i);

                var checkbox = LmsViewHelper.CreateCheckBox(Context, option.OptionText);
                // The tag holds the option's index in Question.Options.
                checkbox.Tag = i;

                checkbox.TextSize = Helper.IsTabletDevice() ? 18 : 14;

                checkbox.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

                // Tinting is applied only above API 21.
                if ((int)Android.OS.Build.VERSION.SdkInt > 21)
                    checkbox.ButtonTintList = ContextCompat.GetColorStateList(_context, Resource.Color.colorAccent);

                _buttonList.Add(checkbox);
                _llInternalControls.AddView(checkbox);

                if (IsReview)
                {
                    // A correct option is shown in review_item_selected whether it was chosen or
                    // not, a chosen wrong option in review_item_default_two, and every other
                    // option in black. Survey questions ignore IsAnswer: their chosen options are
                    // black and bold, and the rest are black.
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

                // Checked is set before the CheckedChange handler below is attached, so restoring
                // a saved selection doesn't publish an update.
                if (option.IsSelected)
                {
                    _buttonList[i].Checked = true;
                }

                checkbox.CheckedChange += (sender, e) =>
                {
                    // The boxes are unclickable in review, and the handler also returns early
                    // there.
                    if (IsReview)
                        return;

                    var cb = sender as CheckBox;

                    if (!cb.Checked)
                    {
                        // The option is found by its text, not by the Tag index, so when two
                        // options share a text the first match is the one updated.
                        Question.Options.FirstOrDefault(x => x.OptionText == cb.Text).IsSelected = false;
                    }
                    else if (cb.Checked)
                    {
                        Question.Options.FirstOrDefault(x => x.OptionText == cb.Text).IsSelected = true;
                    }
                    // Every toggle publishes, whether it checked or unchecked the box.
                    Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
                };
            }
        }

        private void ClearItems()
        {
            _llInternalControls.RemoveAllViews();
            _buttonList.Clear();
        }
    }
}
