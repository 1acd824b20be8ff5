/*
 * Base Android view for one assessment question: a vertical LinearLayout with a bordered
 * background, padding chosen by device size, and full-width, wrap-content layout with left, right
 * and bottom margins. Subclasses fill it in through Update.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Droid.Utilities;
namespace TalvoMex.Droid.Controls
{
    public abstract class AssessmentControl : LinearLayout
    {
        public AssessmentControl(Context context) : base(context)
        {
            SetBackgroundResource(Resource.Drawable.edittext_border_control);

            // Tablets get 20 dp of padding on every side and other devices get 10 dp, each
            // converted to pixels for the current screen.
            if (Helper.IsTabletDevice())
            {
                SetPadding(Helper.dpToPx(20), Helper.dpToPx(20), Helper.dpToPx(20), Helper.dpToPx(20));
            }
            else
            {
                SetPadding(Helper.dpToPx(10), Helper.dpToPx(10), Helper.dpToPx(10), Helper.dpToPx(10));
            }
            this.Orientation = Orientation.Vertical;
            LayoutParameters = new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                BottomMargin = Helper.ConvertDpToPx(10),
                RightMargin = Helper.ConvertDpToPx(10),
                LeftMargin = Helper.ConvertDpToPx(10)
            };
        }

        public abstract void Update(QuestionDto question);
    }
}
