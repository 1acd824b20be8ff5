/*
 * Broadcast receiver whose OnReceive does nothing with the context or intent it receives.
 */
using Android.Content;

namespace TalvoMex.Droid.Receivers
{
    public class NotificationClickedBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {

        }
    }
}
