/*
 * Shows a single-choice question as one radio button per option, which PopulateControl adds to
 * _llInternalControls. The change handler keeps the choice exclusive by unchecking the other
 * buttons itself, moves IsSelected on the options to the chosen one and publishes a
 * QuestionUpdatedMessage. In review mode the buttons can't be clicked and are coloured by
 * correctness. Update clears the buttons before it rebuilds them.
 */
using System.Collections.Generic;
using System.Linq;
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
    public class RadioButtonListControl : FormBaseControl
    {
        /// <summary>
        /// One entry per button, in option order; the handler searches it for a button to uncheck,
        /// and ClearItems empties it.
        /// </summary>
        private List<RadioButton> _buttonList = new List<RadioButton>();

        public RadioButtonListControl(Context context, Core.Course.Contract.Dto.QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            PopulateControl();
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();
            for (var i = 0; i < Question.Options.Count; i++)
            {
                var option = Question.Options[i];

                var btn = LmsViewHelper.CreateRadioButton(Context, option.OptionText);
                if ((int)Build.VERSION.SdkInt > 21)
                {
                    btn.ButtonTintList = ContextCompat.GetColorStateList(_context, Resource.Color.colorPrimary);
                }

                // Review colours, for example: in a quiz the correct option is green whether it
                // was picked or not, a picked wrong option uses wrong_answer, and an unpicked
                // wrong option uses correct_answer. In a survey every option uses correct_answer,
                // and the picked one is bold.
                if (IsReview)
                {
                    if (option.IsSelected)
                    {
                        if (Question.IsSurveyQuestion)
                        {
                            btn.SetTextColor(Resources.GetColor(Resource.Color.correct_answer));
                            btn.Typeface = Helper.GetCustomBoldFont();
                        }
                        else if(option.IsAnswer)
                        {
                            btn.SetTextColor(Resources.GetColor(Resource.Color.correct_answer_green));
                        }
                        else
                        {
                            btn.SetTextColor(Resources.GetColor(Resource.Color.wrong_answer));
                        }
                    }
                    else
                    {
                        if (Question.IsSurveyQuestion)
                        {
                            btn.SetTextColor(Resources.GetColor(Resource.Color.correct_answer));
                        }
                        else if (option.IsAnswer)
                        {
                            btn.SetTextColor(Resources.GetColor(Resource.Color.correct_answer_green));
                        }
                        else
                        {
                            btn.SetTextColor(Resources.GetColor(Resource.Color.correct_answer));
                        }
                    }

                    btn.Clickable = false;
                }
                else
                {
                    btn.Clickable = true;
                }

                btn.TextSize = Helper.IsTabletDevice() ? 18 : 14;
                // Tag holds the option index, though the handler finds the option by its text.
                btn.Tag = i;
                btn.Checked = false;
                btn.Selected = false;
                btn.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                _buttonList.Add(btn);
                _llInternalControls.AddView(btn);

                // Only the first option flagged IsSelected is checked. This happens before
                // CheckedChange is attached, so building the list publishes nothing.
                if (option == Question.Options.FirstOrDefault(x => x.IsSelected))
                {
                    btn.Selected = true;
                    btn.Checked = true;
                }

                btn.CheckedChange += (sender, e) =>
                {
                    if (IsReview)
                    {
                        return;
                    }

                    var radio = sender as RadioButton;

                    if (radio == null || !radio.Checked)
                    {
                        return;
                    }

                    // uncheck others
                    if (radio.Checked)
                    {
                        // Stops after the first other checked button, since the handler keeps at
                        // most one button checked. Unchecking that button raises its own handler,
                        // which returns at the Checked test above.
                        foreach (var b in _buttonList)
                        {
                            if (b != radio && b.Checked == true)
                            {
                                b.Checked = false;
                                break;
                            }
                        }
                    }

                    foreach (var filterOption in Question.Options)
                    {
                        filterOption.IsSelected = false;
                    }

                    // The option is matched by OptionText, so if two options share a text, the
                    // first of them is marked.
                    var opt = Question.Options.FirstOrDefault(x => x.OptionText == radio.Text);
                    if (opt != null)
                    {
                        opt.IsSelected = true;
                    }

                    // let listeners know that answer is changed
                    Resolver.CurrentResolver.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
                };
            }
        }

        public override void Update(Core.Course.Contract.Dto.QuestionDto question)
        {
            base.Update(question);
            // Removes the old buttons first; otherwise the rebuilt buttons would be added after
            // them.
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
