/*
 * Shows a question's options in one of two ways, chosen by IsReview: as a dropdown for answering,
 * or in review as "Your Answer" and "Correct Answer" lines. The constructor builds only the views
 * for its mode, and PopulateControl branches the same way, so the other mode's fields stay null.
 * When answering, a text field acts as the visible box, and focusing or tapping it opens the
 * spinner. A spinner choice marks the matching option IsSelected and copies its text into the
 * field. A user's choice publishes a QuestionUpdatedMessage, but the selection PopulateControl
 * makes itself is flagged by isInitialSelection and is not published.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using Android.Content;
using Android.Graphics;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using TalvoMex.Droid.Utilities;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Core;
using View = Android.Views.View;

namespace TalvoMex.Droid.Controls
{
    public class DropDownControl : FormBaseControl
    {
        Spinner spinner;
        TextView _txtYourAnswer;
        TextView _txtCorrectAnswer;
        private TextInputLayout textInput;
        private TextInputEditText editText;
        /// <summary>
        /// Set after PopulateControl's own SetSelection so the callback for that selection skips
        /// publishing once and clears the flag.
        /// </summary>
        bool isInitialSelection = false;
        /// <summary>
        /// Spinner items: a blank placeholder followed by the question's options, so spinner
        /// position i maps to Question.Options[i - 1].
        /// </summary>
        private List<OptionDto> AvailableValues = new List<OptionDto>();
        public DropDownControl(Context context, QuestionDto question, bool isReview = false) : base(context,
            question, isReview)
        {
            // The header row is hidden in both modes; outside review the label becomes the text
            // input's hint.
            _llQuestion.Visibility = ViewStates.Gone;
            if (IsReview)
            {
                // PopulateControl sets this line's colour by whether the choice was correct.
                _txtYourAnswer = new TextView(context)
                {
                    TextSize = Helper.IsTabletDevice()
                        ? 20
                        : 16,
                    Typeface = Helper.GetCustomRegularFont(),
                    LayoutParameters = new LinearLayout.LayoutParams(
                        ViewGroup.LayoutParams.MatchParent,
                        ViewGroup.LayoutParams.WrapContent)
                        {BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5)}
                };

                // Starts hidden; PopulateControl decides its visibility.
                _txtCorrectAnswer = new TextView(context)
                {
                    TextSize = Helper.IsTabletDevice()
                        ? 20
                        : 16,
                    LayoutParameters = new LinearLayout.LayoutParams(
                        ViewGroup.LayoutParams.MatchParent,
                        ViewGroup.LayoutParams.WrapContent),
                    Visibility = ViewStates.Gone,
                    Typeface = Helper.GetCustomRegularFont(),
                };

                _llContent.AddView(_txtYourAnswer);
                _llContent.AddView(_txtCorrectAnswer);
            }
            else
            {
                var view = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService))
                    .Inflate(Resource.Layout.DropDownHeaderLayout, null);
                spinner = view.FindViewById<Spinner>(Resource.Id.spnComplexDropDown);
                textInput = view.FindViewById<TextInputLayout>(Resource.Id.txt_layout);
                editText = view.FindViewById<TextInputEditText>(Resource.Id.edit);

                // Starts with a black underline; a focus handler below switches it.
                editText.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.border_color_black);
                editText.Typeface = Helper.GetCustomRegularFont();
                textInput.Typeface = Helper.GetCustomRegularFont();
                textInput.Hint = Question.Label ?? TextSource.GetText("msgEnterAnswer");

                // Opens the list when the field gains focus; the Click handler below covers taps
                // while it already has focus, which raise no focus change.
                editText.FocusChange+= (sender, e) =>
                {
                    if (e.HasFocus) {
                        spinner.PerformClick();
                    }
                };

                editText.Click += (s, e) =>
                {
                    if (editText.HasFocus) {
                        spinner.PerformClick();
                    }
                };
                // Underline tint is blue while focused or while a choice is shown, and black when
                // unfocused and empty.
                editText.FocusChange += (s, e) =>
                {
                    if (!e.HasFocus)
                    {
                        if (string.IsNullOrEmpty(editText.Text))
                        {
                            editText.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.border_color_black);
                        }
                        else
                        {
                            editText.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.remote_blue);
                        }
                        
                    }
                    else
                    {
                        editText.SupportBackgroundTintList = ContextCompat.GetColorStateList(_context, Resource.Color.remote_blue);
                    }
                };
                _llContent.AddView(view);

               

                // Wired only in answer mode, because the spinner exists only there.
                spinner.ItemSelected += Spinner_ItemSelected;
            }

            PopulateControl();
        }
        private void Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Clears IsSelected on every option, then looks for the text match, marks that one
            // and stops. The empty placeholder at index 0 matches no option text, so choosing it
            // leaves all options cleared.
            Question.Options.ForEach(x => x.IsSelected = false);
            foreach (OptionDto option in Question.Options)
            {
                if (!option.OptionText.Equals(spinner.SelectedItem.ToString()))
                {
                    // Clearing on every mismatch leaves the field empty when no option matches; if
                    // options share a text, only the first is marked.
                    editText.Text = string.Empty;
                    option.IsSelected = false;
                    continue;
                }

                editText.Text = option.OptionText;
                option.IsSelected = true;
                break;
            }

            // Example: PopulateControl selects position 2 and sets the flag. The callback for that
            // selection resets the flag without publishing, and the user's next choice publishes.
            if (!isInitialSelection)
            {
                Resolver.CurrentResolver.Resolve<IMvxMessenger>()
                    .Publish(new QuestionUpdatedMessage(this, Question));
            }
            else
            {
                isInitialSelection = false;
            }
        }

        /// <summary>
        /// Outside review, each call builds a new adapter and reapplies the stored selection.
        /// </summary>
        public override void Update(QuestionDto question)
        {
            base.Update(question);
            PopulateControl();
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();

            if (IsReview)
            {
                // Takes the first option marked selected and the first marked correct; any later
                // ones are ignored.
                OptionDto yourAnswer = Question.Options.FirstOrDefault(x => x.IsSelected);
                    
                OptionDto correctAnswer = Question.Options.FirstOrDefault(x => x.IsAnswer);

                // A correct choice shows your answer in green. A wrong choice shows it in red,
                // with the correct text from the correct option or, if none is marked, from
                // Question.Answer.
                if (yourAnswer != null)
                {
                    if (yourAnswer.IsAnswer)
                    {
                        _txtCorrectAnswer.Visibility = ViewStates.Gone;
                        _txtCorrectAnswer.Text = "Correct Answer : " + yourAnswer.OptionText;
                        _txtYourAnswer.SetTextColor(Resources.GetColor(Resource.Color.dark_green));
                    }
                    else
                    {
                        if (correctAnswer != null)
                        {
                            _txtCorrectAnswer.Visibility = ViewStates.Visible;
                            _txtCorrectAnswer.Text = "Correct Answer : " + correctAnswer.OptionText;
                        }
                        else
                        {
                            _txtCorrectAnswer.Visibility = ViewStates.Gone;
                            _txtCorrectAnswer.Text = "Correct Answer : " + Question.Answer;
                        }
                        _txtYourAnswer.SetTextColor(Resources.GetColor(Resource.Color.red));
                        _txtCorrectAnswer.SetTextColor(Resources.GetColor(Resource.Color.dark_green));
                    }

                    _txtYourAnswer.Text = "Your Answer : " + yourAnswer.OptionText;
                }
                else
                {
                    // With no selection, an empty answer shows in black and the correct answer
                    // comes from Question.Answer.
                    _txtYourAnswer.Text = "Your Answer : ";
                    
                    _txtCorrectAnswer.Text = "Correct Answer : " + Question.Answer;
                    _txtCorrectAnswer.Visibility = ViewStates.Visible;
                    _txtYourAnswer.SetTextColor(Resources.GetColor(Resource.Color.black));
                    _txtCorrectAnswer.SetTextColor(Resources.GetColor(Resource.Color.dark_green));
                }

                // Runs after the branches above and overrides their visibility: survey questions
                // never show a correct answer, and every other question always shows it, even when
                // the learner's answer was right, so every branch above sets its text.
                if (Question.IsSurveyQuestion)
                {
                    _txtCorrectAnswer.Visibility = ViewStates.Gone;
                }
                else
                {
                    _txtCorrectAnswer.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                // Copies the list so that inserting the placeholder leaves Question.Options
                // unchanged. Example: options A, B, C with B selected give blank, A, B, C and
                // selection 2; with none selected, position 0 shows the blank.
                AvailableValues = new List<OptionDto>(Question.Options);
                AvailableValues.Insert(0, new OptionDto() {OptionText = string.Empty});
                DropDownControlAdapter adapter = new DropDownControlAdapter(_context, Resource.Layout.CustomSpinnerItem,
                    Resource.Id.txtSpnSelection, AvailableValues.ToArray());
                spinner.Adapter = adapter;

                if (Question.Options.Any(x => x.IsSelected))
                {
                    for (int i = 0; i < AvailableValues.Count; i++)
                    {
                        if (AvailableValues[i].IsSelected)
                        {
                            spinner.SetSelection(i);
                            isInitialSelection = true;
                            break;
                        }
                    }
                }
                else
                {
                    spinner.SetSelection(0);
                    isInitialSelection = true;
                }
            }
        }
    }
}
