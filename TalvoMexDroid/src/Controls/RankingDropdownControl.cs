/*
 * Lets the user rank options: each option gets one numbered row with a spinner that lists every
 * option. A row preselects the option whose SOrder equals its number. A later pick in a row writes
 * that row number into the picked option's SOrder and publishes a QuestionUpdatedMessage. Options
 * without an SOrder are first given 1. Each row's first ItemSelected is skipped through
 * InitialSelections, so restoring the selection stores nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using Calnetro.Core.Core;

namespace TalvoMex.Droid.Controls
{
    public class RankingDropdownControl : FormBaseControl
    {
        /// <summary>
        /// A copy of Question.Options in the same order, so a spinner position is also an index
        /// into Question.Options.
        /// </summary>
        List<Core.Course.Contract.Dto.OptionDto> AvailableValues = new List<Core.Course.Contract.Dto.OptionDto>();

        List<Spinner> SpinnerList = new List<Spinner>();

        /// <summary>
        /// Rows whose first ItemSelected is still to come; it reports the selection set in
        /// AddDropdown, not a choice.
        /// </summary>
        List<Spinner> InitialSelections = new List<Spinner>();

        public RankingDropdownControl(Context context, Core.Course.Contract.Dto.QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            PopulateControl();
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();

            if (Question.Options == null || Question.Options.Count == 0)
            {
                return;
            }

            // Example: SOrders null, 2, null become 1, 2, 1. Row 1 then shows the first option and
            // row 2 the second; row 3 finds no SOrder of 3 and falls back to position 0.
            foreach (var opt in Question.Options)
            {
                if (!opt.SOrder.HasValue)
                {
                    opt.SOrder = 1;
                }
            }

            AvailableValues = new List<Core.Course.Contract.Dto.OptionDto>(Question.Options);

            if (AvailableValues == null || AvailableValues.Count == 0)
            {
                return;
            }

            for (int i = 0; i < AvailableValues.Count; i++)
            {
                AddDropdown(i);
            }
        }

        /// <summary>
        /// Builds row i with the label i+1 followed by a spinner, and records the spinner in
        /// SpinnerList.
        /// </summary>
        private void AddDropdown(int i)
        {
            var parentLayout = new LinearLayout(_context)
            {
                Orientation = Android.Widget.Orientation.Horizontal,
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { BottomMargin = Helper.ConvertDpToPx(10) }
            };

            _llInternalControls.AddView(parentLayout);

            var labelTextView = new TextView(_context);
            labelTextView.Text = (i + 1).ToString() + ".";
            labelTextView.TextSize = Helper.IsTabletDevice() ? 18 : 14;
            labelTextView.SetTextColor(Color.Black);
            labelTextView.Typeface = Helper.GetCustomRegularFont();
            labelTextView.Gravity = GravityFlags.CenterHorizontal;
            labelTextView.LayoutParameters = new LinearLayout.LayoutParams(Helper.ConvertDpToPx(25), LinearLayout.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterVertical
            };
            parentLayout.AddView(labelTextView);

            var spinner = new Spinner(_context);
            spinner.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterVertical
            };
            // Row index that Spinner_ItemSelected reads back to compute the rank.
            spinner.Tag = i;
            parentLayout.AddView(spinner);
            SpinnerList.Add(spinner);

            //adjustments
            spinner.SetBackgroundResource(Resource.Drawable.spinner_bk);
            var adapter = new ArrayAdapter(Context, Resource.Layout.spinner_item_simple_1, AvailableValues);
            spinner.Adapter = adapter;

            // set answer
            var availableValue = AvailableValues.FirstOrDefault(x => x.SOrder.HasValue && x.SOrder.Value == i + 1);

            if (availableValue != null)
            {
                int selection = AvailableValues.IndexOf(availableValue);
                // Selects without animation; the first ItemSelected that follows is absorbed
                // through InitialSelections.
                spinner.SetSelection(selection, false);
            }
            else
            {
                spinner.SetSelection(0, false);
            }

            // Review rows are disabled and get no handler, so they never change SOrder.
            if (IsReview)
            {
                spinner.Enabled = false;
            }
            else
            {
                spinner.Enabled = true;
                InitialSelections.Add(spinner);
                spinner.ItemSelected += Spinner_ItemSelected;
            }
        }

        /// <summary>
        /// Example: picking the third option in row 2 sets Options[2].SOrder to 2. All other
        /// options keep their SOrder, including the one row 2 showed before.
        /// </summary>
        private void Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = sender as Spinner;

            // A row's first call only reports the restored selection, so nothing is stored or
            // published for it. Every later position, the first option's too, is a choice.
            if (spinner == null || InitialSelections.Remove(spinner))
            {
                return;
            }

            // get row index
            var rowIndex = (int)spinner.Tag;

            // get option index
            var optionIndex = spinner.SelectedItemPosition;

            // set order of the selected item
            Question.Options[optionIndex].SOrder = rowIndex + 1;

            // let listeners know that answer is changed
            Resolver.CurrentResolver.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
        }

        public override void Update(Core.Course.Contract.Dto.QuestionDto question)
        {
            base.Update(question);
            // Removes the old rows before rebuilding, so the rows are not duplicated.
            ClearItems();
            PopulateControl();
        }

        private void ClearItems()
        {
            _llInternalControls.RemoveAllViews();
            SpinnerList.Clear();
        }
    }
}
