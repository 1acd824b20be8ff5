/*
 * Completes login by turning the entered PIN into a lowercase hash on the user held in the session
 * under PhoneUserKey, then saving the user and the first tenant's Id to both the session and
 * KeyDataService. If UserService already has a user for that phone number, it goes straight to the
 * home screen. Otherwise it first pulls sync data for the tenant, language and user through
 * FormsDelegate, stores each part through FormsService, saves the user, and goes home only if that
 * save is valid. Init must run before NextCommand so that User is filled.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.Forms.Contract.Dto;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.ViewModels.Home;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.JsonLocalization;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.ExceptionHandling;
using Calnetro.Core.Security;

namespace TalvoMex.Core.ViewModels.Login
{
    public class EnterPinViewModel : BaseViewModel
    {
        private UserDto _user;
        private string _enterPinText;
        private string _pin;
        private MvvmCross.Core.ViewModels.MvxCommand _nextCommand;

        IMvxTextProviderBuilder Builder { get; set; }

        ICalnetroPrompt Prompt { get; set; }
        ISecurityDelegate SecurityDelegate { get; set; }
        /// <summary>
        /// Resolved again from the resolver on every access; no instance is kept.
        /// </summary>
        ICryptoProvider CryptoProvider
        {
            get { return Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<ICryptoProvider>(); }
        }

        public IUserService UserService { get; set; }
        IFormsDelegate FormsDelegate { get; set; }
        public IFormsService FormsService { get; set; }
        public EnterPinViewModel(IMvxTextProviderBuilder builder, ICalnetroPrompt prompt, ISecurityDelegate securityDelegate, IUserService userService, IFormsDelegate formsDelegate, IFormsService formsService)
        {
            Builder = builder;
            Prompt = prompt;
            SecurityDelegate = securityDelegate;
            UserService = userService;
            FormsDelegate = formsDelegate;
            FormsService = formsService;
        }

        /// <summary>
        /// Throws if no user was stored under PhoneUserKey. The first name is joined to the
        /// localized text with no separator added.
        /// </summary>
        public void Init()
        {
            User = Session.Get<UserDto>(PhoneUserKey);
            this.EnterPinText = User.FirstName + TextSource.GetText("msgEnterPin");
        }

        public UserDto User
        {
            get
            {
                return this._user;
            }
            set
            {
                this._user = value;
                this.RaisePropertyChanged(() => this.User);
            }
        }

        public string EnterPinText
        {
            get
            {
                return this._enterPinText;
            }
            set
            {
                this._enterPinText = value;
                this.RaisePropertyChanged(() => this.EnterPinText);
            }
        }

        public string Pin
        {
            get
            {
                return this._pin;
            }
            set
            {
                this._pin = value;
                this.RaisePropertyChanged(() => this.Pin);
            }
        }

        public ICommand NextCommand
        {
            get
            {
                this._nextCommand = this._nextCommand ?? new MvxCommand(this.DoNextCommand);
                return this._nextCommand;
            }
        }

        /// <summary>
        /// Returns to the caller after the online check; the work continues on a thread-pool task.
        /// </summary>
        public void DoNextCommand()
        {
            if (!IsOnline)
            {
                Prompt.Alert(TextSource.GetText("msgOfflineUnavailable"), null, "", "OK");
                return;
            }
            Task.Run(() => DoNext());
            
        }

        async void DoNext()
        {
            Messenger.Publish(new Calnetro.Core.Messages.BackgroundActivityMessage(this)
            {
                IsActive = true
            });
            try
            {
                // The hash is lowercased so the stored PinHash always has a single casing.
                var hash = this.CryptoProvider.ComputeHash(this.Pin);
                hash = hash.ToLower();
                User.PinHash = hash;
                Session.Add(CurrentUserKey, User);
                // Only the first tenant is used. An empty or null Tenants list throws, and the
                // catch reports it as a connection error. A null first entry stores a null Id.
                Session.Add(CurrentTenantIdKey, User.Tenants[0]?.Id);
                KeyDataService.Save(CurrentUserKey, User);
                KeyDataService.Save(CurrentTenantIdKey, User.Tenants[0]?.Id);

                var userSearch = new UserSearchDto();
                userSearch.UserName = User.PhoneNo;
                var storedUser = UserService.GetUser(userSearch);
                // A user already stored under this phone number skips sync and SaveUser entirely.
                if (storedUser.IsValid)
                {
                    ShowViewModel<HomeViewModel>();
                }
                else
                {
                    // SyncData runs only after the saves above, and before the user is saved.
                    await SyncData();
                    var response = UserService.SaveUser(User);

                    // If the save is not valid, nothing navigates and no alert is shown; only the
                    // indicator is cleared.
                    if(response.IsValid)
                    ShowViewModel<HomeViewModel>();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError");
            }
            Messenger.Publish(new Calnetro.Core.Messages.BackgroundActivityMessage(this)
            {
                IsActive = false
            });
        }

        /// <summary>
        /// Each part of the sync payload is checked for null on its own, so a partial response
        /// still stores whatever parts are present. An invalid or null result publishes no success
        /// message, and exceptions go to ExceptionHandler.
        /// </summary>
        public async Task SyncData()
        {
            Messenger.Publish(new Calnetro.Core.Messages.BackgroundActivityMessage(this)
            {
                IsActive = true,
                Message = "Synchronizing Data..."
            });
            try
            {
                var fSearch = new FormsSearchDto();
                fSearch.TenantId = CurrentTenantId;
                fSearch.LanguageId = SelectedLanguageId;
                fSearch.UserId = CurrentUser.Id;
                // Locally held offline forms are sent with the request.
                fSearch.OfflineForms = FormsService.GetOfflineForms();

                var result = await FormsDelegate.GetSyncData(fSearch);
                if (result != null && result.IsValid)
                {
                    if (result.Data != null && result.Data.Categories != null)
                    {
                        FormsService.SaveCategories(result.Data.Categories);
                    }
                    if (result.Data?.Assessments != null)
                    {
                        foreach (var assessmentdto in result.Data.Assessments)
                        {
                            // Each assessment is saved under its own LanguageId rather than the
                            // selected language.
                            FormsService.SaveSingleAssessment(assessmentdto.Assessment, assessmentdto.LanguageId);
                        }
                    }
                    if (result.Data != null && result.Data.SubmittedAssessments != null)
                    {
                        foreach (var assessmentComplete in result.Data.SubmittedAssessments)
                        {
                            FormsService.UpdateAssessment(assessmentComplete, true);
                        }
                    }

                    // An empty LanguageTexts collection is skipped the same way as a null one.
                    if (result.Data != null && result.Data.LanguageTexts != null && result.Data.LanguageTexts.Count > 0)
                    {
                        FormsService.UpdateLanguageTexts(result.Data.LanguageTexts);
                    }


                    if (result.Data != null && result.Data.UserAssessment != null)
                    {
                        FormsService.SaveUserAssessment(result.Data.UserAssessment);
                    }

                    // The success message keeps IsActive true, and the message below switches the
                    // indicator off right after.
                    Messenger.Publish(new Calnetro.Core.Messages.BackgroundActivityMessage(this)
                    {
                        IsActive = true,
                        MessageType = Calnetro.Core.Messages.MessageType.Success,
                        Message = "Sync Successful"
                    });
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError");
            }
            // This runs on both the success and exception paths. It clears the indicator before
            // DoNext calls SaveUser.
            Messenger.Publish(new Calnetro.Core.Messages.BackgroundActivityMessage(this)
            {
                IsActive = false
            });
        }
    }
}
