/*
 * Checks a user's password against the hash on the UserDto kept in session, and can sync forms
 * data. Init loads that user under PhoneUserKey. LoginCommand refuses to run offline or with an
 * empty password. It then compares hashes on a background task and, on success, starts a
 * login-history record and opens EnterPinViewModel. SyncData asks FormsDelegate for data matching
 * the current tenant, language, user and offline forms, and stores each returned part through
 * FormsService. Both operations bracket their work with BackgroundActivityMessage publications so
 * the UI can show a busy state.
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
    public class EnterPasswordViewModel : BaseViewModel
    {
        UserDto _user;

        String _phoneNumber;

        String _password;

        MvxCommand _forgotPasswordCommand;

        MvxCommand _loginCommand;

        ICalnetroPrompt Prompt { get; set; }

        ISecurityDelegate SecurityDelegate { get; set; }

        public IUserService UserService { get; set; }

        ICryptoProvider CryptoProvider
        {
            get
            {
                return Resolver.CurrentResolver.Resolve<ICryptoProvider>();
            }
        }

        IFormsDelegate FormsDelegate { get; set; }

        public EnterPasswordViewModel(IMvxTextProviderBuilder builder, 
                                     ICalnetroPrompt prompt,
                                     ISecurityDelegate securityDelegate,
                                     IUserService userService,
                                     IFormsDelegate formsDelegate)
        {
            this.Prompt = prompt;
            FormsDelegate = formsDelegate;
            this.SecurityDelegate = securityDelegate;
            this.UserService = userService;
        }

        /// <summary>
        /// Init must run before LoginCommand, because DoLogin reads User and its PasswordHash.
        /// </summary>
        public void Init()
        {
            User = Session.Get<UserDto>(PhoneUserKey);
            PhoneNumber = User.PhoneNo;
        }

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

        public String PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
            set
            {
                _phoneNumber = value;
                RaisePropertyChanged(() => PhoneNumber);
            }
        }

        public String Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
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
            // Forgot password goes through OTP verification with the ForgotPassword case, sent as
            // an int.
            ShowViewModel<VerifyOtpViewModel>(new { forgotPasswordCase = (int)OtpState.ForgotPassword });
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
            // The offline check comes first, so an offline user gets an alert even with an empty
            // password. An empty password while online returns silently with no message.
            if (!BaseViewModel.IsOnline)
            {
                Prompt.Alert(TextSource.GetText("msgOfflineUnavailable"));
                return;
            }
            if(string.IsNullOrEmpty(Password))
            {
                return;
            }

            Task.Run(() => DoLogin());
        }

        async void DoLogin()
        {
            // Marks the start of background work. The matching IsActive = false publication after
            // the try/catch runs on success, on a wrong password and on an exception alike.
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });
            try
            {
                var passwordHash = CryptoProvider.ComputeHash(Password).ToLower();
                // Both hashes are lowercased before comparing; a null stored PasswordHash always
                // counts as a wrong password.
                if (User.PasswordHash != null && User.PasswordHash.ToLower().Equals(passwordHash))
                {
                    // Login history is recorded on its own task and is not awaited, so navigation
                    // does not wait for it and its outcome is not observed here.
                    Task.Run(() => CreateLoginHistory(User.Id));
                    ShowViewModel<EnterPinViewModel>();
                }
                else
                {
                    Prompt.Alert(TextSource.GetText("msgPasswordIncorrect"));
                }
            }
            catch (Exception ex)
            {
                // Errors are reported under the connection-error key, and the busy flag is still
                // cleared below.
                ExceptionHandler.HandleException(ex, "msgConnectionError");
            }
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
        }

        public async Task SyncData()
        {
            // The first publication carries the localized syncing text for the busy indicator to
            // show.
            Messenger.Publish(new BackgroundActivityMessage(this)
            {
                IsActive = true,
                Message = TextSource.GetText("msgSynchronizingData")
            });

            try
            {
                var searchFilter = new FormsSearchDto();
                searchFilter.TenantId = CurrentTenantId;
                searchFilter.LanguageId = SelectedLanguageId;
                searchFilter.UserId = CurrentUser.Id;
                // The locally held offline forms are sent with the request, along with the tenant,
                // language and user ids.
                searchFilter.OfflineForms = FormsService.GetOfflineForms();

                var syncResult = await FormsDelegate.GetSyncData(searchFilter);
                // A null or invalid result skips every save and the success notice; only the final
                // busy-off message is published.
                if (syncResult != null && syncResult.IsValid)
                {
                    // Each part of Data is saved on its own, so a response may carry any subset
                    // and the missing parts are skipped.
                    if (syncResult.Data != null && syncResult.Data.Categories != null)
                    {
                        FormsService.SaveCategories(syncResult.Data.Categories);
                    }

                    if (syncResult.Data?.Assessments != null)
                    {
                        foreach (var item in syncResult.Data.Assessments)
                        {
                            // Each assessment is saved with the language id that came with it, one
                            // call per item.
                            FormsService.SaveSingleAssessment(item.Assessment, item.LanguageId);
                        }
                    }

                    if (syncResult.Data != null && syncResult.Data.SubmittedAssessments != null)
                    {
                        foreach (var item in syncResult.Data.SubmittedAssessments)
                        {
                            FormsService.UpdateAssessment(item, true, false, false);
                        }
                    }

                    // Language texts are saved only when the list has at least one entry, so an
                    // empty list is treated like a missing one.
                    if (syncResult.Data != null && syncResult.Data.LanguageTexts != null && syncResult.Data.LanguageTexts.Count > 0)
                    {
                        FormsService.UpdateLanguageTexts(syncResult.Data.LanguageTexts);

                    }

                    if(syncResult.Data != null && syncResult.Data.UserAssessment != null)
                    {
                        FormsService.SaveUserAssessment(syncResult.Data.UserAssessment);
                    }

                    // The success notice is an info message published while IsActive is still
                    // true; the publication below then turns activity off.
                    Messenger.Publish(new BackgroundActivityMessage(this)
                    {
                        IsActive = true,
                        MessageType = MessageType.Info,
                        Message = "Sync Successful"
                    });

                }

            }
            catch(Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError");
            }

            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });

        }
    }
}
