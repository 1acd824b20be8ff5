// Stand-in for Lottie's LottieAnimationView: an ImageView; nothing is drawn, so nothing plays.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Com.Airbnb.Lottie
{
    public class LottieAnimationView : ImageView
    {
        public LottieAnimationView(Context context) : base(context)
        {
        }

        public LottieAnimationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void PlayAnimation()
        {
        }
    }
}
