/*
 * Verifies a one-time code before a password change. Init reads the user stored in the session
 * under PhoneUserKey. Loading asks the server to generate a code for a phone number, keeps the
 * returned code in Otp and shows it in an alert. The done command compares the entered code
 * against Otp and, on a match, opens ChangePasswordViewModel with the forgot-password case passed
 * through.
 */
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.JsonLocalization;
using System;
using System.Threading.Tasks;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.Messages;

using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.Security.Contract.Dto;
using Calnetro.Core.ExceptionHandling;

namespace TalvoMex.Core.ViewModels.Home
{
    public class VerifyOtpViewModel : BaseViewModel
    {
        #region Constructor

        public VerifyOtpViewModel(IMvxTextProviderBuilder builder, ICalnetroPrompt prompt,ISecurityDelegate securityDelegate)
        {
            Builder = builder;
            Prompt = prompt;
            SecurityDelegate = securityDelegate;
        }

        private IMvxTextProviderBuilder Builder { get; set; }

        private ICalnetroPrompt Prompt { get; set; }

        private ISecurityDelegate SecurityDelegate { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Parameters arrive as ints from the calling screen, such as ChangePinViewModel, matched
        /// by parameter name.
        /// </summary>
        public void Init(int comingFrom, int forgotPasswordCase)
        {
            ComingFrom = (ComingFrom)comingFrom;
            ForgotPasswordCase=(ForgotPasswordCase)forgotPasswordCase;
            // The session user may be absent, in which case PhoneNumber is left unset.
            this.User = Session.Get<UserDto>(PhoneUserKey);
            if (User != null)
            {
                this.PhoneNumber = User.PhoneNo;
            }
        }

        #endregion

        #region Properties

        private ForgotPasswordCase ForgotPasswordCase { get; set; }

        private UserDto _user;
        public UserDto User
        {
            get { return _user; }
            set
            {
                _user = value;
                RaisePropertyChanged(() => User);
            }
        }

        private string _otp;
        public string Otp
        {
            get { return _otp; }
            set
            {
                _otp = value;
                RaisePropertyChanged(() => Otp);
            }
        }

        private string _PhoneNumber;
        public string PhoneNumber
        {
            get { return _PhoneNumber; }
            set
            {
                _PhoneNumber = value;
            }
        }

        #endregion

        #region MvxCommands

        private MvxCommand<string> _doneCommand;
        public ICommand DoneCommand
        {
            get
            {
                _doneCommand = _doneCommand ?? new MvxCommand<string>(DoDoneCommand);
                return _doneCommand;
            }
        }

        public async void DoDoneCommand(string otp)
        {
            // This is plain string equality. Before a code has been loaded Otp is null, so any
            // non-null entry fails, the alert is shown and the user stays on this screen.
            if (otp != Otp)
            {
                await Prompt.AlertAsync(TextSource.GetText("msgIncorrectOtp"),"","OK");
                return;
            }
            // ComingFrom is set to ForgotPasswordOtpScreen for the next screen. The
            // ForgotPasswordCase value received in Init is forwarded unchanged.
            ShowViewModel<ChangePasswordViewModel>(new { comingFrom = (int)ComingFrom.ForgotPasswordOtpScreen, forgotPasswordCase=(int)ForgotPasswordCase });

        }


        private MvxCommand _loadCommand;
        public ICommand LoadCommand
        {
            get
            {
                _loadCommand = _loadCommand ?? new MvxCommand(DoLoadCommand);
                return _loadCommand;
            }
        }

        public void DoLoadCommand()
        {
            // Code generation needs the server, so when offline the user only gets an alert and no
            // request is sent.
            if (!IsOnline)
            {
                Prompt.Alert(TextSource.GetText("msgOfflineUnavailable"));
                return;
            }
            Task.Run(() => DoLoad());

        }

        private async void DoLoad()
        {
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });

            try
            {
                LoginDto loginDto = new LoginDto();
                // In the ForgotPass case the phone number comes from the session user read in
                // Init. In every other case it comes from the signed-in user.
                if (this.ForgotPasswordCase == ForgotPasswordCase.ForgotPass)
                    loginDto.User = new UserDto() { PhoneNo = this.User.PhoneNo };
                else
                    loginDto.User = new UserDto() { PhoneNo = this.CurrentUser.PhoneNo };
                var response = await SecurityDelegate.GenerateOtp(loginDto);

                if (response.IsValid)
                {
                    // The generated code is kept for comparison in DoDoneCommand. An invalid
                    // response leaves Otp unchanged.
                    this.Otp = response.Data.Otp;
                    await Prompt.AlertAsync(response.Data.Otp, "", "OK");
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError", false);
            }

            // Clears the busy indicator on every path, including after a handled exception.
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
        }

        #endregion
    }
}
