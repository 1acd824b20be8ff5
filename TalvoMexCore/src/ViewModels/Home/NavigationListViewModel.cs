/*
 * Builds and maintains the drawer's navigation entries for the selected tenant, and tracks
 * connectivity and profile-update flags for the view to bind to. The list is built at construction
 * and rebuilt whenever a TenantSwitchedMessage arrives. Tenant permissions decide whether Chats
 * and Feed entries are added. The HideHome session value is applied when the list is built and
 * again on each read of NavigationOptions. Messenger subscriptions and the connectivity handler
 * are attached in the constructor and released in DisposeImpl.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.Core;
using TalvoMex.Core.Home.Contract;
using TalvoMex.Core.ViewModels.Common;
using System.Windows.Input;
using Acr.UserDialogs;
using TalvoMex.Core.Home.Contract.Dto;
using TalvoMex.Core.Tenant.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Core.Tenant.Contract;
using Plugin.DeviceInfo;
using MvvmCross.Localization;
using Calnetro.Core.ExceptionHandling;
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;

namespace TalvoMex.Core.ViewModels.Home
{
    public class NavigationListViewModel : BaseViewModel
    {
        /// <summary>
        /// The subscription tokens are kept in fields so both subscriptions stay in force for this
        /// instance's lifetime and can be disposed in DisposeImpl.
        /// </summary>
        private MvxSubscriptionToken _profileUpdatedToken;
        private MvxSubscriptionToken _tenantSwitchedToken;
        private List<NavigationDto> _navigationOptions;
        private List<TenantDto> _tenants;
        private bool _hasProfileUpdated;
        private bool _connectionStatus;
        #region Public Properties
        public List<NavigationDto> NavigationOptions
        {
            get
            {
                // The hide-home setting is checked again on every read, so toggling it takes
                // effect the next time the list is bound, without a rebuild. The same list
                // instance is changed in place. A list never built (no tenant selected at
                // construction) is returned as null.
                if (_navigationOptions == null)
                    return _navigationOptions;
                // When Home is hidden, the entry is dropped only if it is still at the head of the
                // list, so repeated reads remove nothing further.
                if (Session.Get<bool>("HideHome") == true)
                {
                    if (_navigationOptions[0].TitleName == "Home")
                    {
                        _navigationOptions.RemoveAt(0);
                    }
                }
                else
                {
                    // When Home is shown again, a fresh entry is put back at index 0 if the head
                    // is anything else. It has the same icon, title and text as the one
                    // PopulateDrawerOptions builds.
                    if (_navigationOptions[0].TitleName != "Home")
                    {
                        NavigationDto newItem = new NavigationDto
                        {
                            IconName = "ic_home",
                            TitleName = "Home",
                            Desc = "Shows home."
                        };
                        _navigationOptions.Insert(0, newItem);
                    }
                }
                return _navigationOptions;
            }
            set
            {
                _navigationOptions = value;
                RaisePropertyChanged(() => NavigationOptions);
            }
        }

        public List<TenantDto> Tenants
        {
            get { return _tenants; }
            set
            {
                _tenants = value;
                RaisePropertyChanged(() => Tenants);
            }
        }

        private ICalnetroPrompt Prompt
        {
            // The prompt is resolved from the container on every access and is not stored.
            get { return Resolver.CurrentResolver.Resolve<ICalnetroPrompt>(); }
        }
        #endregion

        public NavigationListViewModel()
        {
            // ConnectionStatus follows connectivity changes, and until the first event arrives it
            // keeps its default of false.
            CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
            _profileUpdatedToken = Messenger.Subscribe<ProfileUpdateMessage>(message =>
            {
                HasProfileUpdated = message.ProfileUpdated;
            });
            // A tenant switch rebuilds the whole list, which picks up the new tenant's
            // permissions.
            _tenantSwitchedToken = Messenger.Subscribe<TenantSwitchedMessage>(message =>
            {
                PopulateDrawerOptions();
            });
            // This builds the initial list. If no tenant is selected yet, NavigationOptions stays
            // null until a TenantSwitchedMessage triggers a rebuild.
            PopulateDrawerOptions();
        }

        #region Public Propertyss

        public bool HasProfileUpdated
        {
            get { return _hasProfileUpdated; }
            set
            {
                _hasProfileUpdated = value;
                RaisePropertyChanged(() => HasProfileUpdated);
            }
        }

        public bool ConnectionStatus
        {
            get { return _connectionStatus; }
            set
            {
                _connectionStatus = value;
                RaisePropertyChanged(() => ConnectionStatus);
            }
        }
        #endregion

        #region Methods

        public void SwitchChannel()
        {
            // The message goes out through the messenger resolved from the container, and this
            // view model does nothing else with the reload.
            Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new ReloadHomeMessage(this));
        }

        public void PopulateDrawerOptions()
        {
            // Without a selected tenant, the previous list, or null, is left as it is.
            if (SelectedTenant == null)
            {
                return;
            }

            // The setter raises a change notification for the new list. The later removal and
            // inserts change that same instance in place.
            NavigationOptions = new List<NavigationDto>()
            {
              new NavigationDto(){ IconName = "ic_home", TitleName = "Home", Desc = "Shows home."},
              new NavigationDto { IconName = "ic_text_content", TitleName = "My Content", Desc = "Shows the courses, that are in your wishlist."},
              new NavigationDto { IconName = "ic_download", TitleName = "My Downloads", Desc = "Shows the courses, that you have downloaded."},
              new NavigationDto { IconName = "ic_download", TitleName = "Assessments", Desc = "Test your skills, take our assessments."},
              new NavigationDto { IconName = "ic_profile", TitleName = "Profile", Desc = "View or make changes to your profile."},
              new NavigationDto { IconName = "ic_logout", TitleName = "Logout"}
            };

            // A missing HideHome value counts as not hidden, so Home stays.
            bool? hideHome = Calnetro.Core.Session.BaseAppSession.Current.Get<bool?>("HideHome");
            if (hideHome.HasValue && hideHome.Value == true)
            {
                // Each read of NavigationOptions runs its getter, which applies its own HideHome
                // check first. Testing the icon keeps a second entry from being removed once Home
                // is already gone.
                if (NavigationOptions[0].IconName == "ic_home")
                {
                    NavigationOptions.RemoveAt(0);
                }
            }

            // With no permissions object, the list ends without Chats or Feed.
            if (SelectedTenant.TenantPermissions == null)
                return;

            // Chats goes right after Assessments. With Home present, the list is Home, My Content,
            // My Downloads, Assessments, Profile, Logout, so index 4 lands just before Profile.
            // With Home hidden, every entry shifts down one, giving index 3.
            if (SelectedTenant.TenantPermissions.CommunityModulePermission)
                NavigationOptions.Insert((hideHome.HasValue && hideHome.Value == true) ? 3 : 4, new NavigationDto { IconName = "ic_download", TitleName = "Chats", Desc = "Connect with other members in our community."});
            // This runs after the Chats insert, so Feed lands after Chats, or right after
            // Assessments when Chats is absent.
            if (SelectedTenant.TenantPermissions.P2PModulePermission)
                NavigationOptions.Insert(((hideHome.HasValue && hideHome.Value == true) ? 4 : 5) - (SelectedTenant.TenantPermissions.CommunityModulePermission ? 0 : 1), new NavigationDto { IconName = "ic_download", TitleName = "Feed", Desc = "Share your views, posts with people, through the Peer To Peer Module."});

        }

        private void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            ConnectionStatus = e.IsConnected;
        }

        #endregion

        #region MyRegion
        private MvxCommand<NavigationDto> _navigationSelectedCommand;
        public ICommand NavigationSelectedCommand
        {
            get
            {
                // The command is created once and cached, so every binding gets the same instance.
                _navigationSelectedCommand = _navigationSelectedCommand ?? new MvxCommand<NavigationDto>(DoNavigationSelectedCommand);
                return _navigationSelectedCommand;
            }
        }

        private void DoNavigationSelectedCommand(NavigationDto option)
        {
         
        }

        private MvxCommand _assessmentListCommand;
        public ICommand AssessmentListCommand
        {
            get
            {
                _assessmentListCommand = _assessmentListCommand ?? new MvxCommand(DoAssessmentListCommand);
                return _assessmentListCommand;
            }
        }

        public void DoAssessmentListCommand()
        {
          
        }
        #endregion

        public override void DisposeImpl()
        {
            // Disposing the tokens ends both messenger subscriptions. The event is detached
            // because the shared connectivity object would otherwise keep a reference to this
            // instance through the handler.
            _profileUpdatedToken.Dispose();
            _tenantSwitchedToken.Dispose();
            CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
            base.DisposeImpl();
        }
    }
}
