/*
 * Drives the Android app end to end through text commands given to Do, then reads the rendered
 * Screen text and ActivityName. Some checks reach into the view model of the current activity.
 * OpenNewForm signs in and opens a blank RHS Checklist, and FillInstitution names the institution
 * and accepts the date picker's default. SubmitForm builds on both to answer every group, submit,
 * confirm and land on the summary. The server fixture is kept so the upload test can read what the
 * server stored.
 */
using System.Linq;
using Android.App;
using MvvmCross.Droid.Views;

using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Forms.Contract.Dto;
using TalvoMex.Core.ViewModels.RHS;
using Xunit;

namespace TalvoMex.Tests
{
    /// <summary>RHS forms as Asha: list (J20), fill (J21), submit (J22), summary (J23), delete and discard (J25),
    /// upload (J18). Each test names its own institution, since the server keeps what other tests sent.</summary>
    [Collection("app")]
    public class RHSTests : AppTest
    {
        readonly ServerFixture _server;

        public RHSTests(ServerFixture server)
        {
            _server = server;
        }

        void OpenNewForm()
        {
            // Every call signs in again as the first seeded user before opening a blank checklist.
            SignIn("9876543210", "Asha@123", "1234");
            Do("tap RHS Assessments");
            Do("tap RHS Checklist");
        }

        void FillInstitution(string institution)
        {
            Do("type \"Name of the institution\" " + institution);
            Do("tap Date of visit > Enter your answer");
            // The date of visit is the picker's default, taken by confirming with OK.
            Do("tap OK");
        }

        /// <summary>Fills and submits the whole form, ending on its summary; answers the screen shown when Submit
        /// was first tapped with only the first group done.</summary>
        string SubmitForm(string institution)
        {
            OpenNewForm();
            FillInstitution(institution);
            // Submit is tapped with only the first group answered. The screen this returns is
            // handed back so a test can check which group the form moved to.
            var early = Do("tap btnSubmit");
            // Taps of the form "question > value" choose a score or an internal rating. The plain
            // option taps after the water, toilets and emergency-exit scores answer the follow-up
            // each score brings up, and btnNext moves on one group.
            foreach (var step in new[] { "Safe drinking water is available > 1", "Seen during the visit", "Safe drinking water is available > Internal rating > 0.5",
                "Toilets are clean and usable > 0.5", "Not enough", "Toilets are clean and usable > Internal rating > 1",
                "Soap is kept at every hand-washing point > 1", "btnNext", "Emergency exits are marked and open > 0", "No facility", "btnNext", "Child labour observed" })
                Do("tap " + step);
            // The last group's ticked question also takes a written description.
            Do("type \"Child labour observed > Describe what you saw\" Children carrying bricks");
            // The second Submit asks for confirmation with Yes, then shows a message closed with
            // OK before the summary opens.
            Do("tap btnSubmit");
            Do("tap Yes");
            Do("tap OK");
            return early;
        }

        /// <summary>
        /// Takes the text between the first pair of quotes on each screen line that holds a
        /// txtScore view, in screen order.
        /// </summary>
        string[] Scores() => Screen.Split('\n').Where(l => l.Contains("txtScore")).Select(l => l.Split('"')[1]).ToArray();

        [Fact]
        public void FormsListShowsNewFormsAndAnAutosavedDraft()
        {
            OpenNewForm();
            // Backing out of an untouched new form returns to the list without leaving a draft.
            Do("back");
            Assert.Equal("RHSFormsView", ActivityName);
            Assert.Contains("txtFormTitle TextView \"RHS Checklist\"", Screen);
            Assert.DoesNotContain("btnDeleteDraft", Screen);
            Do("tap RHS Checklist");
            Do("tap The institution has a playground");
            // Answering one question and then backing out autosaves a draft, which is listed at 0%
            // complete.
            Do("back");
            Assert.Contains("txtCompletedPercentage TextView \"0%\"", Screen);
            // A new form saved by hand after an autosave keeps the autosaved entry.
            Do("tap RHS Checklist");
            Do("tap The institution has a playground");
            Do("tap btnSaveDraft");
            Do("tap OK");
            // Splitting on btnDeleteDraft gives one more piece than there are matches, so this
            // counts two draft rows: the autosaved one and the hand-saved one.
            Assert.Equal(2, Screen.Split("btnDeleteDraft").Length - 1);
        }

        [Fact]
        public void ScoresPickTheirFollowUpQuestion137FollowsAndFiltersNarrow()
        {
            OpenNewForm();
            // The playground condition question stays hidden until the playground box is ticked.
            Assert.DoesNotContain("Condition of the playground", Screen);
            Do("tap The institution has a playground");
            Do("tap Good");
            FillInstitution("Hill View School");
            Do("tap btnNext");
            Do("tap Safe drinking water is available > 1");
            Assert.Contains("How was it checked?", Screen);
            // Changing the score from 1 to 0 swaps the follow-up shown instead of adding a second
            // one.
            Do("tap Safe drinking water is available > 0");
            Assert.Contains("Why is it not met?", Screen);
            Assert.DoesNotContain("How was it checked?", Screen);
            // Under the flagged filter the water question stays and the toilets question goes, so
            // only water is flagged of the two.
            Do("tap cbFilterFlagged");
            Assert.Contains("Safe drinking water is available", Screen);
            Assert.DoesNotContain("Toilets are clean and usable", Screen);
            Do("back");
            // Backing out saves the draft under a title built from the institution name.
            Assert.Contains("txtFormTitle TextView \"RHS - Hill View School\"", Screen);
        }

        [Fact]
        public void SubmitChecksEveryGroupThenScoresEachGroupAndTheEntry()
        {
            var early = SubmitForm("Sunrise School");
            Assert.Contains("txtGroupName TextView \"Health and hygiene\"", early);
            // The summary view model is reached through the current Android activity.
            var summary = ((RHSSummaryViewModel)((IMvxAndroidView)HostScreen.Activity).ViewModel).Summary;
            string Totals(RHSScoreDto s) => string.Join(" ", s.TotalExternalScore, s.MaxExternalScore, s.FlaggedExternalScore, s.MaxFlaggedExternalScore,
                s.TotalInternalScore, s.MaxInternalScore, s.FlaggedInternalScore, s.MaxFlaggedInternalScore);
            // Each group is listed as total, max, flagged and flagged max, first for external and
            // then for internal. The first group matches water (external 1, internal 0.5, flagged)
            // plus toilets (0.5 and 1). That gives 1.5 of 2 with flagged 1 of 1 for external, and
            // 1.5 of 2 with flagged 0.5 of 1 for internal. The second group is the exits question
            // at 0 of 1 in every field.
            Assert.Equal(new[] { "1.5 2 1 1 1.5 2 0.5 1", "0 1 0 1 0 1 0 1" }, summary.ScoreGroups.Select(g => Totals(g.RHSScores)));
            // The entry's figures are the two groups' sums, field by field; for example, max
            // external is 2 + 1 = 3.
            Assert.Equal("1.5 3 1 2 1.5 3 0.5 2", Totals(summary.RHSScores));
            // A raw external total of 1.5 falls below the band edge of 40, so the grade is F.
            Assert.Equal(RHSGrade.F, summary.Grade);
        }

        [Fact]
        public void SummaryShowsFourScoreViewsAndBackGoesWhereTheCodeSays()
        {
            SubmitForm("Green Valley School");
            Assert.Contains("txtInstitutionName TextView \"Green Valley School\"", Screen);
            Assert.Contains("Grade: F", Screen);
            Assert.Contains("TextView \"Child labour observed\"", Screen);
            // The default view is the External view. Each group shows flagged external over its
            // max, then total external: 1/1 and 1.5 for the first group, 0/1 and 0 for the second.
            Assert.Equal(new[] { "1/1", "1.5", "0/1", "0" }, Scores());
            Do("tap btnTotalScores");
            Assert.Equal(new[] { "1.5", "1.5", "0", "0" }, Scores());
            Do("tap btnFlaggedScores");
            Assert.Equal(new[] { "1/1", "0.5/1", "0/1", "0/1" }, Scores());
            Do("tap btnInternalScores");
            Assert.Equal(new[] { "1.5", "0.5/1", "0", "0/1" }, Scores());
            // Back from the summary reached by submitting goes to the forms list, and so does back
            // from the same summary reopened from that list.
            Do("back");
            Assert.Equal("RHSFormsView", ActivityName);
            Do("tap RHS - Green Valley School");
            Assert.Contains("txtInstitutionName TextView \"Green Valley School\"", Screen);
            Do("back");
            Assert.Equal("RHSFormsView", ActivityName);
        }

        [Fact]
        public void DraftAndSubmittedFormAreDeletedOnConfirmingAndADiscardedFormLeavesNoDraft()
        {
            SubmitForm("Lake School");
            Do("back");
            Do("tap RHS Checklist");
            Do("tap The institution has a playground");
            // Discarding a new form leaves no draft row behind.
            Do("tap btnDiscard");
            Assert.DoesNotContain("btnDeleteDraft", Screen);
            Do("tap RHS Checklist");
            Do("tap The institution has a playground");
            Do("back");
            // Deleting a draft first asks for confirmation with a localized message.
            Do("tap btnDeleteDraft");
            Assert.Contains(Text("msgYouWantToDelete"), Screen);
            Do("tap " + Text("msgDelete"));
            Assert.DoesNotContain("btnDeleteDraft", Screen);
            // The list view model's count of incomplete forms also drops to zero.
            Assert.Equal(0, ((RHSFormsViewModel)((IMvxAndroidView)HostScreen.Activity).ViewModel).IncompleteFormsCount);
            // The submitted form has its own delete button, and its confirmation dialog names the
            // form by title.
            Do("tap btnDeleteForm");
            Assert.Contains("txt_alert_message TextView \"RHS - Lake School\"", Screen);
            Do("tap btn_delete");
            Assert.DoesNotContain("RHS - Lake School", Screen);
            // After the deletion the sync status counts no unsent forms.
            Assert.Contains("txt_sync_status TextView \"0 not sent\"", Screen);
        }

        [Fact]
        public void SubmittedFormIsUploadedAndKeptByTheServer()
        {
            SubmitForm("River School");
            Do("back");
            // Sending the submitted form clears its Not sent label.
            Do("tap btnSendForm");
            Assert.DoesNotContain("\"Not sent\"", Screen);
            // Entries are picked by title because other tests send to the same server.
            var entry = _server.SubmittedEntries(1).First(e => e.FormTitle == "RHS - River School");
            // The stored external total is the 1.5 that the summary showed.
            Assert.Equal(1.5, entry.RHSEntry.RHSScores.TotalExternalScore);
        }
    }
}
