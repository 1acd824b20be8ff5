// Stand-in for Lottie's LottieAnimationView: an ImageView that remembers it was told to play.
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

        public bool IsAnimating { get; private set; }

        public void PlayAnimation() => IsAnimating = true;
    }
}
