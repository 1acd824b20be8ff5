/*
 * Unlocks the app for a user already held in CurrentUser by checking a typed PIN against the
 * stored PIN hash. Init builds the greeting and reads whether the screen should just close on
 * success. LoginCommand checks the PIN on a background task: a match either closes this view model
 * or opens HomeViewModel, and a mismatch shows an alert. ForgotPasswordCommand opens
 * ChangePinViewModel in the forgot-PIN state.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using TalvoMex.Core.ViewModels.Login;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.Security.Contract;
using Calnetro.Core.Core;
using Calnetro.Core.Security;
using MvvmCross.Core.ViewModels;
using Calnetro.Core.CommonBusiness;
using Realms;
using MvvmCross.Plugins.JsonLocalization;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.Common;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Course.Contract;
using Calnetro.Core.ExceptionHandling;
using Calnetro.Core.Messages;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.Forms.Contract.Dto;
using System.Net.NetworkInformation;
using TalvoMex.Core.ViewModels.Home;

namespace TalvoMex.Core.ViewModels.Login
{
    public class AppUnlockViewModel : BaseViewModel
    {
        String _accountNoText;

        String _pin;

        MvxCommand _forgotPasswordCommand;

        MvxCommand _loginCommand;

        IMvxTextProviderBuilder Builder { get; set; }

        ICalnetroPrompt Prompt { get; set; }

        ISecurityDelegate SecurityDelegate { get; set; }

        /// <summary>
        /// Resolved from the current resolver on every access rather than stored.
        /// </summary>
        ICryptoProvider CryptoProvider
        {
            get
            {
                return Resolver.CurrentResolver.Resolve<ICryptoProvider>();
            }
        }

        public AppUnlockViewModel(IMvxTextProviderBuilder builder, ICalnetroPrompt prompt, ISecurityDelegate securityDelegate)
        {
            this.Builder = builder;
            this.Prompt = prompt;
            this.SecurityDelegate = securityDelegate;

        }

        /// <summary>
        /// Only the exact text "True" sets CloseThis; null, empty or "true" in lower case all leave
        /// it false.
        /// </summary>
        public void Init(String closeThis)
        {
            // The first name and the localized prompt are joined with no separator added here.
            AccountNoText =CurrentUser.FirstName + TextSource.GetText("msgEnterPin");
            if(!string.IsNullOrEmpty(closeThis) && closeThis.Equals("True"))
            {
                CloseThis = true;
            }
            else
            {
                CloseThis = false;
            }
            
        }

        /// <summary>
        /// When true, a correct PIN closes this screen instead of opening HomeViewModel.
        /// </summary>
        public bool CloseThis { get; set; }


        public String AccountNoText
        {
            get
            {
                return _accountNoText;
            }
            set
            {
                _accountNoText = value;
                RaisePropertyChanged(() => AccountNoText);
            }
        }

        public String Pin
        {
            get
            {
                return _pin;
            }
            set
            {
                _pin = value;
                RaisePropertyChanged(() => Pin);
            }
        }

        public ICommand ForgotPasswordCommand
        {
            get
            {
                // Created on first read and then cached, so bindings always get the same command
                // instance.
                _forgotPasswordCommand = _forgotPasswordCommand ?? new MvxCommand(DoForgotPasswordCommand);
                return _forgotPasswordCommand;
            }
        }

        public void DoForgotPasswordCommand()
        {
            ShowViewModel<ChangePinViewModel>(new { forgotPasswordCase = (int)OtpState.ForgotPin, CurrentState = PasswordState.NeedsAttention });
        }

        public ICommand LoginCommand
        {
            get
            {
                _loginCommand = _loginCommand ?? new MvxCommand(DoLoginCommand);
                return _loginCommand;
            }
        }

        public void DoLoginCommand()
        {
            // The check runs on a thread-pool task, so the command returns at once and hashing
            // does not block the caller.
            Task.Run(() => DoLogin());
        }

        void DoLogin()
        {
            try
            {
                var pinhash = CryptoProvider.ComputeHash(Pin).ToLower();
                // Both hashes are lowercased before comparing, so values that differ only in
                // letter case still match; a null stored PinHash always counts as a wrong PIN.
                if (CurrentUser.PinHash != null && CurrentUser.PinHash.ToLower().Equals(pinhash))
                {
                    if (CloseThis)
                    {
                        Close(this);
                    }
                    else
                    {
                        ShowViewModel<HomeViewModel>();
                    }

                }
                else
                {
                     Prompt.AlertAsync(TextSource.GetText("msgPinIncorrect"));
                }
            }catch(Exception ex)
            {
                // Any exception from hashing, comparing or navigating ends here and is reported
                // with the connection-error key, not the wrong-PIN alert.
                ExceptionHandler.HandleException(ex, "msgConnectionError");
            }
            
        }

    }
}
