// Stand-in for the Android half of Plugin.Permissions: receives the activity's permission results (the
// stand-in device grants everything, so nothing waits on them); the last result is kept.
using Android.Content.PM;

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public int LastRequestCode { get; private set; }

        public string[] LastPermissions { get; private set; }

        public Permission[] LastGrantResults { get; private set; }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            LastRequestCode = requestCode;
            LastPermissions = permissions;
            LastGrantResults = grantResults;
        }
    }
}
