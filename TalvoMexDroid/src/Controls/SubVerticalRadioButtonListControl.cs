/*
 * Shows one question's options as a vertical list of radio buttons and writes the single chosen
 * option back into the question's options. The buttons sit in a plain LinearLayout, so the
 * CheckedChange handler itself unchecks the other button and moves IsSelected. It then publishes
 * OptionUpdatedMessage and QuestionUpdatedMessage. In review mode the buttons cannot be clicked
 * and their colors show the selection and the correct answers.
 */
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Droid.Utilities;
using MvvmCross.Localization;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Calnetro.Core;
using Calnetro.Core.Core;
using Calnetro.Droid.Controls;

namespace TalvoMex.Droid.Controls
{
    public class SubVerticalRadioButtonListControl : LinearLayout
    {
        /// <summary>
        /// The options of this question are changed directly when the user picks an option.
        /// </summary>
        private QuestionDto Question;
        private TextView Label;
        private bool _isReview;
        private LinearLayout _llContent;
        private Context _context;
        public IMvxLanguageBinder TextSource => new MvxLanguageBinder(Calnetro.Core.Constants.Instance.GeneralNamespace, Calnetro.Core.Constants.Instance.ResourceFileName);
        /// <summary>
        /// Lists every button in option order; the handler walks this list to uncheck the previous
        /// choice.
        /// </summary>
        private List<RadioButton> _buttonList = new List<RadioButton>();

        public SubVerticalRadioButtonListControl(Context context, QuestionDto question, bool isReview = false) : base(context)
        {
            _isReview = isReview;
            Question = question;
            _context = context;
            SetBackgroundResource(Android.Resource.Color.Transparent);
            Orientation = Orientation.Vertical;
            // Sets the layout parameters here because this control is added as a child by other
            // code.
            LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) { Gravity = GravityFlags.Left, BottomMargin = Helper.ConvertDpToPx(5) };

            Label = new TextView(context)
            {
                TextSize = Helper.IsTabletDevice() ? 20 : 16,
            };
            Label.SetTextColor(Resources.GetColor(Resource.Color.text_black));
            Label.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) { BottomMargin = Helper.ConvertDpToPx(10) };
            AddView(Label);

            _llContent = new LinearLayout(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent),
                Orientation = Orientation.Vertical
            };
            AddView(_llContent);


            PopulateControl();

        }

        private void PopulateControl()
        {
            Label.Text = Helper.ConvertToUnicodeText(Question.Label);
            // A null or empty label hides the label view completely so it takes no space.
            Label.Visibility = string.IsNullOrEmpty(Question.Label) ? ViewStates.Gone : ViewStates.Visible;
            for (int index = 0; index < Question.Options.Count; index++)
            {
                var option = Question.Options[index];
                var radioButton = LmsViewHelper.CreateRadioButton(this.Context, option.OptionText);
                // The tint is applied only when the API level is above 21.
                if ((int)Build.VERSION.SdkInt > 21)
                {
                    radioButton.ButtonTintList = ContextCompat.GetColorStateList(_context, Resource.Color.primary);
                }
                // Review colors: a selected survey option is black and bold. A selected correct
                // option is green and a selected wrong one is red. An unselected correct option is
                // green to show the answer, and every other option is black.
                if (_isReview)
                {
                    if (option.IsSelected)
                    {
                        if(Question.IsSurveyQuestion)
                        {
                            radioButton.SetTextColor(Resources.GetColor(Resource.Color.text_black));
                            radioButton.Typeface = Helper.GetCustomBoldFont();
                        }
                        else if (option.IsAnswer)
                        {
                            radioButton.SetTextColor(Resources.GetColor(Resource.Color.greenAppColor));
                        }
                        else
                        {
                            radioButton.SetTextColor(Resources.GetColor(Resource.Color.redColor));
                        }
                    }
                    else
                    {
                        if (Question.IsSurveyQuestion)
                        {
                            radioButton.SetTextColor(Resources.GetColor(Resource.Color.text_black));
                        }
                        else if (option.IsAnswer)
                        {
                            radioButton.SetTextColor(Resources.GetColor(Resource.Color.greenAppColor));
                        }
                        else
                        {
                            radioButton.SetTextColor(Resources.GetColor(Resource.Color.text_black));
                        }
                    }
                    radioButton.Clickable = false;
                }
                else
                {
                    radioButton.Clickable = true;
                }
                radioButton.TextSize = Helper.IsTabletDevice() ? 18 : 14;
                radioButton.Tag = index;
                // Every button starts unchecked and only the first selected option is checked
                // below. If the data marks more than one option as selected, only the first shows.
                radioButton.Checked = false;
                radioButton.Selected = false;
                radioButton.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

                _buttonList.Add(radioButton);
                _llContent.AddView(radioButton);

                // Compares by reference with the first option whose IsSelected is set, so exactly
                // that option object is checked.
                if (option == Question.Options.FirstOrDefault(x => x.IsSelected))
                {
                    radioButton.Selected = true;
                    radioButton.Checked = true;
                }

                // Subscribed after the initial check, so building the list fires no handler and
                // publishes no messages.
                radioButton.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    if (_isReview)
                        return;
                    RadioButton radio = sender as RadioButton;
                    if (radio == null)
                        return;
                    // Unchecking another button in the loop below fires this handler for that
                    // button too. It returns here, so only the newly checked button updates the
                    // question.
                    if (!radio.Checked)
                        return;

                    if (radio.Checked)
                    {
                        // Stops after the first match because at most one other button can be
                        // checked at a time.
                        foreach (var item in _buttonList)
                        {
                            if (item != radio)
                            {
                                if (item.Checked)
                                {
                                    item.Checked = false;
                                    break;
                                }
                            }
                        }
                    }

                    // Clears IsSelected on every option first so that exactly one option ends up
                    // selected.
                    foreach (var questionOption in Question.Options)
                    {
                        questionOption.IsSelected = false;
                    }

                    // Matches the option by text. If two options have the same text, the first one
                    // is marked even when the second was tapped, and with no match optionSelected
                    // is null in the messages.
                    var optionSelected = Question.Options.FirstOrDefault(x => x.OptionText == radio.Text);
                    if (optionSelected != null) { optionSelected.IsSelected = true; }

                    Resolver.CurrentResolver.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(
                            new TalvoMex.Core.Messages.OptionUpdatedMessage(this, Question, optionSelected));
                    Resolver.CurrentResolver.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(
                          new TalvoMex.Core.Messages.QuestionUpdatedMessage(this, Question));

                };
            }
        }

        private void ClearItems()
        {
            foreach (var radio in _buttonList)
            {
                _llContent.RemoveView(radio);
            }
            _buttonList.Clear();
        }
    }
}
