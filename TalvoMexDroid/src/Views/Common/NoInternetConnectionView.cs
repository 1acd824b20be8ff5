/*
 * Activity for the no-connection layout, bound to NoInternetConnectionViewModel through
 * BaseActivity. On create it loads no_connection and then runs the reference and UI setup steps in
 * that order.
 */
using Android.App;
using Android.OS;
using Android.Util;
using TalvoMex.Core;
using TalvoMex.Core.ViewModels.Common;

namespace TalvoMex.Droid.Views.Common
{
    [Activity(Label = "")]
    public class NoInternetConnectionView : BaseActivity<NoInternetConnectionViewModel>
    {
        protected override void OnResume()
        {
            base.OnResume();
            // Each time this screen resumes, the shared Helper.IsInternet flag is reset to false.
            if (Helper.IsInternet)
            {
                Helper.IsInternet = false;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.no_connection);
            GetReferences();
            CreateUi();
        }

        private void GetReferences()
        {
        }

        private void CreateUi()
        {
        }


    }
}
