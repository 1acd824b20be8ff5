/*
 * Changes a password in one of three flows, chosen by the ForgotPasswordCase given to Init. Init
 * must run before DoneCommand, because it loads the phone user from the session that the
 * ForgotPass flow updates. Done hashes the new password, sends it through
 * SecurityDelegate.UpdatePassword, and on success writes the returned or updated user to Session
 * and KeyDataService according to the flow, then navigates. Back returns to settings, asking for
 * confirmation first when the page was reached from OTP verification. A background-activity
 * message frames the server call so the view can show progress.
 */
namespace TalvoMex.Core.ViewModels.Home
{
    using TalvoMex.Core.CommonBusiness;
    using TalvoMex.Core.Security.Contract;
    using TalvoMex.Core.Security.Contract.Dto;
    using TalvoMex.Core.ViewModels.Common;
    using TalvoMex.Core.ViewModels.Login;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Plugins.JsonLocalization;
    using MvvmCross.Plugins.Messenger;
    using System;
    using System.Windows.Input;
    using Calnetro.Core.CommonBusiness;
    using Calnetro.Core.Core;
    using Calnetro.Core.ExceptionHandling;
    using Calnetro.Core.Security;

    public class ChangePasswordViewModel : BaseViewModel
    {
        private UserDto _user;

        /// <summary>
        /// The password setters raise no PropertyChanged, so values set in code do not reach the
        /// view; the view only writes them.
        /// </summary>
        private string _PhoneNumber;
        private string _passwrod;
        private string _newPassword;
        private string _confirmNewPassword;
        private MvxCommand _doneCommand;
        private MvxCommand _forgotPasswordCommand;
        private MvxCommand _backCommand;


        public ChangePasswordViewModel(
            IMvxTextProviderBuilder builder,
            ICalnetroPrompt prompt,
            ISecurityDelegate securityDelegate)
        {
            this.Builder = builder;
            this.SecurityDelegate = securityDelegate;
            this.Prompt = prompt;
        }
        /// <summary>
        /// Navigation passes the enums as ints. The casts do no range check, so an unknown number
        /// becomes an unnamed value that DoDoneCommand handles in its final else branch.
        /// </summary>
        public void Init(int comingFrom, int forgotPasswordCase)
        {
            ComingFrom = (ComingFrom)comingFrom;
            ForgotPasswordCase = (ForgotPasswordCase)forgotPasswordCase;
            // The phone user comes from the session under PhoneUserKey; if it is absent,
            // PhoneNumber stays unset.
            User = Session.Get<UserDto>(PhoneUserKey);
            if (User != null)
            {
                PhoneNumber = User.PhoneNo;
            }
        }

        private IMvxTextProviderBuilder Builder { get; set; }
        private ISecurityDelegate SecurityDelegate { get; set; }
        public ICalnetroPrompt Prompt { get; }

        /// <summary>
        /// Resolved afresh on each access, not cached.
        /// </summary>
        public ICryptoProvider CryptoProvider => Resolver.CurrentResolver.Resolve<ICryptoProvider>();
        private ForgotPasswordCase ForgotPasswordCase { get; set; }

        public UserDto User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
                RaisePropertyChanged(() => User);
            }
        }

        public string PhoneNumber
        {
            get
            {
                return _PhoneNumber;
            }
            set
            {
                _PhoneNumber = value;
            }
        }

        public string Password
        {
            get
            {
                return _passwrod;
            }
            set
            {
                _passwrod = value;
            }
        }

        public string NewPassword
        {
            get
            {
                return _newPassword;
            }
            set
            {
                _newPassword = value;
            }
        }

        public string ConfirmNewPassword
        {
            get 
            {
                return _confirmNewPassword;
            }
            set
            {
                _confirmNewPassword = value;
            }
        }

        public ICommand DoneCommand
        {
            get
            {
                _doneCommand = _doneCommand ?? new MvxCommand(DoDoneCommand);
                return _doneCommand;
            }
        }

        /// <summary>
        /// A mismatch returns silently with no message. For example, "abc" against "abd" stops
        /// here, while two nulls compare equal and go on.
        /// </summary>
        public async void DoDoneCommand()
        {
            if(NewPassword != ConfirmNewPassword)
            {
                return;
            }
            // Turned off after the try/catch, so the indicator clears on both success and failure.
            Messenger.Publish(new Calnetro.Core.Messages.BackgroundActivityMessage(this) { IsActive = true });
            try
            {
                // The hash is upper-cased before it is stored on the user.
                var newPasswordHash = CryptoProvider.ComputeHash(NewPassword).ToUpper(); 
                UserDto user = new UserDto();

                // The ForgotPass flow changes the session phone user; the other flows change the
                // logged-in CurrentUser. Either way user refers to that same object, so setting
                // PasswordHash alters it directly.
                if(ForgotPasswordCase == ForgotPasswordCase.ForgotPass)
                {
                    user = User;
                }
                else
                {
                    user = CurrentUser;

                }
                user.PasswordHash = newPasswordHash;


                var result = await SecurityDelegate.UpdatePassword(user);
                // An invalid result shows nothing; only the activity indicator is cleared.
                if (result.IsValid)
                {
                    if(ForgotPasswordCase == ForgotPasswordCase.ForgotPass)
                    {
                        // Refreshes the phone user in the session, then asks for the password
                        // again on EnterPasswordViewModel.
                        User = result.Data;
                        Session.Add(PhoneUserKey, result.Data);
                        ShowViewModel<EnterPasswordViewModel>(new { comingFrom = (int)ComingFrom.ChangePasswordPage});
                    }
                    else if(ForgotPasswordCase == ForgotPasswordCase.ForgotPinForgotPass)
                    {
                        // This flow also makes the locally updated user, not result.Data, the
                        // current user and tenant, and persists both through KeyDataService. The
                        // ?. guards only a null first tenant, not a missing one.
                        User = result.Data;
                        Session.Add(PhoneUserKey, result.Data);
                        Session.Add(CurrentUserKey, user);
                        Session.Add(CurrentTenantIdKey, user.Tenants[0]?.Id);

                        KeyDataService.Save(CurrentUserKey, user);
                        KeyDataService.Save(CurrentTenantIdKey, user.Tenants[0]?.Id);
                        ShowViewModel<EnterPasswordViewModel>(new { comingFrom = (int)ComingFrom.ChangePasswordPage });
                    }
                    else
                    {
                        // The default flow takes the server's returned user as the current user,
                        // persists it, announces the password change and returns to settings.
                        user = result.Data;

                        Session.Add(CurrentUserKey, user);
                        Session.Add(CurrentTenantIdKey, user.Tenants[0]?.Id);

                        KeyDataService.Save(CurrentUserKey, user);
                        KeyDataService.Save(CurrentTenantIdKey, user.Tenants[0]?.Id);
                        Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new Messages.ValueUpdatedMessage(this, Messages.ChangedValue.Password));
                        ShowViewModel<SettingsViewModel>(new { comingFrom = (int)ComingFrom.ChangePasswordPage });
                    }
                    
                }

            }
            catch (Exception e)
            {
                // Any failure, including a server call error, is reported under the connection
                // error message key.
                e.HandleException("msgConnectionError");
            }

            Messenger.Publish(new Calnetro.Core.Messages.BackgroundActivityMessage(this) { IsActive = false });
        }

        public ICommand ForgotPasswordCommand
        {
            get
            {
                _forgotPasswordCommand = _forgotPasswordCommand ?? new MvxCommand(DoForgotPasswordCommand);
                return _forgotPasswordCommand;
            }
        }

        public void DoForgotPasswordCommand()
        {
            // The current case is passed on, so the OTP screen can route the user back into the
            // same flow.
            ShowViewModel<VerifyOtpViewModel>(new { comingFrom = (int)ComingFrom.ChangePasswordPage, forgotPasswordCase = (int)ForgotPasswordCase});
        }

        public override ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxCommand(DoBackCommand);
                return _backCommand;
            }
        }

        public async void DoBackCommand()
        {
            // Leaving after OTP verification needs confirmation; from anywhere else the user goes
            // straight to settings.
            if(ComingFrom == ComingFrom.VerifyOtpView)
            {
                string msgSureGoBack = TextSource.GetText("msgSureGoBack");

                Resolver.CurrentResolver.Resolve<IDialogService>().ShowConfirmationPrompt(msgSureGoBack , () =>
                {
                    ShowViewModel<SettingsViewModel>();
                });
            }
            else
            {
                ShowViewModel<SettingsViewModel>();
            }
        }
    }
}
