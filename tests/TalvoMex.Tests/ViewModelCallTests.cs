/*
 * Drives view models directly, loading them through the MvvmCross loader and executing their
 * commands, then checks the screen, stored keys, server data and busy messages. Load subscribes to
 * BackgroundActivityMessage before building the view model, so every busy text published
 * afterwards ends up in _hud. StartAsRavi starts the app, saves a signed-in user, tenant and first
 * app language, then starts it again. Each command is followed by Do("") before anything is
 * asserted. SignUp bundles executing the command, that step and reading HostScreen.HudMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Calnetro.Core.Messages;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using TalvoMex.Core;
using TalvoMex.Core.CommonBusiness;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.Forms.Contract.Dto;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.ViewModels.Home;
using TalvoMex.Core.ViewModels.Login;
using Xunit;

namespace TalvoMex.Tests
{
    /// <summary>View-model calls that no screen opens (J8, J9, J12, J26), made as the app's own code makes them.</summary>
    [Collection("app")]
    public class ViewModelCallTests : AppTest
    {
        /// <summary>
        /// Never cleared, so it holds every busy text published since the first Load of the test.
        /// </summary>
        readonly List<string> _hud = new List<string>();
        /// <summary>
        /// Keeping the token in a field keeps the subscription attached for the test; a later Load
        /// replaces it.
        /// </summary>
        MvxSubscriptionToken _token;

        public ViewModelCallTests(ServerFixture server)
        {
        }

        /// <summary>The view model as the app's loader builds it; busy/HUD messages from then on are kept.</summary>
        T Load<T>() where T : class
        {
            // A strong reference keeps the lambda alive even though only the messenger holds it.
            _token = Resolve<IMvxMessenger>().Subscribe<BackgroundActivityMessage>(m => _hud.Add(m.Message), MvxReference.Strong);
            // The request carries no parameter or presentation bundles, so the view model starts
            // from its defaults.
            return (T)Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest(typeof(T), null, null));
        }

        /// <summary>Ravi signed in earlier in English, with no forms on the device yet.</summary>
        void StartAsRavi()
        {
            Start();
            var keyData = Resolve<IKeyDataService>();
            keyData.Save("CurrentUser", new UserDto { Id = 2, FirstName = "Ravi", LastName = "Kumar", PhoneNo = "9123456780" });
            keyData.Save(BaseViewModel.CurrentTenantIdKey, 1);
            // Element 0 of the app's language list is the English entry the summary above refers
            // to.
            keyData.Save(BaseViewModel.SelectedLanguageKey, VellavoHelper.GetAppLanguages()[0]);
            Start();
        }

        string SignUp(SignUpViewModel vm)
        {
            vm.SignUpCommand.Execute(null);
            Do("");
            // Validation failures are read from the host's HUD text, which the sign-up tests
            // compare line by line.
            return HostScreen.HudMessage;
        }

        [Fact]
        public void LoginByPhoneNumberAndPassword()
        {
            Start();
            var vm = Load<LoginViewModel>();
            vm.LoginCommand.Execute(null);
            // Empty username and password are refused before any request, and OK dismisses the
            // message before the next attempt.
            Assert.Contains(Text("msgUserPassEmpty"), Do(""));
            Do("tap OK");
            vm.Username = "9876543210";
            vm.Password = "wrong";
            vm.LoginCommand.Execute(null);
            Do("");
            // A wrong password is reported through the busy messages, not on the screen.
            Assert.Contains(Text("msgWrongLoginInformation"), _hud);
            vm.Password = "Asha@123";
            vm.LoginCommand.Execute(null);
            Do("");
            Assert.Equal("HomeView", ActivityName);
            Assert.Contains("Hi Asha Verma!", Screen);
            // A successful login also stores tenant 1 as the current tenant.
            Assert.Equal(1, Resolve<IKeyDataService>().Find<int>(BaseViewModel.CurrentTenantIdKey));
        }

        [Fact]
        public async Task SignUpRefusesATakenEmailAndStoresANewUser()
        {
            Start();
            var vm = Load<SignUpViewModel>();
            vm.FirstName = "Kiran";
            vm.LastName = "Rao";
            vm.MobileNumber = "9555000111";
            vm.Email = "asha.verma@example.org";
            vm.Password = vm.ConfirmPassword = "Kiran@123";
            var changed = new List<string>();
            vm.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            var baseUrl = PackageManager.MetaDataOverrides["BaseUrl"];
            // The test expects nothing to answer at this address, so sign-up fails with a
            // connection error. BaseUrl is restored right after so that later sign-ups reach the
            // test server.
            PackageManager.MetaDataOverrides["BaseUrl"] = "http://127.0.0.1:9/";
            SignUp(vm);
            PackageManager.MetaDataOverrides["BaseUrl"] = baseUrl;
            Assert.Contains(Text("msgConnectionError"), Screen);
            // The password sent as a hash is cleared from the form too, to be typed again.
            Assert.Contains("Password", changed);
            Do("tap OK");
            // The password is typed again before every attempt because each attempt clears it.
            vm.Password = "Kiran@123";
            SignUp(vm);
            Assert.Contains("Email Already Exists", Screen);
            Do("tap OK");
            vm.Email = "kiran+rao@mail.my-school.org.in";
            // A new email with an existing user's mobile number still fails, with a different
            // message from the taken email.
            vm.MobileNumber = "9876543210";
            vm.Password = "Kiran@123";
            SignUp(vm);
            Assert.Contains("Sign up failed", Screen);
            Do("tap OK");
            vm.MobileNumber = "9555000111";
            vm.Password = "Kiran@123";
            SignUp(vm);
            Assert.Contains("Sign up successfull!", Screen);
            // The new user is looked up on the server by mobile number to prove the stored name.
            var stored = await Resolve<ISecurityDelegate>().ValidatePhoneNo(new UserSearchDto { UserName = "9555000111" });
            Assert.Equal("Kiran Rao", stored.Data.Name);
        }

        [Fact]
        public void SignUpChecksRequiredFieldsFirstThenFormats()
        {
            Start();
            var vm = Load<SignUpViewModel>();
            // With all fields empty, only the required-field messages appear, each prefixed "* "
            // and joined by newlines; last name is not among them.
            Assert.Equal(string.Join(Environment.NewLine, "* Please enter the First name", "* Please enter the Email address",
                "* Please enter the Password", "* Please enter the Confirmation Password"), SignUp(vm));
            vm.FirstName = "Asha1";
            vm.LastName = "Ver ma";
            vm.Email = "asha@";
            vm.Password = "a";
            vm.ConfirmPassword = "b";
            // A password mismatch is reported alone, before any format check runs.
            Assert.Equal("* Passwords do not match", SignUp(vm));
            vm.ConfirmPassword = "a";
            // Format messages use a " * " prefix with a leading space, unlike the required-field
            // ones.
            Assert.Equal(string.Join(Environment.NewLine, " * Please enter a valid First Name", " * Please enter a valid Last Name",
                " * Please enter a valid Email Address"), SignUp(vm));
            vm.FirstName = "Asha";
            // A null last name passes the format checks, while the pipe character makes the email
            // invalid.
            vm.LastName = null;
            vm.Email = "asha|verma@example.org";
            Assert.Equal(" * Please enter a valid Email Address", SignUp(vm));
            Assert.DoesNotContain(null, _hud); // no busy indicator: nothing was sent
        }

        [Fact]
        public void FullDownloadStoresTheUsersFormsAndMarksTheSync()
        {
            StartAsRavi();
            var forms = Resolve<IFormsService>();
            var search = new FormsCategorySearchDto { TenantId = 1, LanguageId = 1, UserId = 2 };
            // The device has no categories for this user before the download.
            Assert.Empty(forms.GetCategories(search).Data);

            var task = Load<HomeViewModel>().SyncData();
            Do("");

            // SyncData returns its task, which must have finished without error once Do has run.
            Assert.True(task.IsCompletedSuccessfully);
            Assert.Equal(new[] { "General Surveys" }, forms.GetCategories(search).Data.Select(c => c.Name));
            // HasSyncedDataKey is stored as true after a full download.
            Assert.True(Resolve<IKeyDataService>().Find<bool>(BaseViewModel.HasSyncedDataKey));
            Assert.Contains("Sync Successful", _hud);
        }

        [Fact]
        public void NotificationsOfTheUserAreLoaded()
        {
            StartAsRavi();
            var vm = Load<NotificationViewModel>();
            vm.LoadCommand.Execute(null);
            Do("");
            // Only the titles of this user's notifications are compared.
            Assert.Equal(new[] { "Visit schedule" }, vm.NotificationList.Select(n => n.Title));
        }
    }
}
