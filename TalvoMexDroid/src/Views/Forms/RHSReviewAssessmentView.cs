using Android.App;
using Android.OS;
using TalvoMex.Core.ViewModels.RHS;
using TalvoMex.Droid.Views.Common;
using TalvoMex.Droid.Views.Forms.Fragments;

namespace TalvoMex.Droid.Views.Forms
{
    /// <summary>
    /// A submitted form read-only, a group at a time, with the score summary of its scored groups.
    /// </summary>
    [Activity(Label = "")]
    public class RHSReviewAssessmentView : BaseActivity<RHSReviewAssessmentViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.RHSReviewAssessmentView);
            ShowFragment(new AssessmentResponseFragment { ViewModel = ViewModel }, Resource.Id.review_fl_response);
            ShowFragment(new AssessmentSummaryFragment { ViewModel = ViewModel }, Resource.Id.review_fl_summary);
            ViewModel.LoadCommand.Execute(null);
        }

        public override void OnBackPressed()
        {
            ViewModel.BackCommand.Execute(null);
        }
    }
}
