/*
 * Shows the about screen. The app name comes from the view model's localized texts under
 * msgSurakshaCentralName, and the version string from the version tracking plugin's current
 * version. Both are set once in OnCreate.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Plugin.VersionTracking;
using TalvoMex.Core.ViewModels.Home;
using TalvoMex.Droid.Views.Common;

namespace TalvoMex.Droid.Views.Home
{
    [Activity(Label = "")]
    public class AboutView : BaseActivity<AboutViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.main_about);

            FindViewById<TextView>(Resource.Id.main_about_txt_app_name).Text = ViewModel.TextSource.GetText("msgSurakshaCentralName");
            FindViewById<TextView>(Resource.Id.main_about_txt_version).Text = CrossVersionTracking.Current.CurrentVersion;
        }
    }
}
