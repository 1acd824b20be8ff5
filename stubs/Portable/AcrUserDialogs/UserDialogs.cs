// Stand-in for Acr.UserDialogs: toasts are kept on the instance so the host's screen printer can show them.
using System;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Toast(string message, TimeSpan? dismissTimer = null);
    }

    public class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogsImplementation();

        /// <summary>Toasts need no activity here: they are kept on the instance.</summary>
        public static void Init(Func<object> topActivity)
        {
        }
    }

    public class UserDialogsImplementation : IUserDialogs
    {
        /// <summary>The latest toast (kept after it disappears).</summary>
        public string LastToast { get; private set; }

        public void Toast(string message, TimeSpan? dismissTimer = null) => LastToast = message;
    }
}
