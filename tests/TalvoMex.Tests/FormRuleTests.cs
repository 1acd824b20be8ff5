/*
 * Checks the form rules on bare DTOs and, after Start, through the app's resolved IFormsService. Q
 * builds question 1 and Dependent builds question 2, whose single constraint points at question 1.
 * Each row therefore sets one source answer and one rule, then asserts EvaluateVisiblity,
 * EvaluateMandatory or IsValidated. The service tests save entries and read back ids, draft
 * percentages and the count left to upload. The upload test changes the static BaseUrl override
 * and SyncRetryCount, then restores both in finally so later tests are unaffected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using TalvoMex.Core.CommonBusiness;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Forms;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.Forms.Contract.Dto;
using TalvoMex.Core.Helpers;
using TalvoMex.Core.Security.Contract.Dto;
using Xunit;
using Op = TalvoMex.Core.Course.Contract.Dto.QuestionConstraintOperator;
using Kind = TalvoMex.Core.Course.Contract.Dto.QuestionConstraintValueType;

namespace TalvoMex.Tests
{
    /// <summary>The rules the standard form jobs rest on: the visibility and mandatory constraints, when a question
    /// counts as answered, and how FormsService keeps entries and uploads them.</summary>
    [Collection("app")]
    public class FormRuleTests : AppTest
    {
        /// <summary>
        /// The fixture is requested only so that xUnit starts the shared server first; it is not
        /// kept.
        /// </summary>
        public FormRuleTests(ServerFixture server)
        {
        }

        /// <summary>
        /// Option ids follow the order of the flags: Q(type, v, false, true) has option 11 unticked
        /// and option 12 ticked. Every question built here has id 1 and is mandatory.
        /// </summary>
        static QuestionDto Q(QuestionType type, string value = null, params bool[] selected) => new QuestionDto
        {
            Id = 1, Type = type, IsMandatory = true, Value = value,
            Options = selected.Select((s, i) => new OptionDto { Id = 11 + i, IsSelected = s }).ToList()
        };

        /// <summary>
        /// DependentOnQuestionId is 1, which matches the id Q gives its question.
        /// </summary>
        static QuestionDto Dependent(QuestionConstraintType type, int? option = null, Kind? kind = null, Op? op = null, string value = null) => new QuestionDto
        {
            Id = 2,
            Constraints = new List<QuestionConstraintDto> { new QuestionConstraintDto { Type = type, DependentOnQuestionId = 1, DependentOnOptionId = option, ValueType = kind, Operator = op, Value = value } }
        };

        /// <summary>
        /// With an option named, visibility follows whether that option is ticked. With no option
        /// named, it follows the source question's own IsSelected. Option 99 does not exist on the
        /// source, and that row expects visible.
        /// </summary>
        [Theory]
        [InlineData(11, false, false, false)]
        [InlineData(11, false, true, true)]
        [InlineData(99, false, false, true)]
        [InlineData(null, false, false, false)]
        [InlineData(null, true, false, true)]
        public void VisibilityFollowsTheChosenOptionOrTheSelectedQuestion(int? option, bool questionSelected, bool optionSelected, bool visible)
        {
            // The source has a single option, id 11, ticked when optionSelected is true.
            var source = Q(QuestionType.RadioButtonList, "anything", optionSelected);
            source.IsSelected = questionSelected;
            Assert.Equal(visible, Dependent(QuestionConstraintType.Visibility, option).EvaluateVisiblity(new[] { source }));
        }

        /// <summary>
        /// The rows compare question 1's answer with the constraint value. Integer GreaterThan "30"
        /// is true for "45" but false for "30". String EqualTo is case-sensitive ("Yes" against
        /// "yes" fails). An empty answer under Integer LessThan "30" counts as met.
        /// </summary>
        [Theory]
        [InlineData(Kind.Integer, Op.GreaterThan, "30", "45", true)]
        [InlineData(Kind.Integer, Op.GreaterThan, "30", "30", false)]
        [InlineData(Kind.Integer, Op.GreaterThanEqualTo, "30", "30", true)]
        [InlineData(Kind.Integer, Op.LessThan, "30", "", true)]
        [InlineData(Kind.Integer, Op.LessThanEqualTo, "30", "31", false)]
        [InlineData(Kind.Integer, Op.EqualTo, "30", "30", true)]
        [InlineData(Kind.Double, Op.GreaterThan, "2.5", "2.75", true)]
        [InlineData(Kind.Double, Op.LessThan, "2.5", "2.75", false)]
        [InlineData(Kind.String, Op.EqualTo, "Yes", "yes", false)]
        [InlineData(Kind.String, Op.Contains, "ai", "Rain", true)]
        [InlineData(Kind.String, Op.StartsWith, "Ra", "Rain", true)]
        [InlineData(Kind.String, Op.EndsWith, "Ra", "Rain", false)]
        [InlineData(Kind.String, Op.IsEmpty, null, null, true)]
        [InlineData(Kind.String, Op.IsNotEmpty, null, "x", true)]
        public void MandatoryHoldsWhenTheAnswerMeetsTheCondition(Kind kind, Op op, string value, string answer, bool mandatory)
        {
            // No option is named, so only question 1's Value is compared.
            Assert.Equal(mandatory, Dependent(QuestionConstraintType.Mandatory, null, kind, op, value).EvaluateMandatory(new[] { Q(QuestionType.ShortText, answer) }));
        }

        [Fact]
        public void VisibleDespiteAGroupQuestionWithoutOptionsMandatoryWhenSetAndThrowsOnUnknownOperatorOrMissingQuestion()
        {
            // A source with no options still leaves the dependent visible, even though option 11
            // is named.
            Assert.True(Dependent(QuestionConstraintType.Visibility, 11).EvaluateVisiblity(new[] { new QuestionDto() }));
            var marked = Dependent(QuestionConstraintType.Mandatory, null, Kind.Integer, Op.GreaterThan, "30");
            // A question marked mandatory stays mandatory even when its condition fails (1 is not
            // greater than 30).
            marked.IsMandatory = true;
            Assert.True(marked.EvaluateMandatory(new[] { Q(QuestionType.WholeNumber, "1") }));
            // A Visibility constraint never makes a question mandatory, even with an empty list.
            Assert.False(Dependent(QuestionConstraintType.Visibility).EvaluateMandatory(new QuestionDto[0]));
            // Contains has no meaning for Integer values and throws ArgumentException. A
            // constraint whose question 1 is missing from the list throws
            // InvalidOperationException.
            Assert.Throws<ArgumentException>(() => Dependent(QuestionConstraintType.Mandatory, null, Kind.Integer, Op.Contains, "3").EvaluateMandatory(new[] { Q(QuestionType.WholeNumber, "1") }));
            Assert.Throws<InvalidOperationException>(() => Dependent(QuestionConstraintType.Mandatory, null, Kind.Integer, Op.EqualTo, "3").EvaluateMandatory(new QuestionDto[0]));
        }

        /// <summary>
        /// The rows fix which answers count. Titles and a lone checkbox need nothing, and text and
        /// audio types need a non-empty Value. For CheckBoxList, a second ticked option counts, but
        /// DropDownWithOptions with the same choice does not. MultipleNameNumberText needs a
        /// non-empty value.
        /// </summary>
        [Theory]
        [InlineData(QuestionType.Title, null, new bool[0], true)]
        [InlineData(QuestionType.SingleCheckbox, null, new bool[0], true)]
        [InlineData(QuestionType.ShortText, null, new bool[0], false)]
        [InlineData(QuestionType.Date, "01/07/2024", new bool[0], true)]
        [InlineData(QuestionType.Progress, "0", new bool[0], true)]
        [InlineData(QuestionType.RadioButtonList, null, new[] { false, false }, false)]
        [InlineData(QuestionType.CheckBoxList, null, new[] { false, true }, true)]
        [InlineData(QuestionType.CheckBoxListWithOptions, null, new[] { true, false }, true)]
        [InlineData(QuestionType.DropDownWithOptions, null, new[] { false, true }, false)]
        [InlineData(QuestionType.RadioButtonListWithOptions, "Well", new[] { false, true }, true)]
        [InlineData(QuestionType.AudioWithText, null, new bool[0], false)]
        [InlineData(QuestionType.AudioWithText, "said", new bool[0], true)]
        [InlineData(QuestionType.MultipleNameNumberText, "Ramesh;;9000011111", new bool[0], true)]
        [InlineData(QuestionType.MultipleNameNumberText, "", new bool[0], false)]
        public void AMandatoryQuestionIsAnsweredByItsValueOrItsChoice(QuestionType type, string value, bool[] selected, bool answered)
        {
            Assert.Equal(answered, Q(type, value, selected).IsValidated);
            // In every row, the same question made optional validates whatever its answer.
            var optional = Q(type, value, selected);
            optional.IsMandatory = false;
            Assert.True(optional.IsValidated);
        }

        /// <summary>
        /// One rank per option, separated by spaces. A double space leaves the middle option
        /// unranked, because Split yields an empty string there.
        /// </summary>
        [Theory]
        [InlineData("1 2 3", true)]
        [InlineData("1 1 3", false)]
        [InlineData("1  3", false)]
        public void ARankingNeedsEveryOptionRankedOnce(string ranks, bool answered)
        {
            var question = Q(QuestionType.RankingDropdown, null, false, false, false);
            var rank = ranks.Split(' ');
            for (var i = 0; i < 3; i++)
                question.Options[i].SOrder = rank[i] == "" ? (int?)null : int.Parse(rank[i]);
            Assert.Equal(answered, question.IsValidated);
        }

        /// <summary>
        /// Unticked passes with no text, but ticked needs text. The text goes into both Value and
        /// the RHS area, so each row holds whichever the type reads.
        /// </summary>
        [Theory]
        [InlineData(QuestionType.SingleCheckboxWithText, true, null, false)]
        [InlineData(QuestionType.SingleCheckboxWithText, true, "Roof", true)]
        [InlineData(QuestionType.SingleCheckboxWithText, false, null, true)]
        [InlineData(QuestionType.PhysicalInfrastucture, true, "20", true)]
        [InlineData(QuestionType.PhysicalInfrastucture, true, null, false)]
        [InlineData(QuestionType.PhysicalInfrastucture, false, null, true)]
        public void ATickedBoxNeedsItsText(QuestionType type, bool ticked, string text, bool answered)
        {
            var question = Q(type, text);
            question.IsSelected = ticked;
            question.RHS = new RHSQuestionDto { PhysicalInfraNumber = "1", PhysicalInfraArea = text, PhysicalInfraComment = "repair" };
            Assert.Equal(answered, question.IsValidated);
        }

        [Fact]
        public void ATitleIsAnsweredByWhatItsFirstAnswerAsksFor()
        {
            var yes = new OptionDto { OptionMappingDto = new List<SubQuestionOptionMappingDto> { new SubQuestionOptionMappingDto { QuestionId = 3 } } };
            var no = new OptionDto { OptionMappingDto = new List<SubQuestionOptionMappingDto> { new SubQuestionOptionMappingDto { QuestionId = 4 } } };
            // "a||||b" split on "||" gives a, an empty entry and b, so two filled entries.
            // MinimumSelection 2 passes and 3 fails.
            var names = new QuestionDto { Id = 3, Type = QuestionType.MultipleTextfield, IsMandatory = true, Value = "a||||b", MinimumSelection = 2 };
            var reason = new QuestionDto { Id = 4, Type = QuestionType.RHSComment, IsMandatory = true };
            var cause = new QuestionDto { Id = 5, Type = QuestionType.RadioButtonList, IsMandatory = true, Options = new List<OptionDto> { new OptionDto() } };
            no.OptionMappingDto.Add(new SubQuestionOptionMappingDto { QuestionId = 5 });
            var title = new QuestionDto { Type = QuestionType.ISTitle, IsMandatory = true, SubQuestions = new List<QuestionDto>
                { new QuestionDto { Id = 2, Type = QuestionType.HorizontalRadioButton, Options = new List<OptionDto> { yes, no } }, names, reason, cause } };
            // Nothing chosen on the first sub-question, so nothing it maps to can be checked, and
            // the title is not answered.
            Assert.False(title.IsValidated);
            yes.IsSelected = true;
            Assert.True(title.IsValidated);
            names.MinimumSelection = 3;
            Assert.False(title.IsValidated);
            yes.IsSelected = false;
            no.IsSelected = true;
            // With "No" chosen, both 4 and 5 must be answered. The reason alone is not enough;
            // ticking cause's option completes the title.
            Assert.False(title.IsValidated);
            reason.Value = "Holiday";
            Assert.False(title.IsValidated);
            cause.Options[0].IsSelected = true;
            Assert.True(title.IsValidated);
        }

        /// <summary>
        /// Id 0 marks a new entry. Any other id is stored under that id. Every entry puts its
        /// questions in one group of assessment 1 in category 1.
        /// </summary>
        static AssessmentCompleteDto Entry(int id, int userId = 1, params QuestionDto[] questions) => new AssessmentCompleteDto
        {
            Id = id, IsNewAssessment = id == 0, UserId = userId, CategoryId = 1,
            Assessment = new AssessmentDto { Id = 1, Groups = new List<QuestionGroupDto> { new QuestionGroupDto { Questions = questions.ToList() } } }
        };

        [Fact]
        public void NewEntriesTakeTheHighestIdPlusOneAndAGivenIdIsKept()
        {
            Start();
            var forms = Resolve<IFormsService>();
            // A given id is kept (10, then draft 3). A new entry gets the highest existing id plus
            // one: 10 + 1 = 11.
            Assert.Equal(10, forms.UpdateAssessment(Entry(10)).Id2);
            Assert.Equal(3, forms.UpdateAssessment(Entry(3), isIncomplete: true).Id2);
            Assert.Equal(11, forms.UpdateAssessment(Entry(0)).Id2);
            // A draft submitted keeps its id and stops being a draft.
            Assert.Equal(3, forms.UpdateAssessment(Entry(3)).Id2);
            // Entries 10, 11 and 3 are all submitted and unsent, so 3 are left.
            Assert.Equal(3, forms.GetSyncLeftCount());
        }

        [Fact]
        public void DraftsShowTheTruncatedShareOfMandatoryAnswersAndEveryUsersUnsentEntriesAreLeftToSend()
        {
            Start();
            var forms = Resolve<IFormsService>();
            // Without the saved assessment 1 in category 1, GetAllForms would have nothing to list
            // the drafts under.
            forms.SaveAssessments(new List<AssessmentDto> { new AssessmentDto { Id = 1, CategoryId = 1 } }, 1);
            // Title does not count toward the share. Of the three countable mandatory questions,
            // one is answered: 100 × 1 / 3 = 33.3, truncated to 33. The next draft holds only a
            // Title, which leaves nothing to count.
            forms.UpdateAssessment(Entry(0, 1, Q(QuestionType.ShortText, "x"), Q(QuestionType.ShortText), Q(QuestionType.Date), Q(QuestionType.Title)), isIncomplete: true);
            forms.UpdateAssessment(Entry(0, 1, Q(QuestionType.Title)), isIncomplete: true);
            // User 1 has only drafts, so the one entry left is user 2's unsynced entry. Its synced
            // twin does not count.
            forms.UpdateAssessment(Entry(0, 2), isSynced: true);
            forms.UpdateAssessment(Entry(0, 2));
            var all = forms.GetAllForms(new FormsSearchDto { CategoryId = 1, LanguageId = 1, UserId = 1 });
            // A draft with nothing mandatory to count keeps 0.
            Assert.Equal(new[] { 33, 0 }, all.IncompleteForms.Select(f => f.CompletedPercentage));
            // Every user's unsent entries count, drafts and sent ones do not.
            Assert.Equal(1, forms.GetSyncLeftCount());
        }

        [Fact]
        public void ThreeFailedUploadPassesStopTheAutomaticUploadAndOfflinePassesDoNotCount()
        {
            Start();
            var forms = Resolve<IFormsService>();
            Resolve<IKeyDataService>().Save("CurrentUser", new UserDto { Id = 1 });
            forms.UpdateAssessment(Entry(0));
            var baseUrl = PackageManager.MetaDataOverrides["BaseUrl"];
            // Sends the uploads to an address where they fail, while offline mode stays under the
            // test's control.
            PackageManager.MetaDataOverrides["BaseUrl"] = "http://127.0.0.1:9/";
            FormsService.SyncRetryCount = 0;
            try
            {
                // A pass made while offline must leave the retry count at 0.
                Do("offline");
                forms.SyncAssessments();
                Do("online");
                Assert.Equal(0, FormsService.SyncRetryCount);
                // Four failing online passes stop the count at 3, set StopAutoSync, and leave the
                // entry unsent.
                for (var pass = 0; pass < 4; pass++)
                {
                    forms.SyncAssessments();
                    Do("");
                }
                Assert.Equal(3, FormsService.SyncRetryCount);
                Assert.True(Resolve<IKeyDataService>().Find<bool>("StopAutoSync"));
                Assert.Equal(1, forms.GetSyncLeftCount());
            }
            finally
            {
                // Restores the static state even after a failed assertion, so later tests see the
                // real server and a count of 0.
                Do("online");
                PackageManager.MetaDataOverrides["BaseUrl"] = baseUrl;
                FormsService.SyncRetryCount = 0;
            }
        }
    }
}
