/*
 * Loads one assessment entry and lets a screen step through its question groups one at a time.
 * Init stores the entry id and the navigation origin. LoadCommand then fetches the assessment on a
 * background thread, numbers the answerable questions in each group and selects the first group.
 * Each assignment to CurrentGroup recomputes which indirect-observation sub-questions are visible
 * and then republishes that group's questions. The previous and next commands move CurrentGroup by
 * its index in CurrentAssessment.Groups, and BackCommand either closes the screen or returns to
 * the forms list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Messages;
using Calnetro.Core.ExceptionHandling;
using System.Windows.Input;
using Calnetro.Core.CommonBusiness;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.Course.Contract.Dto;

namespace TalvoMex.Core.ViewModels.RHS
{
    public class RHSReviewAssessmentViewModel : BaseViewModel
    {
        public ICalnetroPrompt Prompt { get; private set; }
        IFormsDelegate FormsDelegate { get; set; }

        /// <summary>
        /// Both dependencies are only stored here; no loading happens until LoadCommand runs.
        /// </summary>
        public RHSReviewAssessmentViewModel(IFormsDelegate formsDelegate, ICalnetroPrompt prompt)
        {
            this.FormsDelegate = formsDelegate;
            this.Prompt = prompt;
        }

        /// <summary>
        /// MvvmCross passes navigation parameters to Init by name, so this must run before
        /// LoadCommand, which reads AssessmentEntryId to build its request.
        /// </summary>
        public void Init(string assessmentEntryId, bool fromAssessment)
        {
            // The string id is converted through VellavoHelper.GetId before being stored as an int.
            this.AssessmentEntryId = VellavoHelper.GetId(assessmentEntryId);
            this.FromAssessment = fromAssessment;
        }
        public int AssessmentEntryId { get; set; }
        public bool FromAssessment { get; set; }
        public bool ShowSummaryPage
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Score texts are plain bindable strings that start as null. Each setter stores the value
        /// and raises a change notification so bound labels refresh.
        /// </summary>
        string _internalTotalScore = null;
        public string InternalTotalScore
        {
            get { return _internalTotalScore; }
            set
            {
                _internalTotalScore = value;
                RaisePropertyChanged(() => InternalTotalScore);
            }
        }
        string _internalBonusScore = null;
        public string InternalBonusScore
        {
            get { return _internalBonusScore; }
            set
            {
                _internalBonusScore = value;
                RaisePropertyChanged(() => InternalBonusScore);
            }
        }
        string _internalFlagScore = null;
        public string InternalFlagScore
        {
            get
            {
                return _internalFlagScore;
            }
            set
            {
                _internalFlagScore = value;
                RaisePropertyChanged(() => InternalFlagScore);
            }
        }
        string _externalTotalScore = null;
        public string ExternalTotalScore
        {
            get { return _externalTotalScore; }
            set
            {
                _externalTotalScore = value;
                RaisePropertyChanged(() => ExternalTotalScore);
            }
        }
        string _externalBonusScore = null;
        public string ExternalBonusScore
        {
            get { return _externalBonusScore; }
            set
            {
                _externalBonusScore = value;
                RaisePropertyChanged(() => ExternalBonusScore);
            }
        }
        string _externalFlagScore = null;
        public string ExternalFlagScore
        {
            get
            {
                return _externalFlagScore;
            }
            set
            {
                _externalFlagScore = value;
                RaisePropertyChanged(() => ExternalFlagScore);
            }
        }
        string _finalSafetyScore = null;
        public string FinalSafetyScore
        {
            get
            {
                return _finalSafetyScore;
            }
            set
            {
                _finalSafetyScore = value;
                RaisePropertyChanged(() => FinalSafetyScore);
            }
        }
        AssessmentDto _currentAssessment = null;
        public AssessmentDto CurrentAssessment
        {
            get
            {
                return _currentAssessment;
            }
            set
            {
                _currentAssessment = value;
                RaisePropertyChanged(() => CurrentAssessment);
            }
        }
        List<QuestionDto> _questions = new List<QuestionDto>();
        public List<QuestionDto> Questions
        {
            get
            {
                return _questions;
            }
            set
            {
                _questions = value;
                RaisePropertyChanged(() => Questions);
            }
        }
        #region GroupSetters
        /// <summary>
        /// Holds the group currently on screen. It must be one of the entries in
        /// CurrentAssessment.Groups, because the navigation properties locate it by IndexOf.
        /// </summary>
        QuestionGroupDto _currentGroup = null;
        public QuestionGroupDto CurrentGroup
        {
            get
            {
                return _currentGroup;
            }
            set
            {
                _currentGroup = value;

                RaisePropertyChanged(() => CurrentGroup);
                // Visibility is computed before Questions is replaced, so the view receives the
                // new list with each sub-question's IsVisible already decided.
                SetSubQuestionVisibility();
                this.Questions = CurrentGroup.Questions;
            }
        }
        /// <summary>
        /// Handles only ISTitle questions that have sub-questions. The first sub-question acts as
        /// the controlling question, and its first selected option decides which of the remaining
        /// sub-questions are shown. The controlling question's own visibility is never changed.
        /// </summary>
        private void SetSubQuestionVisibility()
        {
            #region Set visibility of subquestions for Indirect Observations
            foreach (var observationGroup in CurrentGroup.Questions)
            {
                //only for Indirect Observations
                if (observationGroup.Type == QuestionType.ISTitle && observationGroup.SubQuestions != null && observationGroup.SubQuestions.Count > 0)
                {
                    List<QuestionDto> subQuestions = observationGroup.SubQuestions;
                    QuestionDto firstSubQuestion = subQuestions.First();
                    OptionDto selectedOption = (firstSubQuestion.Options.FirstOrDefault(x => x.IsSelected));
                    // With no option selected yet, every sub-question except the controlling one
                    // is hidden.
                    if (selectedOption == null) //no selection, make all subquestions invisible
                    {
                        foreach (var q in subQuestions)
                        {
                            //skip first question from the group
                            if (q.Id != firstSubQuestion.Id)
                            {
                                q.IsVisible = false;
                            }
                        }
                        continue;
                    }
                    #region mapped subquestions - evaluate complex logic
                    // When the selected option carries mappings, exactly the mapped sub-questions
                    // become visible. For example, with sub-question ids 10 (controlling), 11, 12
                    // and 13 and a mapping to 12, 11 and 13 are hidden and 12 is shown.
                    if (selectedOption.OptionMappingDto != null && selectedOption.OptionMappingDto.Count > 0)
                    {
                        List<int> visibleSubQuestionIds = selectedOption.OptionMappingDto.Select(x => x.QuestionId).ToList();
                        //make visible mapped questions
                        foreach (var q in subQuestions)
                        {
                            if (q.Id != firstSubQuestion.Id) //skip first question of the group
                            {
                                bool isMapped = visibleSubQuestionIds.Contains(q.Id);
                                q.IsVisible = isMapped;
                            }
                        }
                        //other questions will not be visible
                        continue;
                    }
                    #endregion
                    #region unmapped sub-questions
                    //simply make other questions invisible
                    foreach (var q in subQuestions)
                    {
                        if (q.Id != firstSubQuestion.Id)
                        {
                            q.IsVisible = false;
                        }
                    }
                    #endregion
                }
            }
            #endregion
        }
        #endregion
        /// <summary>
        /// True only when the current group sits after the first one in CurrentAssessment.Groups.
        /// With three groups, indexes 1 and 2 give true and index 0 gives false.
        /// </summary>
        public bool HasPreviousGroup
        {
            get
            {
                if (CurrentGroup == null)
                {
                    return false;
                }
                int currentIndex = CurrentAssessment.Groups.IndexOf(CurrentGroup);
                if (currentIndex > 0)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True while the current index is below Count - 1. With three groups, indexes 0 and 1 give
        /// true and index 2 gives false.
        /// </summary>
        public bool HasNextGroup
        {
            get
            {
                if (CurrentGroup == null)
                {
                    return false;
                }

                int currentIndex = CurrentAssessment.Groups.IndexOf(CurrentGroup);
                if (currentIndex < CurrentAssessment.Groups.Count - 1)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Each command is created on first access and then cached, so bindings always receive the
        /// same instance.
        /// </summary>
        MvxCommand _previousGroupCommand = null;
        public ICommand PreviousGroupCommand
        {
            get
            {
                if (_previousGroupCommand == null)
                {
                    _previousGroupCommand = new MvxCommand(DoPreviousGroupCommand);
                }
                return _previousGroupCommand;
            }
        }

        /// <summary>
        /// The HasPreviousGroup guard keeps the computed index at zero or above before the list is
        /// indexed.
        /// </summary>
        public void DoPreviousGroupCommand()
        {
            if (!HasPreviousGroup)
            {
                return;
            }
            int previousIndex = CurrentAssessment.Groups.IndexOf(CurrentGroup) - 1;
            this.CurrentGroup = CurrentAssessment.Groups[previousIndex];
        }
        MvxCommand _nextGroupCommand = null;
        public ICommand NextGroupCommand
        {
            get
            {
                if (_nextGroupCommand == null)
                {
                    _nextGroupCommand = new MvxCommand(DoNextGroupCommand);
                }
                return _nextGroupCommand;
            }
        }

        /// <summary>
        /// The HasNextGroup guard keeps the computed index within Groups before it is used.
        /// </summary>
        public void DoNextGroupCommand()
        {
            if (!HasNextGroup)
            {
                return;
            }
            int nextIndex = CurrentAssessment.Groups.IndexOf(CurrentGroup) + 1;
            this.CurrentGroup = CurrentAssessment.Groups[nextIndex];
        }

        MvxCommand _loadCommand = null;
        public ICommand LoadCommand
        {
            get
            {
                if (_loadCommand == null)
                {
                    _loadCommand = new MvxCommand(DoLoadCommand);
                }
                return _loadCommand;
            }
        }

        /// <summary>
        /// Load runs on a thread-pool thread, so the command returns at once and the busy indicator
        /// is driven by messages instead.
        /// </summary>
        public void DoLoadCommand()
        {
            Task.Run(() => this.Load());
        }
        public async void Load()
        {
            // Announces activity before the request so the UI can show its busy state. The
            // matching inactive message is published after the try block, so it is sent both on
            // success and after a handled exception.
            this.Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });
            try
            {
                // The user id falls back to 0 when no user is signed in.
                AssessmentSearchDto searchDto = new AssessmentSearchDto
                {
                    UserId = this.CurrentUser != null ? this.CurrentUser.Id : 0,
                    Assessment = new AssessmentCompleteDto
                    {
                        Id = this.AssessmentEntryId
                    },
                    LanguageId = this.SelectedLanguageId,
                };
                AssessmentCompleteDto complete = this.FormsService.GetAssessment(searchDto);
                // A missing response or a response without an assessment leaves CurrentAssessment
                // null. The guard below then skips numbering and group selection, so CurrentGroup
                // keeps its earlier value.
                CurrentAssessment = (complete != null && complete.Assessment != null) ? complete.Assessment : null;

                if (CurrentAssessment != null && CurrentAssessment.Groups != null && CurrentAssessment.Groups.Count > 0 && CurrentAssessment.Groups[0].Questions != null)
                {
                    foreach (var gp in CurrentAssessment.Groups)
                    {
                        // Numbering restarts at 1 in every group and skips display-only items. For
                        // example, questions [display-only, answerable, answerable] receive
                        // SerialNo 1 and 2 on the second and third, while the display-only item
                        // keeps whatever value it already had.
                        int serial = 1;
                        for (int i = 0; i < gp.Questions.Count; i++)
                        {
                            QuestionDto question = gp.Questions[i];
                            if (!question.IsDisplayOnly)
                            {
                                question.SerialNo = serial;
                                serial++;
                            }
                        }
                    }

                    CalculateSummaryScore();
                    // Selecting the first group last runs the visibility pass and publishes its
                    // questions only after numbering is complete.
                    this.CurrentGroup = CurrentAssessment.Groups[0];
                }
            }
            catch (Exception ex)
            {
                // Any failure while fetching or preparing the assessment is passed to the shared
                // handler with the connection-error message key instead of propagating.
                ExceptionHandler.HandleException(ex, "msgConnectionError");
            }
           
            this.Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
        }
        MvxCommand _backCommand = null;
        public ICommand BackCommand
        {
            get
            {
                if (_backCommand == null)
                {
                    _backCommand = new MvxCommand(DoBackCommand);
                }
                return _backCommand;
            }
        }
        public void DoBackCommand()
        {
            // When this screen was not opened from an assessment, it simply closes. Otherwise it
            // navigates to the forms list for the category id stored in the session under the
            // SelectedCategoryId key.
            if (FromAssessment == false)
            {
                Close(this);
            }
            else
            {
                string selectedCategoryId = Session.Get<string>(SelectedCategoryId);
                ShowViewModel<RHSFormsViewModel>(new { categoryId = selectedCategoryId });
            }
        }
        public void CalculateSummaryScore()
        {
        }
    }
}
