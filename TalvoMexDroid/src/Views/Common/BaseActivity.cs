/*
 * Base for the app's portrait screens built on FixedAppCompatActivity. On creation it registers
 * itself with the CrossCurrentActivity plugin and sets Calligraphy's default font. OnStop and
 * OnResume work as a pair through the ShowAppUnlock key. OnStop sets it when a signed-in user
 * leaves the app. The next resume shows the unlock screen and clears it. Each resume also starts
 * location requests if the locator is idle. The class forwards permission results, drops text
 * focus on outside taps, frees image memory on trim, and disposes the view model only when the
 * activity is not being recreated.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Core.Views;
using TalvoMex.Core;
using System;
using System.Collections.Generic;
using TalvoMex.Droid.Utilities;
using TalvoMex.Core.CommonBusiness;
using MvvmCross.Core.ViewModels;
using Calnetro.Core.Core;
using Calligraphy;
using TalvoMex.Core.Location;
using System.Threading.Tasks;
using TalvoMex.Core.ViewModels.Login;
using TalvoMex.Core.Security.Contract.Dto;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using Android.Content.PM;
using FFImageLoading;
using Plugin.Permissions;

namespace TalvoMex.Droid.Views.Common
{

    public class BaseActivity<T> : FixedAppCompatActivity<T> where T : class, IMvxViewModel
    {
        /// <summary>
        /// Resolved again on every access, not cached, so each call uses whatever the resolver
        /// holds at that moment.
        /// </summary>
        public IKeyDataService KeyDataService
        {
            get
            {
                return Resolver.CurrentResolver.Resolve<IKeyDataService>();
            }
        }

        protected bool isFirstResume = true;

        public BaseActivity()
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // OnStop compares the plugin's current activity with this one, so it must be set on
            // every creation.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = this;
            CalligraphyConfig.InitDefault(new CalligraphyConfig.Builder()
                                               .SetDefaultFontPath("Fonts/Roboto-Regular.ttf")
                                               .SetFontAttrId(Resource.Attribute.fontPath)
                                               .DisablePrivateFactoryInjection()
                                               .Build());
            RequestedOrientation = ScreenOrientation.Portrait;
        }



        protected override void OnResume()
        {
            base.OnResume();



            // The flag is cleared right after use, so the unlock screen appears once per return
            // from the background, not on every later resume.
            if (KeyDataService.Find<bool>("ShowAppUnlock"))
            {
                ShowAppUnlockView();
                KeyDataService.Save<bool>("ShowAppUnlock", false);
            }

            var locationService = Resolver.CurrentResolver.Resolve<ILocationService>();

            // Skipped while the locator already listens, so repeated resumes start no duplicate
            // requests. The request runs on a thread-pool task, so OnResume does not wait for it.
            if (!locationService.Locator.IsListening)
            {
                Task.Run(async () =>
                {
                    await locationService.RequestLocation();
                });
            }

            Helper.Progress.RestoreDialog();
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Stopped while still the current activity (not covered by another of the app's screens):
            // the app went to the background, so a signed-in user is asked for the PIN on coming back.
            if (Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity == this && KeyDataService.Find<UserDto>("CurrentUser") != null)
            {
                KeyDataService.Save<bool>("ShowAppUnlock", true);
            }
        }

        /// <summary>
        /// Android delivers permission results to the activity, and the Permissions plugin
        /// completes its pending request only once it receives them.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);

        }


        /// <summary>
        /// Example: with a text box focused, a touch-down outside its on-screen rectangle clears
        /// focus and hides the keyboard. The event is still passed on, so the tapped view receives
        /// it as usual.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down)
            {
                View v = CurrentFocus;
                if (v is EditText)
                {
                    Rect outRect = new Rect();
                    v.GetGlobalVisibleRect(outRect);
                    // RawX and RawY are screen coordinates, the same space as the global visible
                    // rectangle. The casts drop fractions.
                    if (!outRect.Contains((int)ev.RawX, (int)ev.RawY))
                    {
                        v.ClearFocus();
                        Helper.HideKeyboard(v);
                    }
                }
            }
            return base.DispatchTouchEvent(ev);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Disposal is skipped while a configuration change, such as rotation, recreates the
            // activity.
            if (!IsChangingConfigurations)
            {
                (ViewModel as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// On any trim level it empties FFImageLoading's memory cache and forces a full, blocking
        /// garbage collection before calling the base.
        /// </summary>
        public override void OnTrimMemory([GeneratedEnum] Android.Content.TrimMemory level)
        {
            ImageService.Instance.InvalidateMemoryCache();
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            base.OnTrimMemory(level);
        }

        /// <summary>
        /// Opens the unlock screen through the MvvmCross view dispatcher and passes closeThis with
        /// the string value True as a parameter.
        /// </summary>
        private void ShowAppUnlockView()
        {
            var data = new Dictionary<string, string>
            {
                {"closeThis", "True"}
            };

            var request = new MvxViewModelRequest(typeof(AppUnlockViewModel), new MvxBundle(data), null);
            Resolver.CurrentResolver.Resolve<IMvxViewDispatcher>().ShowViewModel(request);
        }


    }
}
