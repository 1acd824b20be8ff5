/*
 * Boots the MvvmCross app. Initialize sets up the service resolver and registers core singletons,
 * then loads configuration bindings. It brings the database up through the migrator and sets up
 * exception policy and localization. Last, it picks the first screen. The order matters because
 * each later step resolves, through Resolver.CurrentResolver, services that earlier steps
 * registered. A stored user plus a stored language leads to the home screen; otherwise language
 * selection comes first.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Plugins.JsonLocalization;
using Acr.UserDialogs;
using Calnetro.Core;
using Calnetro.Core.Core;
using Calnetro.Core.Core.DbSupport;
using Calnetro.Core.Configuration;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.CommonBusiness.Dao.Contract;
using Calnetro.Core.Session;
using TalvoMex.Core.CommonBusiness;
using TalvoMex.Core.Core.DbSupport;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.ViewModels.Home;
using TalvoMex.Core.ViewModels.Login;
using TalvoMex.Core.Home.Contract.Dto;
using TalvoMex.Core.Security.Contract.Dto;

namespace TalvoMex.Core
{
    public class App : MvvmCross.Core.ViewModels.MvxApplication
    {
        public IKeyDataService KeyDataService
        {
            get
            {
                return Resolver.CurrentResolver.Resolve<IKeyDataService>();
            }
        }

        public ISysInfoDao SysInfo
        {
            get
            {
                return Resolver.CurrentResolver.Resolve<ISysInfoDao>();
            }
        }

        public override void Initialize()
        {
            // Set first, because every Resolve call below, including the two properties above,
            // goes through this resolver.
            Resolver.CurrentResolver = new MvvmCrossDependencyResolver();

            CalnetroEventHandler.CurrentHandler = Resolver.CurrentResolver.Resolve<ICalnetroEventHandler>();

            Mvx.LazyConstructAndRegisterSingleton<IAppConstants, TalvoMexConstants>();
            Mvx.LazyConstructAndRegisterSingleton<IConfigurator, XmlConfigurator>();


            Resolver.CurrentResolver.Resolve<IConfigurator>().ConfigureBindings();


            // Constructing Schema only registers its version 1 step with Migrator.Instance, so it
            // has to come before DoIt is called.
            new Schema();
            Migrator.Instance.DoIt();


            ExceptionHandling.Configuration.Configure();
            // Registers the text provider builder that the LoadResources call further down
            // resolves.
            InitializeLanguage();

            Mvx.RegisterSingleton<IUserDialogs>(() => UserDialogs.Instance);
            BaseViewModel.ShouldStopAutoSync = false;
            BaseViewModel.IsNetworkDialogShown = false;


            // A user stored under "CurrentUser" is also added to the in-memory session under the
            // same key. With no stored user, the app starts on language selection.
            UserDto user = KeyDataService.Find<UserDto>("CurrentUser");
            if (user != null)
            {
                BaseAppSession.Current.Add("CurrentUser", user);
                // Home is reached only when a language is stored as well. Its LangCode selects the
                // text resources loaded before navigation.
                Language language = KeyDataService.Find<Language>(BaseViewModel.SelectedLanguageKey);
                if (language == null)
                {
                    RegisterNavigationServiceAppStart<SelectLanguageViewModel>();
                }
                else
                {
                    Resolver.CurrentResolver.Resolve<IMvxTextProviderBuilder>().LoadResources(language.LangCode);
                    RegisterNavigationServiceAppStart<HomeViewModel>();
                }

            }
            else
            {
                RegisterNavigationServiceAppStart<SelectLanguageViewModel>();
            }
        }

        private void InitializeLanguage()
        {
            var textProviderBuilder = new TextProviderBuilder();
            Mvx.RegisterSingleton<IMvxTextProviderBuilder>(textProviderBuilder);
            Mvx.RegisterSingleton<IMvxTextProvider>(textProviderBuilder.TextProvider);
        }
    }
}
