/*
 * Settings screen that shows a short confirmation when a password, PIN or language change is
 * reported. CreateUi subscribes to ValueUpdatedMessage on the messenger. Each message is handled
 * on a background task, which shows the matching notice on the main thread, waits three seconds,
 * and hides it again. Back and the toolbar's up arrow both run the view model's BackCommand.
 */
using Android.Widget;
using TalvoMex.Droid.Views.Common;
using Android.Support.V7.Widget;
using TalvoMex.Core.ViewModels.Home;
using Android.OS;
using Android.Graphics;
using System;
using Android.App;
using Android.Support.V7.App;
using MvvmCross.Platform.WeakSubscription;
using System.Threading.Tasks;
using MvvmCross.Plugins.Messenger;
using TalvoMex.Core.Messages;
using Android.Views;
using TalvoMex.Droid.Utilities;

namespace TalvoMex.Droid.Views.Home
{
    [Activity(Label = "")]
    public class SettingsView : BaseActivity<SettingsViewModel>
    {
        private Android.Support.V7.Widget.Toolbar _toolbar;
        private TextView _toolbarTitle;
        private TextView _txtPasswordChanged;
        private TextView _txtPinChanged;
        private TextView _txtLanguageChanged;
        

        /// <summary>
        /// Resolved from the resolver on each access, not cached.
        /// </summary>
        protected virtual IMvxMessenger Messenger
            => Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<IMvxMessenger>();

        /// <summary>
        /// Used to move view changes onto the UI thread, because ValueChanged runs on a pool
        /// thread.
        /// </summary>
        public MvvmCross.Platform.Core.IMvxMainThreadDispatcher Dispatcher
            => Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>();

        /// <summary>
        /// The subscription is made with a weak reference. Keeping the token in this field is what
        /// keeps it alive while the activity exists.
        /// </summary>
        MvxSubscriptionToken _valueUpdatedToken;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.SettingsView);

            GetReferences();
            SetUpToolbar();
            CreateUi();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Here addFocus is only cleared; nothing is loaded on resume.
            if (addFocus)
            {
                addFocus = false;
            }
        }

        private void GetReferences()
        {
            _toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            _toolbarTitle = FindViewById<TextView>(Resource.Id.toolbar_title);
            _txtPasswordChanged = FindViewById<TextView>(Resource.Id.txtPasswordChanged);
            _txtPinChanged = FindViewById<TextView>(Resource.Id.txtPinChanged);
            _txtLanguageChanged = FindViewById<TextView>(Resource.Id.txtLanguageChanged);
        }


        void CreateUi()
        {
            // Task.Run moves the handler off the calling thread, so a three-second wait never
            // blocks whoever published the message.
            _valueUpdatedToken = this.Messenger.Subscribe<ValueUpdatedMessage>((message) => {

                Task.Run(() =>
                {
                    ValueChanged(message.ValueChange);
                });

            }, MvxReference.Weak);
        }

        /// <summary>
        /// Each of the three branches shows one label, waits 3000 ms and sets it to Invisible,
        /// which keeps its layout space. Other ChangedValue values do nothing. If two Password
        /// messages arrive at 0 s and 2 s, the label hides at 3 s and is hidden again at 5 s.
        /// </summary>
        async void ValueChanged(ChangedValue value)
        {
            if (value == ChangedValue.Password)
            {
                Dispatcher.RequestMainThreadAction(() =>
                {
                    _txtPasswordChanged.Visibility = ViewStates.Visible;
                }, true);

                await Task.Delay(3000);

                Dispatcher.RequestMainThreadAction(() =>
                {
                    _txtPasswordChanged.Visibility = ViewStates.Invisible;
                }, true);
                
            }
            else if (value == ChangedValue.Pin)
            {
                Dispatcher.RequestMainThreadAction(() =>
                {
                    _txtPinChanged.Visibility = ViewStates.Visible;
                }, true);

                await Task.Delay(3000);

                Dispatcher.RequestMainThreadAction(() =>
                {
                    _txtPinChanged.Visibility = ViewStates.Invisible;
                }, true);
            }
            else if (value == ChangedValue.Language)
            {
                Dispatcher.RequestMainThreadAction(() =>
                {
                    _txtLanguageChanged.Visibility = ViewStates.Visible;
                }, true);

                await Task.Delay(3000);

                Dispatcher.RequestMainThreadAction(() =>
                {
                    _txtLanguageChanged.Visibility = ViewStates.Invisible;
                }, true);
            }
        }

        void SetUpToolbar()
        {
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_back_arrow_black);
            _toolbarTitle.Text = ViewModel.TextSource.GetText("msgSettings");
        }

        public override void OnBackPressed()
        {
            // Navigation away is left to the view model. The base back behaviour is not run.
            ViewModel.BackCommand.Execute();
        }

        /// <summary>
        /// The up arrow goes through OnBackPressed, so it behaves exactly like Back.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }
    }
}
