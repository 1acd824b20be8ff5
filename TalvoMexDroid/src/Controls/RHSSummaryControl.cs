/*
 * Renders a read-only score summary for one question group. It shows the group name, then a
 * three-column table with a heading row and Total, Bonus and Flag rows. Each row holds a label,
 * the internal score and the external score, and each score reads as score over the group's count
 * for that row. All values are read from the QuestionGroupDto once, in the constructor, and
 * nothing here refreshes them later.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Droid.Utilities;

namespace TalvoMex.Droid.Controls
{
    public class RHSSummaryControl : LinearLayout
    {
        private QuestionDto _question;
        private LinearLayout _llHeading;
        private LinearLayout _llTotal;
        private LinearLayout _llBonus;
        private LinearLayout _llFlag;
        private TextView _txtGroupName;

        private TextView _lblType;
        private TextView _lblInternal;
        private TextView _lblExternal;

        private TextView _lblTotal;
        private TextView _lblBonus;
        private TextView _lblFlag;
        private TextView _txtExternalTotal;
        private TextView _txtExternalBonus;
        private TextView _txtExternalFlag;
        private TextView _txtInternalTotal;
        private TextView _txtInternalBonus;
        private TextView _txtInternalFlag;
        /// <summary>
        /// This is the group passed to the constructor; its name and score fields fill the labels.
        /// </summary>
        private QuestionGroupDto _group;

        public RHSSummaryControl(Context context, QuestionGroupDto group) : base(context)
        {
            _group = group;

            this.Orientation = Orientation.Vertical;
            this.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) { BottomMargin = Helper.ConvertDpToPx(15) };

            this.Focusable = true;
            this.FocusableInTouchMode = true;

            _txtGroupName = new TextView(context);
            _txtGroupName.TextSize = Helper.IsTabletDevice() ? 20 : 16;
            _txtGroupName.SetTextColor(Resources.GetColor(Resource.Color.MainColor));
            _txtGroupName.Gravity = GravityFlags.CenterHorizontal;
            _txtGroupName.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { BottomMargin = Helper.ConvertDpToPx(7) };
            Helper.SetCustomBoldFont(_txtGroupName, 6);
            _txtGroupName.Text = _group.Name;

            _llHeading = GetRowLayout(context);
            _llTotal = GetRowLayout(context);
            _llBonus = GetRowLayout(context);
            // The Flag row is the last one, so it gets a 0dp bottom margin instead of the default
            // 5dp.
            _llFlag = GetRowLayout(context, 0);

            // Heading labels use the bold font. The score labels below come from GetLabel, which
            // is styled the same but uses the regular font.
            _lblType = GetHeadingLabel("Type", context);
            _lblInternal = GetHeadingLabel("Internal", context);
            _lblExternal = GetHeadingLabel("External", context);
            _llHeading.AddView(_lblType);
            _llHeading.AddView(_lblInternal);
            _llHeading.AddView(_lblExternal);

            _lblTotal = GetLabel("Total", context);
            // These first texts are overwritten at the end of the constructor with the group's
            // scores.
            _txtInternalTotal = GetLabel("3/12", context);
            _txtExternalTotal = GetLabel("9/12", context);
            _llTotal.AddView(_lblTotal);
            _llTotal.AddView(_txtInternalTotal);
            _llTotal.AddView(_txtExternalTotal);

            _lblBonus = GetLabel("Bonus", context);
            _txtInternalBonus = GetLabel("3/12", context);
            _txtExternalBonus = GetLabel("9/12", context);
            _llBonus.AddView(_lblBonus);
            _llBonus.AddView(_txtInternalBonus);
            _llBonus.AddView(_txtExternalBonus);

            _lblFlag = GetLabel("Flag", context);
            _txtInternalFlag = GetLabel("3/12", context);
            _txtExternalFlag = GetLabel("9/12", context);
            _llFlag.AddView(_lblFlag);
            _llFlag.AddView(_txtInternalFlag);
            _llFlag.AddView(_txtExternalFlag);

            // Children are added top to bottom in display order: name, headings, then the Total,
            // Bonus and Flag rows.
            this.AddView(_txtGroupName);
            this.AddView(_llHeading);
            this.AddView(_llTotal);
            this.AddView(_llBonus);
            this.AddView(_llFlag);

            // Each cell is score/count. For example, InternalTotalScore 3 with TotalCount 12 reads
            // "3/12". The internal and external cells of a row share the same count.
            _txtInternalTotal.Text = group.InternalTotalScore.ToString() + "/" + group.TotalCount.ToString();
            _txtInternalBonus.Text = group.InternalBonusScore.ToString() + "/" + group.BonusCount.ToString();
            _txtInternalFlag.Text = group.InternalFlagScore.ToString() + "/" + group.FlagCount.ToString();

            _txtExternalTotal.Text = group.ExternalTotalScore.ToString() + "/" + group.TotalCount.ToString();
            _txtExternalBonus.Text = group.ExternalBonusScore.ToString() + "/" + group.BonusCount.ToString();
            _txtExternalFlag.Text = group.ExternalFlagScore.ToString() + "/" + group.FlagCount.ToString();
        }

        /// <summary>
        /// Builds one horizontal table row. The margin is in dp and is converted to pixels, giving
        /// a 5dp gap below each row by default.
        /// </summary>
        private LinearLayout GetRowLayout(Context context, int margin = 5)
        {
            var ll = new LinearLayout(context) { Orientation = Android.Widget.Orientation.Horizontal };
            ll.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { BottomMargin = Helper.ConvertDpToPx(margin) };
            return ll;
        }

        /// <summary>
        /// Every label is MatchParent with weight 1, so the three cells in a row split its width
        /// equally and the columns line up.
        /// </summary>
        public TextView GetHeadingLabel(string text, Context context)
        {
            var lbl = new TextView(context) { Text = text };
            lbl.TextSize = Helper.IsTabletDevice() ? 18 : 14;
            lbl.SetTextColor(Resources.GetColor(Resource.Color.MainColor));
            lbl.Gravity = GravityFlags.CenterHorizontal;
            lbl.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { Weight = 1 };
            Helper.SetCustomBoldFont(lbl, 6);
            return lbl;
        }

        /// <summary>
        /// Has the same layout and color as GetHeadingLabel but uses the regular font, so body
        /// cells align under their headings.
        /// </summary>
        public TextView GetLabel(string text, Context context)
        {
            var lbl = new TextView(context) { Text = text };
            lbl.TextSize = Helper.IsTabletDevice() ? 18 : 14;
            lbl.SetTextColor(Resources.GetColor(Resource.Color.MainColor));
            lbl.Gravity = GravityFlags.CenterHorizontal;
            lbl.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { Weight = 1 };
            Helper.SetCustomRegularFont(lbl, 6);
            return lbl;
        }
    }
}
