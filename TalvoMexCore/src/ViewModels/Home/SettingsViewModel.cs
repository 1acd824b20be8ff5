/*
 * Exposes the settings screen's commands, each of which navigates to one other view model through
 * ShowViewModel. Every command is created on first read and then cached, so bindings keep getting
 * the same instance. The password and PIN commands pass navigation parameters marking the settings
 * page as the source, while the other pages open without parameters.
 */
using MvvmCross.Core.ViewModels;
using System.Windows.Input;
using TalvoMex.Core.ViewModels.Common;
using Calnetro.Core.Core;
using Calnetro.Core.CommonBusiness;

namespace TalvoMex.Core.ViewModels.Home
{
    public class SettingsViewModel : BaseViewModel
    {
        public SettingsViewModel() { }

        /// <summary>
        /// This field is filled on the first read of AccountDetailsCommand and reused afterwards.
        /// The other command fields follow the same pattern.
        /// </summary>
        private MvxCommand _accountDetailsCommand;
        public ICommand AccountDetailsCommand
        {
            get
            {
                _accountDetailsCommand = _accountDetailsCommand ?? new MvxCommand(DoAccountDetailsCommand);
                return _accountDetailsCommand;
            }
        }
        private void DoAccountDetailsCommand()
        {
            // Opens the account details page with no navigation parameters.
            ShowViewModel<AccountDetailsViewModel>();
        }

        private MvxCommand _aboutCommand;
        public ICommand AboutCommand
        {
            get
            {
                _aboutCommand = _aboutCommand ?? new MvxCommand(DoAboutCommand);
                return _aboutCommand;
            }
        }

        private void DoAboutCommand()
        {
            // Opens the About page with no navigation parameters.
            ShowViewModel<AboutViewModel>();
        }

        private MvxCommand _changeLanguageCommand;
        public ICommand ChangeLanguageCommand
        {
            get
            {
                _changeLanguageCommand = _changeLanguageCommand ?? new MvxCommand(DoChangeLanguageCommand);
                return _changeLanguageCommand;
            }
        }

        private void DoChangeLanguageCommand()
        {
            // Only opens the language page; no language is changed here.
            ShowViewModel<ChangeLanguageViewModel>();
        }

        private MvxCommand _changePasswordCommand;
        public ICommand ChangePasswordCommand
        {
            get
            {
                _changePasswordCommand = _changePasswordCommand ?? new MvxCommand(DoChangePasswordCommand);
                return _changePasswordCommand;
            }
        }

        private void DoChangePasswordCommand()
        {
            // comingFrom and forgotPasswordCase are passed as navigation parameters for
            // ChangePasswordViewModel to read. The PIN page uses the same comingFrom with a
            // different forgotPasswordCase value.
            ShowViewModel<ChangePasswordViewModel>(new { comingFrom = (int)ComingFrom.SettingsPage, forgotPasswordCase = 3 });
        }

		private MvxCommand _changePinCommand;
		public ICommand ChangePinCommand
		{
			get
			{
				_changePinCommand = _changePinCommand ?? new MvxCommand(DoChangePinCommand);
				return _changePinCommand;
			}
		}

		private void DoChangePinCommand()
		{
			// This matches the password command's comingFrom value, and forgotPasswordCase is 4 here
			// instead of 3.
			ShowViewModel<ChangePinViewModel>(new { comingFrom = (int)ComingFrom.SettingsPage, forgotPasswordCase = 4 });
		}
    }
}
