/*
 * Drives a form-filling screen: it loads one assessment with its question groups, shows one group
 * at a time, keeps question and sub-question visibility and an answered-question count current as
 * answers change, and submits or saves the filled assessment. Init reads navigation parameters and
 * the session, then Load fetches the assessment and sets CurrentGroup, whose setter recomputes
 * visibility, the active Questions list and the count. Answer changes arrive as messenger messages
 * subscribed in the constructor; their handlers re-evaluate dependent questions and publish
 * results through ChangedQuestions, UpdatedQuestion and CompletedQuestions. NextQuestionCommand
 * and NextGroupCommand pass through ValidateQuestions, which stops on the first invalid question
 * of the current group. Submit and the draft save send an AssessmentCompleteDto holding the whole
 * assessment to FormsService, and DisposeImpl ends the three subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Geolocator.Abstractions;
using Plugin.Connectivity;
using System.Threading.Tasks;
using TalvoMex.Core.Activity.Service;
using MvvmCross.Plugins.Messenger;
using TalvoMex.Core.Messages;
using TalvoMex.Core.Location;
using TalvoMex.Core.Helpers;
using MvvmCross.Core.ViewModels;
using System.Windows.Input;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.Course.Contract.Dto;
using Calnetro.Core.Core;
using TalvoMex.Core.ViewModels.Common;
using Calnetro.Core.ExceptionHandling;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.Messages;

namespace TalvoMex.Core.ViewModels.Forms
{
    public class AssessmentViewModel : BaseViewModel
    {
        #region Tokens to monitor & release

        /// <summary>
        /// Tokens for the three messenger subscriptions made in the constructor. An MvvmCross
        /// messenger subscription lasts only while its token is alive, so the tokens are kept here
        /// for the life of the view model and disposed in DisposeImpl.
        /// </summary>
        private MvxSubscriptionToken _quesUpdatedToken;
        private MvxSubscriptionToken _nextIncompleteQuesToken;
        private MvxSubscriptionToken _optionUpdatedToken;

        #endregion

        public ICalnetroPrompt Prompt { get; }
        /// <summary>
        /// Starts empty; once a group is chosen it is the same list object as
        /// CurrentGroup.Questions, so edits made through either are seen by both.
        /// </summary>
        List<QuestionDto> _questions = new List<QuestionDto>();
        /// <summary>
        /// Replaced, not appended to, on each handled question change: it holds only the questions
        /// re-evaluated for the latest change.
        /// </summary>
        List<QuestionDto> _changedQuestions = new List<QuestionDto>();
        /// <summary>
        /// Cleared in place and refilled by ValidateQuestions; only its first entry gets
        /// IsIncomplete set.
        /// </summary>
        List<QuestionDto> _incompleteQuestions = new List<QuestionDto>();
        int _completedQuestions;
        int _currentAssessmentId;
        List<AssessmentDto> _assessments;
        AssessmentDto _currentAssessment;
        QuestionDto _currentQuestion;
        QuestionDto _incompleteQuestion;
        QuestionDto _updatedQuestion;
        string _nextButtonTitle;
        bool _shouldSubmitAssessment;
        bool _resumeTimerIfAvailable;
        bool _isTimeOver;
        QuestionGroupDto _currentGroup;

        IFormsDelegate FormsDelegate { get; set; }
        /// <summary>
        /// StartTime is stamped when Load finishes, EndTime on each submit or draft save; both are
        /// UTC and go into the AssessmentCompleteDto.
        /// </summary>
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }

        IActivityLogService ActivityLogService { get; set; }
        IFormsService FormsService { get; set; }

        public AssessmentViewModel(IFormsDelegate formsDelegate,
                                   ICalnetroPrompt prompt,
                                   IActivityLogService activityLogService,
                                   IFormsService formsService)
        {
            Prompt = prompt;
            FormsDelegate = formsDelegate;
            ActivityLogService = activityLogService;
            FormsService = formsService;
            // All three handlers act on the current group's questions: an answer change
            // re-evaluates dependants and recounts, a request for the next incomplete question
            // reruns validation, and an option change re-evaluates the later sibling
            // sub-questions.
            _quesUpdatedToken = Messenger.Subscribe<QuestionUpdatedMessage>((message) =>
            {
                // Dependants are refreshed first, then the answered count; the count does not read
                // IsVisible, so hidden questions still count if answered.
                UpdateQuestionVisibility(message.Question);
                UpdateCompletedQuestionCount();
            });
            _nextIncompleteQuesToken = Messenger.Subscribe<NextIncompleteQuestionMessage>((message) =>
            {
                // The bool result is dropped here; the visible effect is IncompleteQuestion being
                // set to the first invalid question of the group, or to null.
                ValidateQuestions();
            });
            _optionUpdatedToken = Messenger.Subscribe<OptionUpdatedMessage>((message) =>
            {
                UpdateSubQuestionVisibility(message.SubQuestion, message.SelectedOption);
            });
        }

        void UpdateQuestionVisibility(QuestionDto question)
        {
            if (question == null)
                return;

            // Only a changed question that carries its own Constraints list triggers an update;
            // one with a null list returns here even if other questions depend on it.
            if (question.Constraints == null)
                return;

            // Questions without a Constraints list depend on nothing. Distinct stops a question
            // from being evaluated twice when it has several constraints on the same source.
            var depQuesIds = Questions.Where(x => x.Constraints != null).SelectMany(x => x.Constraints).Where(x => x.DependentOnQuestionId == question.Id).Select(x => x.QuestionId).Distinct().ToList();
            // Example: question 5 is answered and question 7 has constraints depending on 5, so
            // depQuesIds is [7] and question 7's visibility and mandatory flag are recomputed
            // against the whole current group. Dependants in other groups are not touched, because
            // Questions holds one group.
            var updatedQuestions = Questions.Where(x => depQuesIds.Contains(x.Id)).ToList();
            foreach (var ques in updatedQuestions)
            {
                ques.IsVisible = ConstraintEvaluator.EvaluateVisiblity(ques, Questions);
                ques.IsMandatory = ConstraintEvaluator.EvaluateMandatory(ques, Questions);
            }

            // Replaced even with an empty list, so listeners are notified on every handled change.
            ChangedQuestions = updatedQuestions;
        }

        /// <summary>
        /// Re-evaluates only the sub-questions that follow the changed one inside its ISTitle
        /// parent, using the mappings of the reported option. Example: sub-questions A, B, C, D; an
        /// option on A maps C with minimum 2, so B and D are hidden and cleared and C is shown with
        /// MinimumSelection 2. A change on D, the last one, changes nothing.
        /// </summary>
        void UpdateSubQuestionVisibility(QuestionDto subQuestion, OptionDto selectedOption)
        {
            if (subQuestion == null || selectedOption == null) { return; }
            // The parent is found by searching the current group for a question whose SubQuestions
            // list contains this sub-question; sub-questions under non-title parents are left
            // alone.
            var titleQues = Questions.FirstOrDefault(x => x.SubQuestions != null && x.SubQuestions.Contains(subQuestion));
            if (titleQues == null || titleQues.Type != QuestionType.ISTitle) { return; }
            var mappings = selectedOption.OptionMappingDto;
            var subQuesIndex = titleQues.SubQuestions.IndexOf(subQuestion);
            if (subQuesIndex == titleQues.SubQuestions.Count - 1) { return; }

            for (int i = subQuesIndex + 1; i < titleQues.SubQuestions.Count; i++)
            {
                var subQues = titleQues.SubQuestions[i];
                // An option with no mapping list hides every later sub-question.
                if (mappings == null)
                {
                    subQues.IsVisible = false;
                    // Hidden sub-questions lose their value and option selections, so answers
                    // given earlier do not stay attached to questions the user can no longer see.
                    ClearQuestionData(subQues);
                    continue;
                }

                var mapping = mappings.FirstOrDefault(x => x.QuestionId == subQues.Id);
                if (mapping == null)
                {
                    subQues.IsVisible = false;
                    ClearQuestionData(subQues);
                    continue;
                }
                subQues.IsVisible = true;
                // The minimum comes from the mapping of the chosen option, so the same
                // sub-question can need a different number of selections depending on the answer
                // above it.
                subQues.MinimumSelection = mapping.MinimumSelection;
            }

            // Publishes the parent title question, not the sub-question, once all later siblings
            // are updated.
            UpdatedQuestion = titleQues;
        }

        /// <summary>
        /// Resets one question's own answer; its sub-questions, if any, are not visited.
        /// </summary>
        void ClearQuestionData(QuestionDto subQuestion)
        {
            subQuestion.Value = null;
            if (subQuestion.Options != null && subQuestion.Options.Count > 0)
            {
                foreach (var option in subQuestion.Options)
                {
                    option.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Takes navigation parameters as strings and loads nothing itself; Load must run
        /// afterwards. Assessments is replaced only when the session holds a list. An id that fails
        /// to parse becomes 0, e.g. "abc" gives CurrentAssessmentId 0; an empty entryId leaves
        /// AssessmentEntryId at its prior value.
        /// </summary>
        public void Init(string assessmentId, string categoryId, string entryId, bool isEdit)
        {
            var assessments = Session.Get<List<AssessmentDto>>("Assessments");
            if (assessments != null)
                Assessments = assessments;

            int assessmentNo;
            int.TryParse(assessmentId, out assessmentNo);
            CurrentAssessmentId = assessmentNo;

            int catNo;
            int.TryParse(categoryId, out catNo);
            CategoryId = catNo;

            if (!String.IsNullOrEmpty(entryId))
            {
                int entryNo;
                int.TryParse(entryId, out entryNo);
                AssessmentEntryId = entryNo;
            }

            IsEdit = isEdit;
        }

        #region Properties

        /// <summary>
        /// Sent unchanged with every submit and draft save.
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        /// When editing, Load requests this entry and Submit sends it as the Id; the draft save
        /// sends it whether or not IsEdit is set.
        /// </summary>
        public int AssessmentEntryId { get; set; }

        /// <summary>
        /// Also sent, inverted, as IsNewAssessment.
        /// </summary>
        public bool IsEdit { get; set; }

        /// <summary>
        /// Counts taps for FillTestDataCommand; reset to 0 when the tenth tap fills the form.
        /// </summary>
        public int ToolbarTapCount { get; set; }

        /// <summary>
        /// Number of current-group questions that are not display-only; set by the CurrentGroup
        /// setter.
        /// </summary>
        public int TotalValueQuestions { get; set; }

        /// <summary>
        /// Written only by UpdateCompletedQuestionCount, which, like TotalValueQuestions, leaves
        /// out display-only questions.
        /// </summary>
        public int CompletedQuestions
        {
            get { return _completedQuestions; }
            set
            {
                _completedQuestions = value;
                RaisePropertyChanged(() => CompletedQuestions);
            }
        }

        public int CurrentAssessmentId
        {
            get { return _currentAssessmentId; }
            set
            {
                _currentAssessmentId = value;
                RaisePropertyChanged(() => CurrentAssessmentId);
            }
        }

        public List<AssessmentDto> Assessments
        {
            get { return _assessments; }
            set
            {
                _assessments = value;
                RaisePropertyChanged(() => Assessments);
            }
        }

        public AssessmentDto CurrentAssessment
        {
            get { return _currentAssessment; }
            set
            {
                _currentAssessment = value;
                RaisePropertyChanged(() => CurrentAssessment);
            }
        }

        /// <summary>
        /// Set from CurrentGroup.Questions; the message handlers, the answered count and
        /// ClearQuestionsCommand all read this list, so they act on the current group only.
        /// </summary>
        public List<QuestionDto> Questions
        {
            get { return _questions; }
            set
            {
                _questions = value;
                RaisePropertyChanged(() => Questions);
            }
        }

        public List<QuestionDto> ChangedQuestions
        {
            get { return _changedQuestions; }
            set
            {
                _changedQuestions = value;
                RaisePropertyChanged(() => ChangedQuestions);
            }
        }

        public QuestionDto CurrentQuestion
        {
            get { return _currentQuestion; }
            set
            {
                _currentQuestion = value;
                RaisePropertyChanged(() => CurrentQuestion);
            }
        }

        public List<QuestionDto> IncompleteQuestions
        {
            get { return _incompleteQuestions; }
            set
            {
                _incompleteQuestions = value;
                RaisePropertyChanged(() => IncompleteQuestions);
            }
        }

        /// <summary>
        /// Set to the first invalid question by ValidateQuestions, or to null when the group
        /// passes.
        /// </summary>
        public QuestionDto IncompleteQuestion
        {
            get { return _incompleteQuestion; }
            set
            {
                _incompleteQuestion = value;
                RaisePropertyChanged(() => IncompleteQuestion);    
            }
        }

        /// <summary>
        /// Holds the ISTitle question whose sub-question visibility was last re-evaluated.
        /// </summary>
        public QuestionDto UpdatedQuestion
        {
            get { return _updatedQuestion; }
            set
            {
                _updatedQuestion = value;
                RaisePropertyChanged(() => UpdatedQuestion);
            }
        }

        public string NextButtonTitle
        {
            get { return _nextButtonTitle; }
            set
            {
                _nextButtonTitle = value;
                RaisePropertyChanged(() => NextButtonTitle);
            }
        }

        public bool HasNextQuestion
        {
            get { return false; }
        }

        /// <summary>
        /// Set by DoNextQuestionCommand to the result of validating the current group.
        /// </summary>
        public bool ShouldSubmitAssessment
        {
            get { return _shouldSubmitAssessment; }
            set
            {
                _shouldSubmitAssessment = value;
                RaisePropertyChanged(() => ShouldSubmitAssessment);
            }
        }

        public bool ResumeTimerIfAvailable
        {
            get
            {
                return _resumeTimerIfAvailable;
            }
            set
            {
                _resumeTimerIfAvailable = value;
                RaisePropertyChanged(() => ResumeTimerIfAvailable);
            }
        }

        public bool IsTimeOver
        {
            get
            {
                return _isTimeOver;
            }
            set
            {
                _isTimeOver = value;
                RaisePropertyChanged(() => IsTimeOver);
            }
        }

        public QuestionGroupDto CurrentGroup
        {
            get { return _currentGroup; }
            set
            {
                _currentGroup = value;
                // The field is written first because HasNextGroup reads CurrentGroup; on the last
                // group the button shows the upper-cased submit text, otherwise the next text.
                NextButtonTitle = HasNextGroup ? TextSource.GetText("msgNext").ToUpper() : TextSource.GetText("msgSubmit").ToUpper();
                RaisePropertyChanged(() => CurrentGroup);

                // Visibility is evaluated on the group's own list before Questions points at it,
                // so the view rebinds to evaluated flags. The group must be non-null, since its
                // Questions are read directly.
                SetQuestionsVisibility();

                Questions = CurrentGroup.Questions;
                var displayOnlyQuesCount = CurrentGroup.Questions.Count(x => x.IsDisplayOnly);
                // Example: 8 questions, of which 2 are display-only, give TotalValueQuestions 6.
                TotalValueQuestions = CurrentGroup.Questions.Count - displayOnlyQuesCount;
                // Recounted last, after Questions holds the new group, so answers already present
                // in it (a revisited group, an edited entry) are counted.
                UpdateCompletedQuestionCount();
            }
        }

        /// <summary>
        /// Visibility is evaluated only against the questions of the current group. For title
        /// questions, only the first sub-question starts visible; later ones appear when an option
        /// is picked, through UpdateSubQuestionVisibility, or when the option already picked (a
        /// draft, a group seen before) maps them, with the mapping's minimum selection.
        /// </summary>
        void SetQuestionsVisibility()
        {
            foreach (var ques in CurrentGroup.Questions)
            {
                // visibility
                ques.IsVisible = ConstraintEvaluator.EvaluateVisiblity(ques, CurrentGroup.Questions);

                // for title question set visibility of first question as true, rest as false
                if (ques.Type == QuestionType.ISTitle && ques.SubQuestions != null && ques.SubQuestions.Count > 0)
                {
                    for (int i = 0; i < ques.SubQuestions.Count; i++)
                    {
                        var subQues = ques.SubQuestions[i];
                        if (i == 0)
                        {
                            subQues.IsVisible = true;
                        }
                        else
                        {
                            // Looks through the options already selected on the first sub-question
                            // for a mapping to this one. Example: option X is selected and maps
                            // sub-question 12 with minimum 1, so 12 becomes visible with
                            // MinimumSelection 1, while an unmapped sibling is hidden with minimum
                            // 0 but keeps its stored value.
                            var mapping = ques.SubQuestions[0].Options.Where(x => x.IsSelected && x.OptionMappingDto != null).SelectMany(x => x.OptionMappingDto).FirstOrDefault(m => m.QuestionId == subQues.Id);
                            subQues.IsVisible = mapping != null;
                            subQues.MinimumSelection = mapping?.MinimumSelection ?? 0;
                        }
                    }
                }
            }
        }

        public bool HasPreviousGroup
        {
            get
            {
                if (CurrentGroup == null)
                    return false;

                // IndexOf searches CurrentAssessment.Groups; a group not found there gives -1, so
                // it has no previous group.
                if (CurrentAssessment.Groups.IndexOf(CurrentGroup) > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public bool HasNextGroup
        {
            get
            {
                if (CurrentGroup == null)
                    return false;

                // Example: with 3 groups, indexes 0 and 1 have a next group and index 2 does not.
                // A group not found gives -1, which counts as having a next group, and moving on
                // then goes to index 0.
                if (CurrentAssessment.Groups.IndexOf(CurrentGroup) < CurrentAssessment.Groups.Count - 1)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        #region Commands

        MvxCommand _nextQuestionCommand;

        public ICommand NextQuestionCommand
        {
            get
            {
                // Created on first read and reused, so bindings keep the same command instance;
                // every command below follows this pattern.
                _nextQuestionCommand = _nextQuestionCommand ?? new MvxCommand(DoNextQuestionCommand);
                return _nextQuestionCommand;
            }
        }

        /// <summary>
        /// Validates the current group only; when it passes, submission starts regardless of later
        /// groups.
        /// </summary>
        void DoNextQuestionCommand()
        {
            ShouldSubmitAssessment = ValidateQuestions();

            if (ShouldSubmitAssessment)
            {
                // The task is not awaited, so the command returns at once and Submit shows its own
                // confirmation and busy indicator.
                Task.Run(() => Submit());
            }
        }

        MvxCommand _previousGroupCommand;

        public ICommand PreviousGroupCommand
        {
            get
            {
                _previousGroupCommand = _previousGroupCommand ?? new MvxCommand(DoPreviousGroupCommand);
                return _previousGroupCommand;
            }
        }

        /// <summary>
        /// Moves back without validating, so unanswered questions never block going back.
        /// </summary>
        public void DoPreviousGroupCommand()
        {
            if (!HasPreviousGroup)
                return;

            // The index is at least 0 here because HasPreviousGroup required the current index to
            // be above 0.
            var index = CurrentAssessment.Groups.IndexOf(CurrentGroup) - 1;
            CurrentGroup = CurrentAssessment.Groups[index];
        }

        MvxCommand _nextGroupCommand;

        public ICommand NextGroupCommand
        {
            get
            {
                _nextGroupCommand = _nextGroupCommand ?? new MvxCommand(DoNextGroupCommand);
                return _nextGroupCommand;
            }
        }

        /// <summary>
        /// Moving forward requires the whole current group to validate; from the last group the
        /// same action submits instead.
        /// </summary>
        public void DoNextGroupCommand()
        {
            if (!ValidateQuestions())
                return;

            if (HasNextGroup)
            {
                var index = CurrentAssessment.Groups.IndexOf(CurrentGroup) + 1;
                CurrentGroup = CurrentAssessment.Groups[index];
                return;
            }

            Task.Run(() => Submit());
        }

        MvxCommand<QuestionGroupDto> _groupSelectedCommand;

        public ICommand GroupSelectedCommand
        {
            get
            {
                _groupSelectedCommand = _groupSelectedCommand ?? new MvxCommand<QuestionGroupDto>(DoGroupSelectedCommand);
                return _groupSelectedCommand;
            }
        }

        /// <summary>
        /// Jumps straight to the given group without validating; the setter recomputes visibility
        /// and the count for it.
        /// </summary>
        public void DoGroupSelectedCommand(QuestionGroupDto group)
        {
            CurrentGroup = group;
        }

        MvxCommand _submitCommand;

        public ICommand SubmitCommand
        {
            get
            {
                _submitCommand = _submitCommand ?? new MvxCommand(DoSubmitCommand);
                return _submitCommand;
            }
        }

        /// <summary>
        /// Submits without running ValidateQuestions first.
        /// </summary>
        public void DoSubmitCommand()
        {
            Task.Run(() => Submit());
        }

        /// <summary>
        /// Shows the busy indicator, then asks for confirmation; answering No hides it again and
        /// returns with nothing sent.
        /// </summary>
        public async Task Submit()
        {
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });

            bool isConfirmedToSubmit = await Prompt.ConfirmAsync(TextSource.GetText("msgSubmitForm"), TextSource.GetText("msgConfirm"), TextSource.GetText("msgYes"), TextSource.GetText("msgNo"));

            if (!isConfirmedToSubmit)
            {
                Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
                return;
            }
            try
            {
                // Restamped on every attempt, so a retry after a failure overwrites the earlier
                // end time.
                EndTime = DateTime.UtcNow;

                // The whole CurrentAssessment, whose answers live in its question objects, goes
                // out as one DTO. IsNewAssessment is the inverse of IsEdit, and the entry Id is
                // set only when editing.
                var assessmentComplete = new AssessmentCompleteDto()
                {
                    Assessment = CurrentAssessment,
                    CreatedDate = DateTime.UtcNow,
                    SyncDate = DateTime.UtcNow,
                    Status = AssessmentStatus.Active,

                    StartTime = StartTime,
                    EndTime = EndTime,
                    CategoryId = CategoryId,
                    IsNewAssessment = !IsEdit,
                    UserId = CurrentUser.Id
                };

                if (IsEdit)
                {
                    assessmentComplete.Id = AssessmentEntryId;
                }

                // Coordinates are attached only when location services are on and the session
                // holds a position under CurrentPositionKey; otherwise Latitude and Longitude are
                // left unset.
                var locationService = Resolver.CurrentResolver.Resolve<ILocationService>();
                Position position = null;
                if (locationService.IsLocationServicesEnabled)
                {
                    position = Session.Get<Position>(BaseViewModel.CurrentPositionKey);
                }
                if (position != null)
                {
                    // Rounded to 3 decimal places, e.g. 19.43267 becomes 19.433.
                    assessmentComplete.Latitude = Math.Round(position.Latitude, 3);
                    assessmentComplete.Longitude = Math.Round(position.Longitude, 3);
                }

                // Same call as the draft save, except that the last argument is false here and
                // true there.
                var response = FormsService.UpdateAssessment(assessmentComplete, false, false, false);

                if (!response.IsValid)
                {
                    // An invalid response shows the failure text as an error through the activity
                    // message; the indicator is turned off at the end of the method.
                    Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true, Message = TextSource.GetText("msgSubmitFailed"), MessageType = MessageType.Error });
                }
                else
                {
                    // Once the user dismisses the alert, listeners get FormSubmittedMessage and
                    // the review screen opens for the saved entry, whose id is taken from
                    // response.Id2.
                    Prompt.Alert(TextSource.GetText("msgFormSubmitted"), () =>
                    {
                        Messenger.Publish(new FormSubmittedMessage(this));

                        ShowViewModel<RHS.RHSReviewAssessmentViewModel>(new { assessmentEntryId = response.Id2.ToString(), showDone = true });
                    },
                                "", TextSource.GetText("msgOk"));
                }
            }
            catch (Exception ex)
            {
                // Exceptions while building or sending are reported under the connection-error
                // text key, and execution continues to hide the indicator.
                ExceptionHandler.HandleException(ex, "msgConnectionError", false);
            }

            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
        }

        /// <summary>
        /// Checks every question of the current group through its IsValidated flag. All
        /// IsIncomplete flags are reset, then only the first failing question is flagged and
        /// published as IncompleteQuestion, so the user is pointed at one question at a time.
        /// Returns true only when none fail; an empty group passes.
        /// </summary>
        bool ValidateQuestions()
        {
            IncompleteQuestions.Clear();
            foreach (var ques in CurrentGroup.Questions)
            {
                if (!ques.IsValidated)
                {
                    IncompleteQuestions.Add(ques);
                }
                ques.IsIncomplete = false;
            }

            if (IncompleteQuestions.Count > 0)
            {
                var ques = IncompleteQuestions.First();
                ques.IsIncomplete = true;
                IncompleteQuestion = ques;
                return false;
            }

            IncompleteQuestion = null;
            return true;
        }

        MvxCommand _clearAssessmentCommand;

        public ICommand ClearAssessmentCommand
        {
            get
            {
                _clearAssessmentCommand = _clearAssessmentCommand ?? new MvxCommand(DoClearAssessmentCommand);
                return _clearAssessmentCommand;
            }
        }

        /// <summary>
        /// Discards the form: after confirmation the view model closes with nothing saved or sent.
        /// </summary>
        async void DoClearAssessmentCommand()
        {
            var message = TextSource.GetText("msgDiscardFormConfirm");
            var response = await Resolver.CurrentResolver.Resolve<ICalnetroPrompt>().ConfirmAsync(message, TextSource.GetText("msgDiscardForm"), TextSource.GetText("msgYesDiscard"), TextSource.GetText("msgNo"));

            if (response)
            {
                Close(this);
            }
        }

        MvxCommand _clearQuestionsCommand;

        public ICommand ClearQuestionsCommand
        {
            get
            {
                _clearQuestionsCommand = _clearQuestionsCommand ?? new MvxCommand(DoClearQuestionsCommand);
                return _clearQuestionsCommand;
            }
        }

        /// <summary>
        /// After confirmation, clears the answers of the current group only; display-only questions
        /// are skipped.
        /// </summary>
        async void DoClearQuestionsCommand()
        {
            var message = TextSource.GetText("msgClearQuestionsConfirm");
            var response = await Resolver.CurrentResolver.Resolve<ICalnetroPrompt>().ConfirmAsync(message, TextSource.GetText("msgClearQuestions"), TextSource.GetText("msgYesClear"), TextSource.GetText("msgNo"));

            if (response)
            {
                foreach (var ques in Questions)
                {
                    if (ques.IsDisplayOnly)
                        continue;

                    // Free-input questions lose only their value, multi-option questions only
                    // their selections; every other kind loses its value, its selections and the
                    // values and selections of its sub-questions.
                    if (ques.TakesUserInput)
                    {
                        ques.Value = null;
                    }
                    else if (ques.HasMultipleOptions && ques.Options != null)
                    {
                        foreach (var option in ques.Options)
                        {
                            option.IsSelected = false;
                        }
                    }
                    else
                    {
                        ques.Value = null;
                        if (ques.Options != null && ques.Options.Count > 0)
                        {
                            foreach (var option in ques.Options)
                            {
                                option.IsSelected = false;
                            }
                        }

                        // Sub-question visibility is left as it was; only answers are cleared.
                        var subques = ques.SubQuestions;
                        if (subques != null && subques.Count > 0)
                        {
                            foreach (var subQues in subques)
                            {
                                subQues.Value = null;
                                if (subQues.Options != null)
                                {
                                    foreach (var option in subQues.Options)
                                    {
                                        option.IsSelected = false;
                                    }
                                }
                            }
                        }

                    }


                }

                // The list object is unchanged, so the notification is raised by hand for the view
                // to rebind to the cleared answers.
                RaisePropertyChanged(() => Questions);
                UpdateCompletedQuestionCount();
            }
        }

        /// <summary>
        /// Counts answered questions in the current group. Display-only questions are skipped, and
        /// each other question is judged by the first matching branch, in order: Progress, RHS
        /// title kinds, ISTitle, MultipleTextfield, RankingDropdown, SingleCheckbox, free input,
        /// multi-option. A question matching none of these is not counted, and visibility is not
        /// considered.
        /// </summary>
        void UpdateCompletedQuestionCount()
        {
            int count = 0;
            foreach (var ques in Questions)
            {
                if (ques.IsDisplayOnly)
                    continue;

                if (ques.Type == QuestionType.Progress)
                {
                    // Example: "70" counts, while "0" and an empty value do not.
                    if (!String.IsNullOrEmpty(ques.Value) && ques.Value != "0")
                    {
                        count = count + 1;
                    }
                }
                else if (ques.Type == QuestionType.RHSTitle || ques.Type == QuestionType.RHSBonusOld)
                {
                    var subQuestions = ques.SubQuestions;
                    // A title with no sub-questions is skipped, not counted.
                    if (subQuestions == null || subQuestions.Count == 0) { continue; }
                    bool isComplete = true;
                    foreach (var subQues in subQuestions)
                    {
                        // Only sub-questions that have options and are not comments need a
                        // selection; if no sub-question qualifies, the title counts as complete.
                        if (subQues.Type != QuestionType.RHSComment && subQues.Options != null && subQues.Options.Count > 0)
                        {
                            if (!subQues.Options.Any(x => x.IsSelected))
                            {
                                isComplete = false;
                                break;
                            }
                        }
                    }
                    if (isComplete)
                    {
                        count = count + 1;
                    }
                }
                else if (ques.Type == QuestionType.ISTitle)
                {
                    var subQuestions = ques.SubQuestions;
                    if (subQuestions == null || subQuestions.Count == 0) { continue; }
                    bool isComplete = true;
                    // Completeness depends on the option picked in the first sub-question; with
                    // nothing picked, the title is not counted.
                    var firstOption = subQuestions.First().Options.FirstOrDefault(x => x.IsSelected);
                    if (firstOption != null)
                    {
                        // A picked option with no mappings counts the title as complete at once;
                        // otherwise only the mapped sub-questions are checked, and the first
                        // failure stops the loop.
                        if (firstOption.OptionMappingDto != null && firstOption.OptionMappingDto.Count > 0)
                        {
                            var dependentQuesIds = firstOption.OptionMappingDto.Select(x => x.QuestionId).ToList();
                            var appQuestions = subQuestions.Where(x => dependentQuesIds.Contains(x.Id)).ToList();
                            foreach (var subQues in appQuestions)
                            {
                                // Entries are stored joined by "||". An empty value passes only
                                // when no minimum is set. Example: "a||b||" splits into 2 entries,
                                // which meets a minimum of 2 but not 3.
                                if (subQues.Type == QuestionType.MultipleTextfield)
                                {
                                    if (String.IsNullOrEmpty(subQues.Value))
                                    {
                                        if (subQues.MinimumSelection == 0)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            isComplete = false;
                                            break;
                                        }
                                    }

                                    if (subQues.MinimumSelection == 0)
                                    {
                                        continue;
                                    }
                                    var entries = subQues.Value.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                                    if (entries.Count >= subQues.MinimumSelection)
                                        continue;

                                    isComplete = false;
                                    break;

                                }
                                // Any other free-input sub-question needs a non-empty value.
                                if (subQues.TakesUserInput)
                                {
                                    if (String.IsNullOrEmpty(subQues.Value))
                                    {
                                        isComplete = false;
                                        break;
                                    }
                                    continue;
                                }
                                if (subQues.HasMultipleOptions)
                                {
                                    if (subQues.Options != null)
                                    {
                                        // When the last option of a list-with-options sub-question
                                        // is selected, its typed Value must also be filled.
                                        if (subQues.IsListWithOptions && subQues.Options.Last().IsSelected)
                                        {
                                            if (String.IsNullOrEmpty(subQues.Value))
                                            {
                                                isComplete = false;
                                                break;
                                            }
                                        }
                                        // A minimum of 0 sets no selection requirement; mapped
                                        // sub-questions of kinds not handled above pass.
                                        if (subQues.MinimumSelection > 0)
                                        {
                                            if (subQues.Options.Count(x => x.IsSelected) < subQues.MinimumSelection)
                                            {
                                                isComplete = false;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (isComplete)
                        {
                            count = count + 1;
                        }
                    }
                }
                else if (ques.Type == QuestionType.MultipleTextfield)
                {
                    // Same rule as for title sub-questions, except that an empty value is not
                    // counted even when the minimum is 0.
                    if (!String.IsNullOrEmpty(ques.Value))
                    {
                        if (ques.MinimumSelection == 0)
                        {
                            count = count + 1;
                        }
                        else
                        {
                            var entries = ques.Value.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            if (entries.Count >= ques.MinimumSelection)
                                count = count + 1;
                        }
                    }
                }
                else if (ques.Type == QuestionType.RankingDropdown)
                {
                    // Counted only when every option has a rank and no two ranks repeat. Example:
                    // ranks 1, 2, 3 count; 1, 2, 2 or a missing rank do not.
                    if (!ques.Options.Any(x => !x.SOrder.HasValue))
                    {
                        var duplicates = ques.Options.Select(x => x.SOrder.Value).ToList().GroupBy(n => n).Where(c => c.Count() > 1);
                        if (!duplicates.Any())
                            count = count + 1;
                    }
                }
                else if (ques.Type == QuestionType.SingleCheckbox)
                {
                    // The checkbox state is read from the question itself, not from its options.
                    if (ques.IsSelected)
                    {
                        count = count + 1;
                    }
                }
                else if (ques.TakesUserInput)
                {
                    if (!String.IsNullOrEmpty(ques.Value))
                    {
                        count = count + 1;
                    }
                }
                else if (ques.HasMultipleOptions)
                {
                    // One selected option is enough here; MinimumSelection is not applied to
                    // top-level questions.
                    if (ques.Options != null)
                    {
                        var selectedOptions = ques.Options.Where(x => x.IsSelected).ToList();
                        if (selectedOptions.Any())
                        {
                            count = count + 1;
                        }
                    }
                }
            }

            CompletedQuestions = count;
        }

        #endregion

        #region Load & Submit overlays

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
        /// Runs Load on a background task and returns at once.
        /// </summary>
        public void DoLoadCommand()
        {
            Task.Run(() =>
            {
                Load();
            });
        }

        /// <summary>
        /// Fetches the assessment for the current user, selected language and assessment id.
        /// Exceptions are reported through ExceptionHandler, and the busy indicator is cleared
        /// after both outcomes.
        /// </summary>
        public async void Load()
        {
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });
            try
            {
                var search = new AssessmentSearchDto
                {
                    UserId = CurrentUser.Id,
                    AssessmentId = CurrentAssessmentId,
                    LanguageId = SelectedLanguageId,
                };

                // When editing, the stored entry's id is put in the search so that entry is
                // requested.
                if (IsEdit)
                {
                    search.Assessment = new AssessmentCompleteDto
                    {
                        Id = AssessmentEntryId
                    };
                }

                var response = FormsService.GetAssessment(search);

                if (response.Assessment != null)
                {
                    CurrentAssessment = response.Assessment;

                    if (CurrentAssessment.Groups != null && CurrentAssessment.Groups.Count > 0)
                    {
                        // Numbering runs only if the first group has a question list, but then
                        // walks every group.
                        if (CurrentAssessment.Groups[0].Questions != null)
                        {
                            foreach (var group in CurrentAssessment.Groups)
                            {
                                // Numbers restart at 1 in each group and skip display-only
                                // questions. Example: display-only, question, question gives
                                // SerialNo 1 and 2 to the last two.
                                int serialNo = 1;

                                for (int i = 0; i < group.Questions.Count; i++)
                                {
                                    var question = group.Questions[i];

                                    if (question.IsDisplayOnly)
                                        continue;

                                    question.SerialNo = serialNo;
                                    serialNo = serialNo + 1;
                                }
                            }

                            // Setting the first group evaluates visibility, fills Questions and
                            // counts answers.
                            CurrentGroup = CurrentAssessment.Groups[0];
                        }
                    }

                    // Also set here so the title exists when there are no groups and CurrentGroup
                    // stays null; HasNextGroup is then false and the button shows the submit text.
                    NextButtonTitle = HasNextGroup ? TextSource.GetText("msgNext").ToUpper() : TextSource.GetText("msgSubmit").ToUpper();
                }

                // Stamped after the fetch returns, even if it held no assessment; an exception
                // skips this and leaves StartTime unchanged.
                StartTime = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError", false);
            }

            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
        }

        #endregion

        #region Save in progress state

        MvxCommand _saveIncompleteFormCommand;

        public ICommand SaveIncompleteFormCommand
        {
            get
            {
                _saveIncompleteFormCommand = _saveIncompleteFormCommand ?? new MvxCommand(DoSaveIncompleteFormCommand);
                return _saveIncompleteFormCommand;
            }
        }

        /// <summary>
        /// Saves a draft without validation or confirmation, on the calling thread. Unlike Submit,
        /// it always sends AssessmentEntryId as the Id, attaches no location, and on success closes
        /// the view model after the alert instead of opening the review screen.
        /// </summary>
        public void DoSaveIncompleteFormCommand()
        {
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });
            try
            {
                EndTime = DateTime.UtcNow;

                var assessmentComplete = new AssessmentCompleteDto()
                {
                    Assessment = CurrentAssessment,
                    CreatedDate = DateTime.UtcNow,
                    SyncDate = DateTime.UtcNow,
                    Status = AssessmentStatus.Active,

                    StartTime = StartTime,
                    EndTime = EndTime,
                    CategoryId = CategoryId,
                    IsNewAssessment = !IsEdit,
                    UserId = CurrentUser.Id,

                    Id = AssessmentEntryId
                };

                var response = FormsService.UpdateAssessment(assessmentComplete, false, false, true);

                if (!response.IsValid)
                {
                    Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true, Message = TextSource.GetText("msgSubmitFailed"), MessageType = MessageType.Error });
                }
                else
                {
                    Prompt.Alert(TextSource.GetText("msgFormSaved"), () =>
                    {
                        // Listeners get the same FormSubmittedMessage as for a full submit.
                        Messenger.Publish(new FormSubmittedMessage(this));
                        Close(this);
                    },
                    "", TextSource.GetText("msgOk"));
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError", false);
            }

            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
        }

        #endregion

        #region Test Data

        MvxCommand _fillTestDataCommand;

        public ICommand FillTestDataCommand
        {
            get
            {
                _fillTestDataCommand = _fillTestDataCommand ?? new MvxCommand(DoFillTestDataCommand);
                return _fillTestDataCommand;
            }
        }

        /// <summary>
        /// Only every tenth call acts, and the counter then resets. It fills every group of the
        /// assessment, not just the current one, then recounts the current group.
        /// </summary>
        public void DoFillTestDataCommand()
        {
            ToolbarTapCount++;

            if (ToolbarTapCount < 10)
                return;

            ToolbarTapCount = 0;

            foreach (var group in CurrentAssessment.Groups)
            {
                for (int i = 0; i < group.Questions.Count; i++)
                {
                    var ques = group.Questions[i];

                    SetQuestionDummyValue(ques);
                }
            }

            RaisePropertyChanged(() => Questions);

            UpdateCompletedQuestionCount();
        }

        /// <summary>
        /// Sub-questions are filled first and always, so a non-mandatory top-level question still
        /// gets its sub-questions filled; the question itself is filled only if it is mandatory or
        /// is a sub-question. Existing answers are kept, since each rule fills only an empty value
        /// or a question with no selection.
        /// </summary>
        void SetQuestionDummyValue(QuestionDto ques, bool isSubQuestion = false)
        {
            if (ques.SubQuestions != null && ques.SubQuestions.Count > 0)
            {
                foreach (var subQuestion in ques.SubQuestions)
                {
                    SetQuestionDummyValue(subQuestion, true);
                }
            }

            if (!isSubQuestion && !ques.IsMandatory)
                return;

            if (ques.Type == QuestionType.Progress && String.IsNullOrEmpty(ques.Value))
            {
                ques.Value = "70";
                return;
            }

            if (ques.TakesUserInput && String.IsNullOrEmpty(ques.Value))
            {
                ques.Value = "1234";
                return;
            }

            if (ques.HasMultipleOptions)
            {
                if (ques.Options == null || ques.Options.Count == 0)
                    return;

                var selectedOption = ques.Options.FirstOrDefault(x => x.IsSelected);
                if (selectedOption == null)
                {
                    // The first option is picked only when nothing is selected yet.
                    ques.Options[0].IsSelected = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// Ends the three messenger subscriptions so no handler runs on this instance after
        /// disposal, then lets the base class clean up.
        /// </summary>
        public override void DisposeImpl()
        {
            _quesUpdatedToken.Dispose();
            _nextIncompleteQuesToken.Dispose();
            _optionUpdatedToken.Dispose();

            base.DisposeImpl();
        }
    }
}
