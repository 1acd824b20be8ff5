/*
 * Presents the welcome screen with a fixed list of four image keys and two commands, one opening
 * the login screen and one opening the home screen directly.
 */
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Plugins.JsonLocalization;
using MvvmCross.Plugins.Messenger;
using TalvoMex.Core.Activity.Service;
using TalvoMex.Core.Home.Contract.Dto;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.ViewModels.Home;
using Calnetro.Core.CommonBusiness.Contract.Dto;

namespace TalvoMex.Core.ViewModels.Login
{
    public class WelcomeViewModel : BaseViewModel
    {
        private MvxCommand _startedCommand;
        private MvxCommand _homeCommand;
        public List<string> WelcomeImages;

        private IMvxTextProviderBuilder Builder { get; set; }
        private IMvxMessenger Messenger { get; set; }

        public WelcomeViewModel(IMvxTextProviderBuilder builder, IMvxMessenger messenger)
        {
            // WelcomeImages is a public field rather than a property, so changes to it raise no
            // notification; the view reads the four keys exactly as they are set here.
            WelcomeImages = new List<string> { "one", "two", "three", "four" };

            Builder = builder;
            Messenger = messenger;
        }

        /// <summary>
        /// Takes no navigation parameters and sets no state.
        /// </summary>
        public void Init()
        {
        }

        public ICommand StartedCommand
        {
            get
            {
                _startedCommand = _startedCommand ?? new MvxCommand(DoStartedCommand);
                return _startedCommand;
            }
        }

        private void DoStartedCommand()
        {
            ShowViewModel<LoginViewModel>();
        }

        public ICommand HomeCommand
        {
            get
            {
                _homeCommand = _homeCommand ?? new MvxCommand(DoHomeCommand);
                return _homeCommand;
            }
        }

        /// <summary>
        /// Goes straight to home without signing in or checking for any stored user.
        /// </summary>
        private void DoHomeCommand()
        {
            ShowViewModel<HomeViewModel>();
        }
    }
}
