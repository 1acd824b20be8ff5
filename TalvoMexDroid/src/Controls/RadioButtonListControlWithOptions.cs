/*
 * Presents a single-choice question as radio buttons whose last option is an "other" choice, with
 * a free-text box under it. The buttons are not in a RadioGroup, so the CheckedChange handler
 * keeps only one checked and copies the choice into the options' IsSelected flags. The typed text
 * lives in Question.Value and is stored only while the last option is selected. A
 * QuestionUpdatedMessage is published when a radio is clicked and when the text box loses focus.
 * In review mode, answers are colored against the correct options and nothing is editable.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using TalvoMex.Droid.Views;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core;
using Calnetro.Core.Core;

namespace TalvoMex.Droid.Controls
{
    public class RadioButtonListControlWithOptions : FormBaseControl, View.IOnTouchListener
    {
        private EditText _etOthers;
        /// <summary>
        /// Holds the radios of the current build in option order, so the previous choice can be
        /// unchecked by hand.
        /// </summary>
        private List<RadioButton> _buttonList = new List<RadioButton>();

        public RadioButtonListControlWithOptions(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            // The text box is created once and reused across rebuilds; ClearItems detaches it so
            // PopulateControl can add it again.
            _etOthers = new EditText(context);
            _etOthers.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, Helper.ConvertDpToPx(60));
            _etOthers.TextSize = Helper.IsTabletDevice() ? 18 : 14;
            _etOthers.Gravity = GravityFlags.Top;
            _etOthers.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
            _etOthers.SetBackgroundResource(Resource.Drawable.border);
            _etOthers.TextChanged += OthersText_TextChanged;
            _etOthers.EditorAction += OthersText_EditorAction;
            _etOthers.FocusChange += OthersText_FocusChange;
            _etOthers.SetOnTouchListener(this);
            _etOthers.MovementMethod = ScrollingMovementMethod.Instance;
            PopulateControl();
        }

        private void OthersText_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Text edits only change Question.Value, so leaving the box is the point at which the
            // typed text is reported.
            if (!e.HasFocus)
                Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
        }

        private void OthersText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Done hides the keyboard and clears focus, which in turn fires the focus-loss publish
            // above.
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
            {
                Helper.HideKeyboard(_etOthers);
                _etOthers.ClearFocus();
            }
        }

        private void OthersText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Needs at least one option, because Last() throws on an empty list. While another
            // option is chosen, the typed text is not stored.
            if (Question.Options.Last().IsSelected)
                Question.Value = _etOthers.Text;
        }

        public override void Update(QuestionDto question)
        {
            base.Update(question);
            // Removes the old radios and the text box first; adding the same EditText again while
            // it still has a parent would fail.
            ClearItems();
            PopulateControl();
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();

            // Setting Text raises TextChanged, which writes the same value back if the last option
            // is selected.
            if (string.IsNullOrEmpty(Question.Value))
                _etOthers.Text = null;
            else
                _etOthers.Text = Question.Value;

            for (int i = 0; i < Question.Options.Count; i++)
            {
                var option = Question.Options[i];
                var radio = LmsViewHelper.CreateRadioButton(Context, option.OptionText);
                if ((int)Build.VERSION.SdkInt > 21)
                {
                    radio.ButtonTintList = ContextCompat.GetColorStateList(_context, Resource.Color.colorAccent);
                }

                // Review colors work as follows. A chosen option shows correct or incorrect by
                // IsAnswer. An unchosen correct answer also shows the correct color. Survey
                // questions have no answers, so they use the main color, with bold marking the
                // choice.
                if (IsReview)
                {
                    if (option.IsSelected)
                    {
                        if (Question.IsSurveyQuestion)
                        {
                            radio.SetTextColor(Resources.GetColor(Resource.Color.MainColor));
                            radio.Typeface = Typeface.DefaultBold;
                        }
                        else
                        {
                            if (option.IsAnswer)
                            {
                                radio.SetTextColor(Resources.GetColor(Resource.Color.correctResultColor));
                            }
                            else
                            {
                                radio.SetTextColor(Resources.GetColor(Resource.Color.incorrectResultColor));
                            }
                        }
                    }
                    else
                    {
                        if (Question.IsSurveyQuestion)
                        {
                            radio.SetTextColor(Resources.GetColor(Resource.Color.MainColor));
                        }
                        else
                        {
                            if (option.IsAnswer)
                            {
                                radio.SetTextColor(Resources.GetColor(Resource.Color.correctResultColor));
                            }
                            else
                            {
                                radio.SetTextColor(Resources.GetColor(Resource.Color.MainColor));
                            }
                        }
                    }
                    radio.Clickable = false;
                    _etOthers.Focusable = false;
                }
                else
                {
                    radio.Clickable = true;
                }
                radio.TextSize = Helper.IsTabletDevice() ? 18 : 14;
                // Stores the option index, which the CheckedChange handler reads to tell whether
                // the "other" choice was picked.
                radio.Tag = i;
                radio.Checked = false;
                radio.Selected = false;
                radio.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                _buttonList.Add(radio);
                _llInternalControls.AddView(radio);

                // The text box goes directly below the last radio, which is the "other" choice.
                if (i == Question.Options.Count - 1)
                {
                    _llInternalControls.AddView(_etOthers);
                }
                // Only the first selected option is checked, so just one radio is on even if
                // several flags are set. This runs before the handlers are attached, so it
                // publishes nothing and changes no flags.
                if (option == Question.Options.FirstOrDefault(x => x.IsSelected))
                {
                    radio.Selected = true;
                    radio.Checked = true;
                }
                // A click toggles the radio before this listener runs, so the options are already
                // updated when the message is sent. Clicking an already checked radio still
                // publishes.
                radio.Click += delegate {
                    Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
                };

                radio.CheckedChange += (sender, e) => {
                    if (IsReview)
                        return;

                    var checkedRadio = sender as RadioButton;
                    // Ignores uncheck events, including the one raised when the loop below
                    // unchecks the previous radio.
                    if (checkedRadio == null || !checkedRadio.Checked)
                        return;

                    if (checkedRadio.Checked)
                    {
                        foreach (RadioButton button in _buttonList)
                        {
                            if (button != checkedRadio && button.Checked)
                            {
                                button.Checked = false;
                                break;
                            }
                        }
                    }

                    foreach (var item in Question.Options)
                    {
                        item.IsSelected = false;
                    }

                    // The option is matched by text, so if two options share the same text, the
                    // first match is marked selected.
                    var op = Question.Options.FirstOrDefault(x => x.OptionText == checkedRadio.Text);
                    if (op != null)
                    {
                        op.IsSelected = true;
                    }

                    // Picking any option but the last clears the typed text and Value and hides
                    // the box. Picking the last option shows the box for typing.
                    if ((int)checkedRadio.Tag != Question.Options.Count - 1)
                    {
                        _etOthers.Text = string.Empty;
                        Question.Value = string.Empty;
                        _etOthers.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        _etOthers.Visibility = ViewStates.Visible;
                    }
                };
            }

            // The box's first visibility follows the stored selection: it is shown only when the
            // last option is selected.
            if (Question.Options != null && Question.Options.Count > 0)
            {
                var lastItem = Question.Options.Last();
                _etOthers.Visibility = lastItem.IsSelected ? ViewStates.Visible : ViewStates.Gone;
            }

            if (IsReview)
            {
                _etOthers.Enabled = false;
                _etOthers.SetTextColor(Color.Black);
            }
            else
            {
                // Falls back to the localized msgcomments text when the question has no hint.
                _etOthers.Hint = Question.Hint ?? TextSource.GetText("msgcomments");
                _etOthers.Enabled = true;
            }
        }

        private void ClearItems()
        {
            _llInternalControls.RemoveAllViews();
            _buttonList.Clear();
        }

        /// <summary>
        /// Stops ancestors from intercepting the touch so the box can scroll its own text.
        /// Returning false leaves normal EditText handling in place.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            v.Parent.RequestDisallowInterceptTouchEvent(true);
            _etOthers.SetTextIsSelectable(true);
            return false;
        }
    }
}
