/*
 * A view model with only an empty parameterless constructor, so it adds no state, commands or
 * behaviour beyond what BaseViewModel supplies.
 */
namespace TalvoMex.Core.ViewModels.Home
{
    using TalvoMex.Core.CommonBusiness;
    using TalvoMex.Core.Security.Contract.Dto;
    using TalvoMex.Core.ViewModels.Common;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Plugins.Messenger;
    using Calnetro.Core.ExceptionHandling;

    public class AccountDetailsViewModel : BaseViewModel
    {
        public AccountDetailsViewModel()
        {
            
        }
    }
}
