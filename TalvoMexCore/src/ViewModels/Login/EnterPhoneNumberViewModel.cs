/*
 * Drives the phone-number login step: the user picks an app language and enters a phone number,
 * which is checked locally and then validated through the security delegate. The constructor
 * restores the last saved language, and the Language setter reloads text resources and saves the
 * choice each time it changes. When the number is accepted, the returned user is stored in the
 * session under PhoneUserKey and the app moves to the password screen. The busy indicator is
 * turned on and off around the remote call through Messenger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using TalvoMex.Core.Home.Contract.Dto;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.ViewModels.Home;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Plugins.JsonLocalization;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.ExceptionHandling;
using Calnetro.Core.Messages;

namespace TalvoMex.Core.ViewModels.Login
{
    public class EnterPhoneNumberViewModel : BaseViewModel
    {
        private UserDto _user;

        private string _phoneNumber;
        private MvvmCross.Core.ViewModels.MvxCommand _nextCommand;

        private List<Language> _languages;
        private Language _language;

        private MvxCommand<int> _selectLanguageCommand;

        IMvxTextProviderBuilder Builder { get; set; }

        ICalnetroPrompt Prompt { get; set; }
        ISecurityDelegate SecurityDelegate { get; set; }

        public IUserService UserService { get; set; }

        /// <summary>
        /// Builder is assigned before Language, because setting Language can call ChangeLanguage,
        /// which uses Builder. First throws if the saved language's Id is not in the list, or if
        /// the list is empty.
        /// </summary>
        public EnterPhoneNumberViewModel(IMvxTextProviderBuilder builder, ICalnetroPrompt prompt, ISecurityDelegate securityDelegate, IUserService userService)
        {
            Builder = builder;
            Prompt = prompt;
            SecurityDelegate = securityDelegate;
            UserService = userService;

            // Setting this runs ChangeLanguage whenever the value differs from the current one.
            Language = SelectedLanguage;
            Languages = VellavoHelper.GetAppLanguages();
            var savedLanguage = KeyDataService.Find<Language>(SelectedLanguageKey);
            if (savedLanguage != null)
            {
                this.Languages.First(x => x.Id == savedLanguage.Id).Selected = true;
                this.Language = savedLanguage;
            }

            else
            {
                this.Languages.First().Selected = true;
                this.Language = this.Languages.First();
            }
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
                this.RaisePropertyChanged(() => User);
            }
        }



        public string PhoneNumber
        {
            get
            {
                return this._phoneNumber;
            }
            set
            {
                this._phoneNumber = value;
                this.RaisePropertyChanged(() => PhoneNumber);
            }
        }

        public ICommand NextCommand
        {
            get
            {
                _nextCommand = _nextCommand ?? new MvxCommand(DoNextCommand);
                return _nextCommand;
            }
        }

        /// <summary>
        /// The online check runs on the calling thread so the alert shows at once. The rest runs on
        /// a thread-pool task, and this method returns before validation finishes.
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
            // Both local checks return before the busy message is published, so an early exit
            // never leaves the indicator on.
            if (string.IsNullOrEmpty(PhoneNumber))
            {
                await Prompt.AlertAsync(TextSource.GetText("msgPhoneEmpty"), "", "OK");
                return;
            }

            if (!IsPhoneNumber(PhoneNumber))
            {
                await Prompt.AlertAsync(TextSource.GetText("msgPhoneInvalid"), "", "OK");
                return;
            }

            Messenger.Publish(new BackgroundActivityMessage(this)
            {
                IsActive = true
            });
            try
            {
                var userSearch = new UserSearchDto();
                userSearch.UserName = PhoneNumber;
                var result = await this.SecurityDelegate.ValidatePhoneNo(userSearch);
                // A null result and an invalid result get the same failure alert as an inactive
                // user.
                if (result != null && result.IsValid)
                {
                    User = result.Data;
                    // The user is stored in the session even when inactive. An inactive user only
                    // sees the alert and stays on this screen.
                    Session.Add(PhoneUserKey, result.Data);
                    if (User.Status == UserStatus.Inactive)
                    {
                        Prompt.Alert(TextSource.GetText("msgPhoneValidationFailed"), null, "", "OK");
                    }
                    else
                    {
                        ShowViewModel<EnterPasswordViewModel>();
                    }

                }
                else
                {
                    Prompt.Alert(TextSource.GetText("msgPhoneValidationFailed"), null, "", "OK");
                }


            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError");
            }
            // This runs after both the success path and the catch block, so the indicator is
            // cleared either way.
            Messenger.Publish(new BackgroundActivityMessage(this)
            {
                IsActive = false
            });
        }

        /// <summary>
        /// Accepts an optional leading plus and then one or more digits or hyphens. For example,
        /// "+52-555-1234" matches, "52 555" fails on the space, and a lone "+" fails. Callers must
        /// not pass null; DoNext checks for empty input first.
        /// </summary>
        public bool IsPhoneNumber(string number)
        {
            var pattern = "^\\+?[0-9-]+$";
            Match match = Regex.Match(number, pattern);
            return match.Success;
        }

        public List<Language> Languages
        {
            get
            {
                return this._languages;
            }
            set
            {
                this._languages = value;
                this.RaisePropertyChanged(() => Languages);
            }
        }

        public Language Language
        {
            get { return _language; }
            set
            {
                // ChangeLanguage runs only on an actual change, so assigning the same language
                // again does not reload or save.
                if (_language != value)
                {
                    _language = value;
                    RaisePropertyChanged(() => Language);
                    ChangeLanguage();
                }
            }
        }

        public ICommand SelectLanguageCommand
        {
            get
            {
                _selectLanguageCommand = _selectLanguageCommand ?? new MvxCommand<int>(DoSelectLanguageCommand);
                return _selectLanguageCommand;
            }
        }

        /// <summary>
        /// ElementAt throws if the position is outside the list. Every flag is cleared before one
        /// is set, so exactly one language stays marked Selected.
        /// </summary>
        public void DoSelectLanguageCommand(int position)
        {
            var language = Languages.ElementAt(position);
            Languages.ForEach(x => x.Selected = false);
            language.Selected = true;
            Language = language;
        }


        /// <summary>
        /// Loads the resources for the language code, saves the choice under SelectedLanguageKey,
        /// and raises TextSource so bound localized text refreshes.
        /// </summary>
        void ChangeLanguage()
        {
            Builder.LoadResources(this._language.LangCode);
            KeyDataService.Save(SelectedLanguageKey, this._language);
            RaisePropertyChanged(() => TextSource);
        }
    }
}
