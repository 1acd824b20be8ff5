/*
 * Drives an assessment form screen. Init reads the route parameters and session data. Load fetches
 * the assessment from FormsService, numbers its questions and shows the first group, and the
 * CurrentGroup setter then rebuilds Questions, FilteredQuestions and the completion counters.
 * Edits arrive as messenger messages, which refresh dependent visibility, the completed count and
 * the incomplete marker before AutoSaveForm is queued on a worker thread. The first successful
 * auto-save stores the returned entry id and sets IsFirstAutoSaveComplete, so later saves, the
 * submit and a discard all refer to that entry; group moves and submit are gated by
 * ValidateQuestions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Activity.Contract.Dto;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Core.ViewModels;
using Acr.UserDialogs;
using Calnetro.Core.Core;
using Calnetro.Core.Messages;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.Messages;
using Plugin.Geolocator.Abstractions;
using TalvoMex.Core.Location;
using TalvoMex.Core.Helpers;
using Calnetro.Core.ExceptionHandling;
using Calnetro.Core.CommonBusiness;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.Activity.Service;

namespace TalvoMex.Core.ViewModels.RHS
{
	/// <summary>
	/// Question objects are shared by reference between CurrentAssessment, Questions,
	/// FilteredQuestions and the incomplete lists, so a change made through one list is seen by all
	/// of them and is what the next save sends.
	/// </summary>
	public class RHSAssessmentViewModel : BaseViewModel
	{

		/// <summary>
		/// Kept so that DisposeImpl can dispose each messenger subscription.
		/// </summary>
		MvxSubscriptionToken _quesUpdatedToken;
		MvxSubscriptionToken _nextIncompleteQuesToken;
		MvxSubscriptionToken _optionUpdatedToken;

		public ICalnetroPrompt Prompt { get; } //Injected from the constructor, so that the dialog is modal (shown on top of the app UI)
		IFormsDelegate FormsDelegate { get; set; }

		/// <summary>
		/// StartTime is set when Load finishes and EndTime is refreshed on every save or submit, so
		/// each payload carries the span from loading to that moment.
		/// </summary>
		public DateTime?	StartTime { get; set; }
		public DateTime?	EndTime { get; set; }

		IActivityLogService ActivityLogService { get; set; }
		IFormsService FormsService { get; set; }
		public bool IsTimerRunning { get; set; }
		/// <summary>
		/// Set only after the first successful AutoSaveForm. From then on, saves send
		/// IsNewAssessment false and reuse AssessmentEntryId, and DoDiscardCommand knows there is
		/// an entry to delete.
		/// </summary>
		public bool IsFirstAutoSaveComplete { get; set; }

		/// <summary>
		/// Six switches read by DoFilterCommand. Indexes 0 to 3 test the RHS observation,
		/// documents, child and staff marks, 4 tests IsFlagged, and 5 keeps questions whose
		/// IsValidated is false.
		/// </summary>
		public bool[] Filters { get; set; } = new bool[6]; 

		/// <summary>
		/// Subscriptions are made at construction, so messages can arrive before Init or Load has
		/// run, while CurrentGroup is still null and Questions is the initial empty list.
		/// </summary>
		public RHSAssessmentViewModel(IFormsDelegate formsDelegate, ICalnetroPrompt prompt, IActivityLogService activityLogService, IFormsService formsService)
		{
			Prompt = prompt;
			FormsDelegate = formsDelegate;
			ActivityLogService = activityLogService;
			FormsService = formsService;

			_quesUpdatedToken = Messenger.Subscribe<QuestionUpdatedMessage>((message) =>
			{
				//Update visibility of question,if any constraint are set which depend on this question Value
				UpdateQuestionVisibility(message.Question);
				UpdateCompletedQuestionCount();
				UpdateIncompleteQuestion(message.Question);
				// The visibility and count updates run on the messenger thread before the save is
				// queued, so the draft includes the latest visibility state. Saves run one at a
				// time, so a second quick edit updates the entry the first one created.
				Task.Run(() => AutoSaveForm());
			});

			// Re-running validation moves the incomplete marker to the first question of the
			// current group that is still not validated.
			_nextIncompleteQuesToken = Messenger.Subscribe<NextIncompleteQuestionMessage>((message) =>
			{
				ValidateQuestions();
			});

			// An option change only queues a save; visibility and the completed count are not
			// recomputed for it.
			_optionUpdatedToken = Messenger.Subscribe<OptionUpdatedMessage>((message) =>
				{
					Task.Run(() => AutoSaveForm());
				});
				
			// CrossConnectivity.Current is a static shared instance, so this handler must be
			// removed in DisposeImpl or the instance keeps referencing this view model.
			CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
		}

		/// <summary>
		/// Re-checks only the question currently held in IncompleteQuestion. For an RHS score
		/// question, no external score means incomplete. An external score whose selected external
		/// question is not validated means incomplete with IsExternalIncomplete set. Anything else
		/// is complete. For other types the flags are cleared once IsValidated is true, but they
		/// are never set here.
		/// </summary>
		void UpdateIncompleteQuestion(QuestionDto question)
		{
			if (IncompleteQuestion == null)
				return;

			if (IncompleteQuestion.Id == question.Id)
			{
				if (question.Type == QuestionType.RHSScore)
				{
					var rhsQuestion = question.RHS;
					if (rhsQuestion == null)
						return;

					if (rhsQuestion.ExternalScore != null && rhsQuestion.SelectedExternalQuestion != null && !rhsQuestion.SelectedExternalQuestion.IsValidated)
					{
						//It's incomplete if an external score is given, but the matching external question is not answered
						question.IsIncomplete = true;
						question.IsExternalIncomplete = true;
					}
					else if (rhsQuestion.ExternalScore == null)
					{
						question.IsIncomplete = true;
						question.IsExternalIncomplete = false;
					}
					else
					{
						question.IsIncomplete = false;
						question.IsExternalIncomplete = false;
					}
				}
				else
				{
					if (question.IsValidated)
					{
						question.IsIncomplete = false;
						question.IsExternalIncomplete = false;
					}
				}
				// IndexOf returns -1 when the current filter hides the question, so views then
				// receive -1 instead of a row to refresh.
				RefreshIndex = FilteredQuestions.IndexOf(question);
			}
		}

		/// <summary>
		/// Raises ShowNoInternetDialog only when the connection is lost and only while
		/// IsNetworkDialogShown is false, so repeated drops show one dialog; reconnecting changes
		/// nothing here.
		/// </summary>
		void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
		{
			if (!e.IsConnected)
			{
				if (!IsNetworkDialogShown)
				{
					IsNetworkDialogShown = true;
					ShowNoInternetDialog = true;
				}
			}
		}

		#region Group Loading For Assessment

		/// <summary>
		/// Resets a question to unanswered by nulling Value and deselecting every option; a null or
		/// empty Options list leaves only the value cleared.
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
		/// Called with route parameters before Load. Unparsable or empty ids become 0 through
		/// int.TryParse. AssessmentEntryId keeps its current value, 0 on a new instance, when
		/// entryId is null or empty. Assessments is replaced only when the session holds a list.
		/// </summary>
		public void Init(string assessmentId, string categoryId, string entryId, bool isEdit)
		{
			var assessments = Session.Get<List<AssessmentDto>>("Assessments");
			if (assessments != null)
			{
				Assessments = assessments;
			}
			int assessmentNo;
			int.TryParse(assessmentId, out assessmentNo);
			CurrentAssessmentId = assessmentNo;

			int catId;
			int.TryParse(categoryId, out catId);
			CategoryId = catId;

			if (!string.IsNullOrEmpty(entryId))
			{
				int entryNo;
				int.TryParse(entryId, out entryNo);
				AssessmentEntryId = entryNo;
			}
			IsEdit = isEdit;
		}

		public int CategoryId { get; set; }
		public int AssessmentEntryId { get; set; }
		public bool IsEdit { get; set; }
		/// <summary>
		/// DoFillTestDataCommand does nothing until this reaches 10 and resets it to 0 after
		/// filling.
		/// </summary>
		public int ToolbarTapCount { get; set; }
		/// <summary>
		/// Count of questions in the current group that are not display-only; computed in the
		/// CurrentGroup setter.
		/// </summary>
		public int TotalValueQuestions { get; set; }

		int _refreshIndex;
		/// <summary>
		/// Index in FilteredQuestions of a row whose incomplete state changed. The setter raises
		/// PropertyChanged unconditionally, so assigning the same index again still triggers a
		/// refresh.
		/// </summary>
		public int RefreshIndex
		{
			get { return _refreshIndex; }
			set
			{
				_refreshIndex = value;
				RaisePropertyChanged(() => RefreshIndex);
			}
		}

		int _completedQuestions;

		public int CompletedQuestions
		{
			get { return _completedQuestions; }
			set
			{
				_completedQuestions = value;
				RaisePropertyChanged(() => CompletedQuestions);
			}
		}

		bool _showNoInternetDialog;

		public bool ShowNoInternetDialog
		{
			get { return _showNoInternetDialog; }
			set
			{
				_showNoInternetDialog = value;
				RaisePropertyChanged(() => ShowNoInternetDialog);
			}
		}

		int _currentAssessmentId;

		public int CurrentAssessmentId
		{
			get { return _currentAssessmentId; }
			set
			{
				_currentAssessmentId = value;
				RaisePropertyChanged(() => CurrentAssessmentId);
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

		AssessmentDto _currentAssessment;

		public AssessmentDto CurrentAssessment
		{
			get { return _currentAssessment; }
			set
			{
				_currentAssessment = value;
				RaisePropertyChanged(() => CurrentAssessment);
			}
		}

		AssessmentCompleteDto _assessmentComplete;

		public AssessmentCompleteDto AssessmentComplete
		{
			get { return _assessmentComplete; }
			set
			{
				_assessmentComplete = value;
				RaisePropertyChanged(() => AssessmentComplete);				
			}
		}

		MvxCommand _filterCommand;

		List<QuestionDto> _questions = new List<QuestionDto>();

		public List<QuestionDto> Questions
		{
			get { return _questions; }
			set
			{
				_questions = value;
				RaisePropertyChanged(() => Questions);
			}
		}

		List<QuestionDto> _filteredQuestions = new List<QuestionDto>();

		public List<QuestionDto> FilteredQuestions
		{
			get { return _filteredQuestions; }
			set
			{
				_filteredQuestions = value;
				RaisePropertyChanged(() => FilteredQuestions);
			}
		}

		public ICommand FilterCommand
		{
			get
			{
				_filterCommand = _filterCommand ?? new MvxCommand(DoFilterCommand);
				return _filterCommand;
			}
		}

		/// <summary>
		/// With every switch off, the filtered list is the Questions list itself, not a copy.
		/// Otherwise the switched-on tests combine with AND. Example: Filters[1] and Filters[4] on
		/// keeps only flagged questions whose RHS documents mark is true. A switched-off index is
		/// skipped, so false never works as a filter value.
		/// </summary>
		public void DoFilterCommand()
		{
			if (!Filters[0] && !Filters[1] && !Filters[2] && !Filters[3] && !Filters[4] && !Filters[5])
			{
				FilteredQuestions = Questions;
				return;
			}
			else
			{
				FilteredQuestions = new List<QuestionDto>();
				foreach (var question in Questions)
				{
					var valid = true;
					// Indices 0 to 3 read question.RHS; a question without RHS matches none of them.
					for (int i = 0; i < 6; i++)
					{
						// Only switched-on indexes are tested; index 5 compares the negated
						// IsValidated with true.
						if (Filters[i])
						{
							if (i == 0)
								valid = valid && question.RHS?.IsObservationMarked == Filters[i];
							else if (i == 1)
								valid = valid && question.RHS?.IsDocumentsMarked == Filters[i];
							else if (i == 2)
								valid = valid && question.RHS?.IsChildMarked == Filters[i];
							else if (i == 3)
								valid = valid && question.RHS?.IsStaffMarked == Filters[i];
							else if (i == 4)
								valid = valid && question.IsFlagged == Filters[i];
							else if (i == 5)
								valid = valid && !(question.IsValidated) == Filters[i];
						}
					}
					if (valid)
						FilteredQuestions.Add(question);
				}
			}
		}

		List<QuestionDto> _changedQuestions = new List<QuestionDto>();

		public List<QuestionDto> ChangedQuestions
		{
			get { return _changedQuestions; }
			set
			{
				_changedQuestions = value;
				RaisePropertyChanged(() => ChangedQuestions);
			}
		}

		QuestionDto _currentQuestion = null;

		public QuestionDto CurrentQuestion
		{
			get { return _currentQuestion; }
			set
			{
				_currentQuestion = value;
				RaisePropertyChanged(() => CurrentQuestion);
			}
		}

		List<QuestionDto> _incompleteQuestions = new List<QuestionDto>();

		public List<QuestionDto> IncompleteQuestions
		{
			get { return _incompleteQuestions; }
			set
			{
				_incompleteQuestions = value;
				RaisePropertyChanged(() => IncompleteQuestions);
			}
		}

		QuestionDto _incompleteQuestion = null;

		public QuestionDto IncompleteQuestion
		{
			get { return _incompleteQuestion; }
			set
			{
				_incompleteQuestion = value;
				RaisePropertyChanged(() => IncompleteQuestion);
			}
		}

		QuestionDto _updatedQuestion = null;

		public QuestionDto UpdatedQuestion
		{
			get { return _updatedQuestion; }
			set
			{
				_updatedQuestion = value;
				RaisePropertyChanged(() => UpdatedQuestion);
			}
		}

		string _nextButtonTitle;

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
			get
			{
				return false;
			}
		}

		bool _shouldSubmitAssessment;

		public bool ShouldSubmitAssessment
		{
			get { return _shouldSubmitAssessment; }
			set
			{
				_shouldSubmitAssessment = value;
				RaisePropertyChanged(() => ShouldSubmitAssessment);
			}
		}	

		bool _resumeTimerIfAvailable;

		public bool ResumeTimerIfAvailable
		{
			get { return _resumeTimerIfAvailable; }
			set
			{
				_resumeTimerIfAvailable = value;
				RaisePropertyChanged(() => ResumeTimerIfAvailable);
			}
		}

		bool _isTimeOver;

		public bool IsTimeOver
		{
			get { return _isTimeOver; }
			set { 
				_isTimeOver = value;
				RaisePropertyChanged(() => IsTimeOver);
			}		
		}

		/// <summary>
		/// Order matters in this setter. The field is assigned first, so HasNextGroup reads the new
		/// group when the button title is chosen. Visibility is applied before the group's
		/// questions become Questions, and the completed count runs last because it iterates
		/// Questions. FilteredQuestions is reset to the full list while Filters keeps its switches.
		/// Example: 10 questions with 2 display-only give TotalValueQuestions 8.
		/// </summary>
		QuestionGroupDto _currentGroup;

		public QuestionGroupDto CurrentGroup
		{
			get { return _currentGroup; }
			set
			{
				_currentGroup = value;
				NextButtonTitle = HasNextGroup ? TextSource.GetText("msgNext").ToUpper() : TextSource.GetText("msgSubmit").ToUpper();
				RaisePropertyChanged(() => CurrentGroup);
				SetQuestionsVisibility();
				Questions = CurrentGroup.Questions;
				FilteredQuestions = Questions;
				int displayCount = CurrentGroup.Questions.Count(x => x.IsDisplayOnly);
				TotalValueQuestions = CurrentGroup.Questions.Count - displayCount;
				UpdateCompletedQuestionCount();
			}
		}

		/// <summary>
		/// Makes every question visible except question 137. Its visibility and mandatory flag
		/// follow the IsSelected state of question 136 in the same group; if 136 is absent, 137
		/// keeps its previous flags.
		/// </summary>
		void SetQuestionsVisibility()
		{
			foreach (var question in CurrentGroup.Questions)
			{
				if (question != null && question.Id == 137)
				{
					var radioQuestion = CurrentGroup.Questions.FirstOrDefault(x => x.Id == 136);
					if (radioQuestion != null)
					{
						question.IsVisible = radioQuestion.IsSelected;
						question.IsMandatory = radioQuestion.IsSelected;
					}
				}
				else
				{
					question.IsVisible = true;
				}
			}
		}

		/// <summary>
		/// Selecting or deselecting question 136 shows or hides question 137 and makes it mandatory
		/// or optional. Hiding 137 also clears its options, and 137 is published through
		/// UpdatedQuestion so the view can redraw it. Questions whose constraints name the changed
		/// question are then re-evaluated against the whole list.
		/// </summary>
		void UpdateQuestionVisibility(QuestionDto question)
		{
			if (question == null)
				return;
			if (question != null && question.Id == 136)
			{
				var enableQuestion = Questions.FirstOrDefault(x => x.Id == 137);
				if (enableQuestion != null)
				{
					enableQuestion.IsVisible = question.IsSelected;
					enableQuestion.IsMandatory = question.IsSelected;
					if (!question.IsSelected)
					{
						var options = enableQuestion.Options;
						if (options.Any())
						{
							foreach (var opt in options)
							{
								opt.IsSelected = false;
							}
						}
					}
					this.UpdatedQuestion = enableQuestion;
				}
			}

			// The dependent re-evaluation below runs only for a changed question that has
			// constraints of its own.
			if (question.Constraints == null || question.Constraints.Count == 0)
				return;

			// Collects the distinct ids named by constraints whose DependentOnQuestionId is the
			// changed question. Example: constraints for question 5 on 2 and question 7 on 2 give
			// [5, 7] when question 2 changes.
			List<int> depQuesIds = Questions.Where(x => x.Constraints != null).SelectMany(x => x.Constraints).Where(x => x.DependentOnQuestionId == question.Id).Select(x => x.QuestionId).Distinct().ToList();
			var updatedQuestions = Questions.Where(x => depQuesIds.Contains(x.Id)).ToList();
			foreach (var ques in updatedQuestions)
			{
				ques.IsVisible = ConstraintEvaluator.EvaluateVisiblity(ques, this.Questions);
			}
			// A new list is assigned each time, so ChangedQuestions is raised even when it is
			// empty.
			this.ChangedQuestions = updatedQuestions;
		}

		/// <summary>
		/// Both group checks use the position in CurrentAssessment.Groups. A group missing from
		/// that list gives index -1, which means no previous group and a next group whenever the
		/// list has at least one entry.
		/// </summary>
		public bool HasPreviousGroup
		{
			get
			{
				if (this.CurrentGroup == null)
				{
					return false;
				}
				return this.CurrentAssessment.Groups.IndexOf(this.CurrentGroup) > 0 ? true : false;
			}
		}

		public bool HasNextGroup
		{
			get
			{
				if (this.CurrentGroup == null)
				{
					return false;
				}
				return this.CurrentAssessment.Groups.IndexOf(this.CurrentGroup) < this.CurrentAssessment.Groups.Count - 1 ? true : false;
			}
		}

		MvxCommand _nextQuestionCommand;
		public ICommand NextQuestionCommand
		{
			get
			{
				_nextQuestionCommand = _nextQuestionCommand ?? new MvxCommand(DoNextQuestionCommand);
				return _nextQuestionCommand;
			}
		}

		/// <summary>
		/// Validates only the current group before queuing Submit; it does not scan the other
		/// groups the way DoSubmitCommand does.
		/// </summary>
		void DoNextQuestionCommand()
		{
			ShouldSubmitAssessment = ValidateQuestions();
			if (this.ShouldSubmitAssessment)
			{
				Task.Run(() => Submit());
			}
		}

		MvxCommand _previousGroupCommand = null;
		public ICommand PreviousGroupCommand
		{
			get
			{
				_previousGroupCommand = _previousGroupCommand ?? new MvxCommand(DoPreviousGroupCommand);
				return _previousGroupCommand;
			}
		}

		/// <summary>
		/// Going back needs no validation, and the guard keeps groupIndex at 0 or more.
		/// </summary>
		public void DoPreviousGroupCommand()
		{
			if (!this.HasPreviousGroup)
				return;

			var groupIndex = this.CurrentAssessment.Groups.IndexOf(this.CurrentGroup) - 1;
			this.CurrentGroup = this.CurrentAssessment.Groups[groupIndex];

		}

		MvxCommand _nextGroupCommand = null;
		public ICommand NextGroupCommand
		{
			get
			{
				_nextGroupCommand = _nextGroupCommand ?? new MvxCommand(DoNextGroupCommand);
				return _nextGroupCommand;
			}
		}

		/// <summary>
		/// Moving forward is blocked while the current group has an unvalidated question.
		/// </summary>
		public void DoNextGroupCommand()
		{
			var valid = ValidateQuestions();
			if (!valid)
				return;

			if (this.HasNextGroup)
			{
				var groupIndex = this.CurrentAssessment.Groups.IndexOf(this.CurrentGroup) + 1;
				this.CurrentGroup = this.CurrentAssessment.Groups[groupIndex];
			}
			else
			{
				// The submit checks the other groups too, which may have been skipped by picking a
				// group directly.
				DoSubmitCommand();
			}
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
		/// Lets the user jump to any group without validation; the setter rebuilds the lists and
		/// counts for it.
		/// </summary>
		public void DoGroupSelectedCommand(QuestionGroupDto group)
		{
			this.CurrentGroup = group;
		}

		MvxCommand _submitCommand = null;
		public ICommand SubmitCommand
		{
			get
			{
				_submitCommand = _submitCommand ?? new MvxCommand(DoSubmitCommand);
				return _submitCommand;
			}
		}

		/// <summary>
		/// First validates the current group. It then walks every group in order; at the first
		/// unvalidated question it shows that group and marks the question instead of submitting.
		/// Example: groups A, B and C with a question in B unanswered switch the view to B. Submit
		/// is queued only when every question in every group is validated.
		/// </summary>
		public void DoSubmitCommand()
		{
			var valid = ValidateQuestions();
			if (!valid)
				return;

			foreach (var group in this.CurrentAssessment.Groups)
			{
				foreach (var question in group.Questions)
				{
					if (!question.IsValidated)
					{
						this.CurrentGroup = group;
						this.IncompleteQuestion = question;
						return;
					}
				}
			}
			Task.Run(() => Submit());
		}

		/// <summary>
		/// Runs off the UI thread. The busy indicator is raised before the confirmation and lowered
		/// on the decline path and after the try block. After confirmation it builds the payload,
		/// adds scores and an optional rounded location, and sends it through UpdateAssessment. On
		/// success, the alert's callback announces the submission and opens the summary for the
		/// returned entry id.
		/// </summary>
		public async Task Submit()
		{
			Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });

			var confirm = await Prompt.ConfirmAsync(TextSource.GetText("msgSubmitForm"), TextSource.GetText("msgConfirm"),
				TextSource.GetText("msgYes"), TextSource.GetText("msgNo"));

			if (!confirm)
			{
				Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
				return;
			}

			try
			{
				EndTime = DateTime.UtcNow;
				// IsNewAssessment is true only when the screen is neither editing nor holding an
				// auto-saved entry; in those two cases the existing entry id is set below.
				AssessmentComplete = new AssessmentCompleteDto()
				{
					Assessment = CurrentAssessment,
					CreatedDate = DateTime.UtcNow,
					SyncDate = DateTime.UtcNow,
					Status = AssessmentStatus.Active,
					StartTime = this.StartTime,
					EndTime = this.EndTime,
					CategoryId = this.CategoryId,
					IsNewAssessment = !IsEdit && !IsFirstAutoSaveComplete,
					UserId = this.CurrentUser.Id
				};

				// AssessmentComplete.Assessment is CurrentAssessment itself, so the RHSScores
				// computed for each group are written onto the live groups.
				CalculatScores();

				if (IsEdit || IsFirstAutoSaveComplete)
				{
					AssessmentComplete.Id = this.AssessmentEntryId;
				}

				var locationService = Resolver.CurrentResolver.Resolve<ILocationService>();
				Position position = null;
				// The position comes from the session cache, and only while location services are
				// on; with nothing cached, latitude and longitude are left unset.
				if (locationService.IsLocationServicesEnabled)
				{
					position = Session.Get<Position>(CurrentPositionKey);
				}
				if (position != null)
				{
					// Coordinates are rounded to three decimal places, so 12.34567 becomes 12.346.
					AssessmentComplete.Latitude = Math.Round(position.Latitude, 3);
					AssessmentComplete.Longitude = Math.Round(position.Longitude, 3);
				}

				var response = this.FormsService.UpdateAssessment(AssessmentComplete, false, false, false);

				if (response.IsValid)
				{
					Prompt.Alert(TextSource.GetText("msgFormSubmitted"), () =>
					{
						Messenger.Publish(new FormSubmittedMessage(this));
						ShowViewModel<RHSSummaryViewModel>(new { assessmentEntryId = response.Id2.ToString(), fromAssessment = true });
					},
						"", TextSource.GetText("msgOk"));
				}
				else
				{
					// A rejected response publishes an error through the busy message, and the
					// publish after the try block then follows with IsActive false.
					Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true, Message = TextSource.GetText("msgSubmitFailed"), MessageType = Calnetro.Core.Messages.MessageType.Error });
				}
			}
			catch (Exception ex)
			{
				ex.HandleException("msgConnectionError", false);
			}
			Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
		}

		/// <summary>
		/// Computes RHS score totals for each RHSScore group, then sums them into the entry. Each
		/// scored question adds 1 to the maximum and adds its score, with a null score counting as
		/// 0. Example: external scores 1, 0.5 and null, with only the first flagged, give
		/// MaxExternalScore 3, TotalExternalScore 1.5, MaxFlaggedExternalScore 1 and
		/// FlaggedExternalScore 1. Internal scores follow the same rule.
		/// </summary>
		void CalculatScores()
		{
			var rhsGroups = this.AssessmentComplete.Assessment.Groups.Where(x => x.Type == QuestionGroupType.RHSScore).ToList();

			foreach (var group in rhsGroups)
			{
				if (group.Type == QuestionGroupType.RHSScore)
				{
					var questions = group.Questions.Where(x => x.Type == QuestionType.RHSScore && x.RHS != null).ToList();
					// A group with no scorable RHS questions keeps whatever RHSScores it already
					// had, and the sum below skips it only when that value is null.
					if (questions.Any())
					{
						RHSScoreDto dto = new RHSScoreDto();
						dto.MaxExternalScore = questions.Count();
						dto.TotalExternalScore = questions.Sum(x => x.RHS.ExternalScore.GetValueOrDefault());

						dto.MaxFlaggedExternalScore = questions.Where(x => x.IsFlagged).Count();
						dto.FlaggedExternalScore = questions.Where(x => x.IsFlagged).Sum(x => x.RHS.ExternalScore.GetValueOrDefault());

						dto.MaxInternalScore = questions.Count();
						dto.TotalInternalScore = questions.Sum(x => x.RHS.InternalScore.GetValueOrDefault());

						dto.MaxFlaggedInternalScore = questions.Where(x => x.IsFlagged).Count();
						dto.FlaggedInternalScore = questions.Where(x => x.IsFlagged).Sum(x => x.RHS.InternalScore.GetValueOrDefault());

						group.RHSScores = dto;
					}
				}
			}

			// RHSEntry is replaced on every call, so the totals never accumulate across repeated
			// submits.
			this.AssessmentComplete.RHSEntry = new RHSEntryDto();
			var sum = new RHSScoreDto();
			var scoredGroups = rhsGroups.Where(x => x.RHSScores != null).ToList();
			sum.MaxExternalScore = scoredGroups.Sum(x => x.RHSScores.MaxExternalScore);
			sum.TotalExternalScore = scoredGroups.Sum(x => x.RHSScores.TotalExternalScore);
			sum.MaxFlaggedExternalScore = scoredGroups.Sum(x => x.RHSScores.MaxFlaggedExternalScore);
			sum.FlaggedExternalScore = scoredGroups.Sum(x => x.RHSScores.FlaggedExternalScore);

			sum.MaxInternalScore = scoredGroups.Sum(x => x.RHSScores.MaxInternalScore);
			sum.TotalInternalScore = scoredGroups.Sum(x => x.RHSScores.TotalInternalScore);
			sum.MaxFlaggedInternalScore = scoredGroups.Sum(x => x.RHSScores.MaxFlaggedInternalScore);
			sum.FlaggedInternalScore = scoredGroups.Sum(x => x.RHSScores.FlaggedInternalScore);

			this.AssessmentComplete.RHSEntry.RHSScores = sum;
		}

		/// <summary>
		/// Clears the incomplete flags on every question of the current group, then marks only the
		/// first unvalidated one and makes it IncompleteQuestion. IncompleteQuestions lists every
		/// unvalidated question in group order. Returns true, with IncompleteQuestion null, only
		/// when there are none.
		/// </summary>
		bool ValidateQuestions()
		{
			this.IncompleteQuestions.Clear();
			foreach (var question in CurrentGroup.Questions)
			{
				if (!question.IsValidated)
				{
					this.IncompleteQuestions.Add(question);
				}

				question.IsIncomplete = question.IsExternalIncomplete = false;
			}
			if (IncompleteQuestions.Count > 0)
			{
				var question = IncompleteQuestions.First();
				question.IsIncomplete = true;

				if (question.Type == QuestionType.RHSScore)
				{
					if (question.RHS.ExternalScore != null && !question.RHS.SelectedExternalQuestion.IsValidated)
					{
						question.IsExternalIncomplete = true;
					}
				}
				IncompleteQuestion = question;
				return false;
			}
			else
			{
				IncompleteQuestion = null;
				return true;
			}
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
		/// Only closes the screen after confirmation; unlike DoDiscardCommand, it does not delete
		/// an auto-saved entry.
		/// </summary>
		async void DoClearAssessmentCommand()
		{
			var message = TextSource.GetText("msgDiscardFormConfirm");

			var confirm = await Resolver.CurrentResolver.Resolve<ICalnetroPrompt>().ConfirmAsync(message, TextSource.GetText("msgDiscardForm"),
				TextSource.GetText("msgYesDiscard"), TextSource.GetText("msgNo"));

			if (confirm)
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
		/// Resets only the questions the filter currently shows and skips display-only ones.
		/// FilteredQuestions is raised for the same list so that bound views re-read the reset
		/// values. The count is recomputed over the full group, and no save is queued here.
		/// </summary>
		async void DoClearQuestionsCommand()
		{
			var message = TextSource.GetText("msgClearQuestionsConfirm");

			var confirm = await Resolver.CurrentResolver.Resolve<ICalnetroPrompt>().ConfirmAsync(message, TextSource.GetText("msgClearQuestions"),
				TextSource.GetText("msgYesClear"), TextSource.GetText("msgNo"));

			if (confirm)
			{
				foreach (var question in FilteredQuestions)
				{
					if (!question.IsDisplayOnly)
						VellavoHelper.ResetQuestion(question);
				}
				RaisePropertyChanged(() => FilteredQuestions);
				UpdateCompletedQuestionCount();
			}
		}

		/// <summary>
		/// Counts the answered questions of the current group, skipping display-only ones, with one
		/// rule per type. Single checkboxes need IsSelected, and the text variant also needs a
		/// value. Physical infrastructure needs the selection plus number, area and comment, and
		/// audio needs recorded bytes or text. Other input types need a value and option types need
		/// a selected option; a question matching no rule is never counted.
		/// </summary>
		void UpdateCompletedQuestionCount()
		{
			int count = 0;
			foreach (var question in Questions)
			{
				if (question.IsDisplayOnly)
					continue;

				if (question.Type == QuestionType.SingleCheckbox)
				{
					if (question.IsSelected)
						count++;
				}
				else if (question.Type == QuestionType.SingleCheckboxWithText)
				{
					if (question.IsSelected && !String.IsNullOrEmpty(question.Value))
						count++;
				}
				else if (question.Type == QuestionType.PhysicalInfrastucture)
				{
					if (question.IsSelected)
					{
						var rhs = question.RHS;
						if (rhs != null &&
							!String.IsNullOrEmpty(rhs.PhysicalInfraNumber) && !String.IsNullOrEmpty(rhs.PhysicalInfraArea) &&
							!String.IsNullOrEmpty(rhs.PhysicalInfraComment))
						{
							count++;
						}
					}
				}
				else if (question.Type == QuestionType.AudioWithText)
				{
					if ((question.Media != null && question.Media.Bytes != null) ||
						!String.IsNullOrEmpty(question.Value))
					{
						count++;
					}
				}
				else if (question.Type == QuestionType.RHSScore || question.Type == QuestionType.RHSBonus)
				{
					// An RHS score or bonus question counts only once an external score is set.
					// Scores 0, 0.5 and 1 pick Question1, Question2 and Question3, and the picked
					// question must also have a selected option. Any other score, or a missing
					// sub-question, counts at once. Example: a score of 0.5 with no option of
					// Question2 selected is not counted.
					var rhs = question.RHS;
					if (rhs != null)
					{
						if (rhs.ExternalScore != null)
						{
							QuestionDto selectedExternalQestion = null;
							if (rhs.ExternalScore.Value == 0)
							{
								selectedExternalQestion = rhs.Question1;
							}
							else if (rhs.ExternalScore.Value == 0.5)
							{
								selectedExternalQestion = rhs.Question2;
							}
							else if (rhs.ExternalScore.Value == 1)
							{
								selectedExternalQestion = rhs.Question3;
							}
							if (selectedExternalQestion != null)
							{
								if (selectedExternalQestion.Options.Where(x => x.IsSelected).Any())
								{
									count++;
								}
							}
							else
							{
								count++;
							}
						}
					}
				}
				else if (question.Type == QuestionType.MultipleNameNumberText)
				{
					// Counts only when the value yields at least one answer and every answer
					// yields a non-empty set of non-empty parts; one blank part in any answer
					// leaves the question uncounted.
					if (!String.IsNullOrEmpty(question.Value))
					{
						var answersArray = VellavoHelper.GetQuestionValues(question.Value);
						if (answersArray.Any())
						{
							bool isCompleteAllFields = true;
							foreach (var answer in answersArray)
							{
								var detailsArray = VellavoHelper.GetNamePhoneValues(answer);
								if (!detailsArray.Any())
								{
									isCompleteAllFields = false;
									break;
								}
								if (detailsArray.Any(x => String.IsNullOrEmpty(x)))
								{
									isCompleteAllFields = false;
									break;
								}
							}
							if (isCompleteAllFields)
							{
								count++;
							}
						}
					}
				}
				else
				{
					if (question.TakesUserInput)
					{
						if (!String.IsNullOrEmpty(question.Value))
							count++;
					}
					else
					{
						if (question.HasMultipleOptions)
						{
							if (question.Options != null)
							{
								if (question.Options.Any(x => x.IsSelected))
									count++;
							}
						}
					}
				}
			}
			this.CompletedQuestions = count;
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
		/// Load runs on a worker thread, so the command returns before loading finishes.
		/// </summary>
		public void DoLoadCommand()
		{
			Task.Run(() => this.Load());
		}

		/// <summary>
		/// Fetches the assessment for the current user, assessment id and language, and adds the
		/// entry id in edit mode. The first group is shown only when the first group's question
		/// list is not null. With no assessment returned, nothing is shown, but StartTime is still
		/// set.
		/// </summary>
		public async void Load()
		{

			Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });

			try
			{
				AssessmentSearchDto dto = new AssessmentSearchDto()
				{
					UserId = this.CurrentUser.Id,
					AssessmentId = this.CurrentAssessmentId,
					LanguageId = this.SelectedLanguageId
				};
				if (IsEdit)
				{
					dto.Assessment = new AssessmentCompleteDto()
					{
						Id = this.AssessmentEntryId
					};
				}
				var result = this.FormsService.GetAssessment(dto);
				if (result.Assessment != null)
				{
					this.CurrentAssessment = result.Assessment;
					if (CurrentAssessment.Groups != null && CurrentAssessment.Groups.Count > 0)
					{
						if (CurrentAssessment.Groups[0].Questions != null)
						{
							foreach (var group in CurrentAssessment.Groups)
							{
								if (group.Questions != null && group.Questions.Count > 0)
								{
									// Serial numbers restart at 1 in each group and skip
									// display-only questions; a value question, a display-only one
									// and another value question get 1, none and 2.
									int serialNumber = 1;
									for (int i = 0; i < group.Questions.Count; i++)
									{
										var question = group.Questions[i];
										if (!question.IsDisplayOnly)
										{
											question.SerialNo = serialNumber;
											serialNumber++;
										}
									}
								}
							}
							CurrentGroup = CurrentAssessment.Groups[0];
						}
					}
					// Set again here because the CurrentGroup setter does not run when there are
					// no groups; with CurrentGroup null, HasNextGroup is false and the title uses
					// the submit text.
					this.NextButtonTitle = this.HasNextGroup ? TextSource.GetText("msgNext").ToUpper() : TextSource.GetText("msgSubmit").ToUpper();
					RestartTimer();
				}
				StartTime = DateTime.UtcNow;
			}
#pragma warning disable
			catch (Exception ex)
			{
				ex.HandleException("msgConnectionError", false);
			}
#pragma warning restore
			Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });

		}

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
		/// Every auto-save sends the whole current assessment together with AssessmentEntryId. It
		/// is marked new only for a new form before the first successful save. A rejected response
		/// leaves the id and the flag unchanged, so the next save again marks itself new.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AutoSaveForm()
		{
			
			try {
				EndTime = DateTime.UtcNow;
				AssessmentCompleteDto assessment = new AssessmentCompleteDto()
				{
					Assessment = CurrentAssessment,
					CreatedDate = DateTime.UtcNow,
					SyncDate = DateTime.UtcNow,
					Status = AssessmentStatus.Active,
					StartTime = this.StartTime,
					EndTime = this.EndTime,
					CategoryId = this.CategoryId,
					UserId = this.CurrentUser.Id,
					Id = this.AssessmentEntryId
				};
				if (IsEdit)
				{
					assessment.IsNewAssessment = false;
				}
				else {
					assessment.IsNewAssessment = !IsFirstAutoSaveComplete;
				}
				var response = this.FormsService.UpdateAssessment(assessment, false, false, true);

				if (response.IsValid)
				{
					this.AssessmentEntryId = response.Id2;
					this.IsFirstAutoSaveComplete = true;
				}
			}
			#pragma warning disable
			catch (Exception ex)
			{
				ex.HandleException("msgConnectionError", false);
			}
			#pragma warning restore


		}

		/// <summary>
		/// Saves like AutoSaveForm but shows busy state and feedback. On success, the alert
		/// callback announces the form and closes the screen; a rejected response publishes an
		/// error message. Unlike AutoSaveForm, it does not store the returned id.
		/// </summary>
		public void DoSaveIncompleteFormCommand()
		{
			Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });

			try
			{
				EndTime = DateTime.UtcNow;
				AssessmentCompleteDto assessment = new AssessmentCompleteDto()
				{
					Assessment = CurrentAssessment,
					CreatedDate = DateTime.UtcNow,
					SyncDate = DateTime.UtcNow,
					Status = AssessmentStatus.Active,
					StartTime = this.StartTime,
					EndTime = this.EndTime,
					CategoryId = this.CategoryId,
					IsNewAssessment = !IsEdit && !IsFirstAutoSaveComplete,
					UserId = this.CurrentUser.Id,
					Id = this.AssessmentEntryId
				};
				var response = this.FormsService.UpdateAssessment(assessment, false, false, true);

				if (response.IsValid)
				{
					Prompt.Alert(TextSource.GetText("msgFormSaved"), () =>
					{
						Messenger.Publish(new FormSubmittedMessage(this));
						Close(this);
					}, "", TextSource.GetText("msgOk"));
				}
				else
				{
					Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true, Message = TextSource.GetText("msgSubmitFailed"), MessageType = Calnetro.Core.Messages.MessageType.Error });
				}

			}
#pragma warning disable
			catch (Exception ex)
			{
				ex.HandleException("msgConnectionError", false);
			}
#pragma warning restore
			Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });

		}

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
		/// Does nothing until ToolbarTapCount reaches 10. It then resets the count and fills dummy
		/// answers into every mandatory question of every group, not just the current one.
		/// </summary>
		public void DoFillTestDataCommand()
		{
			if (ToolbarTapCount < 10)
				return;

			this.ToolbarTapCount = 0;
			foreach (var group in this.CurrentAssessment.Groups)
			{
				for (int i = 0; i < group.Questions.Count; i++)
				{
					var question = group.Questions[i];
					SetQuestionDummyValue(question);
				}
			}
			// The question objects were changed in place, so both lists are raised explicitly for
			// the views to re-read them.
			RaisePropertyChanged(() => Questions);
			RaisePropertyChanged(() => FilteredQuestions);
			UpdateCompletedQuestionCount();
		}

		/// <summary>
		/// Only mandatory questions are filled unless isSubQuestion is true. Progress, text input
		/// and name-number questions are filled only when empty, and option questions only when
		/// nothing is selected. RHS, checkbox, infrastructure and audio questions are overwritten.
		/// An RHS question gets 0.5 for both scores, which UpdateCompletedQuestionCount maps to
		/// Question2.
		/// </summary>
		void SetQuestionDummyValue(QuestionDto ques, bool isSubQuestion = false)
		{
			if (!isSubQuestion && !ques.IsMandatory)
				return;

			if (ques.Type == QuestionType.Progress && String.IsNullOrEmpty(ques.Value))
			{
				ques.Value = "70";
			}
			else if (ques.Type == QuestionType.RHSScore || ques.Type == QuestionType.RHSBonus)
			{
				var rhs = ques.RHS;
				if (rhs == null)
					rhs = ques.RHS = new RHSQuestionDto();
				rhs.ExternalScore = 0.5;
				rhs.InternalScore = 0.5;
				rhs.IsObservationAns = true;
			}
			else if (ques.Type == QuestionType.SingleCheckboxWithText)
			{
				ques.IsSelected = true;
				ques.Value = "Single checkbox comment test";
			}
			else if (ques.Type == QuestionType.SingleCheckbox)
			{
				ques.IsSelected = true;
			}
			else if (ques.Type == QuestionType.PhysicalInfrastucture)
			{
				var rhs = ques.RHS;
				rhs.PhysicalInfraNumber = "Test PhyInfra Number";
				rhs.PhysicalInfraArea = "Test PhyInfra Area";
				rhs.PhysicalInfraComment = "Test PhyInfra Comment";
			}
			else if (ques.Type == QuestionType.AudioWithText)
			{
				ques.Value = "Audio Test";
			}
			else if (ques.Type == QuestionType.MultipleNameNumberText)
			{
				if (String.IsNullOrEmpty(ques.Value))
					ques.Value = "Test Name;;1234567890";
			}
			else if (ques.TakesUserInput && String.IsNullOrEmpty(ques.Value))
			{
				if (ques.Type == QuestionType.WholeNumber)
				{
					ques.Value = "25";
				}
				else if (ques.Type == QuestionType.Decimal)
				{
					ques.Value = "50.25";
				}
				else
				{
					ques.Value = "User input test";
				}
			}
			else if (ques.HasMultipleOptions)
			{
				if (ques.Options == null || ques.Options.Count == 0)
					return;
				if (ques.Options.FirstOrDefault(x => x.IsSelected) == null)
					ques.Options[0].IsSelected = true;
			}
		}

		public void StopTimer()
		{
			this.IsTimerRunning = true;
		}

		public void RestartTimer()
		{
			this.IsTimerRunning = false;
		}

		MvxCommand _discardCommand;

		public ICommand DiscardCommand
		{
			get
			{
				_discardCommand = _discardCommand ?? new MvxCommand(DoDiscardCommand);
				return _discardCommand;
			}
		}

		/// <summary>
		/// Deletes the entry only for a new form that an auto-save has already stored; an entry
		/// opened for editing is left as stored. The screen closes whether or not the delete
		/// succeeds, and FormSubmittedMessage is published only on success.
		/// </summary>
		void DoDiscardCommand()
		{
			this.StopTimer();
			if (!this.IsEdit && this.IsFirstAutoSaveComplete)
			{
				AssessmentSearchDto dto = new AssessmentSearchDto()
				{
				};
				dto.Assessment = new AssessmentCompleteDto()
				{
					Id = AssessmentEntryId
				};
				var result = this.FormsService.DeleteAssessment(dto);
				if (result.IsValid)
				{
					Messenger.Publish(new FormSubmittedMessage(this));
				}
				
			}
			Close(this);
		}

		/// <summary>
		/// Releases every callback this view model registered, meaning the three messenger
		/// subscriptions and the connectivity handler, before the base cleanup runs.
		/// </summary>
		public override void DisposeImpl()
		{
			this.StopTimer();
			_quesUpdatedToken.Dispose();
			_nextIncompleteQuesToken.Dispose();
			_optionUpdatedToken.Dispose();
			CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
			base.DisposeImpl();
		}

		#endregion
	}
}
