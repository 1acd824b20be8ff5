/*
 * Builds an Android view that shows a question's optional label above one horizontal row of radio
 * buttons, one button per option of the QuestionDto. The constructor lays out the label and the
 * row, then PopulateControl creates each button, colors it in review mode by selection and
 * correctness, and pre-checks the first selected option. Outside review, checking a button
 * unchecks the previously checked one, rewrites IsSelected on the options, and publishes option
 * and question update messages through the messenger resolved from the Calnetro resolver.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using Calnetro.Core;
using MvvmCross.Localization;
using MvvmCross.Plugins.Messenger;

namespace TalvoMex.Droid.Controls
{
    public class SubHorizontalRadioButtonListControl : LinearLayout
    {
        /// <summary>
        /// Holds the buttons in option order. The buttons sit in a plain LinearLayout rather than a
        /// RadioGroup, so the CheckedChange handler scans this list to keep only one button
        /// checked.
        /// </summary>
        List<RadioButton> _buttonList = new List<RadioButton>();
        private QuestionDto Question;
        TextView Label;
        private bool _isReview;
        LinearLayout _llContent;
        private Context _context;

        public IMvxLanguageBinder TextSource
        {
            get
            {
                // A new binder is created on every get.
                return new MvxLanguageBinder(Constants.Instance.GeneralNamespace,
                         Constants.Instance.ResourceFileName);
            }
        }

        /// <summary>
        /// When isReview is true, the buttons are colored and made non-clickable, and the change
        /// handler returns at once.
        /// </summary>
        public SubHorizontalRadioButtonListControl(Context context, QuestionDto question, bool isReview = false) : base(context)
        {
            _isReview = isReview;
            Question = question;
            _context = context;
            SetBackgroundResource(Android.Resource.Color.Transparent);
            Orientation = Orientation.Vertical;
            LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) { Gravity = GravityFlags.Left, BottomMargin = Helper.ConvertDpToPx(10) };

            Label = new TextView(context);
            Label.TextSize = Helper.IsTabletDevice() ? 20 : 16;
            Label.SetTextColor(Resources.GetColor(Resource.Color.colorPrimary));
            Label.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent) { RightMargin = Helper.ConvertDpToPx(10), Gravity = GravityFlags.CenterVertical };

            AddView(Label);

            _llContent = new LinearLayout(context);
            _llContent.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            _llContent.Orientation = Orientation.Horizontal;
            AddView(_llContent);
            PopulateControl();
        }

        private void PopulateControl()
        {
            Label.Text = Helper.ConvertToUnicodeText(Question.Label);
            // The label is hidden when Question.Label is null or empty, so only the button row
            // takes space.
            Label.Visibility = string.IsNullOrEmpty(Question.Label) ? ViewStates.Gone : ViewStates.Visible;
            for (int iCount = 0; iCount < Question.Options.Count; iCount++)
            {
                var op = Question.Options[iCount];
                RadioButton rb = LmsViewHelper.CreateRadioButtonHorizontal(Context, op.OptionText);
                // The tint is applied only above API 21, that is, from API 22 on.
                if ((int)Build.VERSION.SdkInt > 21)
                {
                    rb.ButtonTintList = Android.Support.V4.Content.ContextCompat.GetColorStateList(_context, Resource.Color.cursor_color);
                }

                if (_isReview)
                {
                    // In review, options of a survey question stay primary-colored, and the
                    // selected one is bold. For other questions, correct answers are green whether
                    // selected or not, a selected wrong answer is red, and an unselected wrong
                    // answer stays primary.
                    if (op.IsSelected)
                    {
                        if (Question.IsSurveyQuestion)
                        {
                            rb.SetTextColor(Resources.GetColor(Resource.Color.colorPrimary));
                            rb.Typeface = Helper.GetCustomBoldFont();
                        }
                        else if (op.IsAnswer)
                            rb.SetTextColor(Resources.GetColor(Resource.Color.colorSuccessGreen));
                        else
                            rb.SetTextColor(Resources.GetColor(Resource.Color.colorErrorRed));
                    }
                    else
                    {
                        if (Question.IsSurveyQuestion)
                            rb.SetTextColor(Resources.GetColor(Resource.Color.colorPrimary));
                        else if (op.IsAnswer)
                            rb.SetTextColor(Resources.GetColor(Resource.Color.colorSuccessGreen));
                        else
                            rb.SetTextColor(Resources.GetColor(Resource.Color.colorPrimary));
                    }
                    rb.Clickable = false;
                }
                else
                {
                    rb.Clickable = true;
                }

                rb.TextSize = Helper.IsTabletDevice() ? 18 : 14;
                rb.Tag = iCount;
                rb.Checked = false;
                rb.Selected = false;

                rb.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent) { RightMargin = Helper.IsTabletDevice() ? 20 : 10 };

                _buttonList.Add(rb);
                _llContent.AddView(rb);

                // Only the first option flagged IsSelected is checked, even if several are
                // flagged. This runs before the CheckedChange handler is attached, so the initial
                // check publishes no messages.
                if (op == Question.Options.FirstOrDefault(x => x.IsSelected))
                {
                    rb.Selected = true;
                    rb.Checked = true;
                }

                rb.CheckedChange += (sender, e) =>
                {
                    if (_isReview) { return; }

                    RadioButton radio = sender as RadioButton;

                    if (radio == null || !radio.Checked)
                        return;

                    if (radio.Checked)
                    {
                        foreach (RadioButton item in _buttonList)
                        {
                            //Otherwise it would uncheck itself
                            if (item != radio && item.Checked)
                            {
                                item.Checked = false;
                                // Only one other button can be checked at a time, so the scan
                                // stops after unchecking it.
                                break;
                            }
                        }
                    }

                    // Every option is cleared first, then one is matched by its text. With
                    // duplicate texts, the first match is marked. If nothing matches, option is
                    // null and both messages are still published.
                    foreach (var item in Question.Options)
                        item.IsSelected = false;

                    var option = Question.Options.FirstOrDefault(x => x.OptionText == radio.Text);
                    if (option != null)
                        option.IsSelected = true;

                    // The option message is published before the question message, each through a
                    // fresh Resolve call.
                    Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new OptionUpdatedMessage(this, Question, option));
                    Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
                };
            }
        }

        /// <summary>
        /// Removes the buttons from the row and from the list. The label and the Question's options
        /// are left unchanged.
        /// </summary>
        private void ClearItems()
        {
            foreach (RadioButton radio in _buttonList)
                _llContent.RemoveView(radio);

            _buttonList.Clear();
        }
    }
}
