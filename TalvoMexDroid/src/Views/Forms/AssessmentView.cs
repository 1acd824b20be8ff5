/*
 * OnCreate inflates the layout, gives the question list an AssessmentAdapter with this activity as
 * its click listener, and subscribes to the view model's property changes and to
 * FormSubmittedMessage before running LoadCommand. From then on the view model drives the screen:
 * each changed property updates the header texts or tells the adapter which rows to redraw. The
 * group dialog and the back key only run view model commands, and the audio callbacks of
 * IAssessmentClickListener do nothing.
 */
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Calnetro.Core.Core;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.WeakSubscription;
using MvvmCross.Plugins.Messenger;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Core.ViewModels.Forms;
using TalvoMex.Droid.Controls;
using TalvoMex.Droid.Views.Common;
using TalvoMex.Droid.Views.Forms.ViewHolders;

namespace TalvoMex.Droid.Views.Forms
{
    /// <summary>
    /// Fills a standard form one group at a time: the group's questions, each with the control of
    /// its type, previous/next group, the group list, the next incomplete question, clear, save
    /// draft and submit. Back asks before discarding the form.
    /// </summary>
    [Activity(Label = "")]
    public class AssessmentView : BaseActivity<AssessmentViewModel>, IAssessmentClickListener
    {
        private TextView _txtTitle, _txtGroupName, _txtGroupCount, _txtCompleted;
        private MvxRecyclerView _rvQuestions;
        private Button _btnBack;

        /// <summary>
        /// Both tokens are kept in fields because their subscriptions last only while the tokens
        /// stay referenced; losing them would quietly stop the screen updates and the close on
        /// submit.
        /// </summary>
        MvxNotifyPropertyChangedEventSubscription _token;
        MvxSubscriptionToken _formSubmittedToken;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The layout must be set before the FindViewById calls below, which would otherwise
            // return null.
            SetContentView(Resource.Layout.AssessmentView);

            _txtTitle = FindViewById<TextView>(Resource.Id.assessment_txt_title);
            _txtGroupName = FindViewById<TextView>(Resource.Id.txtGroupName);
            _txtGroupCount = FindViewById<TextView>(Resource.Id.txtGroupCount);
            _txtCompleted = FindViewById<TextView>(Resource.Id.assessment_txt_completed);
            _rvQuestions = FindViewById<MvxRecyclerView>(Resource.Id.rvAssessmentQuestions);
            _btnBack = FindViewById<Button>(Resource.Id.btnBack);

            // A RecyclerView lays out no rows until it has a layout manager; this one stacks the
            // questions vertically.
            _rvQuestions.SetLayoutManager(new LinearLayoutManager(this));
            // Passing this activity makes it the listener for the rows' recording and playback
            // buttons, whose calls land on the empty methods at the end.
            _rvQuestions.Adapter = new AssessmentAdapter((IMvxAndroidBindingContext)BindingContext, this) { ItemTemplateId = Resource.Layout.item_question };
            // The control leaves its button for its owner to place.
            FindViewById<LinearLayout>(Resource.Id.assessment_ll_next_incomplete).AddView(new NextIncompleteQuestionControl(this)._btnNextQuestion);
            FindViewById<Button>(Resource.Id.assessment_btn_groups).Click += (sender, e) => ShowGroups();

            _token = ViewModel.WeakSubscribe(ViewModelPropertyChanged);
            // Submit and save end this form; after a submit the review opens on top.
            _formSubmittedToken = Resolver.CurrentResolver.Resolve<IMvxMessenger>().Subscribe<FormSubmittedMessage>(message => Finish());
            // Loading runs last so the property-change handler and the message subscription above
            // are already in place for the first values it raises.
            ViewModel.LoadCommand.Execute(null);
        }

        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.CurrentGroup):
                    var groups = ViewModel.CurrentAssessment.Groups;
                    _txtTitle.Text = ViewModel.CurrentAssessment.Name;
                    _txtGroupName.Text = ViewModel.CurrentGroup.Name;
                    // IndexOf is zero-based, so the third of five groups has index 2 and shows
                    // 3/5.
                    _txtGroupCount.Text = (groups.IndexOf(ViewModel.CurrentGroup) + 1) + "/" + groups.Count;
                    _btnBack.Visibility = ViewModel.HasPreviousGroup ? ViewStates.Visible : ViewStates.Gone;
                    break;
                case nameof(ViewModel.CompletedQuestions):
                    // With 7 completed and a TotalValueQuestions of 12, this shows 7/12 answered.
                    _txtCompleted.Text = ViewModel.CompletedQuestions + "/" + ViewModel.TotalValueQuestions + " answered";
                    break;
                // An answer redraws the questions that depend on it, or the ISTitle holding it.
                case nameof(ViewModel.ChangedQuestions):
                    // Only the rows of the changed questions are re-bound, each found by its
                    // position in Questions, so the rest of the list keeps its state and scroll
                    // position.
                    foreach (var question in ViewModel.ChangedQuestions)
                        _rvQuestions.Adapter.NotifyItemChanged(ViewModel.Questions.IndexOf(question));
                    break;
                case nameof(ViewModel.UpdatedQuestion):
                    _rvQuestions.Adapter.NotifyItemChanged(ViewModel.Questions.IndexOf(ViewModel.UpdatedQuestion));
                    break;
                // Cleared answers and the incomplete flag change inside the same list.
                case nameof(ViewModel.Questions):
                case nameof(ViewModel.IncompleteQuestion):
                    // A full refresh re-binds every row; when an incomplete question is set, the
                    // list then scrolls to its row so it comes into view.
                    _rvQuestions.Adapter.NotifyDataSetChanged();
                    if (ViewModel.IncompleteQuestion != null)
                        _rvQuestions.ScrollToPosition(ViewModel.Questions.IndexOf(ViewModel.IncompleteQuestion));
                    break;
            }
        }

        void ShowGroups()
        {
            var list = new LinearLayout(this) { Orientation = Orientation.Vertical };
            // The dialog is created before the buttons so each click handler can capture it and
            // dismiss it after the choice.
            var dialog = new AlertDialog.Builder(this).SetView(list).Create();
            foreach (var group in ViewModel.CurrentAssessment.Groups)
            {
                var button = new Button(this) { Text = group.Name };
                button.Click += (sender, e) =>
                {
                    // Each handler captures its own loop variable, so a button selects the group
                    // whose name it shows.
                    ViewModel.GroupSelectedCommand.Execute(group);
                    dialog.Dismiss();
                };
                list.AddView(button);
            }
            dialog.Show();
        }

        public override void OnBackPressed()
        {
            // Base is not called, so back never finishes the activity by itself; what follows is
            // up to ClearAssessmentCommand.
            ViewModel.ClearAssessmentCommand.Execute(null);
        }

        // Nothing records or plays sound here: the control keeps the recording's state and length.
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
