/*
 * Lets the signed-in user set a new PIN. The PIN is hashed, attached to the current user and sent
 * to the server. On success the returned user replaces the cached copy in the session and in
 * persistent key storage, and then the screen closes. Navigation parameters arrive as ints through
 * Init and are cast to the ComingFrom and ForgotPasswordCase enums. The forgot-password path
 * forwards the case to the OTP screen, and other listeners learn of a changed PIN through a
 * ValueUpdatedMessage.
 */
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.JsonLocalization;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.Core.Resolver;
using Calnetro.Core.ExceptionHandling;
using Calnetro.Core.Messages;
using Calnetro.Core.Security;

using TalvoMex.Core.Messages;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.ViewModels.Common;

namespace TalvoMex.Core.ViewModels.Home
{
    public class ChangePinViewModel : BaseViewModel
    {
        public ChangePinViewModel(IMvxTextProviderBuilder builder, ICalnetroPrompt prompt, ISecurityDelegate securityDelegate)
        {
            Builder = builder;
            SecurityDelegate = securityDelegate;
            Prompt = prompt;
        }

        /// <summary>
        /// MvvmCross navigation calls this with the values passed as anonymous-object properties,
        /// matched by parameter name. The casts do not check that the ints are defined enum
        /// members.
        /// </summary>
        public void Init(int comingFrom,int forgotPasswordCase)
        {
            ComingFrom = (ComingFrom)comingFrom;
            ForgotPasswordCase= (ForgotPasswordCase)forgotPasswordCase;
        }

        private IMvxTextProviderBuilder Builder { get; set; }

        private ISecurityDelegate SecurityDelegate { get; set; }

        private ICalnetroPrompt Prompt { get; set; }

        public ICryptoProvider CryptoProvider
        {
            get { return Resolver.CurrentResolver.Resolve<ICryptoProvider>(); }
        }

        public IUserService UserService { get; set; }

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

        private string _passwrod;
        public string Password
        {
            get { return _passwrod; }
            set
            {
                _passwrod = value;
            }
        }
        private string _pin;
        public string Pin
        {
            get { return _pin; }
            set
            {
                _pin = value;
                RaisePropertyChanged(() => Pin);
            }
        }

        private MvxCommand _forgotPasswordCommand;
        public ICommand ForgotPasswordCommand
        {
            get
            {
                _forgotPasswordCommand = _forgotPasswordCommand ?? new MvxCommand(DoForgotPasswordCommand);
                return _forgotPasswordCommand;
            }
        }

        public async void DoForgotPasswordCommand()
        {
            // Both values are passed as ints because navigation parameters reach
            // VerifyOtpViewModel.Init by name, and Init casts them back. PinScreen tells the next
            // screens where the flow started.
            ShowViewModel<VerifyOtpViewModel>(new { comingFrom = (int)ComingFrom.PinScreen, forgotPasswordCase = (int)ForgotPasswordCase });

        }



        private MvxCommand _doneCommand;
        public ICommand DoneCommand
        {
            get
            {
                _doneCommand = _doneCommand ?? new MvxCommand(DoDoneCommand);
                return _doneCommand;
            }
        }

        public async void DoDoneCommand()
        {
            // Shows the busy indicator. The matching IsActive = false publish after the try/catch
            // runs on success, on an invalid response and after a handled exception alike.
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });

            try
            {
                // The PIN is sent as an uppercased hash rather than as the entered text.
                var hashPin = CryptoProvider.ComputeHash(Pin).ToUpper();
                var user = CurrentUser;
                user.PinHash = hashPin;
                var response = await SecurityDelegate.UpdatePin(user);
                // On an invalid response nothing is stored and the screen stays open.
                if (response.IsValid)
                {
                    // The server's copy of the user replaces the local one, so the session and
                    // stored data hold what the server accepted. The tenant id is taken from the
                    // first tenant in the list.
                    user = response.Data;
                    Session.Add(CurrentUserKey, user);
                    Session.Add(CurrentTenantIdKey, user.Tenants[0]?.Id);
                    KeyDataService.Save(CurrentUserKey, user);
                    KeyDataService.Save(CurrentTenantIdKey, user.Tenants[0]?.Id);

                    // Lets other view models refresh anything that depends on the PIN before this
                    // view closes.
                    Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new ValueUpdatedMessage(this, ChangedValue.Pin));
                    Close(this);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError", false);
            }

            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });

        }
    }
}
