// Stand-in for the Goodiebag Pinview: a PIN entry of pinLength boxes (4 unless the layout sets pinLength) that
// keeps its Value; the host typing into it fills the boxes, and the listener's OnDataEntered is called only
// when every box is filled.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Com.Goodiebag.Pinview
{
    public class Pinview : LinearLayout
    {
        IPinViewEventListener listener;
        readonly int pinLength = 4;

        public Pinview(Context context) : base(context)
        {
            Clickable = true;
        }

        public Pinview(Context context, IAttributeSet attrs) : this(context)
        {
            if (int.TryParse(attrs?.GetAttributeValue(null, "pinLength"), out var length))
                pinLength = length;
        }

        public string Value { get; set; } = string.Empty;

        public void SetPinViewEventListener(IPinViewEventListener listener) => this.listener = listener;

        internal override bool HostType(string text)
        {
            if (!Enabled)
                return false;
            text ??= string.Empty;
            Value = text.Length > pinLength ? text.Substring(0, pinLength) : text;
            if (Value.Length == pinLength)
                listener?.OnDataEntered(this, true);
            return true;
        }

        public interface IPinViewEventListener
        {
            void OnDataEntered(Pinview pinview, bool fromUser);
        }
    }
}
