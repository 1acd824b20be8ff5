/*
 * Loads the signed-in user's notifications for the current tenant through the injected delegate
 * and exposes them as a bindable list. LoadCommand and ReloadCommand both hand DoLoad to a
 * background task. DoLoad brackets its work with BackgroundActivityMessage publications so a busy
 * indicator can follow it. A failed or invalid result leaves the previous list in place.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using TalvoMex.Core.Notification.Contract;
using TalvoMex.Core.Notification.Contract.Dto;
using TalvoMex.Core.ViewModels.Common;
using MvvmCross.Core.ViewModels;
using Calnetro.Core.ExceptionHandling;
using Calnetro.Core.Messages;

namespace TalvoMex.Core.ViewModels.Home
{
    public class NotificationViewModel : BaseViewModel
    {
        /// <summary>
        /// This is supplied by constructor injection, and every load goes through its
        /// GetUserNotifications call.
        /// </summary>
        private INotificationDelegate NotificationDelegate { get; set; }
        public NotificationViewModel(INotificationDelegate _notificationDelegate)
        {
            NotificationDelegate = _notificationDelegate;
        }

        public void Init()
        {
        }

        private List<NotificationDto> _notificationList;
        public List<NotificationDto> NotificationList
        {
            get
            {
                return _notificationList;
            }
            set
            {
                _notificationList = value;
                RaisePropertyChanged(() => NotificationList);
            }
        }

        private bool _isRefreshing;
        public bool IsRefreshing 
        { 
            get { return _isRefreshing; } 
            set 
            {
                _isRefreshing = value; 
                RaisePropertyChanged(() => IsRefreshing); 
            } 
        }
        public ICommand ReloadCommand
        {
            get 
            {
                return new MvxCommand(() => 
                { 
                    IsRefreshing = true; 
                    Task.Run(()=> {
                        DoLoad();
                    }); 
                    IsRefreshing = false; 
                }); 
            }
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
            Task.Run(()=>DoLoad());
        }

        public async void DoLoad()
        {
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = true });
            try
            {
                // The search is scoped to the current tenant and user, both read from the base
                // view model at call time.
                NotificationSearchDto notificationSearchDto = new NotificationSearchDto()
                {
                    TenantId = CurrentTenantId,
                    UserId = CurrentUser.Id
                };
                NotificationSearchResultDto notificationSearchResult = await NotificationDelegate.GetUserNotifications(notificationSearchDto);
                // Only a non-null result with IsValid true replaces the list. Otherwise the
                // previous NotificationList, possibly null, is kept.
                if (notificationSearchResult != null && notificationSearchResult.IsValid == true)
                {

                    NotificationList = notificationSearchResult.NotificationsList;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from building the query or from the delegate call go to the shared
                // handler with the connection-error message key instead of propagating.
                ExceptionHandler.HandleException(ex, "msgConnectionError", false);
            }
            // This sits after the try/catch, so the inactive message follows both a success and a
            // handled failure.
            Messenger.Publish(new BackgroundActivityMessage(this) { IsActive = false });
        }
    }
}
