/*
 * Lets the user pick an app language from the inherited Languages list. The constructor preselects
 * the entry matching the inherited SelectedLanguage, or the first entry. Saving asks for
 * confirmation and, only on yes, marks the chosen entry, stores it as SelectedLanguage, broadcasts
 * a language ValueUpdatedMessage and opens the home screen.
 */
namespace TalvoMex.Core.ViewModels.Home
{
    using Acr.UserDialogs;
    using TalvoMex.Core.CommonBusiness;
    using TalvoMex.Core.Home.Contract.Dto;
    using TalvoMex.Core.Messages;
    using TalvoMex.Core.ViewModels.Common;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Plugins.Messenger;
    using Plugin.VersionTracking;
    using System.Linq;
    using System.Windows.Input;
    using Calnetro.Core.CommonBusiness;
    using Calnetro.Core.Core;
    using Calnetro.Core.ExceptionHandling;

    public class ChangeLanguageViewModel : BaseViewModel
    {
        private Language _language;
       private MvxCommand<int> _saveLanguageCommand;

        public ChangeLanguageViewModel()
        {
            // Languages must be filled before the lookups below, because First throws on an empty
            // list.
            Languages = VellavoHelper.GetAppLanguages();

            if (SelectedLanguage != null)
            {
                // Matching by Id makes Language the instance held in Languages rather than the
                // stored object; First throws if no entry has that Id.
                Language = Languages.First(x => x.Id == SelectedLanguage.Id);
            }
            else
            {
                Language = Languages.First();
            }
        }

        public Language Language
        {
            get
            {
                return _language;
            }
            set
            {
                // Reference comparison, so setting the same object again raises no
                // PropertyChanged.
                if (_language != value)
                {
                    _language = value;
                    RaisePropertyChanged(() => Language);
                }
            }
        }

        public ICommand SaveLanguageCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                _saveLanguageCommand = _saveLanguageCommand ?? new MvxCommand<int>(DoSaveLanguageCommand);
                return _saveLanguageCommand;
            } 
        }

        /// <summary>
        /// position is an index into Languages, and ElementAt throws when it is out of range; being
        /// async void, any exception is not seen by the command caller.
        /// </summary>
        private async void DoSaveLanguageCommand(int position)
        {
            var selectedLang = Languages.ElementAt(position);
            string msgSureChangeLanguage = TextSource.GetText("msgSureChangeLanguage") + selectedLang.LangName;
            string msgConfirm = TextSource.GetText("msgConfirm");
            string msgYes = TextSource.GetText("msgYes");
            string msgCancel = TextSource.GetText("msgCancel");

            // When the user cancels, nothing below runs and the previous language stays in effect.
            if(await Resolver.CurrentResolver.Resolve<ICalnetroPrompt>().ConfirmAsync(msgSureChangeLanguage, msgConfirm, msgYes, msgCancel) == true)
            {
                // Clearing every flag first leaves exactly one entry marked Selected.
                Languages.ForEach(x => x.Selected = false);
                selectedLang.Selected = true;
                Language = selectedLang;
                SelectedLanguage = Language;
                // Published before navigating, so listeners can refresh their text for the new
                // language.
                Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new ValueUpdatedMessage(this, ChangedValue.Language));
                ShowViewModel<HomeViewModel>();

            }
        }
    }
}
