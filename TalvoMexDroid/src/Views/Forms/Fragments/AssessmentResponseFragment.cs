/*
 * Shows the questions of an assessment under review as a vertical recycler list, with a header for
 * the current group and back and next buttons for moving between groups. OnCreateView inflates the
 * bound layout, wires the adapter with this fragment as its listener, hides the question area and
 * the group bar, and then subscribes weakly to the view model. From then on, every visibility and
 * text change comes from ViewModelPropertyChanged, which reacts to the CurrentAssessment,
 * Questions and CurrentGroup notifications.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using TalvoMex.Droid.Controls;
using MvvmCross.Droid.Support.V7.RecyclerView;
using TalvoMex.Droid.Views.Common;
using System.ComponentModel;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.ViewModels.Forms;
using MvvmCross.Platform.WeakSubscription;
using TalvoMex.Droid.Views.Forms.ViewHolders;
using TalvoMex.Droid.Utilities;
using Android.Media;
using TalvoMex.Core.ViewModels.Common;

namespace TalvoMex.Droid.Views.Forms.Fragments
{
    /// <summary>
    /// The fragment passes itself to ReviewAssessmentAdapter as the IAssessmentClickListener it
    /// implements.
    /// </summary>
    public class AssessmentResponseFragment : BaseFragment, IAssessmentClickListener
    {
        private TextView _txtGroupName, _txtGroupCount;
        private MvxRecyclerView _rvAssessmentQuestions;
        private ReviewAssessmentAdapter _adapterAssessment;
        private LinearLayout _llAssessmentQuestions, _llGroupButtons;
        private Button _btnBack, _btnNext;
        private View _viewBack, _viewNext;
        MediaPlayer mediaPlayer;
        /// <summary>
        /// Held in a field so the weak subscription made at the end of OnCreateView stays alive as
        /// long as the fragment does; a token that is not referenced can be collected, ending the
        /// notifications.
        /// </summary>
        private MvxNotifyPropertyChangedEventSubscription _token;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // The base result is discarded; the returned view comes from BindingInflate so the
                // layout's MvvmCross bindings attach to this fragment's binding context.
                base.OnCreateView(inflater, container, savedInstanceState);
                // attachToRoot is false because the fragment machinery adds the returned view to
                // the container itself; the container only supplies layout parameters.
                var view = this.BindingInflate(Resource.Layout.fragment_assessment_response, container, false);

                _rvAssessmentQuestions = view.FindViewById<MvxRecyclerView>(Resource.Id.rvAssessmentQuestions);
                _llAssessmentQuestions = view.FindViewById<LinearLayout>(Resource.Id.llAssessmentQuestions);
                _llGroupButtons = view.FindViewById<LinearLayout>(Resource.Id.llGroupButtons);
                _txtGroupName = view.FindViewById<TextView>(Resource.Id.txtGroupName);
                _txtGroupCount = view.FindViewById<TextView>(Resource.Id.txtGroupCount);
                _btnBack = view.FindViewById<Button>(Resource.Id.btnBack);
                _btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
                _viewBack = view.FindViewById<View>(Resource.Id.viewBack);
                _viewNext = view.FindViewById<View>(Resource.Id.viewNext);

                // Only the Back label is set from the view model's text source here; the Next
                // button keeps the text its layout gives it.
                _btnBack.Text = VM.TextSource.GetText("msgBack");

                _txtGroupName.SetCustomBoldFont(6);
                _txtGroupCount.SetCustomBoldFont(6);

                // The adapter must exist before the subscription below, because the Questions
                // branch of the handler calls Adapter.NotifyDataSetChanged directly.
                SetUpRecyclerView(view);
                // Both panels start hidden and only the property-changed handler reveals them, so
                // they stay hidden until the view model raises CurrentAssessment or CurrentGroup
                // after this point.
                _llAssessmentQuestions.Visibility = ViewStates.Gone;
                _llGroupButtons.Visibility = ViewStates.Gone;
                _token = VM.WeakSubscribe(ViewModelPropertyChanged);
                return view;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Dispatches on the raw property-name strings, so each must match the view model's
        /// property name exactly; any other notification is ignored.
        /// </summary>
        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentAssessment")
            {
                _llAssessmentQuestions.Visibility = VM.CurrentAssessment == null ? ViewStates.Gone : ViewStates.Visible;
            }

            if (e.PropertyName == "Questions")
            {
                // Redraws the whole list for the new question set; scrolling back to the top only
                // happens when at least one question exists, since an empty list has no position
                // 0.
                _rvAssessmentQuestions.Adapter.NotifyDataSetChanged();
                if (VM.Questions != null && VM.Questions.Count > 0)
                {
                    _rvAssessmentQuestions.ScrollToPosition(0);
                }
            }

            if(e.PropertyName == "CurrentGroup")
            {
                // If the assessment, its group list or the current group is null, nothing is
                // touched and the header keeps its previous state.
                if (VM.CurrentAssessment != null && VM.CurrentAssessment.Groups != null && VM.CurrentGroup != null)
                {
                    // The bar appears only when there is more than one group; this handler never
                    // sets it back to Gone, so only OnCreateView hides it.
                    if (VM.CurrentAssessment.Groups.Count > 1)
                    {
                        _llGroupButtons.Visibility = ViewStates.Visible;
                    }

                    _txtGroupName.Visibility = !string.IsNullOrEmpty(VM.CurrentGroup.Name) ? ViewStates.Visible : ViewStates.Gone;
                    // Shows a one-based position: with groups A, B, C and B current, IndexOf gives
                    // 1, so the text is "2/3"; a group not found in the list gives -1 and shows
                    // "0/3".
                    _txtGroupCount.Text = (VM.CurrentAssessment.Groups.IndexOf(VM.CurrentGroup) + 1).ToString() + "/" + VM.CurrentAssessment.Groups.Count.ToString();
                    // Each nav button and its matching placeholder view are swapped, so exactly
                    // one of the pair is visible at any time.
                    if (VM.HasPreviousGroup)
                    {
                        _btnBack.Visibility = ViewStates.Visible;
                        _viewBack.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        _btnBack.Visibility = ViewStates.Gone;
                        _viewBack.Visibility = ViewStates.Visible;
                    }

                    if (VM.HasNextGroup)
                    {
                        _btnNext.Visibility = ViewStates.Visible;
                        _viewNext.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        _btnNext.Visibility = ViewStates.Gone;
                        _viewNext.Visibility = ViewStates.Visible;
                    }
                }
            }
        }
        private void SetUpRecyclerView(View view)
        {

            var linearlayoutManager = new LinearLayoutManager(this.Activity);
            linearlayoutManager.Orientation = LinearLayout.Vertical;
            _rvAssessmentQuestions.SetLayoutManager(linearlayoutManager);
            _rvAssessmentQuestions.SetItemAnimator(new DefaultItemAnimator());
            _adapterAssessment = new ReviewAssessmentAdapter(BindingContext, this);
            _rvAssessmentQuestions.Adapter = _adapterAssessment;
        }

        /// <summary>
        /// Direct cast, so attaching this fragment to any other view model type throws
        /// InvalidCastException on first access.
        /// </summary>
        public TalvoMex.Core.ViewModels.RHS.RHSReviewAssessmentViewModel VM
        {
            get { return (TalvoMex.Core.ViewModels.RHS.RHSReviewAssessmentViewModel)this.ViewModel; }
        }

        public void StartRecordingClick(QuestionDto question)
        {
           
        }

        public void StopRecordingClick(QuestionDto question)
        {
           
        }

        public void DeleteAudio(QuestionDto question)
        {
            
        }

        public void PlayAudio(QuestionDto question)
        {
          
        }

        public void PauseAudio(QuestionDto question)
        {
          
        }

        public void SeekAudio(int pos)
        {
           
        }
    }
}
