// Stand-in for Acr.UserDialogs: toasts are kept on the instance so the host's screen printer can show them.
using System;
using System.Collections.Generic;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Toast(string message, TimeSpan? dismissTimer = null);
    }

    public class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogsImplementation();

        /// <summary>Takes the function that returns the current top activity.</summary>
        public static void Init(Func<object> topActivity)
        {
            ((UserDialogsImplementation)Instance).TopActivity = topActivity;
        }
    }

    public class UserDialogsImplementation : IUserDialogs
    {
        readonly List<string> _toasts = new List<string>();

        /// <summary>Returns the activity dialogs appear on (set by UserDialogs.Init).</summary>
        public Func<object> TopActivity { get; set; }

        /// <summary>The latest toast; the host may set it to null once it has shown it.</summary>
        public string LastToast { get; set; }

        /// <summary>Every toast shown, oldest first.</summary>
        public IReadOnlyList<string> Toasts
        {
            get { lock (_toasts) return _toasts.ToArray(); }
        }

        public void Toast(string message, TimeSpan? dismissTimer = null)
        {
            lock (_toasts)
            {
                _toasts.Add(message);
                LastToast = message;
            }
        }
    }
}
