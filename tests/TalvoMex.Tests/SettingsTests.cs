/*
 * Drives the settings screens for the second seeded user, either signing in first or starting
 * fresh. Password and PIN changes persist on the test server. For that reason Dispose, which xUnit
 * runs after each test, posts the seeded password and PIN hashes back so later tests sign in as
 * before. ResetPasswordByOtp is the OTP path shared by the password screen and the forgotten-PIN
 * flow.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Android.App;
using Calnetro.Core.Security;
using Xunit;

namespace TalvoMex.Tests
{
    /// <summary>Settings (J27, J31, J32), change password (J28), forgotten password by OTP (J5), change PIN (J29),
    /// forgotten PIN (J7) and change language (J30), as Ravi; his seeded password and PIN are put back after each.</summary>
    [Collection("app")]
    public class SettingsTests : AppTest, IDisposable
    {
        readonly ServerFixture _server;

        public SettingsTests(ServerFixture server)
        {
            _server = server;
        }

        public void Dispose()
        {
            // The hashes come from the crypto provider registered in the app.
            var crypto = Resolve<ICryptoProvider>();
            // Id 2 is this user's id, the same one the category search in the sign-in tests uses.
            // One body carries both hashes to both endpoints.
            var body = "{\"Id\":2,\"PasswordHash\":\"" + crypto.ComputeHash("Ravi@456") + "\",\"PinHash\":\"" + crypto.ComputeHash("5678") + "\"}";
            // Each post is waited on, so the reset finishes before the next test starts. The
            // responses are not checked.
            using (var client = new HttpClient())
                foreach (var action in new[] { "UpdatePassword", "UpdatePin" })
                    client.PostAsync(_server.BaseUrl + "User/" + action, new StringContent(body)).Wait();
        }

        void OpenSettings()
        {
            SignIn("9123456780", "Ravi@456", "5678");
            Do("menu action_settings");
        }

        /// <summary>Enters the OTP the app showed (after a wrong one) and the new password twice.</summary>
        void ResetPasswordByOtp(string password)
        {
            // The app shows the OTP in its only open dialog, and the code is read from there.
            var otp = HostScreen.Dialogs.Single().Message;
            Do("tap OK");
            // A wrong code is typed first, chosen to differ from the real one: 1111 when the OTP
            // is 0000, otherwise 0000.
            Assert.Contains(Text("msgIncorrectOtp"), Do("type pinview " + (otp == "0000" ? "1111" : "0000")));
            Do("tap OK");
            Do("type pinview " + otp);
            // After the right code, the current-password field is gone, so no old password is
            // asked for.
            Assert.DoesNotContain("txtUserId", Screen);
            Do("type txtNewPassword " + password);
            Do("type txtReEnterNewPassword " + password);
            Do("tap btnDone");
        }

        [Fact]
        public void SettingsOpensEachRow()
        {
            OpenSettings();
            Do("tap txtAccountDetails");
            Assert.Contains("\"Ravi Kumar\"", Screen);
            Assert.Contains("\"9123456780\"", Screen);
            Do("back");
            // About is checked on the screen that Do returns straight after the tap.
            Assert.Contains("main_about_txt_app_name TextView \"TalvoMex\"", Do("tap txtAbout"));
            Do("back");
            // Each row opens the activity named after it with View appended, and back returns to
            // Settings.
            foreach (var row in new[] { "ChangeLanguage", "ChangePassword", "ChangePin" })
            {
                Do("tap txt" + row);
                Assert.Equal(row + "View", ActivityName);
                Do("back");
            }
            Assert.Equal("SettingsView", ActivityName);
        }

        [Fact]
        public void PasswordChangeChecksTheCurrentOneAndTheNextSignInTakesTheNew()
        {
            OpenSettings();
            Do("tap txtChangePassword");
            Do("type txtUserId Ravi@000");
            // A wrong current password shows the error and does not move on.
            Assert.Contains("txtInCorrectPassword", Do("tap ivNext"));
            Do("type txtUserId Ravi@456");
            Do("tap ivNext");
            Do("type txtNewPassword Ravi@789");
            Do("type txtReEnterNewPassword Ravi@780");
            // Two different new passwords are refused.
            Assert.Contains("txtPasswordMistmatch", Do("tap btnDone"));
            Do("type txtReEnterNewPassword Ravi@789");
            Do("tap btnDone");
            Assert.Equal("SettingsView", ActivityName);

            // Removing the data folder means the next sign-in starts from nothing and must accept
            // the new password.
            Directory.Delete(DataFolder, true);
            SignIn("9123456780", "Ravi@789", "5678");
            Assert.Equal("HomeView", ActivityName);
        }

        [Fact]
        public void ForgottenPasswordIsResetByOtp()
        {
            Start();
            Do("tap main_select_language_btn_next");
            EnterPhone("9123456780");
            // The reset starts from the forgot link on the password screen, before any sign-in.
            Do("tap main_enter_password_txt_forgot");
            ResetPasswordByOtp("Ravi@789");
            Do("type main_enter_password_edt_password Ravi@456");
            // The old password is refused once the reset is done.
            Assert.Contains(Text("msgPasswordIncorrect"), Do("tap main_enter_password_btn_next"));
            Do("tap OK");
            Do("type main_enter_password_edt_password Ravi@789");
            Do("tap main_enter_password_btn_next");
            Do("type main_enter_pin_pinview 5678");
            Do("tap main_enter_pin_btn_next");
            Assert.Equal("HomeView", ActivityName);
        }

        [Fact]
        public void PinChangeShowsTheNoticeAndUnlocksWithTheNewPin()
        {
            OpenSettings();
            Do("tap txtChangePin");
            Do("type txtUserId Ravi@456");
            Do("tap ivNext1");
            // Entering the new PIN shows the notice straight away.
            Assert.Contains("txtPinChanged", Do("type pinView 1357"));
            // Going home and reopening asks for the PIN. The new PIN unlocks the app and returns
            // to Settings, where it was left.
            Do("home");
            Do("open");
            Do("type main_app_unlock_pinview 1357");
            Do("tap main_app_unlock_btn_next");
            Assert.Equal("SettingsView", ActivityName);
        }

        [Fact]
        public void ForgottenPinAndPasswordAreResetFromTheUnlockScreen()
        {
            SignIn("9123456780", "Ravi@456", "5678");
            Do("home");
            Do("open");
            Do("tap main_app_unlock_txt_forgot");
            // A wrong password is entered on the forgotten-PIN screen before its forgot-password
            // link is used.
            Do("type txtUserId Ravi@000");
            Do("tap ivNext1");
            Do("tap txtForgotPassword");
            ResetPasswordByOtp("Ravi@789");
            Do("type main_enter_password_edt_password Ravi@789");
            Do("tap main_enter_password_btn_next");
            // After the reset a new PIN is chosen, and that PIN is the one that later unlocks the
            // app.
            Do("type main_enter_pin_pinview 2468");
            Do("tap main_enter_pin_btn_next");
            Do("home");
            Do("open");
            Do("type main_app_unlock_pinview 2468");
            Do("tap main_app_unlock_btn_next");
            Assert.Equal("HomeView", ActivityName);
        }

        [Fact]
        public void LanguageChangeIsConfirmedAndHomeReopensInIt()
        {
            OpenSettings();
            Do("tap txtChangeLanguage");
            // The confirmation is the standard localized message followed by the chosen language's
            // name.
            Assert.Contains(Text("msgSureChangeLanguage") + "हिंदी", Do("tap llHindi"));
            Do("tap Yes");
            Assert.Equal("HomeView", ActivityName);
            // Home then shows the category under its Hindi name.
            Assert.Contains("सामान्य सर्वेक्षण", Screen);
        }
    }
}
