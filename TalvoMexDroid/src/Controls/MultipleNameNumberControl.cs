/*
 * Shows a question whose answer is a list of name-and-phone entries, each a SubNamePhoneControl,
 * with a header, an add link and an expand/hide link. PopulateControl rebuilds every entry from
 * Question.Value, and SetValue turns the entries back into one "||"-joined string. Every entry's
 * ValueChanged calls SetValue, which writes Question.Value and publishes QuestionUpdatedMessage.
 * Question.IsExpanded is the shared flag for the collapsed or expanded state. ShowControls and
 * HideControls change that flag, entry visibility and the link text together; collapsing keeps the
 * first entry visible and drops blank later entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.Design.Internal;
using Android.Support.V4.Content.Res;
using Android.Views;
using Android.Widget;
using TalvoMex.Core;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Droid.Utilities;
using Calnetro.Core;
using Calnetro.Core.Core;
using Calnetro.Droid.Controls;

namespace TalvoMex.Droid.Controls
{
    /// <summary>
    /// Holds the entries in the same order in the Controls list and in _llTextFields; the code that
    /// adds or removes an entry updates both so their indexes match.
    /// </summary>
    public class MultipleNameNumberControl : FormBaseControl
    {
        private TextView _txtHeader;
        private TextView _btnAdd;
        private TextView _btnHide;
        private LinearLayout _llButtons;

        private LinearLayout _llTextFields;

        /// <summary>
        /// Replaced with a new list on every PopulateControl; it stays null until the first call.
        /// </summary>
        private List<SubNamePhoneControl> Controls { get; set; }

        /// <summary>
        /// The views are built and added to _llContent before PopulateControl runs, because it
        /// fills _llTextFields and sets the texts of the two links.
        /// </summary>
        public MultipleNameNumberControl(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            _context = context;
            Orientation = Orientation.Vertical;


            _txtHeader = new TextView(context)
            {
                TextSize = Helper.IsTabletDevice() ? 20 : 16,
                Typeface = Helper.GetCustomBoldFont()
            };
            _txtHeader.SetTextColor(Resources.GetColor(Resource.Color.text_black));
            _txtHeader.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent)
            {
                LeftMargin = Helper.ConvertDpToPx(30),
                TopMargin = Helper.ConvertDpToPx(10),
                BottomMargin = Helper.ConvertDpToPx(10)
            };

            _llTextFields = new LinearLayout(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent,
                    LayoutParams.WrapContent),
                Orientation = Orientation.Vertical
            };

            _btnAdd = new TextView(context);
            _btnAdd.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            _btnAdd.PaintFlags = _btnAdd.PaintFlags | Android.Graphics.PaintFlags.UnderlineText;
            _btnAdd.Typeface = Helper.GetCustomRegularFont();
            _btnAdd.SetTextColor(Resources.GetColor(Resource.Color.primary));
            _btnAdd.SetAllCaps(false);
            _btnAdd.Click += _btnAdd_Click;

            _btnHide = new TextView(context);
            _btnHide.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            _btnHide.Text = TextSource.GetText("msgHide");
            _btnHide.PaintFlags = _btnAdd.PaintFlags | Android.Graphics.PaintFlags.UnderlineText;
            _btnHide.Typeface = Helper.GetCustomRegularFont();
            _btnHide.SetTextColor(Resources.GetColor(Resource.Color.primary));
            _btnHide.SetAllCaps(false);
            _btnHide.Click += _btnHide_Click;

            _llButtons = new LinearLayout(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent,
                    LayoutParams.WrapContent)
                {
                    BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(20) : Helper.ConvertDpToPx(15),
                    MarginStart = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(10),
                    MarginEnd = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(10)
                },
                Orientation = Orientation.Horizontal
            };
            _llButtons.AddView(_btnAdd);
            // The empty view has weight 1 and takes the free width, so the add link sits at the
            // start and the expand/hide link at the end.
            _llButtons.AddView(new View(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent) { Weight = 1 }
            });
            _llButtons.AddView(_btnHide);

            _llContent.AddView(_txtHeader);
            _llContent.AddView(_llTextFields);
            _llContent.AddView(_llButtons);

            PopulateControl();
        }

        private void _btnHide_Click(object sender, EventArgs e)
        {
            // Acts as a toggle that flips the state stored in Question.IsExpanded.
            if (Question.IsExpanded)
            {
                HideControls();
                return;
            }

            ShowControls();
        }

        private void _btnAdd_Click(object sender, EventArgs e)
        {
            // A new entry starts with a null value and gets the same ValueChanged hookup as the
            // entries built in PopulateControl.
            var control = new SubNamePhoneControl(_context, null ,false);
            control.ValueChanged += (se, ev) =>
            {
                SetValue();
            };
            _llTextFields.AddView(control);
            Controls.Add(control);
            // Adding an entry always switches the control to the expanded state and shows every
            // entry, so the new entry stays visible.
            ShowControls();
            UpdateHeaderText();
            UpdateExpandHideButton();
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();
            // Sets padding to zero and hides the base question text, because this control shows
            // the label in its own header.
            SetPadding(Helper.dpToPx(0), Helper.dpToPx(0), Helper.dpToPx(0), Helper.dpToPx(0));
            SetBackgroundResource(Resource.Color.grey_background);
            _txtQuestion.Visibility = ViewStates.Gone;
            // An empty Hint counts as missing and falls back to the localized add-more text.
            _btnAdd.Text = !string.IsNullOrEmpty(Question.Hint) ? Question.Hint : TextSource.GetText("msgAddMore");

            if (Question.IsExpanded)
            {
                _btnHide.Text = TextSource.GetText("msgHide");
            }
            else
            {
                _btnHide.Text = TextSource.GetText("msgExpand");
            }

            // Clears the old views and the old list before rebuilding, so an Update call does not
            // leave duplicate entries.
            _llTextFields.RemoveAllViews();
            Controls?.Clear();
            Controls = new List<SubNamePhoneControl>();
            // With a stored value, each parsed item becomes one entry and the list then collapses.
            // For example, two stored items give two entries, and only the first stays visible.
            if (!string.IsNullOrEmpty(Question.Value))
            {
                var items = VellavoHelper.GetQuestionValues(Question.Value);
                foreach (var value in items)
                {
                    var control = new SubNamePhoneControl(_context, value, false);
                    control.ValueChanged += (sender, e) =>
                    {
                        SetValue();
                    };
                    _llTextFields.AddView(control);
                    Controls.Add(control);
                }

                HideControls();
            }
            else
            {
                // With no stored value, one blank entry is shown and the state is collapsed. The
                // hide link stays hidden because there is only one entry.
                var control = new SubNamePhoneControl(_context, null, false);
                control.ValueChanged += (sender, e) =>
                {
                    SetValue();
                };
                _llTextFields.AddView(control);
                Controls.Add(control);
                Question.IsExpanded = false;
            }

            UpdateHeaderText();
            UpdateExpandHideButton();
        }

        private void UpdateHeaderText()
        {
            // Example: label "Contacts" with three entries reads "Contacts(3)". One entry shows
            // only the label.
            if (Controls != null && Controls.Count > 1)
            {
                _txtHeader.Text = Question.Label + "(" + Controls.Count + ")";
            }
            else
            {
                _txtHeader.Text = Question.Label;
            }
        }

        private void SetValue()
        {
            // Entries are joined in list order. For example, entries "A" and "B" give "A||B", and
            // a null entry value joins as an empty segment.
            if (Controls != null && Controls.Count > 0)
            {
                var items = Controls.Select(x => x.Value).ToList();
                if (items.Any())
                {
                    Question.Value = string.Join("||", items);
                }
                else
                {
                    Question.Value = null;
                }
            }
            else
            {
                Question.Value = null;
            }

            // Publishes on every entry change, so listeners see each edit to the list.
            Resolver.CurrentResolver.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(
                new TalvoMex.Core.Messages.QuestionUpdatedMessage(this, Question));
        }

        /// <summary>
        /// Used after every add, expand, collapse and rebuild so the link text matches
        /// Question.IsExpanded.
        /// </summary>
        private void UpdateExpandHideButton()
        {
            if (Question.IsExpanded)
            {
                _btnHide.Text = TextSource.GetText("msgHide");
            }
            else
            {
                _btnHide.Text = TextSource.GetText("msgExpand");
            }

            // The expand/hide link only appears once there is more than one entry, since the
            // first entry is never hidden.
            _btnHide.Visibility = Controls != null && Controls.Count > 1 ? ViewStates.Visible : ViewStates.Gone;
        }

        private void ShowControls()
        {
            Question.IsExpanded = true;
            // With one entry or none there is nothing to reveal, because the first entry is never
            // hidden; only the flag and the link change.
            if (Controls != null && Controls.Count > 1)
            {
                for (int index = 0; index < Controls.Count; index++)
                {
                    Controls[index].Visibility = ViewStates.Visible;
                }
            }

            UpdateExpandHideButton();
        }

        private void HideControls()
        {
            Question.IsExpanded = false;
            // Removes entries after the first when both their name and phone text are empty. After
            // a removal, count and i both go down so the entry that moved into slot i is checked
            // next. Example: with entries [A, blank, C], the blank at 1 is removed, i goes back to
            // 0 and then 1, and C is checked.
            for (int count = Controls.Count, i = 1; i < count; i++)
            {
                var item = Controls[i];
                if(string.IsNullOrEmpty(item._txtName.Text) && string.IsNullOrEmpty(item._txtPhone.Text))
                {
                    Controls.Remove(item);
                    _llTextFields.RemoveView(item);
                    count--;
                    i--;
                }
            }

            // Entries after the first are hidden rather than removed, so they keep their values.
            // Focus moves to the header, away from any hidden field.
            if (Controls != null && Controls.Count > 1)
            {
                for (int index = 1; index < Controls.Count; index++)
                {
                    Controls[index].Visibility = ViewStates.Gone;
                }

                _txtHeader.RequestFocus();
            }

            UpdateExpandHideButton();
            UpdateHeaderText();
        }

        /// <summary>
        /// Rebuilds the whole list from the updated question, which drops any entry not present in
        /// Question.Value.
        /// </summary>
        public override void Update(QuestionDto question)
        {
            base.Update(question);
            PopulateControl();
        }
    }
}
