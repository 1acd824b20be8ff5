/*
 * Checks the RHS view models and DTOs directly, without driving the screen, inside the shared app
 * collection. Score builds a mandatory RHSScore question whose three follow-ups are fresh
 * mandatory check-box questions with ids 1, 2 and 3. Form starts the app, constructs the form view
 * model through the Mvx container and puts it on the first group. Each test then runs commands or
 * sets properties and reads the view model's state back. The constructor takes the server fixture
 * only so the class joins the collection, and does not keep it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using TalvoMex.Core.Messages;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.ViewModels.RHS;
using Xunit;

namespace TalvoMex.Tests
{
    /// <summary>The rules the RHS jobs rest on: grade bands, the follow-up an external score picks and its validation,
    /// question 137 following 136 and the check of every group before a submit, the filters, the summary texts.
    /// The score sums, maxima and flagged subsets are checked on a submitted form (RHSTests).</summary>
    [Collection("app")]
    public class RHSRuleTests : AppTest
    {
        public RHSRuleTests(ServerFixture server)
        {
        }

        /// <summary>
        /// Its last option, Other, is the one the validation test ticks, and it then needs text as
        /// well.
        /// </summary>
        static QuestionDto FollowUp(int id) => new QuestionDto
        {
            Id = id, Type = QuestionType.CheckBoxWithOptions, IsMandatory = true,
            Options = new List<OptionDto> { new OptionDto { OptionText = "Seen" }, new OptionDto { OptionText = "Other" } }
        };

        /// <summary>
        /// Each call builds new follow-ups, so two score questions never share answer state. The
        /// three flags exist for the filter test.
        /// </summary>
        static QuestionDto Score(int id, double? external, bool flagged = false, bool observation = false, bool documents = false) => new QuestionDto
        {
            Id = id, Type = QuestionType.RHSScore, IsMandatory = true, IsFlagged = flagged,
            RHS = new RHSQuestionDto { ExternalScore = external, IsObservationMarked = observation, IsDocumentsMarked = documents, Question1 = FollowUp(1), Question2 = FollowUp(2), Question3 = FollowUp(3) }
        };

        /// <summary>The form screen's view model as the app builds it, on the first of the groups.</summary>
        RHSAssessmentViewModel Form(params List<QuestionDto>[] groups)
        {
            // The app is started before anything is constructed from the Mvx container, as in
            // every test here that uses it.
            Start();
            var form = Mvx.IocConstruct<RHSAssessmentViewModel>();
            // Each list passed in becomes one group in the order given, so Groups[0] is the first
            // argument.
            form.CurrentAssessment = new AssessmentDto { Groups = groups.Select(g => new QuestionGroupDto { Questions = g }).ToList() };
            form.CurrentGroup = form.CurrentAssessment.Groups[0];
            return form;
        }

        [Theory]
        [InlineData(null, RHSGrade.F)]
        [InlineData(39.5, RHSGrade.F)]
        [InlineData(40.0, RHSGrade.D)]
        [InlineData(50.0, RHSGrade.C)]
        [InlineData(59.5, RHSGrade.C)]
        [InlineData(60.0, RHSGrade.B)]
        [InlineData(70.0, RHSGrade.A)]
        public void GradeBandsApplyToTheRawExternalTotal(double? total, RHSGrade grade)
        {
            // A null total leaves RHSScores itself null, so this case checks that Grade copes with
            // no scores and gives F.
            var entry = new RHSEntryDto { RHSScores = total == null ? null : new RHSScoreDto { TotalExternalScore = total.Value } };
            Assert.Equal(grade, entry.Grade);
        }

        [Fact]
        public void AnExternalScorePicksItsFollowUpWhichMustBeAnswered()
        {
            var question = Score(1, null);
            Assert.False(question.IsValidated);
            // The same question is scored in turn and the id of the follow-up it selects is read.
            // A score of 0 picks Question1, 0.5 picks Question2 and 1 picks Question3. A score of
            // 0.25, which is none of the three values, picks no follow-up.
            var picked = new[] { 0, 0.5, 1, 0.25 }.Select(s => { question.RHS.ExternalScore = s; return question.RHS.SelectedExternalQuestion?.Id; }).ToArray();
            Assert.Equal(new int?[] { 1, 2, 3, null }, picked);
            // A score alone is not enough, because the follow-up it picked is mandatory and still
            // unanswered.
            question.RHS.ExternalScore = 0.5;
            Assert.False(question.IsValidated);
            // Ticking Other still leaves the question invalid until text for it is given.
            question.RHS.Question2.Options.Last().IsSelected = true;
            Assert.False(question.IsValidated);
            // The follow-up's Value joins the ticked option and its text with three bars. With
            // that value set, the score question validates.
            question.RHS.Question2.Value = "Other|||Broken taps";
            Assert.True(question.IsValidated);
            // A mandatory bonus question with nothing set still validates, so the follow-up rule
            // is not applied to it.
            Assert.True(new QuestionDto { Type = QuestionType.RHSBonus, IsMandatory = true, RHS = new RHSQuestionDto() }.IsValidated);
        }

        [Fact]
        public void Question137FollowsItsCheckBoxAndSubmitStopsAtTheFirstIncompleteQuestionOfAnyGroup()
        {
            // No constraint links these two questions, so the dependency is found through their
            // ids 136 and 137.
            var playground = new QuestionDto { Id = 136, Type = QuestionType.SingleCheckbox, IsSelected = true };
            var condition = new QuestionDto { Id = 137, Type = QuestionType.RadioButtonList, Options = new List<OptionDto> { new OptionDto() } };
            var water = Score(21, null);
            var form = Form(new List<QuestionDto> { playground, condition }, new List<QuestionDto> { water });
            // With 136 ticked, 137 is shown and mandatory, even though it was built without
            // IsMandatory.
            Assert.True(condition.IsVisible && condition.IsMandatory);
            // Question 137 has an option but none of it is selected, so Submit stops on 137 before
            // reaching the second group.
            form.SubmitCommand.Execute(null);
            Assert.Same(condition, form.IncompleteQuestion);

            playground.IsSelected = false;
            // CurrentGroup is assigned again after unticking 136, and after that 137 reads as
            // hidden and optional.
            form.CurrentGroup = form.CurrentAssessment.Groups[0];
            Assert.False(condition.IsVisible || condition.IsMandatory);
            // With 137 no longer required, Submit passes the first group and stops on the unscored
            // water question. It also moves the form to the group that holds it.
            form.SubmitCommand.Execute(null);
            Assert.Same(water, form.IncompleteQuestion);
            Assert.Same(form.CurrentAssessment.Groups[1], form.CurrentGroup);

            // Next on the last group, picked directly, checks the groups before it too.
            water.RHS.ExternalScore = 1;
            // A score of 1 picks Question3, and ticking its first option completes the water
            // question. Re-ticking 136 makes 137 required again, so 137 is the only incomplete
            // question left.
            water.RHS.Question3.Options[0].IsSelected = true;
            playground.IsSelected = true;
            form.CurrentGroup = form.CurrentAssessment.Groups[0];
            form.GroupSelectedCommand.Execute(form.CurrentAssessment.Groups[1]);
            form.NextGroupCommand.Execute(null);
            Assert.Same(condition, form.IncompleteQuestion);
        }

        [Fact]
        public void AnAnswerChangeReevaluatesTheQuestionsThatDependOnIt()
        {
            // Builds a visibility constraint that points at the given source id. Its own
            // QuestionId is left unset unless it is assigned afterwards.
            QuestionConstraintDto On(int source) => new QuestionConstraintDto { Type = QuestionConstraintType.Visibility, DependentOnQuestionId = source };
            var water = Score(21, 1);
            // Water depends on question 1, and reason depends on water, forming a chain of two.
            water.Constraints = new List<QuestionConstraintDto> { On(1) };
            var reason = new QuestionDto { Id = 22, Constraints = new List<QuestionConstraintDto> { On(21) } };
            reason.Constraints[0].QuestionId = 22;
            var form = Form(new List<QuestionDto> { Score(1, 1), water, reason });
            // The form is told of a change to water through the messenger, the same way an answer
            // change reaches it.
            Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, water));
            // Only reason is collected. Water's own constraint points at question 1, and the
            // message names water, not question 1.
            Assert.Equal(new[] { reason }, form.ChangedQuestions);
        }

        [Fact]
        public void FiltersKeepTheQuestionsMatchingEveryTickedFilter()
        {
            // Question 1 is flagged, observation-marked and complete: it is scored 1 and its
            // Question3 is ticked.
            var answered = Score(1, 1, flagged: true, observation: true);
            answered.RHS.Question3.Options[0].IsSelected = true;
            // Question 2 is unscored and marked for observation and documents. Question 3 is
            // unscored and flagged. Question 4 has no RHS part.
            var form = Form(new List<QuestionDto> { answered, Score(2, null, observation: true, documents: true), Score(3, null, flagged: true), new QuestionDto { Id = 4 } });
            // Sets all six filter slots, ticking only those listed, applies them, and returns the
            // ids still shown.
            string Shown(params int[] ticked)
            {
                for (int i = 0; i < 6; i++)
                    form.Filters[i] = ticked.Contains(i);
                form.FilterCommand.Execute(null);
                return string.Join(",", form.FilteredQuestions.Select(q => q.Id));
            }
            // The results trace as follows. No tick keeps all four questions, including the plain
            // one. Slot 0 keeps the observation-marked questions 1 and 2. Adding slot 1 narrows
            // this to question 2, the only one also documents-marked. Slot 4 keeps the flagged
            // questions 1 and 3. Adding slot 5 leaves only question 3, the flagged one that is not
            // yet complete.
            Assert.Equal("1,2,3,4", Shown());
            Assert.Equal("1,2", Shown(0));
            Assert.Equal("2", Shown(0, 1));
            Assert.Equal("1,3", Shown(4));
            Assert.Equal("3", Shown(4, 5));
        }

        [Fact]
        public void EachSummaryViewWritesItsTwoColumns()
        {
            Start();
            var summary = Mvx.IocConstruct<RHSSummaryViewModel>();
            // Every score field gets a distinct number, so each text shown can be traced back to
            // its source field.
            summary.Groups = new List<QuestionGroupDto> { new QuestionGroupDto { Name = "Safety", RHSScores = new RHSScoreDto {
                TotalExternalScore = 2.5, FlaggedExternalScore = 1, MaxFlaggedExternalScore = 2, TotalInternalScore = 3, FlaggedInternalScore = 0.5, MaxFlaggedInternalScore = 2 } } };
            // Runs one view command, then joins the single row's group name with its two score
            // texts.
            string Row(ICommand show)
            {
                show.Execute(null);
                var item = summary.SummaryItems.Single();
                return item.GroupName + " " + item.ScoreText1 + " " + item.ScoreText2;
            }
            // The numbers trace as follows. External gives flagged external over its max (1/2),
            // then the external total (2.5). Total gives the external total, then the internal
            // total. Flagged gives the flagged external and flagged internal scores, each over its
            // max. Internal gives the internal total, then the flagged internal over its max.
            // After each command there is exactly one row.
            Assert.Equal("Safety 1/2 2.5", Row(summary.ShowExternalScoresCommand));
            Assert.Equal("Safety 2.5 3", Row(summary.ShowTotalScoresCommand));
            Assert.Equal("Safety 1/2 0.5/2", Row(summary.ShowFlaggedScoresCommand));
            Assert.Equal("Safety 3 0.5/2", Row(summary.ShowInternalScoresCommand));
        }
    }
}
