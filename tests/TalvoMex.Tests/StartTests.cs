/*
 * Launches the app through the test host and checks where it lands and what it wires up. The cases
 * are a first run with nothing stored, a relaunch after a user and language were saved, the
 * view-model-to-view mappings and platform services resolved from the container, and a security
 * delegate call answered by the test server. Every test calls Start before resolving anything.
 */
using System.Threading.Tasks;
using Calnetro.Core.Network;
using MvvmCross.Core.Views;
using TalvoMex.Core.CommonBusiness;
using TalvoMex.Core.Home.Contract.Dto;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.ViewModels.Home;
using TalvoMex.Core.ViewModels.Login;
using Xunit;

namespace TalvoMex.Tests
{
    /// <summary>
    /// Sharing the "app" collection makes xUnit run these tests one after another, never in
    /// parallel with the other test classes in it.
    /// </summary>
    [Collection("app")]
    public class StartTests : AppTest
    {
        /// <summary>
        /// xUnit injects the collection's ServerFixture through this parameter.
        /// </summary>
        public StartTests(ServerFixture server)
        {
        }

        [Fact]
        public void FirstRunOpensLanguageChoice()
        {
            Start();
            Assert.Equal("SelectLanguageView", ActivityName);
        }

        [Fact]
        public void ReturningUserWithLanguageOpensHomeInThatLanguage()
        {
            Start();
            var keyData = Resolve<IKeyDataService>();
            keyData.Save("CurrentUser", new UserDto { Id = 1, FirstName = "Asha", LastName = "Verma", PhoneNo = "9876543210" });
            // Both keys are saved after the first launch, so the second Start below has to read
            // them to open HomeView.
            keyData.Save(BaseViewModel.SelectedLanguageKey, new Language { Id = 2, LangCode = "hi-IN", LangName = "हिंदी" });

            Start();

            Assert.Equal("HomeView", ActivityName);
            // The msgLoading text must come back in Hindi, showing that the saved hi-IN language
            // became the active text source.
            Assert.Equal("लोड हो रहा है...", new MvvmCross.Localization.MvxLanguageBinder("TalvoMex", "strings").GetText("msgLoading"));
        }

        [Fact]
        public void SetupRegistersServicesAndViews()
        {
            Start();
            var views = Resolve<IMvxViewsContainer>();
            Assert.Equal(typeof(TalvoMex.Droid.Views.Login.EnterPhoneNumberView), views.GetViewType(typeof(EnterPhoneNumberViewModel)));
            Assert.Equal(typeof(TalvoMex.Droid.Views.Home.HomeView), views.GetViewType(typeof(HomeViewModel)));
            Assert.IsType<TalvoMex.Droid.Controls.Common.CalnetroPrompt>(Resolve<Calnetro.Core.CommonBusiness.ICalnetroPrompt>());
            Assert.IsType<TalvoMex.Droid.Location.LocationService>(Resolve<TalvoMex.Core.Location.ILocationService>());
            Assert.IsType<TalvoMex.Droid.Files.FileHelper>(Resolve<Calnetro.Core.Files.IFileHelper>());
            Assert.IsType<TalvoMex.Droid.Utilities.DialogService>(Resolve<IDialogService>());
        }

        [Fact]
        public async Task DelegateReachesTheServer()
        {
            Start();
            var security = Resolve<ISecurityDelegate>();

            // The first number belongs to a user the server knows and the second does not, so
            // IsValid separates the two replies.
            var known = await security.ValidatePhoneNo(new UserSearchDto { UserName = "9876543210" });
            var unknown = await security.ValidatePhoneNo(new UserSearchDto { UserName = "9000000000" });

            Assert.True(known.IsValid);
            Assert.Equal("Asha Verma", known.Data.Name);
            Assert.False(unknown.IsValid);
            // The test expects this call's server reply to surface as a JsonClientException rather
            // than as a result.
            await Assert.ThrowsAsync<JsonClientException>(() => security.ForgotPassword("asha@example.com"));
        }
    }
}
