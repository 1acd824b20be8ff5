// Stand-in for the Android half of Plugin.Permissions: receives the activity's permission results (the
// stand-in device grants everything, so nothing waits on them).
using Android.Content.PM;

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
