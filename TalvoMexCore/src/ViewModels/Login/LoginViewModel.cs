/*
 * Drives the sign-in screen. It validates the typed credentials, hashes the password and sends it
 * with device details to the security delegate. On success it stores the user and first tenant id
 * in the session, and also in key storage when remember-me is on, before opening the home screen.
 * A busy message is published on the messenger around the network call and cleared afterwards.
 * Choosing a language reloads the text resources, persists the choice and refreshes bound text,
 * while sign-up and forgot-password only navigate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Plugins.JsonLocalization;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.CommonBusiness.Contract.Dto;
using Calnetro.Core.Core;
using Calnetro.Core.ExceptionHandling;
using Calnetro.Core.Messages;
using Calnetro.Core.Security;
using TalvoMex.Core.Activity.Service;
using TalvoMex.Core.CommonBusiness;
using TalvoMex.Core.Home.Contract.Dto;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.ViewModels.Home;

namespace TalvoMex.Core.ViewModels.Login
{
    public class LoginViewModel : BaseViewModel
    {
        private int _signInTapCount;
        private bool _fromExternalLink;
        private UserDto _newUser = new UserDto();
        private string _username;
        private string _password;
        private bool _remember;
        private bool _isDisabled = true;
        /// <summary>
        /// Defaults to true, so a successful login also writes the user to key storage unless the
        /// view clears it first.
        /// </summary>
        private bool _isRememberMe = true;
        private Language _language;
        private List<Language> _languages;

        private MvxCommand _loginCommand;
        private MvxCommand _signUpCommand;
        private MvxCommand _forgotPasswordCommand;

        private IMvxTextProviderBuilder Builder { get; set; }
        private IMvxMessenger Messenger { get; set; }
        private ISecurityDelegate SecurityDelegate { get; set; }
        private ICalnetroPrompt Prompt { get; set; }
        private IKeyDataService KeyDataService { get; set; }
        private IActivityLogService ActivityLogService { get; set; }

        /// <summary>
        /// Builder and KeyDataService are assigned before Languages and Language are set because
        /// the Language setter calls ChangeLanguage, which uses both; assigning them later would
        /// dereference null during construction.
        /// </summary>
        public LoginViewModel(IMvxTextProviderBuilder builder, IMvxMessenger messenger, ISecurityDelegate securityDelegate, ICalnetroPrompt prompt, IActivityLogService activityLogService, IKeyDataService keyDataService)
        {
            Builder = builder;
            Messenger = messenger;
            SecurityDelegate = securityDelegate;
            KeyDataService = keyDataService;

            Languages = new List<Language>
            {
                new Language {Id = 1, LangCode = "en-IN", LangName = "English"},
                new Language {Id = 2, LangCode = "hi-IN", LangName = "हिंदी"},
                new Language {Id = 3, LangCode = "bn-IN", LangName = "বাংলা"},
                new Language {Id = 4, LangCode = "or-IN", LangName = "ଡିଆ"}
            };

            // Because the field starts null, this assignment passes the inequality check and runs
            // ChangeLanguage, loading English resources and saving English as the selected
            // language.
            Language = Languages.First();
            Prompt = prompt;
            ActivityLogService = activityLogService;
        }

        public void Init()
        {
            // Goes through the property rather than the field so views bound to FromExternalLink
            // are notified.
            FromExternalLink = Session.Get<bool>("FromExternalLink");
        }

        public bool FromExternalLink
        {
            get { return _fromExternalLink; }
            set
            {
                _fromExternalLink = value;
                RaisePropertyChanged(() => FromExternalLink);

            }
        }

        public UserDto NewUser
        {
            get { return _newUser; }
            set { _newUser = value; }
        }

        public string Username
        {
            get { return _username; }
            set
            {
                _username = value;
                RaisePropertyChanged(() => Username);
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public bool Remember
        {
            get { return _remember; }
            set
            {
                _remember = value;
                RaisePropertyChanged(() => Remember);
            }
        }

        public Language Language
        {
            get { return _language; }
            set
            {
                // Setting a value that compares equal to the current one raises nothing, reloads
                // no resources and persists nothing.
                if (_language != value)
                {
                    _language = value;
                    RaisePropertyChanged(() => Language);
                    ChangeLanguage();
                }
            }
        }

        public List<Language> Languages
        {
            get { return _languages; }
            set
            {
                _languages = value;
                RaisePropertyChanged(() => Languages);
            }
        }

        public bool IsDisabled
        {
            get { return _isDisabled; }
            set
            {
                _isDisabled = value;
                RaisePropertyChanged(() => IsDisabled);
            }
        }

        public bool IsRememberMe
        {
            get { return _isRememberMe; }
            set
            {
                _isRememberMe = value;
                RaisePropertyChanged(() => IsRememberMe);
            }
        }

        public ICommand LoginCommand
        {
            get
            {
                // Created on first access and then cached, so every binding receives the same
                // command instance.
                _loginCommand = _loginCommand ?? new MvxCommand(DoLoginCommand);
                return _loginCommand;
            }
        }

        /// <summary>
        /// Runs as async void from the command, so the caller cannot await it; failures of the
        /// login call are handled inside rather than surfacing to the command.
        /// </summary>
        public async void DoLoginCommand()
        {
            // Null or empty fields show an alert and return before any busy message is published,
            // so there is no indicator to clear.
            if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
            {
                await Prompt.AlertAsync(TextSource.GetText("msgUserPassEmpty"), "", "OK");
                return;
            }

            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true, Message = TextSource.GetText("pglogon_authorize") });
            try
            {
                // Only the hash of the password goes into LoginDto; the crypto provider is
                // resolved on each call rather than injected.
                var cryptoProvider = Resolver.CurrentResolver.Resolve<ICryptoProvider>();
                var device = VellavoHelper.GetDeviceInfo();
                var loginDto = new LoginDto
                {
                    Username = Username,
                    PasswordHash = cryptoProvider.ComputeHash(Password),
                    DeviceInfo = device
                };

                var resultDt = await SecurityDelegate.Login(loginDto);
                if (resultDt.IsAuthorized)
                {
                    Session.Add(CurrentUserKey, resultDt.User);
                    // Takes the id of the first tenant only; if that entry is null, a null id is
                    // stored.
                    Session.Add(CurrentTenantIdKey, resultDt.User.Tenants[0]?.Id);
                    if (IsRememberMe)
                    {
                        // Saves the signed-in user (CurrentUser reads this store, not the session).
                        KeyDataService.Save(CurrentUserKey, resultDt.User);
                        KeyDataService.Save(CurrentTenantIdKey, resultDt.User.Tenants[0]?.Id);
                    }

                    ShowViewModel<HomeViewModel>();
                }
                else
                {
                    // A rejected login reuses the activity message with Error type and IsActive
                    // true; the publish after the try then sends IsActive false.
                    Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true, Message = TextSource.GetText("msgWrongLoginInformation"), MessageType = MessageType.Error });

                }
            }
            catch (System.Net.WebException wx)
            {
                // A connection failure maps to the no-connection text; every other web status
                // falls back to the general connection error text.
                if (wx.Status == System.Net.WebExceptionStatus.ConnectFailure)
                {
                    ExceptionHandler.HandleException(wx, "msgNoConnection", false);
                }
                else
                {
                    ExceptionHandler.HandleException(wx, "msgConnectionError", false);
                }
            }
            catch (Exception ex)
            {
                // Any other exception also gets the general connection error text, so no exception
                // escapes the try block.
                ExceptionHandler.HandleException(ex, "msgConnectionError", false);
            }

            // Reached after success, rejection or a handled exception, and clears the busy
            // indicator shown at the start; on success it runs after navigation to home has been
            // requested.
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
        }

        public ICommand SignUpCommmand
        {
            get
            {
                _signUpCommand = _signUpCommand ?? new MvxCommand(DoSignUpCommand);
                return _signUpCommand;
            }
        }

        public void DoSignUpCommand()
        {
            ShowViewModel<SignUpViewModel>();
        }

        /// <summary>
        /// Resources are loaded before TextSource is raised so that rebound text is already in the
        /// new language; the choice is saved under SelectedLanguageKey on every change.
        /// </summary>
        private void ChangeLanguage()
        {
            Builder.LoadResources(_language.LangCode);
            KeyDataService.Save(SelectedLanguageKey, _language);
            RaisePropertyChanged(() => TextSource);
        }

        public ICommand ForgotPasswordCommand
        {
            get
            {
                _forgotPasswordCommand = _forgotPasswordCommand ?? new MvxCommand(DoForgotPasswordCommand);
                return _forgotPasswordCommand;
            }
        }

        /// <summary>
        /// Opens OTP verification without passing the typed username along.
        /// </summary>
        private void DoForgotPasswordCommand()
        {
            ShowViewModel<VerifyOtpViewModel>();
        }
    }
}
