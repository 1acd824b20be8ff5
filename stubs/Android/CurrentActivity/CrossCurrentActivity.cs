// Stand-in for Plugin.CurrentActivity: holds the current activity; the app sets it, and the stand-in
// lifecycle also sets it whenever an activity is created or resumed (the plugin tracks the lifecycle).
using Android.App;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        internal static void Track(Activity activity) => Current.Activity = activity;

        sealed class CurrentActivityImplementation : ICurrentActivity
        {
            public Activity Activity { get; set; }
        }
    }
}
