/*
 * Shows a per-group score summary for one assessment entry and lets the user switch between four
 * score views. Init stores the entry id and where Back should go. LoadCommand fetches the summary
 * from FormsService, keeps its ScoreGroups in Groups and fills SummaryItems with the external
 * view. Each Show command rebuilds SummaryItems from Groups with two score texts per group, so
 * Groups must be loaded before any of them runs. SummaryItems is one list that is cleared and
 * refilled in place, which is why each rebuild raises its change notification by hand.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Calnetro.Core.Core;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Forms.Contract.Dto;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.Course.Contract;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.ViewModels.Home;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.ViewModels.Login;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Messages;
using Calnetro.Core.ExceptionHandling;
using Calnetro.Core.Core.Dto;
using TalvoMex.Core.ViewModels.Report;
using TalvoMex.Core.Common;

namespace TalvoMex.Core.ViewModels.RHS
{
    public class RHSSummaryViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts as an empty list, so bindings see no rows rather than null before loading.
        /// </summary>
        List<RHSSummaryItemDto> _groupItems = new List<RHSSummaryItemDto>();

        RHSSummaryDto _summary;
        List<QuestionGroupDto> _groups;
        MvxCommand _showExternalScoresCommand;
        MvxCommand _showTotalScoresCommand;
        MvxCommand _showFlaggedScoresCommand;
        MvxCommand _showInternalScoresCommand;

        /// <summary>
        /// The entry id arrives as a string and is turned into an int by VellavoHelper.GetId;
        /// fromAssessment decides where Back goes.
        /// </summary>
        public void Init(string assessmentEntryId, bool fromAssessment)
        {
            AssessmentEntryId = VellavoHelper.GetId(assessmentEntryId);
            this.FromAssessment = fromAssessment;
        }

        MvxCommand _backCommand;
        MvxCommand _loadCommand;

        public RHSSummaryDto Summary
        {
            get
            {
                return _summary;
            }
            set
            {
                _summary = value;
                RaisePropertyChanged(() => Summary);
            }
        }

        public List<QuestionGroupDto> Groups
        {
            get
            {
                return _groups;
            }
            set
            {
                _groups = value;
                RaisePropertyChanged(() => Groups);
            }
        }

        public List<RHSSummaryItemDto> SummaryItems
        {
            get
            {
                return _groupItems;
            }
            set
            {
                _groupItems = value;
                RaisePropertyChanged(() => SummaryItems);
            }
        }

        public int AssessmentEntryId { get; set; }

        public bool FromAssessment { get; set; }


        public override ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxCommand(DoBackCommand);
                return _backCommand;
            }
        }

        public void DoBackCommand()
        {
            // When not opened from an assessment, Back just closes. Otherwise it opens
            // RHSFormsViewModel for the category id kept in session under SelectedCategoryId.
            if (!FromAssessment)
            {
                Close(this);
                return;
            }
            else
            {
                String categoryId = Session.Get<String>(BaseViewModel.SelectedCategoryId);
                ShowViewModel<RHSFormsViewModel>(new { categoryId = categoryId });
            }
        }

        public ICommand LoadCommand
        {
            get
            {
                _loadCommand = _loadCommand ?? new MvxCommand(DoLoadCommand);
                return _loadCommand;
            }
        }

        public void DoLoadCommand()
        {
            // The busy indicator is turned off after the try/catch whether loading succeeded,
            // returned null or threw.
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });

            try
            {
                var summary = FormsService.GetRHSSummary(AssessmentEntryId);

                // A null summary leaves Summary, Groups and SummaryItems as they were.
                if (summary != null)
                {
                    Summary = summary;
                    Groups = Summary.ScoreGroups;
                    // External scores are the default view after every load. A null ScoreGroups
                    // makes this throw inside the try, so it is reported as a connection error.
                    DoShowExtermalScoresCommand();
                }

            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e, "msgConnectionError");
            }
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
        }

        public ICommand ShowExternalScoresCommand
        {
            get
            {
                _showExternalScoresCommand = _showExternalScoresCommand ?? new MvxCommand(DoShowExtermalScoresCommand);
                return _showExternalScoresCommand;
            }
        }

        public void DoShowExtermalScoresCommand()
        {
            // Clear changes the existing list, so the SummaryItems setter does not run and no
            // notification fires until the explicit raise at the end.
            SummaryItems.Clear();

            // Groups stays null until a load has set it, and a null Groups makes this loop throw.
            // Each group yields exactly one row.
            foreach (var group in Groups)
            {
                var score = group.RHSScores;

                RHSSummaryItemDto item = new RHSSummaryItemDto();
                item.GroupName = group.Name;
                // ScoreText1 shows the flagged external score out of its maximum, and ScoreText2
                // shows the external total. For example, FlaggedExternalScore 3,
                // MaxFlaggedExternalScore 5 and TotalExternalScore 12 give "3/5" and "12".
                item.ScoreText1 = score.FlaggedExternalScore.ToString() + "/" + score.MaxFlaggedExternalScore.ToString();
                item.ScoreText2 = score.TotalExternalScore.ToString();
                item.Type = RHSSummaryItemType.External;

                SummaryItems.Add(item);

            }

             RaisePropertyChanged(() => SummaryItems);
        }

        public ICommand ShowTotalScoresCommand
        {
            get
            {
                _showTotalScoresCommand = _showTotalScoresCommand ?? new MvxCommand(DoShowTotalScoresCommand);
                return _showTotalScoresCommand;
            }
        }

        public void DoShowTotalScoresCommand()
        {
            SummaryItems.Clear();

            foreach (var group in Groups)
            {
                var score = group.RHSScores;

                RHSSummaryItemDto item = new RHSSummaryItemDto();
                item.GroupName = group.Name;
                // The total view pairs the external total with the internal total, with no
                // fractions.
                item.ScoreText1 = score.TotalExternalScore.ToString();
                item.ScoreText2 = score.TotalInternalScore.ToString();
                item.Type = RHSSummaryItemType.Total;

                SummaryItems.Add(item);

            }

            RaisePropertyChanged(() => SummaryItems);
        }

        public ICommand ShowFlaggedScoresCommand
        {
            get
            {
                _showFlaggedScoresCommand = _showFlaggedScoresCommand ?? new MvxCommand(DoShowFlaggedScoresCommand);
                return _showFlaggedScoresCommand;
            }
        }

        public void DoShowFlaggedScoresCommand()
        {
            SummaryItems.Clear();

            foreach (var group in Groups)
            {
                var score = group.RHSScores;

                RHSSummaryItemDto item = new RHSSummaryItemDto();
                item.GroupName = group.Name;
                // The flagged view shows both flagged scores as fractions, external first. For
                // example, external 2 of 4 and internal 1 of 3 give "2/4" and "1/3".
                item.ScoreText1 = score.FlaggedExternalScore.ToString() + "/" + score.MaxFlaggedExternalScore.ToString();
                item.ScoreText2 = score.FlaggedInternalScore.ToString() + "/" + score.MaxFlaggedInternalScore.ToString();
                item.Type = RHSSummaryItemType.Flagged;

                SummaryItems.Add(item);

            }

            RaisePropertyChanged(() => SummaryItems);

        }

        public ICommand ShowInternalScoresCommand
        {
            get
            {
                _showInternalScoresCommand = _showInternalScoresCommand ?? new MvxCommand(DoShowInternalScoresCommand);
                return _showInternalScoresCommand;
            }
        }

        public void DoShowInternalScoresCommand()
        {
            SummaryItems.Clear();

            foreach (var group in Groups)
            {
                var score = group.RHSScores;

                RHSSummaryItemDto item = new RHSSummaryItemDto();
                item.GroupName = group.Name;
                // The internal view puts the internal total first and the flagged internal
                // fraction second, the reverse of the external view's column order.
                item.ScoreText1 = score.TotalInternalScore.ToString();
                item.ScoreText2 = score.FlaggedInternalScore.ToString() + "/" + score.MaxFlaggedInternalScore.ToString();
                item.Type = RHSSummaryItemType.Internal;

                SummaryItems.Add(item);

            }

            RaisePropertyChanged(() => SummaryItems);
        }
    }
}
