// Stand-in for Android.Media.MediaPlayer (declared as a field type only; nothing plays).
namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
    }
}
