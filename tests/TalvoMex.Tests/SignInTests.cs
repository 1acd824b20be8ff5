/*
 * Drives the sign-in path for the two seeded users with Do, checking ActivityName, Screen and
 * localized texts from Text. The constructor takes the server fixture only to join the app
 * collection. Several tests call Start a second time to see what the app kept from the first run.
 */
using System.Linq;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.Forms.Contract.Dto;
using Xunit;

namespace TalvoMex.Tests
{
    /// <summary>Language choice, phone number, password and PIN to Home, returning user, unlock with the PIN.</summary>
    [Collection("app")]
    public class SignInTests : AppTest
    {
        public SignInTests(ServerFixture server)
        {
        }

        [Fact]
        public void ChosenLanguageShowsAndIsRemembered()
        {
            Start();
            // Hindi is picked on the language screen, and the next screen shows in Hindi.
            Do("tap हिंदी");
            Do("tap main_select_language_btn_next");
            Assert.Equal("EnterPhoneNumberView", ActivityName);
            Assert.Contains("अपना मोबाइल नंबर दर्ज करें", Screen);

            // A second Start opens the language screen again, still in Hindi.
            Start();
            Assert.Contains("अपनी भाषा चुनें", Screen);
        }

        [Fact]
        public void PhoneNumberIsCheckedBeforeThePassword()
        {
            Start();
            Do("tap main_select_language_btn_next");
            // A malformed number is refused with the invalid message.
            EnterPhone("98x");
            Assert.Contains(Text("msgPhoneInvalid"), Screen);
            Do("tap OK");
            // Two well-formed numbers are still refused with the validation message.
            EnterPhone("9000000000");
            Assert.Contains(Text("msgPhoneValidationFailed"), Screen);
            Do("tap OK");
            EnterPhone("9988776655");
            Assert.Contains(Text("msgPhoneValidationFailed"), Screen);
            Do("tap OK");
            // A valid number entered while offline gives the offline message. Once back online,
            // the same number reaches the password screen.
            Do("offline");
            EnterPhone("9876543210");
            Do("online");
            Assert.Contains(Text("msgOfflineUnavailable"), Screen);
            Do("tap OK");
            EnterPhone("9876543210");
            Assert.Equal("EnterPasswordView", ActivityName);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            Start();
            Do("tap main_select_language_btn_next");
            EnterPhone("9876543210");
            Do("type main_enter_password_edt_password wrong");
            Do("tap main_enter_password_btn_next");
            // The app stays on the password screen after the refusal.
            Assert.Contains(Text("msgPasswordIncorrect"), Screen);
            Assert.Equal("EnterPasswordView", ActivityName);
        }

        [Fact]
        public void FirstSignInDownloadsAndOpensHomeThenReturnsThere()
        {
            SignIn("9876543210", "Asha@123", "1234");
            Assert.Equal("HomeView", ActivityName);
            // The first user's Home shows both categories.
            Assert.Contains("Hi Asha Verma!", Screen);
            Assert.Contains("General Surveys", Screen);
            Assert.Contains("RHS Assessments", Screen);
            // Back on Home asks whether to exit instead of leaving at once.
            Do("back");
            Assert.Contains(Text("msgSureExit"), Screen);

            // After a signed-in run, a new Start opens straight on Home.
            Start();
            Assert.Equal("HomeView", ActivityName);
        }

        [Fact]
        public void ComingBackFromTheBackgroundAsksForThePin()
        {
            SignIn("9123456780", "Ravi@456", "5678");
            Assert.Contains("General Surveys", Screen);
            // The second user sees General Surveys but not RHS Assessments.
            Assert.DoesNotContain("RHS Assessments", Screen);
            // Going home and then reopening brings the app back from the background, which opens
            // the unlock screen.
            Do("home");
            Do("open");
            Assert.Equal("AppUnlockView", ActivityName);
            Do("type main_app_unlock_pinview 1111");
            Do("tap main_app_unlock_btn_next");
            Assert.Contains(Text("msgPinIncorrect"), Screen);
            Do("tap OK");
            Do("type main_app_unlock_pinview 5678");
            Do("tap main_app_unlock_btn_next");
            Assert.Equal("HomeView", ActivityName);
        }
    
        [Fact]
        public void FirstSyncStoresTheUsersCategoriesInEachLanguage()
        {
            SignIn("9123456780", "Ravi@456", "5678");
            var forms = Resolve<IFormsService>();

            // The same categories are fetched for tenant 1 and user 2 in language 1 and language
            // 2. The names asserted below show these are English and Hindi.
            var english = forms.GetCategories(new FormsCategorySearchDto { TenantId = 1, LanguageId = 1, UserId = 2 }).Data;
            var hindi = forms.GetCategories(new FormsCategorySearchDto { TenantId = 1, LanguageId = 2, UserId = 2 }).Data;

            Assert.Equal(new[] { "General Surveys" }, english.Select(c => c.Name));
            Assert.Equal(new[] { "सामान्य सर्वेक्षण" }, hindi.Select(c => c.Name));
        }
    }
}
