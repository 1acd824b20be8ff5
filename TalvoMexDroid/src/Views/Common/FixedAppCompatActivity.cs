using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace TalvoMex.Droid.Views.Common
{
    /// <summary>
    /// AppCompat activity base of the app's screens. It carries the addFocus flag: set when the
    /// screen is created, and cleared by the screen on its first resume, which is when the
    /// screens that load data run their LoadCommand.
    /// </summary>
    public class FixedAppCompatActivity<T> : MvxAppCompatActivity<T> where T : class, IMvxViewModel
    {
        protected bool addFocus = true;

        public FixedAppCompatActivity()
        {
        }
    }
}
