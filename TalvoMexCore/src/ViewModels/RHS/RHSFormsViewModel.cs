/*
 * Backs a forms list screen for one category. Load asks FormsService for the available
 * assessments, the incomplete entries and the submitted entries, and sets their counts and the
 * sync-left count. UpdateSource filters the displayed lists by search text. The commands open,
 * review, submit or delete single entries. Constructor subscriptions re-run Load on a background
 * task when a form is submitted or synced, or auto sync stops, and DisposeImpl releases them. Init
 * sets CategoryId, which Load and the navigation commands both read, so it has to run before a
 * load for the category to take effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalvoMex.Core.Messages;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.Forms.Contract;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.CommonBusiness.Dto;
using TalvoMex.Core.Course.Contract.Dto;
using MvvmCross.Core.ViewModels;
using TalvoMex.Core.Forms.Contract.Dto;
using Calnetro.Core.ExceptionHandling;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Messages;
using System.Threading.Tasks;

namespace TalvoMex.Core.ViewModels.RHS
{
    public class RHSFormsViewModel : BaseViewModel
    {
        /// <summary>
        /// By default the MvvmCross messenger keeps a subscription only while its token is
        /// referenced, so these fields hold the three tokens until DisposeImpl.
        /// </summary>
        MvxSubscriptionToken _formSubmittedToken;
        MvxSubscriptionToken _formSyncedToken;
        MvxSubscriptionToken _stopAutoSyncToken;
        ICalnetroPrompt Prompt { get; set; }
        IFormsDelegate FormsDelegate { get; set; }
        public IFormsService FormsService { get; set; }

        public RHSFormsViewModel(
            IFormsDelegate formsDelegate,
            ICalnetroPrompt prompt,
            IFormsService formsService)
        {
            FormsDelegate = formsDelegate;
            Prompt = prompt;
            FormsService = formsService;

            // A submission reloads only submitted forms and shows the activity indicator. Task.Run
            // keeps the messenger callback from waiting on the service call.
            _formSubmittedToken = Messenger.Subscribe<FormSubmittedMessage>(message =>
            {
                Task.Run(() =>
                {
                    Load(true);
                });
            });

            // Sync and stop-auto-sync both reload only submitted forms, with showDialog false so
            // no activity indicator appears.
            _formSyncedToken = Messenger.Subscribe<FormSyncedMessage>(message =>
            {
                Task.Run(() =>
                {
                    Load(true, false);
                });
            });

            _stopAutoSyncToken = Messenger.Subscribe<StopAutoSyncMessage>(message =>
            {
                Task.Run(() =>
                {
                    Load(true, false);
                });
            });
        }

        public void Init(string categoryId)
        {
            // Navigation passes parameters as strings, so the category arrives as text and is
            // turned into the int that the search and the navigation commands use.
            CategoryId = VellavoHelper.GetId(categoryId);
        }

        public int CategoryId { get; set; }

        /// <summary>
        /// Refreshed from FormsService.GetSyncLeftCount at the end of every Load that doesn't
        /// throw.
        /// </summary>
        private int _syncLeftCount;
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
        /// Recomputed by Load and by a successful incomplete delete. It becomes 0 when the service
        /// returns no incomplete list, even though IncompleteForms keeps its previous value.
        /// </summary>
        private int _incompleteFormsCount;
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
        /// Counts submitted entries whose IsSynced is false. For example, 5 submitted entries with
        /// 2 synced give 3.
        /// </summary>
        private int _unsentFormsCount;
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
        /// Set by DoPromptDeleteIncompleteAssessmentCommand to the entry the user picked.
        /// DoDeleteIncompleteAssessmentCommand clears it again before deleting.
        /// </summary>
        public AssessmentCompleteDto _currentIncompleteAssessment;
        public AssessmentCompleteDto CurrentIncompleteAssessment
        {
            get { return _currentIncompleteAssessment; }
            set
            {
                _currentIncompleteAssessment = value;
                RaisePropertyChanged(() => CurrentIncompleteAssessment);
            }
        }

        /// <summary>
        /// Set by DoPromptDeleteSubmittedAssessmentCommand and cleared by
        /// DoDeleteSubmittedAssessmentCommand, the same way as the incomplete pair.
        /// </summary>
        public AssessmentCompleteDto _currentAssessment;
        public AssessmentCompleteDto CurrentAssessment
        {
            get { return _currentAssessment; }
            set
            {
                _currentAssessment = value;
                RaisePropertyChanged(() => CurrentAssessment);
            }
        }

        /// <summary>
        /// The unfiltered list from the last full Load. UpdateSource always filters from this list,
        /// never from Assessments.
        /// </summary>
        private List<AssessmentDto> _allAssessments;
        public List<AssessmentDto> AllAssessments
        {
            get { return _allAssessments; }
            set
            {
                _allAssessments = value;
                RaisePropertyChanged(() => AllAssessments);
            }
        }

        /// <summary>
        /// The displayed list: either the same instance as AllAssessments or a filtered copy built
        /// by UpdateSource.
        /// </summary>
        private List<AssessmentDto> _assessments;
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
        public System.Windows.Input.ICommand SelectedAssessmentCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards. The other command properties follow the same pattern.
                _selectedAssessmentCommand = _selectedAssessmentCommand ?? new MvxCommand<AssessmentDto>(DoSelectedAssessmentCommand);
                return _selectedAssessmentCommand;
            }
        }

        /// <summary>
        /// The currently displayed, possibly filtered, list and the chosen Id are stored in Session
        /// before navigating, so the assessment screen can find them there as well as in the
        /// navigation parameters.
        /// </summary>
        public void DoSelectedAssessmentCommand(AssessmentDto selectedAssessment)
        {
            Session.Add("Assessments", Assessments);
            Session.Add("CurrentAssessmentId", selectedAssessment.Id);

            ShowViewModel<RHSAssessmentViewModel>(new
            {
                assessmentId = selectedAssessment.Id.ToString(),
                categoryId = CategoryId.ToString()
            });
        }

        MvxCommand<AssessmentCompleteDto> _selectedIncompleteFormCommand;
        public System.Windows.Input.ICommand SelectedIncompleteFormCommand
        {
            get
            {
                _selectedIncompleteFormCommand = _selectedIncompleteFormCommand ?? new MvxCommand<AssessmentCompleteDto>(DoSelectedIncompleteFormCommand);
                return _selectedIncompleteFormCommand;
            }
        }

        /// <summary>
        /// This reopens a draft in edit mode. entryId tells the next screen which saved entry to
        /// continue.
        /// </summary>
        public void DoSelectedIncompleteFormCommand(AssessmentCompleteDto complete)
        {
            // If Assessment is null, the null-conditional makes both the stored id and the
            // assessmentId parameter null instead of throwing. The entry's own Id is still passed
            // as entryId.
            Session.Add("CurrentAssessmentId", complete.Assessment?.Id);

            ShowViewModel<RHSAssessmentViewModel>(new
            {
                assessmentId = complete.Assessment?.Id.ToString(),
                categoryId = CategoryId.ToString(),
                entryId = complete.Id.ToString(),
                isEdit = true,
            });
        }

        /// <summary>
        /// After Load this is the same list instance as SubmittedAssessments until UpdateSource
        /// replaces the displayed list with a filtered copy.
        /// </summary>
        private List<AssessmentCompleteDto> _allSubmittedAssessments;
        public List<AssessmentCompleteDto> AllSubmittedAssessments
        {
            get { return _allSubmittedAssessments; }
            set
            {
                _allSubmittedAssessments = value;
                RaisePropertyChanged(() => AllSubmittedAssessments);
            }
        }

        private List<AssessmentCompleteDto> _submittedAssessments;
        public List<AssessmentCompleteDto> SubmittedAssessments
        {
            get { return _submittedAssessments; }
            set
            {
                _submittedAssessments = value;
                RaisePropertyChanged(() => SubmittedAssessments);
            }
        }

        private List<AssessmentCompleteDto> _incompleteForms;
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
        public System.Windows.Input.ICommand ReviewAssessmentCommand
        {
            get
            {
                _reviewAssessmentCommand = _reviewAssessmentCommand ?? new MvxCommand<AssessmentCompleteDto>(DoReviewAssessmentCommand);
                return _reviewAssessmentCommand;
            }
        }

        /// <summary>
        /// Navigates by the completed entry's Id, not the assessment's Id as
        /// DoSelectedAssessmentCommand does.
        /// </summary>
        public void DoReviewAssessmentCommand(AssessmentCompleteDto selectedAssessment)
        {
            ShowViewModel<RHSSummaryViewModel>(new
            {
                assessmentEntryId = selectedAssessment.Id.ToString(),
                showBottomBar = false,
            });
        }

        MvxCommand<AssessmentCompleteDto> _submitAssessmentCommand;
        public System.Windows.Input.ICommand SubmitAssessmentCommand
        {
            get
            {
                _submitAssessmentCommand = _submitAssessmentCommand ?? new MvxCommand<AssessmentCompleteDto>(DoSubmitAssessmentCommand);
                return _submitAssessmentCommand;
            }
        }

        /// <summary>
        /// Only the entry Id is sent. This method doesn't update any of the lists or counts itself.
        /// </summary>
        public async void DoSubmitAssessmentCommand(AssessmentCompleteDto selectedAssessment)
        {
            await FormsService.SubmitAssessment(selectedAssessment.Id);
        }

        MvxCommand<AssessmentCompleteDto> _promptDeleteIncompleteAssessmentCommand;
        public System.Windows.Input.ICommand PromptDeleteIncompleteAssessmentCommand
        {
            get
            {
                _promptDeleteIncompleteAssessmentCommand = _promptDeleteIncompleteAssessmentCommand ?? new MvxCommand<AssessmentCompleteDto>(DoPromptDeleteIncompleteAssessmentCommand);
                return _promptDeleteIncompleteAssessmentCommand;
            }
        }

        /// <summary>
        /// Only records which entry was picked. Nothing is deleted until
        /// DoDeleteIncompleteAssessmentCommand runs.
        /// </summary>
        public void DoPromptDeleteIncompleteAssessmentCommand(AssessmentCompleteDto selectedAssessment)
        {
            CurrentIncompleteAssessment = selectedAssessment;
        }

        MvxCommand<AssessmentCompleteDto> _promptDeleteSubmittedAssessmentCommand;
        public System.Windows.Input.ICommand PromptDeleteSubmittedAssessmentCommand
        {
            get
            {
                _promptDeleteSubmittedAssessmentCommand = _promptDeleteSubmittedAssessmentCommand ?? new MvxCommand<AssessmentCompleteDto>(DoPromptDeleteSubmittedAssessmentCommand);
                return _promptDeleteSubmittedAssessmentCommand;
            }
        }

        public void DoPromptDeleteSubmittedAssessmentCommand(AssessmentCompleteDto selectedAssessment)
        {
            CurrentAssessment = selectedAssessment;
        }

        MvxCommand<AssessmentCompleteDto> _deleteIncompleteAssessmentCommand;
        public System.Windows.Input.ICommand DeleteIncompleteAssessmentCommand
        {
            get
            {
                _deleteIncompleteAssessmentCommand = _deleteIncompleteAssessmentCommand ?? new MvxCommand<AssessmentCompleteDto>(DoDeleteIncompleteAssessmentCommand);
                return _deleteIncompleteAssessmentCommand;
            }
        }

        public void DoDeleteIncompleteAssessmentCommand(AssessmentCompleteDto selectedAssessment)
        {
            // Cleared before the service call, so the selection is dropped even when the delete
            // fails or throws.
            CurrentIncompleteAssessment = null;

            try
            {
                var assessmentSearchResult = FormsService.DeleteAssessment(new AssessmentSearchDto
                {
                    Assessment = selectedAssessment,
                    AssessmentId = selectedAssessment.Id,
                });

                // The lists change only when the result is valid. An invalid result leaves them as
                // they were and reports nothing.
                if (assessmentSearchResult.IsValid)
                {
                    // Remove matches by the element's Equals, so the argument must be an item from
                    // this list.
                    IncompleteForms.Remove(selectedAssessment);
                    IncompleteFormsCount = IncompleteForms.Count;
                    // Remove changes the list in place, which the property setter never sees, so
                    // the change notification is raised by hand for bindings to refresh.
                    RaisePropertyChanged(() => IncompleteForms);
                }
            }
            catch (Exception ex)
            {
                // Service exceptions are passed to the shared handler with the connection-error
                // message key, so the command itself never throws.
                ExceptionHandler.HandleException(ex, "msgConnectionError", false);
            }
        }

        MvxCommand<AssessmentCompleteDto> _deleteSubmittedAssessmentCommand;
        public System.Windows.Input.ICommand DeleteSubmittedAssessmentCommand
        {
            get
            {
                _deleteSubmittedAssessmentCommand = _deleteSubmittedAssessmentCommand ?? new MvxCommand<AssessmentCompleteDto>(DoDeleteSubmittedAssessmentCommand);
                return _deleteSubmittedAssessmentCommand;
            }
        }

        public void DoDeleteSubmittedAssessmentCommand(AssessmentCompleteDto selectedAssessment)
        {
            CurrentAssessment = null;

            try
            {
                var assessmentSearchResult = FormsService.DeleteAssessment(new AssessmentSearchDto
                {
                    Assessment = selectedAssessment,
                    AssessmentId = selectedAssessment.Id,
                });

                if (assessmentSearchResult.IsValid)
                {
                    // When a search filter is active, SubmittedAssessments is a separate list, so
                    // this removal and the count below affect only the filtered list.
                    // AllSubmittedAssessments keeps the entry until the next Load.
                    SubmittedAssessments.Remove(selectedAssessment);
                    // Recounted from the list after removal. For example, removing one unsynced
                    // entry from 3 unsynced gives 2.
                    UnsentFormsCount = SubmittedAssessments.Count(x => x.IsSynced == false);
                    RaisePropertyChanged(() => SubmittedAssessments);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError", false);
            }
        }

        MvxCommand _loadCommand;
        public System.Windows.Input.ICommand LoadCommand
        {
            get
            {
                _loadCommand = _loadCommand ?? new MvxCommand(DoLoadCommand);
                return _loadCommand;
            }
        }

        /// <summary>
        /// Matches case-insensitively by lowering both sides. For example, the search "fire" keeps
        /// names like "Fire Safety" and "Bonfire check". A null or empty search restores the full
        /// lists. When a full list is null or empty, its displayed list is left unchanged.
        /// </summary>
        public void UpdateSource(string search)
        {
            if (AllAssessments != null && AllAssessments.Count > 0)
            {
                if (string.IsNullOrEmpty(search))
                {
                    Assessments = AllAssessments;
                }
                else
                {
                    Assessments = AllAssessments.Where(x => x.Name.ToLower().Contains(search.ToLower())).ToList();
                }
            }

            if (AllSubmittedAssessments != null && AllSubmittedAssessments.Count > 0)
            {
                if (string.IsNullOrEmpty(search))
                {
                    SubmittedAssessments = AllSubmittedAssessments;
                    // The early return skips nothing, because the submitted list is the last one
                    // handled.
                    return;
                }
                else
                {
                    // Submitted entries are matched on the name of their nested Assessment rather
                    // than on a name of their own.
                    SubmittedAssessments = AllSubmittedAssessments.Where(x => x.Assessment.Name.ToLower().Contains(search.ToLower())).ToList();
                }

            }
        }

        /// <summary>
        /// Runs a full load with the activity indicator, on a thread-pool task rather than the
        /// caller's thread.
        /// </summary>
        public void DoLoadCommand()
        {
            Task.Run(() =>
            {
                Load();
            });
        }

        /// <summary>
        /// getOnlySubmittedForms goes to the service and also stops the available-assessment lists
        /// from being replaced. showDialog controls whether the busy start and end messages are
        /// published.
        /// </summary>
        public async void Load(
            bool getOnlySubmittedForms = false,
            bool showDialog = true)
        {
            if (showDialog)
            {
                Messenger.Publish(new BackgroundActivityMessage(this)
                {
                    IsActive = true
                });
            }

            try
            {
                FormsSearchDto searchParams = new FormsSearchDto
                {
                    TenantId = CurrentTenantId,
                    CategoryId = CategoryId,
                    LanguageId = SelectedLanguageId,
                    UserId = CurrentUser.Id,
                    GetOnlySubmittedForms = getOnlySubmittedForms,
                };

                FormsActionResultDto formsActionResult = FormsService.GetAllForms(searchParams);
                // On a null or invalid result every list and count keeps its previous value, but
                // SyncLeftCount below is still refreshed.
                if (formsActionResult != null && formsActionResult.IsValid)
                {
                    if (formsActionResult.IncompleteForms != null)
                    {
                        IncompleteForms = formsActionResult.IncompleteForms;
                        IncompleteFormsCount = IncompleteForms.Count;
                    }
                    else
                    {
                        IncompleteFormsCount = 0;
                    }

                    if (!getOnlySubmittedForms)
                    {
                        if (formsActionResult.Assessments != null)
                        {
                            AllAssessments = formsActionResult.Assessments;

                            // Numbers are 1-based in list order, so three assessments get 1, 2 and
                            // 3. Assessments is given the same instance, so the numbers show there
                            // too, and filtered copies keep each item's original number.
                            int srNo = 1;
                            for (var i = 0; i < AllAssessments.Count; i++)
                            {
                                AllAssessments[i].SerialNo = srNo;
                                srNo++;
                            }

                            Assessments = formsActionResult.Assessments;
                        }
                    }

                    if (formsActionResult.SubmittedAssessments != null)
                    {
                        AllSubmittedAssessments = formsActionResult.SubmittedAssessments;
                        // Both properties get the same instance, so the displayed list starts
                        // unfiltered even if a search was active before the reload.
                        SubmittedAssessments = formsActionResult.SubmittedAssessments;
                        UnsentFormsCount = SubmittedAssessments
                               .Count(x => x.IsSynced == false);
                    }
                    else
                    {
                        UnsentFormsCount = 0;
                    }
                }

                // Sits inside the try but outside the validity check, so it runs after any result
                // that doesn't throw.
                SyncLeftCount = FormsService.GetSyncLeftCount();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError", false);
            }

            // Placed after the catch so the indicator is switched off even when loading threw.
            if (showDialog)
            {
                Messenger.Publish(new BackgroundActivityMessage(this)
                {
                    IsActive = false
                });
            }
        }

        /// <summary>
        /// Disposing the tokens ends the three messenger subscriptions, so later messages no longer
        /// start Load on this instance.
        /// </summary>
        public override void DisposeImpl()
        {
            _formSubmittedToken.Dispose();
            _formSyncedToken.Dispose();
            _stopAutoSyncToken.Dispose();
            base.DisposeImpl();
        }
    }
}
