/*
 * Shows a single-choice question as a horizontal row of radio buttons, one per option, and writes
 * the user's choice back to the options' IsSelected flags. The buttons are not in a RadioGroup, so
 * the CheckedChange handler unchecks the previous button itself and then publishes a
 * QuestionUpdatedMessage. In review mode the buttons are not clickable, and their text colors mark
 * the chosen and correct answers. Update clears the row and _buttonList before rebuilding, because
 * PopulateControl only appends.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using MvvmCross.Plugins.Messenger;
using System.Collections.Generic;
using System.Linq;
using Calnetro.Core.Core;

namespace TalvoMex.Droid.Controls
{
    public class HorizontalRadioButtonListControl : FormBaseControl
    {
        /// <summary>
        /// Buttons currently in the row, searched to uncheck the previously checked one; emptied by
        /// ClearItems.
        /// </summary>
        private List<RadioButton> _buttonList = new List<RadioButton>();
        public HorizontalRadioButtonListControl(Android.Content.Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            _llInternalControls.Orientation = Android.Widget.Orientation.Horizontal;
            PopulateControl();
        }
        protected override void PopulateControl()
        {
            base.PopulateControl();
            for (int i = 0; i < Question.Options.Count; i++)
            {
                var option = Question.Options[i];
                var radioButton = LmsViewHelper.CreateRadioButtonHorizontal(Context, option.OptionText);

                if (IsReview)
                {
                    // Grey tint is applied only on API level 22 and above.
                    if ((int)Android.OS.Build.VERSION.SdkInt > 21)
                    {
                        radioButton.ButtonTintList = ColorStateList.ValueOf(Color.ParseColor("#A9A9A9"));
                    }

                    // A chosen survey answer is shown bold black, since no option is graded;
                    // otherwise a chosen option is green when it is the answer and red when not.
                    if (option.IsSelected)
                    {
                        if (Question.IsSurveyQuestion)
                        {
                            radioButton.SetTextColor(Resources.GetColor(Resource.Color.black));
                            radioButton.Typeface = Helper.GetCustomBoldFont();
                        }

                        else if (option.IsAnswer)
                            radioButton.SetTextColor(Resources.GetColor(Resource.Color.darkGreen));
                        else
                            radioButton.SetTextColor(Resources.GetColor(Resource.Color.darkRed));
                    }
                    else
                    {
                        // Unchosen options are black, except that in a graded question the correct
                        // answer is still shown green.
                        if (Question.IsSurveyQuestion)
                            radioButton.SetTextColor(Resources.GetColor(Resource.Color.black));
                        else if (option.IsAnswer)
                            radioButton.SetTextColor(Resources.GetColor(Resource.Color.darkGreen));
                        else
                            radioButton.SetTextColor(Resources.GetColor(Resource.Color.black));
                    }

                    radioButton.Clickable = false;
                }
                else
                {
                    radioButton.Clickable = true;
                }
                radioButton.TextSize = (Helper.IsTabletDevice() ? 18 : 14);
                radioButton.Tag = i;
                radioButton.Checked = false;
                radioButton.Selected = false;
                _buttonList.Add(radioButton);
                _llInternalControls.AddView(radioButton);

                // Only the first selected option is checked, so at most one button starts checked
                // even if several options are flagged. The handler is attached afterwards, so this
                // initial check does not publish.
                if (option == Question.Options.FirstOrDefault(x => x.IsSelected))
                {
                    radioButton.Selected = true;
                    radioButton.Checked = true;
                }

                radioButton.CheckedChange += (sender, e) =>
                {
                    if (IsReview) return;

                    RadioButton radio = sender as RadioButton;
                    if (radio == null || !radio.Checked)
                        return;

                    if (radio.Checked)
                    {
                        // Unchecking the other button raises its own CheckedChange, which returns
                        // at the !radio.Checked test.
                        foreach (RadioButton button in _buttonList)
                        {
                            if (button != radio && button.Checked)
                            {
                                button.Checked = false;
                                break;
                            }
                        }
                    }

                    foreach (var op in Question.Options)
                    {
                        op.IsSelected = false;
                    }

                    // Looks up the option by button text, so among options with equal text only
                    // the first becomes selected.
                    var newOption = Question.Options.FirstOrDefault(x => x.OptionText == radio.Text);
                    if (newOption != null)
                        newOption.IsSelected = true;

                    Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
                };
            }
        }

        public override void Update(QuestionDto question)
        {
            base.Update(question);
            ClearItems();
            PopulateControl();
        }

        private void ClearItems()
        {
            _llInternalControls.RemoveAllViews();
            _buttonList.Clear();
        }
    }
}
