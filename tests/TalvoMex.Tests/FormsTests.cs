/*
 * Drives the app end to end with HostDriver text commands against the shared server. The tests
 * cover sign-in, opening the survey from its category, answering, saving drafts, submitting,
 * reviewing and uploading. Commands name views by id or by label paths written "Question > part".
 * Assertions search the Screen dump or read drafts back through IFormsService.
 */
using System;
using System.Linq;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.Forms.Contract.Dto;
using Xunit;

namespace TalvoMex.Tests
{
    /// <summary>Standard forms as Asha: list (J13), fill (J14), draft (J15, J16), submit and review (J17, J19),
    /// upload (J18). Each test names its own school, since the server keeps what other tests sent.</summary>
    [Collection("app")]
    public class FormsTests : AppTest
    {
        /// <summary>
        /// Used only to read back what the server holds after an upload.
        /// </summary>
        readonly ServerFixture _server;

        public FormsTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Runs the commands in order; Screen ends up holding the last one's result.
        /// </summary>
        void Run(params string[] commands)
        {
            foreach (var command in commands)
                Do(command);
        }

        void OpenForm()
        {
            SignIn("9876543210", "Asha@123", "1234");
            Run("tap General Surveys", "tap School Visit Survey");
        }

        /// <summary>Answers only the mandatory questions, then Next on the last group submits; ends on the review.</summary>
        void SubmitForm(string school)
        {
            OpenForm();
            // Fills the mandatory answers group by group: school name, enrolment, visit date,
            // water Yes, class No with its comment. Enrolment stays at 12 so the teacher count,
            // which turns mandatory above 30, is not needed. Next on the last group asks to
            // submit.
            Run("type \"Name of the school\" " + school, "type \"Number of children enrolled\" 12", "tap Date of visit > Enter your answer", "tap OK",
                "tap btnNext", "tap Is drinking water available? > Yes", "tap btnNext",
                "tap Was a class in progress? > No", "type \"Was a class in progress? > Comments\" Holiday", "tap btnNext");
            // Confirms the last Next reached the submit prompt, so the following "tap Yes" answers
            // it.
            Assert.Contains(Text("msgSubmitForm"), Screen);
            Do("tap Yes");
            Assert.Contains(Text("msgFormSubmitted"), Screen);
            Do("tap OK");
        }

        [Fact]
        public void CategoryListsItsFormsAndFindsThemByName()
        {
            SignIn("9123456780", "Ravi@456", "5678");
            Do("tap General Surveys");
            Assert.Equal("FormsView", ActivityName);
            Assert.Contains("txtFormTitle TextView \"School Visit Survey\"", Screen);
            // "zzz" shows the empty label and "VISIT" still finds the survey, so the search
            // ignores case.
            Do("type forms_edt_search zzz");
            Assert.Contains("lbl_noform TextView \"No forms\"", Screen);
            Do("type forms_edt_search VISIT");
            Assert.Contains("txtFormTitle TextView \"School Visit Survey\"", Screen);
        }

        [Fact]
        public void EveryQuestionTypeTakesItsAnswerAndTheConstraintsApply()
        {
            OpenForm();
            // 45 children exceed 30, which triggers the mandatory rule on the teacher count.
            Run("type \"Name of the school\" Sunrise School", "type \"Number of children enrolled\" 45", "tap btnNext");
            // More than 30 children make the number of teachers mandatory: it is the first incomplete question.
            Assert.Matches("\"Number of teachers\"\\n.*\\n.*\"" + Text("msgMandatoryField") + "\"", Screen);
            Assert.Contains("\"2/10 answered\"", Screen);
            Run("type \"Number of teachers\" 3", "type Address 12 Main Road", "type \"Distance from the block office (km)\" 2.5",
                "type \"Head teacher's phone number\" 9876500000", "tap Date of visit > Enter your answer", "type edit 2024-07-01", "tap OK",
                "tap From", "type edit 2024-04-01", "tap OK", "tap To", "type edit 2024-06-30", "tap OK", "tap Time", "type edit 09:30", "tap OK",
                "type \"Overall cleanliness > 0/100\" 70", "tap btnNext");
            // The follow-up question stays hidden until the "No" option that its visibility
            // depends on is chosen.
            Assert.DoesNotContain("Why is drinking water not available?", Screen);
            Do("tap Is drinking water available? > No");
            Assert.Contains("Why is drinking water not available?", Screen);
            Run("type \"Why is drinking water not available?\" Pipeline broken", "tap Is there electricity? > Yes",
                "tap Main source of water > Other", "type \"Main source of water > Please specify\" Well", "tap Breakfast", "tap Lunch",
                "tap Learning materials available > Books", "tap Learning materials available > Other", "type \"Learning materials available > EditText\" Globes",
                "tap spnComplexDropDown", "tap Rented", "tap spnComplexDropDown", "tap Pucca",
                "tap School managed by > Spinner", "tap Government", "tap School managed by > Spinner", "tap TextView");
            // The blank first entry takes the choice back: "School managed by" no longer counts.
            Assert.Contains("\"7/9 answered\"", Screen);
            Run("tap School managed by > Spinner", "tap Other", "type \"School managed by > Please specify\" Trust",
                "tap Rank the most urgent needs > 2. > Spinner", "tap Teachers", "tap Rank the most urgent needs > 2. > Spinner", "tap Drinking water",
                "tap Rank the most urgent needs > 3. > Spinner", "tap Teachers", "tap btnNext",
                "tap Was a class in progress? > Yes", "tap Activities seen > Reading", "type \"Classroom observation > 1. > EditText\" Mrs Rao",
                "type \"Classroom observation > 2. > EditText\" Mr Singh", "tap Teaching aids used > Blackboard", "tap Seating arrangement > In a circle",
                "tap Is the gate closed during class? > Yes", "tap Is the first-aid kit stocked? > No", "tap Safety items present > First-aid kit",
                "type \"Child safety > Comments\" Kit checked", "tap Attendance register is up to date", "tap Any damage to the building?",
                "type \"Describe the damage\" Roof leaks", "type \"Number of teachers (in position and sanctioned) > Number\" 4",
                "type \"Number of teachers (in position and sanctioned) > Number > Number\" 6",
                "type \"School committee members (name and phone) > Name\" Ramesh", "type \"School committee members (name and phone) > Phone number\" 9000011111",
                "tap School committee members (name and phone) > Add more", "type \"Ramesh > Name\" Suresh", "type \"Suresh > Phone number\" 9000022222",
                "type txtAnswer More books", "tap Kitchen shed", "type \"Kitchen shed > Number\" 1", "type \"Kitchen shed > Area\" 20",
                "type \"Kitchen shed > Any comment\" Needs repair", "tap Children wash hands before meals > External rating > 1",
                "tap Seen during the visit", "tap Observation *", "tap assessment_btn_save", "tap OK");

            // Single holds because the data folder is new for each test, so the only draft for
            // user 1 in category 1 is this one.
            var form = Resolve<IFormsService>().GetAllForms(new FormsSearchDto { CategoryId = 1, LanguageId = 1, UserId = 1 }).IncompleteForms.Single().Assessment;
            // Flattens groups and their sub-questions into one map by id; a repeated id would make
            // ToDictionary throw.
            var questions = form.Groups.SelectMany(g => g.Questions).SelectMany(q => q.SubQuestions.Prepend(q)).ToDictionary(q => q.Id);
            // Display types, rankings and question 1414 are left out. Every other question must
            // hold a value, its own selection, a ticked option or an external score of 1.
            var inputs = questions.Values.Where(q => q.Id != 1414 && !new[] { QuestionType.Title, QuestionType.Subtitle, QuestionType.ISTitle,
                QuestionType.RHSTitle, QuestionType.RHSSubTitle, QuestionType.ISGuide, QuestionType.RankingDropdown }.Contains(q.Type));
            Assert.All(inputs, q => Assert.True(!string.IsNullOrEmpty(q.Value) || q.IsSelected || q.Options.Any(o => o.IsSelected) || q.RHS?.ExternalScore == 1, q.Label));
            // These are the stored formats. Dates are day/month/year, a range is joined by "|-|",
            // and "Other" with specify text becomes "Other|||Trust". Repeated entries are joined
            // by "||", and a name is paired with its phone by ";;".
            Assert.Equal("01/07/2024 01/04/2024|-|30/06/2024 9:30 70 Other|||Trust 4||6 Ramesh;;9000011111||Suresh;;9000022222 Mrs Rao||Mr Singh",
                string.Join(" ", new[] { 108, 109, 110, 112, 128, 146, 147, 1415 }.Select(id => questions[id].Value)));
            Assert.Equal("Pucca", questions[127].Options.Single(o => o.IsSelected).OptionText);
            Assert.Equal("2 1 3", string.Join(" ", questions[129].Options.Select(o => o.SOrder)));
            Assert.Equal("Seen during the visit", questions[150].RHS.Question3.Options.Single(o => o.IsSelected).OptionText);
            // Reopened, the committee list starts collapsed to its first member and expands again.
            Run("tap Drafts > School Visit Survey", "tap btnNext", "tap btnNext", "tap Expand");
            Assert.Contains("\"Suresh\"", Screen);
        }

        [Fact]
        public void DraftIsListedWithItsShareDoneAndReopensWithItsAnswers()
        {
            OpenForm();
            // Tapping the ImageView next to Address clears that field.
            Run("type \"Name of the school\" Hill School", "type Address Hill Road", "type \"Number of children enrolled\" 12", "tap Address > ImageView");
            // The address cleared while another field has focus no longer counts.
            Assert.Contains("\"2/10 answered\"", Screen);
            Do("tap assessment_btn_save");
            Assert.Contains(Text("msgFormSaved"), Screen);
            Do("tap OK");
            Assert.Equal("FormsView", ActivityName);
            // Two of the five mandatory questions.
            Assert.Contains("txtCompletedPercentage TextView \"40% completed\"", Screen);
            Do("tap Drafts > School Visit Survey");
            Assert.Contains("TextInputEditText \"Hill School\"", Screen);
            Assert.Contains("\"2/10 answered\"", Screen);
        }

        [Fact]
        public void SubmittedFormIsStoredAndReviewed()
        {
            SubmitForm("Lake School");
            // After submitting, the review opens with every field disabled.
            Assert.Equal("RHSReviewAssessmentView", ActivityName);
            Assert.Contains("TextInputEditText \"Lake School\" (disabled)", Screen);
            Do("tap btnNext");
            Assert.Contains("txtGroupName TextView \"Facilities\"", Screen);
            Do("tap btnDone");
            Assert.Equal("FormsView", ActivityName);
            // The submitted entry counts as not sent until an upload succeeds.
            Assert.Contains("txt_sync_status TextView \"1 not sent\"", Screen);
            Do("tap Submitted forms > School Visit Survey");
            Assert.Contains("TextInputEditText \"Lake School\" (disabled)", Screen);
        }

        [Fact]
        public void SubmittedFormIsUploadedOnlyWhileOnlineAndKeptByTheServer()
        {
            SubmitForm("Pond School");
            Do("tap btnDone");
            var forms = Resolve<IFormsService>();
            try
            {
                // The finally block turns the app back online even if an assertion fails, so later
                // tests do not run offline.
                Do("offline");
                // What Home's timer runs every 30 seconds, then the Send button of the one form.
                forms.SyncAssessments();
                Do("tap btnSendForm");
                Assert.Contains("txt_sync_status TextView \"1 not sent\"", Screen);
            }
            finally
            {
                Do("online");
            }
            // Back online, the same pass uploads the entry.
            forms.SyncAssessments();
            Do("");
            Assert.Contains("txt_sync_status TextView \"0 not sent\"", Screen);
            Assert.DoesNotContain("\"Not sent\"", Screen);
            // Only this test submits this school name, so exactly one entry held by the server
            // should carry it.
            Assert.Single(_server.SubmittedEntries(1), e => e.Assessment.Groups[0].Questions.Any(q => q.Value == "Pond School"));
        }
    }
}
