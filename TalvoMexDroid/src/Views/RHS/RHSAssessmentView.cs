using System.Collections.Generic;
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using Calnetro.Core.Core;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.WeakSubscription;
using MvvmCross.Plugins.Messenger;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Core.ViewModels.RHS;
using TalvoMex.Droid.Views.Common;
using TalvoMex.Droid.Views.Forms;
using TalvoMex.Droid.Views.Forms.ViewHolders;

namespace TalvoMex.Droid.Views.RHS
{
    /// <summary>
    /// Fills an RHS form one group at a time: the group's questions (filtered by the six filter
    /// boxes) through AssessmentAdapter, group navigation, clear, save draft, discard and submit.
    /// Every answer is autosaved as a draft, so back just leaves. Audio is not recorded here: the
    /// recording callbacks are empty, so an audio question takes typed text.
    /// </summary>
    [Activity(Label = "")]
    public class RHSAssessmentView : BaseActivity<RHSAssessmentViewModel>, IAssessmentClickListener
    {
        TextView _txtGroupName, _txtGroupCount;
        MvxRecyclerView _rvQuestions;
        List<CheckBox> _filters = new List<CheckBox>();
        MvxNotifyPropertyChangedEventSubscription _token;
        MvxSubscriptionToken _formSubmittedToken;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.RHSAssessmentView);

            _txtGroupName = FindViewById<TextView>(Resource.Id.txtGroupName);
            _txtGroupCount = FindViewById<TextView>(Resource.Id.txtGroupCount);
            _rvQuestions = FindViewById<MvxRecyclerView>(Resource.Id.rvAssessmentQuestions);
            _rvQuestions.SetLayoutManager(new LinearLayoutManager(this));
            _rvQuestions.Adapter = new AssessmentAdapter((IMvxAndroidBindingContext)BindingContext, this) { ItemTemplateId = Resource.Layout.item_question };

            FindViewById<Button>(Resource.Id.btnBack).Text = ViewModel.TextSource.GetText("msgBack");
            FindViewById<Button>(Resource.Id.btnClear).Text = ViewModel.TextSource.GetText("msgClearQuestions");
            FindViewById<Button>(Resource.Id.btnSaveDraft).Text = ViewModel.TextSource.GetText("msgSaveDraft");
            FindViewById<Button>(Resource.Id.btnDiscard).Text = ViewModel.TextSource.GetText("msgDiscardForm");
            FindViewById<Button>(Resource.Id.btnSubmit).Text = ViewModel.TextSource.GetText("msgSubmit");

            // The boxes follow the order of ViewModel.Filters: observation, documents, child,
            // staff, flagged, not yet answered.
            var filterIds = new[] { Resource.Id.cbFilterObservation, Resource.Id.cbFilterDocuments, Resource.Id.cbFilterChild, Resource.Id.cbFilterStaff, Resource.Id.cbFilterFlagged, Resource.Id.cbFilterIncomplete };
            var filterTexts = new[] { "msgObservation", "msgDocuments", "msgConversationWithChild", "msgConversationWithStaff", "msgFlagged", "msgIncomplete" };
            for (int i = 0; i < filterIds.Length; i++)
            {
                var index = i;
                var checkBox = FindViewById<CheckBox>(filterIds[i]);
                _filters.Add(checkBox);
                checkBox.Text = ViewModel.TextSource.GetText(filterTexts[i]);
                checkBox.CheckedChange += (sender, e) =>
                {
                    ViewModel.Filters[index] = e.IsChecked;
                    // The filtered list is announced before it is filled, so it is redrawn after.
                    ViewModel.FilterCommand.Execute(null);
                    _rvQuestions.Adapter.NotifyDataSetChanged();
                };
            }

            _token = ViewModel.WeakSubscribe(ViewModelPropertyChanged);
            // Submit, save and discard all end this form; after a submit the summary opens on top.
            _formSubmittedToken = Resolver.CurrentResolver.Resolve<IMvxMessenger>().Subscribe<FormSubmittedMessage>(message => Finish());
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (addFocus)
            {
                ViewModel.LoadCommand.Execute(null);
                addFocus = false;
            }
        }

        /// <summary>
        /// Answers change visibility, markers and counts of rows already shown, so any of these
        /// redraws the list; the incomplete question found on submit is scrolled to.
        /// </summary>
        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.CurrentGroup):
                    // A group is shown unfiltered, so its filter boxes start clear.
                    _filters.ForEach(filter => filter.Checked = false);
                    goto case nameof(ViewModel.CompletedQuestions);
                case nameof(ViewModel.CompletedQuestions):
                    _txtGroupName.Text = ViewModel.CurrentGroup?.Name;
                    _txtGroupCount.Text = ViewModel.CompletedQuestions + "/" + ViewModel.TotalValueQuestions;
                    break;
                case nameof(ViewModel.IncompleteQuestion):
                    if (ViewModel.IncompleteQuestion != null)
                        _rvQuestions.ScrollToPosition(ViewModel.FilteredQuestions.IndexOf(ViewModel.IncompleteQuestion));
                    _rvQuestions.Adapter.NotifyDataSetChanged();
                    break;
                case nameof(ViewModel.FilteredQuestions):
                case nameof(ViewModel.RefreshIndex):
                case nameof(ViewModel.UpdatedQuestion):
                case nameof(ViewModel.ChangedQuestions):
                    _rvQuestions.Adapter.NotifyDataSetChanged();
                    break;
            }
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
