/*
 * Builds the score summary for an assessment under review. OnCreateView inflates the bound layout,
 * looks up the summary labels, gives several of them the bold font, sets the title text and
 * subscribes weakly to the view model. Whenever CurrentAssessment changes, the summary container
 * is rebuilt with one RHSSummaryControl per group that holds at least one RHSScore or
 * RankingDropdown question.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using TalvoMex.Core.ViewModels.Forms;
using TalvoMex.Droid.Controls;
using TalvoMex.Droid.Utilities;
using TalvoMex.Droid.Views.Common;
using TalvoMex.Core.Course.Contract.Dto;
using MvvmCross.Platform.WeakSubscription;

namespace TalvoMex.Droid.Views.Forms.Fragments
{
    public class AssessmentSummaryFragment : BaseFragment
    {
        private TextView _lblScoreSummary, _lblTitleScore, _lblBonusScore, _lblFlaggedScore, _lblExternalScore, _lblInternalScore,
            _lblFinalSafetyScore, _txtFinalSafetyScore;
        private LinearLayout _llSummary;
        /// <summary>
        /// Kept as a field so the weak subscription stays alive for the fragment's lifetime instead
        /// of being collected.
        /// </summary>
        private MvxNotifyPropertyChangedEventSubscription _token;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                base.OnCreateView(inflater, container, savedInstanceState);
                var view = this.BindingInflate(Resource.Layout.fragment_assessment_summary, container, false);
                _llSummary = view.FindViewById<LinearLayout>(Resource.Id.llSummary);
                _lblScoreSummary = view.FindViewById<TextView>(Resource.Id.lblScoreSummary);
                _lblExternalScore = view.FindViewById<TextView>(Resource.Id.lblExternalScore);
                _lblInternalScore = view.FindViewById<TextView>(Resource.Id.lblInternalScore);
                _lblTitleScore = view.FindViewById<TextView>(Resource.Id.lblTitleScore);
                _lblBonusScore = view.FindViewById<TextView>(Resource.Id.lblBonusScore);
                _lblFlaggedScore = view.FindViewById<TextView>(Resource.Id.lblFlaggedScore);
                _lblFinalSafetyScore = view.FindViewById<TextView>(Resource.Id.lblFinalSafetyScore);
                _txtFinalSafetyScore = view.FindViewById<TextView>(Resource.Id.txtFinalSafetyScore);
                _lblScoreSummary.SetCustomBoldFont(6);
                _lblExternalScore.SetCustomBoldFont(6);
                _lblInternalScore.SetCustomBoldFont(6);
                _lblFinalSafetyScore.SetCustomBoldFont(6);
                _txtFinalSafetyScore.SetCustomBoldFont(6);

                _lblScoreSummary.Text = "Score Summary";
                // Subscribing comes last, after _llSummary is found, because the handler writes to
                // it.
                _token = VM.WeakSubscribe(ViewModelPropertyChanged);
                return view;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                throw;
            }
        }

        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            if (e.PropertyName == "CurrentAssessment")
            {
                // Cleared first so each CurrentAssessment change replaces the summary rather than
                // appending to it; a null assessment or null group list leaves it empty.
                _llSummary.RemoveAllViews();

                if(VM.CurrentAssessment == null || VM.CurrentAssessment.Groups == null)
                {
                    return;
                }

                foreach (var grp in VM.CurrentAssessment.Groups)
                {
                    // Requires grp.Questions to be non-null, since Any throws on null; a group
                    // with questions [Text, RHSScore] gets a control, one with only Text questions
                    // gets none.
                    if (grp.Questions.Any(x => x.Type == QuestionType.RHSScore || x.Type == QuestionType.RankingDropdown))
                    {
                        _llSummary.AddView(new RHSSummaryControl(this.Activity, grp));
                    }
                }
            }
        }

        /// <summary>
        /// Direct cast; attaching this fragment to another view model type throws
        /// InvalidCastException on first access.
        /// </summary>
        public TalvoMex.Core.ViewModels.RHS.RHSReviewAssessmentViewModel VM => (TalvoMex.Core.ViewModels.RHS.RHSReviewAssessmentViewModel)this.ViewModel;
    }
}
