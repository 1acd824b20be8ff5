/*
 * Drives the home screen. It lists the form categories held locally by the forms service, shows
 * how many items are still waiting to sync, and opens the forms list for a chosen category.
 * Loading runs on a background task: it refreshes the categories and the pending-sync count, then
 * asks the server for home data. That data may refresh the stored user, or, if the server marks
 * the user invalid, stop the forms timer, clear the session and stored user, and return to
 * language selection. SyncData pulls categories, forms, submitted assessments and language texts
 * from the server into local storage.
 */
using TalvoMex.Core.Messages;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.Forms.Contract.Dto;
using TalvoMex.Core.ViewModels.Common;

using TalvoMex.Core.Course.Contract.Dto;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using TalvoMex.Core.Course.Contract;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.Messages;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.Security.Contract.Dto;
using System.Threading.Tasks;
using Calnetro.Core.ExceptionHandling;
using TalvoMex.Core.ViewModels.RHS;
using TalvoMex.Core.ViewModels.Login;
using TalvoMex.Core.ViewModels.Forms;
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.ViewModels.Home
{
    public class HomeViewModel : BaseViewModel
    {
        #region Methods

        private ICalnetroPrompt Prompt { get; set; }

        private IFormsDelegate FormsDelegate { get; set; }

        public IFormsService FormsService { get; set; }

        public HomeViewModel(IFormsDelegate formsDelegate, ICalnetroPrompt prompt, IFormsService formsService)
        {
            FormsDelegate = formsDelegate;
            Prompt = prompt;
            FormsService = formsService;

            // The returned tokens are held in fields for two reasons. An MvvmCross subscription
            // lasts only while its token is referenced, and DisposeImpl disposes the tokens to
            // stop these callbacks once the view model is torn down.
            _formSubmittedToken = Messenger.Subscribe<FormSubmittedMessage>((message) =>
            {
                 LoadCategories();
            });
            _formSyncedToken = Messenger.Subscribe<FormSyncedMessage>((message) =>
            {
                 LoadCategories();
            });

            // Restarts the forms service timer each time the home screen is created. GetHomeData
            // stops it again for an invalid user.
            FormsService.RestartTimer();
       }
        #endregion

        #region Properties

        private MvxSubscriptionToken _formSubmittedToken;
        private MvxSubscriptionToken _formSyncedToken;

        private int _syncLeftCount;
        public int SyncLeftCount
        {
            get
            {
                return _syncLeftCount;
            }
            set
            {
                _syncLeftCount = value;
                RaisePropertyChanged(() => SyncLeftCount);
            }
        }

        private List<CategoryDto> _categories;
        public List<CategoryDto> Categories
        {
            get { return _categories; }
            set
            {
                _categories = value;
                RaisePropertyChanged(() => Categories);
            }
        }

        #endregion

        #region MvxCommands

        private MvxCommand<CategoryDto> _selectedCategoryCommand;
        public ICommand SelectedCategoryCommand
        {
            get
            {
                _selectedCategoryCommand = _selectedCategoryCommand ?? new MvxCommand<CategoryDto>(DoSelectedCategoryCommand);
                return _selectedCategoryCommand;
            }
        }

        public void DoSelectedCategoryCommand(CategoryDto category)
        {
            // The id is stored as a string in the session so later screens can read the current
            // category. The same string is passed as the navigation parameter.
            Session.Add(SelectedCategoryId, category.Id.ToString());
            // The RHS category has its own forms screen, and every other category uses the generic
            // one.
            if (category.Id == (Int32)Common.Category.RHS)
            {
                ShowViewModel<RHSFormsViewModel>(new { categoryId = category.Id.ToString() });
            }
            else
            {
                ShowViewModel<FormsViewModel>(new { categoryId = category.Id.ToString() });
            }
        }

        private MvxCommand _settingsCommand;
        public ICommand SettingsCommand
        {
            get
            {
                _settingsCommand = _settingsCommand ?? new MvxCommand(DoSettingsCommand);
                return _settingsCommand;
            }
        }

        public void DoSettingsCommand()
        {
            ShowViewModel<SettingsViewModel>();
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
            // Load runs on a thread-pool task so the command returns to the UI at once.
            Task.Run(() => Load());
        }

        public async void Load()
        {
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });

            try
            {
                FormsCategorySearchDto searchDto = new FormsCategorySearchDto();
                searchDto.TenantId = CurrentTenantId;
                searchDto.LanguageId = SelectedLanguageId;
                searchDto.UserId = CurrentUser.Id;
                // Categories come from the forms service, not directly from the server. SyncData
                // is what writes the server's categories into local storage.
                var response = FormsService.GetCategories(searchDto);
                if (response != null && response.IsValid)
                {
                    Categories = response.Data;
                }

                // This runs even when the response is null or invalid, so the pending-sync count
                // stays current.
                UpdateSyncCount();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError", false);
            }

            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });

            // Home data is fetched only after the busy indicator is cleared. It runs as a separate
            // background task that Load does not wait for.
            Task.Run(() => GetHomeData());
           
        }


        public async Task SyncData()
        {
            // Unlike Load, this busy indicator carries a text for the user.
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true, Message = "Synchronizing Data..." });

            try
            {
                FormsSearchDto searchDto = new FormsSearchDto();
                searchDto.TenantId = CurrentTenantId;
                searchDto.LanguageId = SelectedLanguageId;
                searchDto.UserId = CurrentUser.Id;

                var response = await FormsDelegate.GetSyncData(searchDto);
                if (response != null && response.IsValid)
                {
                    if(response.Data!=null && response.Data.Categories!=null)
                    {
                        // Each category's forms are saved as assessments first. Forms is then set
                        // to null so that SaveCategories stores the categories without their
                        // nested forms. Categories with a null or empty Forms list skip the
                        // assessment save but are still stored.
                        foreach (CategoryDto category in response.Data.Categories)
                        {
                            if (category.Forms != null && category.Forms.Any())
                            {
                                FormsService.SaveAssessments(category.Forms, SelectedLanguageId);
                            }
                            category.Forms = null;
                        }
                        FormsService.SaveCategories(response.Data.Categories);

                    }
                    if (response.Data != null && response.Data.SubmittedAssessments != null)
                    {
                          foreach(var assessment in response.Data.SubmittedAssessments)
                        {
                            // Each assessment the server reports as submitted updates the local
                            // copy, with the flag set to true.
                            FormsService.UpdateAssessment(assessment, true);
                        }
                    }

                    // An empty list is skipped, so existing texts are left untouched.
                    if (response.Data != null && response.Data.LanguageTexts != null && response.Data.LanguageTexts.Count > 0)
                    {
                        FormsService.UpdateLanguageTexts(response.Data.LanguageTexts);
                    }

                    // Records that a sync has completed at least once. It is written only when the
                    // response was valid.
                    KeyDataService.Save(HasSyncedDataKey, true);

                    // The success banner is published with IsActive still true. The publish after
                    // the catch then clears the indicator.
                    Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true, MessageType = MessageType.Success, Message = "Sync Successful" });
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError", false);
            }

            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
            
        }

        private void UpdateSyncCount()
        {
            SyncLeftCount = FormsService.GetSyncLeftCount();
        }

        /// <summary>
        /// Synchronous reload used by the two message subscriptions. It repeats Load's category
        /// query without the busy indicator or the home-data request.
        /// </summary>
        public void LoadCategories()
        {
            try
            {
                FormsCategorySearchDto searchDto = new FormsCategorySearchDto();
                searchDto.TenantId = CurrentTenantId;
                searchDto.LanguageId = SelectedLanguageId;
                searchDto.UserId = CurrentUser.Id;

                var response = FormsService.GetCategories(searchDto);

                if (response != null && response.IsValid)
                {
                    Categories = response.Data;
                }

                UpdateSyncCount();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError", false);
            }
            // This second call also runs after a handled exception, so the sync count is refreshed
            // even when loading categories failed.
            UpdateSyncCount();
        }

        /// <summary>
        /// Releases both messenger subscriptions before the base cleanup runs.
        /// </summary>
        public override void DisposeImpl()
        {
            _formSyncedToken.Dispose();
            _formSubmittedToken.Dispose();
           
            base.DisposeImpl();
        }

        #endregion

        #region Server Methods

        private async Task GetHomeData()
        {
            try
            {
                // A missing user or an id of 0 skips the request and also the login-history entry
                // below.
                if (this.CurrentUser != null && this.CurrentUser.Id != 0)
                {
                    HomeSearchDto homeSearchDto = new HomeSearchDto()
                    {
                        UserId = this.CurrentUser.Id
                    };
                    var response = await SecurityDelegate.GetHomeData(homeSearchDto);
                    if (response.IsValid)
                    {
                        if (response.Data != null && response.Data.User != null)
                        {
                            // The user returned by the server is saved locally whenever present,
                            // before the invalid-user check.
                            UserService.SaveUser(response.Data.User);
                        }
                        // An invalid user is signed out locally: the timer stops, the session is
                        // cleared, the stored current user is removed and navigation returns to
                        // language selection. The early return skips the login-history entry.
                        if (response.Data != null && response.Data.IsInvalidUser)
                        {
                            FormsService.StopTimer();
                            this.Session.Clear();
                            this.KeyDataService.Delete(CurrentUserKey);
                            ShowViewModel<SelectLanguageViewModel>();
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, "msgConnectionError", true);
            }

            if (this.CurrentUser != null && this.CurrentUser.Id != 0)
            {
                // A login-history entry is written in a background task that is not awaited. This
                // also happens after a handled exception.
                Task.Run(() => this.CreateLoginHistory(this.CurrentUser.Id));
            }
        }

        #endregion
    }
}
