// Stand-in for AndroidHUD (AndHUD): keeps the HUD's current message visible (progress, success or toast
// style) until Dismiss or its timeout, and remembers the latest toast, for the host to print.
using System;
using System.Threading.Tasks;
using Android.Content;

namespace AndroidHUD
{
    public class AndHUD
    {
        readonly object gate = new object();
        int version;

        public static AndHUD Shared { get; } = new AndHUD();

        public bool IsShowing { get; private set; }

        /// <summary>The message on screen, or null.</summary>
        public string Message { get; private set; }

        /// <summary>"progress", "success" or "toast" while showing.</summary>
        public string Kind { get; private set; }

        public MaskType MaskType { get; private set; }

        /// <summary>The latest ShowToast text (kept after it disappears).</summary>
        public string LastToast { get; private set; }

        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, bool centered = true, Action cancelCallback = null) =>
            Put("progress", status, maskType, timeout);

        public void ShowSuccessWithStatus(Context context, string status, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, Action cancelCallback = null) =>
            Put("success", status, maskType, timeout);

        public void ShowToast(Context context, string status, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, bool centered = true, Action clickCallback = null, Action cancelCallback = null)
        {
            LastToast = status;
            Put("toast", status, maskType, timeout);
        }

        public void Dismiss(Context context = null)
        {
            lock (gate)
            {
                version++;
                IsShowing = false;
                Message = null;
                Kind = null;
            }
        }

        void Put(string kind, string status, MaskType maskType, TimeSpan? timeout)
        {
            int shown;
            lock (gate)
            {
                shown = ++version;
                IsShowing = true;
                Message = status;
                Kind = kind;
                MaskType = maskType;
            }
            if (timeout.HasValue)
                Task.Delay(timeout.Value).ContinueWith(t =>
                {
                    lock (gate)
                        if (version != shown)
                            return;
                    Dismiss();
                });
        }
    }
}
