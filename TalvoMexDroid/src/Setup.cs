/*
 * Wires the app into MvvmCross's Android startup: it supplies the app, binding builder, presenter
 * and trace, registers services in the IoC container, then starts App Center with crash
 * attachments and loads the view-to-viewmodel map. MvvmCross calls InitializeFirstChance before
 * InitializeLastChance, so services registered in the first, such as the BaseUrl placeholder,
 * exist when the second reads them. The API URL read at startup is captured once and added to
 * every crash report.
 */
#region

using Android.Content;
using TalvoMex.Core;
using TalvoMex.Core.CommonBusiness;
using TalvoMex.Droid.Utilities;
using TalvoMex.Droid.Utilities.EventHandler;
using TalvoMex.Droid.Views.Common;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.Configuration;
using Calnetro.Core.Core;
using Calnetro.Core.Droid.Configuration.Droid;
using Calnetro.Core.Droid.Network;
using Calnetro.Core.Notifications;
using Acr.UserDialogs;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Binding;
using MvvmCross.Calligraphy;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Platform;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TalvoMex.Droid.Controls.Common;
using Calnetro.Core.Network;

#endregion

namespace TalvoMex.Droid
{
    public class Setup : MvxAndroidSetup
    {
        public Setup(Context context) : base(context)
        {
        }

        protected override IMvxApplication CreateApp() => new App();

        protected override MvxBindingBuilder CreateBindingBuilder() => new CalligraphyMvxAndroidBindingBuilder();

        protected override IMvxAndroidViewPresenter CreateViewPresenter() =>

            new PhonePresenter(GetViewAssemblies());

        protected override IMvxTrace CreateDebugTrace() => new MvxDebugTrace();

        /// <summary>
        /// Runs early in setup, before the app is created, so anything registered here can be
        /// resolved by the app and by InitializeLastChance.
        /// </summary>
        protected override void InitializeFirstChance()
        {
            base.InitializeFirstChance();

            BaseNetworkScopeFactory.Factory = new DroidNetworkScopeFactory();

            // The factory runs on the first resolve of FcmClient, not here, so the client is built
            // only if something asks for it.
            Mvx.LazyConstructAndRegisterSingleton(

                typeof(FcmClient),
                () => { return new FcmClient("YOUR_FCM_SERVER_KEY", "YOUR_FCM_SENDER_ID"); });

            Mvx.RegisterSingleton<ICalnetroEventHandler>(new AppCenterCalnetroEventHandler());

            // The factory form defers reading UserDialogs.Instance until the first resolve, after
            // UserDialogs.Init has run in InitializeLastChance.
            Mvx.RegisterSingleton<IUserDialogs>(() => UserDialogs.Instance);

            Mvx.RegisterSingleton<IKeyDataService>(new KeyDataService());

            Mvx.RegisterSingleton<IPropertyPlaceholder>(new BundlePropertyPlaceholder());
            (Mvx.Resolve<IPropertyPlaceholder>() as BundlePropertyPlaceholder).Register("BaseUrl");

            Mvx.LazyConstructAndRegisterSingleton<IConfigurator, XmlConfigurator>();

            Mvx.LazyConstructAndRegisterSingleton<IDialogService, DialogService>();
        }

        protected override void InitializeLastChance()
        {
            // The lambda is evaluated at each dialog call, so dialogs attach to whichever activity
            // is on top at that moment, not the one present during setup.
            UserDialogs.Init(() => Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
            Mvx.RegisterSingleton<IPropertyReader>(new BundlePropertyReader());
            IPropertyReader propertyReader = Mvx.Resolve<IPropertyReader>();
            // Read once here; later changes to the property do not reach crash reports because the
            // closure below keeps this value.
            string apiUrl = propertyReader.GetProperty("BaseUrl");
            AppCenter.Start("YOUR_APPCENTER_APP_SECRET",
                typeof(Crashes), typeof(Analytics));

            // App Center calls this when sending a crash; the device info plus API URL is
            // serialized to JSON and sent as one text attachment.
            Crashes.GetErrorAttachments = (ErrorReport report) =>
            {
                var info = VellavoHelper.GetDeviceInfo();
                info.ApiUrl = apiUrl;
                var serializedInfo = JsonConvert.SerializeObject(info);
                return new[]
                {
                    ErrorAttachmentLog.AttachmentWithText(serializedInfo, "Crash Report.txt"),
                };
            };
            // Assigned before base.InitializeLastChance so the progress helper is ready before
            // setup finishes.
            Helper.Progress = Mvx.IocConstruct<CalnetroProgress>();
            base.InitializeLastChance();
        }

        protected override void InitializeViewLookup()
        {
            IEnumerable<Assembly> assemblies = GetViewAssemblies();
            var viewModelViewLookupBuilder = new AlneliaMvxViewModelViewLookupBuilder();
            List<KeyValuePair<Type, Type>> viewAndBindingContextList =
                viewModelViewLookupBuilder.BuildList(assemblies);

            // With no list, the views container keeps no entries from these assemblies.
            if (viewAndBindingContextList == null)
                return;

            // ToDictionary throws ArgumentException if two entries share the same key type.
            Mvx.Resolve<IMvxViewsContainer>().AddAll(viewAndBindingContextList.ToDictionary(x => x.Key, x => x.Value));
        }
    }
}
