/*
 * Launcher activity showing the splash layout while MvvmCross setup runs; NoHistory keeps it off
 * the back stack.
 */
#region

using Android.App;
using Android.Content;
using MvvmCross.Droid.Views;

#endregion

namespace TalvoMex.Droid
{
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashScreen : MvxSplashScreenActivity
    {
        public SplashScreen()
            : base(Resource.Layout.activity_splash)
        {
        }
    }
}
