/*
 * Lists the forms of one category: the assessments a user can start, their incomplete entries and
 * their submitted entries. Load builds a search from the tenant, category, language and user, asks
 * the forms service for everything at once, and fills the list and count properties the view binds
 * to. UpdateSource then filters the full lists into the displayed ones by a search string.
 * Messenger subscriptions made in the constructor reload the forms when a form is submitted,
 * synced or auto-sync stops, and DisposeImpl ends them. The commands store the chosen assessment
 * in Session and navigate to the RHS or general assessment screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.Messages;
using Calnetro.Core.ExceptionHandling;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.Messages;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.Forms.Contract.Dto;

namespace TalvoMex.Core.ViewModels.Forms
{

    public class FormsViewModel : BaseViewModel
    {
        /// <summary>
        /// Holding these tokens keeps the three subscriptions alive for the view model's lifetime
        /// and lets DisposeImpl end them.
        /// </summary>
        MvxSubscriptionToken _formSubmittedToken;
        MvxSubscriptionToken _formSyncedToken;
        MvxSubscriptionToken _stopAutoSyncToken;

        ICalnetroPrompt Prompt { get; set; }

        IFormsDelegate FormsDelegate { get; set; }
        public IFormsService FormsService { get; set; }

        public FormsViewModel(IFormsDelegate formsDelegate,
            ICalnetroPrompt prompt,
            IFormsService formsService)
        {
            this.FormsDelegate = formsDelegate;
            this.Prompt = prompt;
            this.FormsService = formsService;

            // After a submit only the submitted forms are reloaded, with the busy indicator shown.
            // Task.Run keeps the reload off the thread that delivered the message.
            _formSubmittedToken = Messenger.Subscribe<FormSubmittedMessage>((message) =>
            {
                Task.Run(() =>
                {
                    Load(true);
                });
            });

            // Sync changes only the synced state of submitted forms, so this reloads them without
            // showing the busy indicator.
            _formSyncedToken = Messenger.Subscribe<FormSyncedMessage>((message) =>
            {
                Task.Run(() =>
                {
                    Load(true, false);
                });
            });

            // Reloads the same way as a sync, so the unsent count reflects wherever the stopped
            // sync left off.
            _stopAutoSyncToken = Messenger.Subscribe<StopAutoSyncMessage>((message) =>
            {
                Task.Run(() =>
                {
                    Load(true, false);
                });
            });
        }

        /// <summary>
        /// The category arrives as a navigation string and is converted with VellavoHelper.GetId
        /// before it is used in searches and passed on as categoryId.
        /// </summary>
        public void Init(string categoryId)
        {
            CategoryId = VellavoHelper.GetId(categoryId);
        }

        /// <summary>
        /// Stays 0 until Init runs; Load and every navigation command read it.
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        /// Refreshed at the end of every Load that doesn't throw, even when the forms result is
        /// null or invalid.
        /// </summary>
        int _syncLeftCount;
        public int SyncLeftCount
        {
            get { return _syncLeftCount; }
            set
            {
                _syncLeftCount = value;
                RaisePropertyChanged(() => SyncLeftCount);
            }
        }

        /// <summary>
        /// Set to 0 when a result has no incomplete list, yet IncompleteForms keeps its previous
        /// list in that case.
        /// </summary>
        int _incompleteFormsCount;
        public int IncompleteFormsCount
        {
            get { return _incompleteFormsCount; }
            set
            {
                _incompleteFormsCount = value;
                RaisePropertyChanged(() => IncompleteFormsCount);
            }
        }

        /// <summary>
        /// Counts submitted entries whose IsSynced is false: 5 submitted with 2 synced gives 3.
        /// </summary>
        int _unsentFormsCount;
        public int UnsentFormsCount
        {
            get { return _unsentFormsCount; }
            set
            {
                _unsentFormsCount = value;
                RaisePropertyChanged(() => UnsentFormsCount);
            }
        }

        /// <summary>
        /// The full list from the last Load. Assessments is what the view shows; Load sets both to
        /// the same list and UpdateSource replaces only Assessments.
        /// </summary>
        List<AssessmentDto> _allAssessments;
        public List<AssessmentDto> AllAssessments
        {
            get { return _allAssessments; }
            set
            {
                _allAssessments = value;
                RaisePropertyChanged(() => AllAssessments);
            }
        }

        List<AssessmentDto> _assessments;
        public List<AssessmentDto> Assessments
        {
            get { return _assessments; }
            set
            {
                _assessments = value;
                RaisePropertyChanged(() => Assessments);
            }
        }

        MvxCommand<AssessmentDto> _selectedAssessmentCommand;
        public ICommand SelectedAssessmentCommand
        {
            get
            {
                // Created on first access, so the same command instance is returned every time.
                _selectedAssessmentCommand = _selectedAssessmentCommand ?? new MvxCommand<AssessmentDto>(DoSelectedAssessmentCommand);
                return _selectedAssessmentCommand;
            }
        }

        public void DoSelectedAssessmentCommand(AssessmentDto selectedAssessment)
        {
            // Stores the list as currently displayed, so after a search only the filtered
            // assessments are passed on.
            this.Session.Add("Assessments", Assessments);
            this.Session.Add("CurrentAssessmentId", selectedAssessment.Id);


            // RHS assessments open their own screen; every other type opens the general assessment
            // screen. Ids travel as strings because navigation parameters are strings.
            if (selectedAssessment.Type == AssessmentType.RHS)
            {
                this.ShowViewModel<ViewModels.RHS.RHSAssessmentViewModel>(new
                {
                    assessmentId = selectedAssessment.Id.ToString(),
                    categoryId = CategoryId.ToString()
                });
            }
            else
            {
                this.ShowViewModel<AssessmentViewModel>(new
                {
                    assessmentId = selectedAssessment.Id.ToString(),
                    categoryId = CategoryId.ToString()
                });
            }
        }

        MvxCommand<AssessmentCompleteDto> _selectedIncompleteFormCommand;
        public ICommand SelectedIncompleteFormCommand
        {
            get
            {
                _selectedIncompleteFormCommand = _selectedIncompleteFormCommand ?? new MvxCommand<AssessmentCompleteDto>(DoSelectedIncompleteFormCommand);
                return _selectedIncompleteFormCommand;
            }
        }

        public void DoSelectedIncompleteFormCommand(AssessmentCompleteDto complete)
        {
            // A null Assessment stores a null id.
            this.Session.Add("CurrentAssessmentId", complete.Assessment?.Id);

            // An entry without an Assessment goes to the general screen with a null assessmentId.
            if (complete.Assessment != null && complete.Assessment.Type == AssessmentType.RHS)
            {
                this.ShowViewModel<ViewModels.RHS.RHSAssessmentViewModel>(new
                {
                    assessmentId = complete.Assessment?.Id.ToString(),
                    categoryId = CategoryId.ToString(),
                    entryId = complete.Id.ToString(),
                    isEdit = true
                });
            }
            else
            {
                this.ShowViewModel<AssessmentViewModel>(new
                {
                    assessmentId = complete.Assessment?.Id.ToString(),
                    categoryId = CategoryId.ToString(),
                    entryId = complete.Id.ToString(),
                    isEdit = true
                });
            }
        }

        /// <summary>
        /// Full submitted list from the last Load; SubmittedAssessments holds the displayed,
        /// possibly filtered, view of it.
        /// </summary>
        List<AssessmentCompleteDto> _allSubmittedAssessments;
        public List<AssessmentCompleteDto> AllSubmittedAssessments
        {
            get { return _allSubmittedAssessments; }
            set
            {
                _allSubmittedAssessments = value;
                RaisePropertyChanged(() => AllSubmittedAssessments);
            }
        }

        List<AssessmentCompleteDto> _submittedAssessments;
        public List<AssessmentCompleteDto> SubmittedAssessments
        {
            get { return _submittedAssessments; }
            set
            {
                _submittedAssessments = value;
                RaisePropertyChanged(() => SubmittedAssessments);
            }
        }

        List<AssessmentCompleteDto> _incompleteForms;
        public List<AssessmentCompleteDto> IncompleteForms
        {
            get { return _incompleteForms; }
            set
            {
                _incompleteForms = value;
                RaisePropertyChanged(() => IncompleteForms);
            }
        }

        MvxCommand<AssessmentCompleteDto> _reviewAssessmentCommand;
        public ICommand ReviewAssessmentCommand
        {
            get
            {
                _reviewAssessmentCommand = _reviewAssessmentCommand ?? new MvxCommand<AssessmentCompleteDto>(DoReviewAssessmentCommand);
                return _reviewAssessmentCommand;
            }
        }

        public void DoReviewAssessmentCommand(AssessmentCompleteDto selectedAssessment)
        {
            // Always opens the RHS review screen, whatever the entry's assessment type; only the
            // entry id is passed.
            this.ShowViewModel<RHS.RHSReviewAssessmentViewModel>(new
            {
                assessmentEntryId = selectedAssessment.Id.ToString()
            });
        }

        MvxCommand<AssessmentCompleteDto> _submitAssessmentCommand;
        public ICommand SubmitAssessmentCommand
        {
            get
            {
                _submitAssessmentCommand = _submitAssessmentCommand ?? new MvxCommand<AssessmentCompleteDto>(DoSubmitAssessmentCommand);
                return _submitAssessmentCommand;
            }
        }

        public void DoSubmitAssessmentCommand(AssessmentCompleteDto selectedAssessment)
        {
            // No reload happens here; the lists change only when Load runs again, such as from one
            // of the messenger subscriptions.
            FormsService.SubmitAssessment(selectedAssessment.Id);
        }

        MvxCommand _loadCommand;
        public ICommand LoadCommand
        {
            get
            {
                _loadCommand = _loadCommand ?? new MvxCommand(DoLoadCommand);
                return _loadCommand;
            }
        }

        /// <summary>
        /// A list whose full source is null or empty is left as it is. An empty or null search
        /// restores the full list.
        /// </summary>
        public void UpdateSource(string search)
        {
            if (AllAssessments != null && AllAssessments.Count > 0)
            {
                if (string.IsNullOrEmpty(search))
                    Assessments = AllAssessments;
                else
                {
                    // Case-insensitive substring match via ToLower on both sides: "fire" matches
                    // "Fire Drill".
                    Assessments = AllAssessments.Where(x => x.Name.ToLower().Contains(search.ToLower())).ToList();
                }
            }
            if (AllSubmittedAssessments != null && AllSubmittedAssessments.Count > 0)
            {
                if (string.IsNullOrEmpty(search))
                    SubmittedAssessments = AllSubmittedAssessments;
                else
                {
                    // Submitted entries are matched on the name of their linked assessment, not on
                    // anything of the entry itself.
                    SubmittedAssessments = AllSubmittedAssessments.Where(x => x.Assessment.Name.ToLower().Contains(search.ToLower())).ToList();
                }
            }
        }

        public void DoLoadCommand()
        {
            // Runs Load on a background task so the command returns at once.
            Task.Run(() =>
            {
                Load();
            });
        }

        /// <summary>
        /// The body contains no await, so it runs to the end on the calling thread; callers here
        /// all wrap it in Task.Run.
        /// </summary>
        public async void Load(bool getOnlySubmittedForms = false, bool showDialog = true)
        {
            // Paired with the closing message at the end; the catch below lets a failed fetch
            // still reach it, unless the handler itself throws.
            if (showDialog)
                Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });
            try
            {
                FormsSearchDto searchDto = new FormsSearchDto
                {
                    TenantId = CurrentTenantId,
                    CategoryId = CategoryId,
                    LanguageId = SelectedLanguageId,
                    UserId = CurrentUser.Id,
                    GetOnlySubmittedForms = getOnlySubmittedForms
                };
                FormsActionResultDto result = FormsService.GetAllForms(searchDto);
                // A null or invalid result leaves every list and count from the previous load in
                // place.
                if (result != null && result.IsValid)
                {
                    if (result.IncompleteForms != null)
                    {
                        IncompleteForms = result.IncompleteForms;
                        IncompleteFormsCount = IncompleteForms.Count;
                    }
                    else IncompleteFormsCount = 0;

                    // Submitted-only loads skip the assessment list, keeping the previous
                    // AllAssessments and any filter on Assessments.
                    if (!getOnlySubmittedForms)
                    {
                        if (result.Assessments != null)
                        {
                            AllAssessments = result.Assessments;
                            int index = 1;
                            // Numbers the assessments from 1 in result order, writing onto the
                            // returned DTOs: three assessments get 1, 2 and 3.
                            for (int i = 0; i < AllAssessments.Count; i++)
                            {
                                AllAssessments[i].SerialNo = index;
                                index = index + 1;
                            }

                            // Resets the displayed list to the full one, so any active search
                            // filter is dropped until UpdateSource runs again.
                            Assessments = result.Assessments;
                        }
                    }

                    if (result.SubmittedAssessments != null)
                    {
                        AllSubmittedAssessments = result.SubmittedAssessments;
                        // Same reset as for assessments: the search filter on submitted forms is
                        // dropped by every load.
                        SubmittedAssessments = result.SubmittedAssessments;
                        UnsentFormsCount = SubmittedAssessments.Count(x => !x.IsSynced);
                    }
                    else UnsentFormsCount = 0;
                }

                SyncLeftCount = FormsService.GetSyncLeftCount();
            }
            catch (Exception ex)
            {
                // Errors from building the search or from the service reach the shared handler
                // with the "msgConnectionError" key, and SyncLeftCount is not updated on that run.
                ExceptionHandler.HandleException(ex, "msgConnectionError", false);
            }

            if (showDialog)
                Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
        }

        public override void DisposeImpl()
        {
            // Ends the messenger subscriptions before the base cleanup, so no reload is triggered
            // on a disposed view model.
            _formSubmittedToken.Dispose();
            _formSyncedToken.Dispose();
            _stopAutoSyncToken.Dispose();
            base.DisposeImpl();
        }
    }
}
