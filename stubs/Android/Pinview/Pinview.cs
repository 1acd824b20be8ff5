// Stand-in for the Goodiebag Pinview: a PIN entry that keeps its Value; the host typing into it sets the
// value and calls the listener's OnDataEntered.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Com.Goodiebag.Pinview
{
    public class Pinview : LinearLayout
    {
        IPinViewEventListener listener;

        public Pinview(Context context) : base(context)
        {
            Clickable = true;
        }

        public Pinview(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public string Value { get; set; } = string.Empty;

        public void SetPinViewEventListener(IPinViewEventListener listener) => this.listener = listener;

        internal override bool HostType(string text)
        {
            if (!Enabled)
                return false;
            Value = text ?? string.Empty;
            listener?.OnDataEntered(this, true);
            return true;
        }

        public interface IPinViewEventListener
        {
            void OnDataEntered(Pinview pinview, bool fromUser);
        }
    }
}
