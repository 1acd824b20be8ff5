/*
 * Lets the user pick the app language from the helper-supplied list, restoring any previously
 * saved choice on construction. Picking an entry marks it as the only selected one, applies it and
 * moves on to phone number entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using TalvoMex.Core.Activity.Service;
using TalvoMex.Core.CommonBusiness;
using TalvoMex.Core.Home.Contract.Dto;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.ViewModels.Home;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform.Core;
using MvvmCross.Plugins.JsonLocalization;
using Calnetro.Core.CommonBusiness;

namespace TalvoMex.Core.ViewModels.Login
{
    public class SelectLanguageViewModel : BaseViewModel
    {
        private List<Language> _languages;
        private Language _language;
        private MvxCommand<int> _selectLanguageCommand;
        
        private IMvxTextProviderBuilder Builder { get; set; }
        private ICalnetroPrompt Prompt { get; set; }
        
        public SelectLanguageViewModel(IMvxTextProviderBuilder builder, ICalnetroPrompt prompt)
        {
            Builder = builder;
            Prompt = prompt;
            
            Languages = VellavoHelper.GetAppLanguages();

            // A saved choice marks the list entry with the matching Id as selected; without one,
            // the first entry is used. In either case setting Language reloads resources and saves
            // the choice again.
            var selectedLanguage = KeyDataService.Find<Language>(SelectedLanguageKey);
            if (selectedLanguage != null)
            {
                Languages.First(x => x.Id == selectedLanguage.Id).Selected = true;
                Language = selectedLanguage;
            }
            else
            {
                Languages.First().Selected = true;
                Language = Languages.First();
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

        public Language Language
        {
            get { return _language; }
            set
            {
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
        /// position is an index into Languages. Clearing every flag before setting one leaves
        /// exactly one entry selected; for example, choosing position 2 after position 0 clears
        /// entry 0 and marks entry 2.
        /// </summary>
        public void DoSelectLanguageCommand(int position)
        {
            var language = Languages.ElementAt(position);
            foreach (var item in Languages)
                item.Selected = false;
            language.Selected = true;
            Language = language;
            // Language is assigned first, which reloads resources and persists the choice, and
            // only then is the same value copied to SelectedLanguage and navigation started.
            SelectedLanguage = Language;

            ShowViewModel<EnterPhoneNumberViewModel>();
        }

        /// <summary>
        /// Resources are loaded before TextSource is raised so that rebound text already uses the
        /// new language.
        /// </summary>
        private void ChangeLanguage()
        {
            Builder.LoadResources(_language.LangCode);
            KeyDataService.Save(SelectedLanguageKey, _language);
            RaisePropertyChanged(() => TextSource);
        }
    }
}
