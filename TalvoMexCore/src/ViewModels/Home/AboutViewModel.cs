/*
 * A view model that adds no state or behaviour beyond BaseViewModel.
 */
namespace TalvoMex.Core.ViewModels.Home
{
    using TalvoMex.Core.ViewModels.Common;
    using MvvmCross.Core.ViewModels;

    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            
        }
    }
}
