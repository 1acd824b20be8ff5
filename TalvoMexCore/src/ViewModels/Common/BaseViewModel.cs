/*
 * Base for the app's view models, sharing service access, stored settings, common commands and a
 * location lookup. Most services are resolved from CurrentResolver on every property access rather
 * than held in fields. Settings for the user, tenant, language, sync and dialogs are kept in
 * KeyDataService under string keys, and some of them are also cached in Session. The CurrentUser
 * setter writes to both stores, and logout clears Session and deletes the stored user, so the two
 * must change together. Commands are created lazily and then reused by the same instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalvoMex.Core.CommonBusiness;
using TalvoMex.Core.MessagingServices;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.ViewModels;
using TalvoMex.Core.ViewModels.Home;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.ExceptionHandling;
using Calnetro.Core.Network;
using Calnetro.Core.Session;
using Plugin.Connectivity;
using MvvmCross.Platform;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.ViewModels.Login;
using MvvmCross.Localization;
using MvvmCross.Plugins.JsonLocalization;
using System.Windows.Input;
using TalvoMex.Core.Helpers;
using TalvoMex.Core.Home.Contract.Dto;
using TalvoMex.Core.Tenant.Contract.Dto;
using MvvmCross.Plugins.File;
using Newtonsoft.Json;
using Plugin.Connectivity.Abstractions;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Calnetro.Core.Core.Resolver;

namespace TalvoMex.Core.ViewModels.Common
{
	public class BaseViewModel : MvxViewModel, IDisposable
	{
		/// <summary>
		/// Key names shared by the store and the session; any two readers of a value must use the
		/// same key string.
		/// </summary>
		public static string CurrentPositionKey = "CurrentPosition";
		public static string NewChannelAdmin = "NewChannelAdmin";
		public static string NewChannelId = "NewChannelId";
		public static ulong RealmSchemaVersion => 12;
		public static string SelectedLanguageKey = "SelectedLanguage";
		public static string CurrentTenantIdKey = "CurrentTenantId";
		public static string ReviewAssessmentKey = "ReviewAssessment";
		MvvmCross.Plugins.Messenger.MvxSubscriptionToken _networkStatustoken;
		public IMvxTextProviderBuilder Builder => Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IMvxTextProviderBuilder>();

		static bool _shouldStopAutoSync;

		public virtual IAppSession Session => Calnetro.Core.Session.BaseAppSession.Current;

		public static string HomeCategoriesKey = "HomeCategories";
		public static string SelectedCategoryId = "SelectedCategory";
		public static string HasSyncedDataKey = "HasSyncedData";
		public static string LastSyncDateKey = "LastSyncDate";
		public static string StopAutoSyncKey = "StopAutoSync";

        /// <summary>
        /// Instance keys follow the same rule: the CurrentUser getter and setter, SelectedTenant
        /// and logout all depend on this exact string.
        /// </summary>
        protected string CurrentUserKey = "CurrentUser";
        public static string NetworkDialogShownKey = "NetworkDialogShown";

		protected string ImageKey = "Image";
		protected string SelectedUserKey = "SelectedUser";
		protected string SelectedCategoryKey = "SelectedCategory";
		protected string CurrentUserTenantKey = "CurrentUserTenant";
		protected string SelectedTenantKey = "SelectedTenant";
		protected string HideShowCaseKey = "HideShowCase";
		protected string ServerDateTimeKey = "ServerDateTimeKey";
		protected string CurrentCourseKey = "CurrentCourse";
		protected string PhoneUserKey = "PhoneUser";

		protected virtual IMvxMessenger Messenger => Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IMvxMessenger>();

		INetworkStatus NetworkStatus => Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<INetworkStatus>();

		/// <summary>
		/// Builds a new binder on each read; ChangeLanguage raises a change for this property so
		/// that bindings fetch texts again after resources reload.
		/// </summary>
		public IMvxLanguageBinder TextSource { get { return new MvxLanguageBinder(Calnetro.Core.Constants.Instance.GeneralNamespace, Calnetro.Core.Constants.Instance.ResourceFileName); } }

		public IKeyDataService KeyDataService => Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IKeyDataService>();

		public TalvoMex.Core.Security.Contract.ISecurityDelegate SecurityDelegate { get; set; }

		public IUserService UserService => Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IUserService>();

		public string WebClientUrl
		{
			get { return "https://webclient.example/"; }
		}

		public IFormsService FormsService => Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IFormsService>();

		/// <summary>
		/// SecurityDelegate is resolved once per instance, unlike the other services, and it can be
		/// replaced through its setter.
		/// </summary>
		public BaseViewModel()
		{
			SecurityDelegate = Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<TalvoMex.Core.Security.Contract.ISecurityDelegate>();
		}

		public bool IsAndroid
		{
			get
			{
				if (CrossDeviceInfo.Current.Platform == Plugin.DeviceInfo.Abstractions.Platform.Android)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Formats with "g", the culture's short date plus short time, and returns "Never" when no
		/// sync date is stored.
		/// </summary>
		public string LastSyncDateText
		{
			get
			{
				var lastSyncDate = KeyDataService.Find<DateTime?>(LastSyncDateKey);
				if (lastSyncDate.HasValue)
					return lastSyncDate.Value.ToString("g");
				else
					return "Never";
			}
		}

		public ComingFrom ComingFrom { get; set; }
		/// <summary>
		/// Reads and writes the store directly on each access, so every instance sees the same
		/// value.
		/// </summary>
		public static bool ShouldStopAutoSync
		{
			get
			{
				return Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IKeyDataService>().Find<bool>(StopAutoSyncKey);
			}
			set
			{
				Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IKeyDataService>().Save<bool>(StopAutoSyncKey, value);
			}
		}

		Language _selectedLanguage;
		/// <summary>
		/// The getter reads the store, but the setter compares against the in-memory field of this
		/// instance. The first set on a new instance therefore always saves and reloads, even when
		/// the same language is already stored. A value with the same Id as the last one set here
		/// is ignored.
		/// </summary>
		public Language SelectedLanguage
		{
			get
			{
				return KeyDataService.Find<Language>(SelectedLanguageKey);
			}
			set
			{
				if (_selectedLanguage != null && value.Id == _selectedLanguage.Id)
					return;

				_selectedLanguage = value;
				KeyDataService.Save<Language>(SelectedLanguageKey, value);
				ChangeLanguage();
			}
		}

		/// <summary>
		/// Runs after the save in the setter, because it reads SelectedLanguage back from the store
		/// to get the LangCode it loads.
		/// </summary>
		private void ChangeLanguage()
		{
			Builder.LoadResources(SelectedLanguage.LangCode);
			RaisePropertyChanged(() => TextSource);
		}

		/// <summary>
		/// Returns 0 when no language has been stored.
		/// </summary>
		public int SelectedLanguageId
		{
			get
			{
				Language datalanguage = KeyDataService.Find<Language>(SelectedLanguageKey);
				if (datalanguage == null)
					return 0;
				else
					return datalanguage.Id;
			}
		}

		bool _isBusy;
		public bool IsBusy
		{
			get { return _isBusy; }
			set { _isBusy = value; RaisePropertyChanged(() => IsBusy); }
		}

		/// <summary>
		/// Asks the connectivity plugin on every read; nothing is cached.
		/// </summary>
		public static bool IsOnline
		{
			get
			{
				return CrossConnectivity.Current.IsConnected;
			}
		}

		private static bool _isAssessmentSynched = false;
		public static bool IsAssessmentSynched
		{
			get
			{
				return _isAssessmentSynched;
			}
			set
			{
				_isAssessmentSynched = value;
			}
		}

		/// <summary>
		/// The setter writes both the persistent store and the session, while the getter reads only
		/// the store.
		/// </summary>
		public UserDto CurrentUser
		{
			get
			{
				return KeyDataService.Find<UserDto>(CurrentUserKey);
			}
			set
			{
				KeyDataService.Save<UserDto>(CurrentUserKey, value);
				Session.Add(CurrentUserKey, value);
        	}
		}

		/// <summary>
		/// Each call reads CurrentUser from the store twice, and it returns 0 when no user is
		/// stored.
		/// </summary>
		public int CurrentUserId
		{
			get
			{
				if (CurrentUser == null)
					return 0;
				else
					return CurrentUser.Id;
			}
		}

		public string CurrentUserName
		{
			get
			{
				if (CurrentUser == null)
					return "";
				else
					return CurrentUser.Name;
			}
		}

		/// <summary>
		/// Checks the session first and treats 0 as not cached. For example, if the session holds 0
		/// and the store holds 5, it returns 5 and caches 5, so later reads come from the session.
		/// If the store also holds 0, that 0 is cached and the store is read again on every call.
		/// </summary>
		public int CurrentTenantId
		{
			get
			{
				int id = Session.Get<int>(CurrentTenantIdKey);
				if (id == 0)
				{
					id = KeyDataService.Find<int>(CurrentTenantIdKey);
					Session.Add(CurrentTenantIdKey, id);
				}
				return id;
			}
		}

		/// <summary>
		/// The setter saves only while a user is stored, but it raises the change either way. With
		/// no user stored, the getter keeps returning the old stored tenant after a set.
		/// </summary>
		public TenantDto SelectedTenant
		{
			get
			{
				return KeyDataService.Find<TenantDto>(SelectedTenantKey);
			}
			set
			{
				if (KeyDataService.Find<UserDto>(CurrentUserKey) != null)
				{
					KeyDataService.Save<TenantDto>(SelectedTenantKey, value);
				}

				RaisePropertyChanged(() => SelectedTenant);
			}
		}

		private List<Language> _languages;
		public List<Language> Languages
		{
			get
			{
				return this._languages;
			}
			set
			{
				this._languages = value;
				RaisePropertyChanged(() => Languages);
			}
		}

		/// <summary>
		/// Comes from the session only, not from the persistent store.
		/// </summary>
		public bool HideShowCase
		{
			get
			{
				return Session.Get<bool>(HideShowCaseKey);
			}
		}

		/// <summary>
		/// Each use of SelectedTenant reads the store again, so one evaluation can read it up to
		/// three times.
		/// </summary>
		public bool IsZenroLiaTenant
		{
			get
			{
				if (SelectedTenant == null || SelectedTenant.TenantPermissions == null)
					return false;
				else
				{
					return SelectedTenant.TenantPermissions.LorrarixCourseRestrictionsPermission;
				}
			}
		}

		/// <summary>
		/// The setter needs a non-null value, because it calls .Value, and it stores that value
		/// converted to local time. The getter lifts the stored DateTime into the nullable type.
		/// </summary>
		public DateTime? ServerDate
		{
			get { return Session.Get<DateTime>(ServerDateTimeKey); }
			set
			{
				Session.Add(ServerDateTimeKey, value.Value.ToLocalTime());
				RaisePropertyChanged(() => ServerDate);
			}
		}

		/// <summary>
		/// Uses the day of the local-time value that ServerDate stores: Saturday and Sunday give
		/// false, and every other day gives true.
		/// </summary>
		public bool IsWeekday
		{
			get
			{

				if (!ServerDate.HasValue)
					return true;

				var day = ServerDate.Value.DayOfWeek;
				if (day == DayOfWeek.Saturday || day == DayOfWeek.Sunday)
					return false;

				return true;
			}
		}

		public static bool CheckAppVersion = true;

		bool _shouldForceUpdate = false;
		public bool ShouldForceUpdate
		{
			get
			{
				return _shouldForceUpdate;
			}
			set
			{
				_shouldForceUpdate = value;
				RaisePropertyChanged(() => ShouldForceUpdate);
			}
		}

		#region "Commands"
		/// <summary>
		/// Each command is created on first access and then reused for the lifetime of the view
		/// model.
		/// </summary>
		MvxCommand _homeCommand;
		public ICommand HomeCommand
		{
			get
			{
				_homeCommand = _homeCommand ?? new MvxCommand(DoHomeCommand);
				return _homeCommand;
			}
		}

		public void DoHomeCommand()
		{
			ShowViewModel<HomeViewModel>();
		}
		#endregion

		#region "Screenshot capture"
		MvxCommand _screenshotCommand;
		public ICommand ScreenshotCommand
		{
			get
			{
				_screenshotCommand = _screenshotCommand ?? new MvxCommand(DoScreenshotCommand);
				return _screenshotCommand;
			}
		}

		void DoScreenshotCommand()
		{
			Task.Run(() => { ScreenshotTaken(); });
		}

		public virtual void DisposeImpl()
		{
		}

		/// <summary>
		/// Subclasses do their cleanup by overriding DisposeImpl; Dispose only forwards to it.
		/// </summary>
		public void Dispose()
		{

			DisposeImpl();

		}


		public void ScreenshotTaken()
		{
        }
		#endregion

		private void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
		{
			var isConnected = e.IsConnected;
		}

		#region "Commands"
		MvxCommand _backCommand;
        public virtual ICommand BackCommand
		{
			get
			{
				_backCommand = _backCommand ?? new MvxCommand(DoBackCommand);
				return _backCommand;
			}
		}

		/// <summary>
		/// Closes this view model through MvvmCross navigation.
		/// </summary>
		void DoBackCommand()
		{
			Close(this);
		}

		MvxCommand _checkAppVersionCommand;
		public ICommand CheckAppVersionCommand
		{
			get
			{
				_checkAppVersionCommand = _checkAppVersionCommand ?? new MvxCommand(DoCheckAppVersionCommand);
				return _checkAppVersionCommand;
			}
		}

		async void DoCheckAppVersionCommand()
		{
		
		}

		MvxCommand _logoutCommand;
		public ICommand LogoutCommand
		{
			get
			{
				_logoutCommand = _logoutCommand ??
					new MvxCommand(DoLogoutCommand);
				return _logoutCommand;
			}
		}

		/// <summary>
		/// The confirmation texts come from TextSource keys, and declining does nothing. On
		/// confirm, the forms timer stops, the session is cleared and the stored user is deleted
		/// before the language screen is shown. Other stored values, such as the selected language
		/// and tenant, remain in the store.
		/// </summary>
		public async void DoLogoutCommand()
		{
			var message = TextSource.GetText("msgSureLogout");

			var isConfirm = await Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<ICalnetroPrompt>().ConfirmAsync(
				message, TextSource.GetText("msgConfirm"), TextSource.GetText("msgYes"), TextSource.GetText("msgNo"));
			if (isConfirm)
			{
				FormsService.StopTimer();
				Session.Clear();
				KeyDataService.Delete(CurrentUserKey);

				ShowViewModel<SelectLanguageViewModel>();
			}
		}
		#endregion

        /// <summary>
        /// The user on the login record carries only its Id, and device info comes from
        /// VellavoHelper.
        /// </summary>
        public async Task CreateLoginHistory(int userId)
		{
			LoginDto loginDto = new LoginDto();
			loginDto.User = new UserDto
			{
				Id = userId
			};
			loginDto.DeviceInfo = VellavoHelper.GetDeviceInfo();
			await SecurityDelegate.CreateLoginHistory(loginDto);
		}

		public static IMvxMainThreadDispatcher MainThreadDispatcher => Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IMvxMainThreadDispatcher>();
		
		static bool _isNetworkDialogShown = false;

        /// <summary>
        /// Persisted in the store on every get and set, so the value survives across instances.
        /// </summary>
        public static bool IsNetworkDialogShown
		{
			get
			{
				return Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IKeyDataService>().Find<bool>(NetworkDialogShownKey);
			}
			set
			{
				Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IKeyDataService>().Save<bool>(NetworkDialogShownKey, value);
			}
		}

		/// <summary>
		/// Returns null when location permission is refused or geolocation is turned off. Otherwise
		/// it tries up to three times: failures while retry is 0 or 1 are swallowed, and the third
		/// failure, at retry 2, is rethrown. With the 5 second limit per attempt, that is roughly
		/// 15 seconds at worst.
		/// </summary>
		public async Task<Position> GetLocation()
		{
			var permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);

			if (permissionStatus != PermissionStatus.Granted)
			{
				var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Location });
				// The request returns a status per permission, so the Location entry replaces the
				// earlier status.
				permissionStatus = results[Permission.Location];
			}

			if (permissionStatus == PermissionStatus.Granted)
			{
				var locator = CrossGeolocator.Current;
				if (!locator.IsGeolocationEnabled)
					return null;

				// The Geolocator plugin measures this accuracy in meters.
				locator.DesiredAccuracy = 50;

				int retry = 0;
				do
				{
					try
					{
						// Each attempt waits up to 5 seconds for a position.
						return await locator.GetPositionAsync(TimeSpan.FromMilliseconds(5000));
					}
					catch (Exception ex)
					{
						if (retry >= 2)
							throw ex;
					}
					finally
					{
						retry++;
					}
				}
				while (true);
			}
			return null;
		}
    }
}
