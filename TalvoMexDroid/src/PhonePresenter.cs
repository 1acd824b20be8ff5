using System.Collections.Generic;
using System.Reflection;
using MvvmCross.Droid.Views;

namespace TalvoMex.Droid
{
    /// <summary>
    /// The app's view presenter for phones: each view model is shown as its own activity, the
    /// way the MvvmCross Android presenter does it.
    /// </summary>
    public class PhonePresenter : MvxAndroidViewPresenter
    {
        public PhonePresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
        }
    }
}
