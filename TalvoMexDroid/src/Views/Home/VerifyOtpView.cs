/*
 * Screen for entering a one-time code in a Pinview, with a resend link. OnCreate loads the layout,
 * finds the views, sets up the toolbar and resend click, and registers this activity as the
 * Pinview listener, so a finished entry reaches OnDataEntered. OnResume runs LoadCommand once
 * while addFocus is set. Back and up both run BackCommand.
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
using FFImageLoading;
using FFImageLoading.Views;
using Com.Goodiebag.Pinview;

namespace TalvoMex.Droid.Views.Home
{
    [Activity(Label = "")]
    public class VerifyOtpView : BaseActivity<VerifyOtpViewModel>, Pinview.IPinViewEventListener
    {

        private Android.Support.V7.Widget.Toolbar _toolbar;
        private TextView _toolbarTitle;

        private TextView _txtResend;
        private TextView _txtOtpResent;
        private Pinview _pinView;

        protected override void OnResume()
        {
            base.OnResume();
            // addFocus is cleared before LoadCommand runs, so a second resume does not repeat the
            // load.
            if (addFocus)
            {
                addFocus = false;
                ViewModel.LoadCommand.Execute();
            }

        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.VerifyOtpView);

            GetReferences();
            SetupToolbar();
            CreateUi();
            // Must come after GetReferences, since _pinView is assigned there.
            _pinView.SetPinViewEventListener(this);
        }

        void CreateUi()
        {
            _txtResend.Click += _txtResend_Click;
        }

        /// <summary>
        /// Only makes the resent notice visible; no view model command is run from this handler.
        /// </summary>
        private void _txtResend_Click(object sender, EventArgs e)
        {
            _txtOtpResent.Visibility = Android.Views.ViewStates.Visible;
        }

        private void GetReferences()
        {
            _toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            _toolbarTitle = FindViewById<TextView>(Resource.Id.toolbar_title);
            _txtOtpResent = FindViewById<TextView>(Resource.Id.txtOtpResent);
            _txtResend = FindViewById<TextView>(Resource.Id.txtResend);
            _pinView = FindViewById<Pinview>(Resource.Id.pinview);
        }

        void SetupToolbar()
        {
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_back_arrow_black);
            // The toolbar title text comes from the view model's TextSource under the
            // msgResetPassword key.
            _toolbarTitle.Text = ViewModel.TextSource.GetText("msgResetPassword");
        }

        public override void OnBackPressed()
        {
            // As on the other screens, the base back behaviour is skipped and the view model
            // decides where to go.
            ViewModel.BackCommand.Execute();
        }

        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }

        /// <summary>
        /// Pinview calls this once the entry is complete. The full value goes to DoneCommand and
        /// fromUser is ignored.
        /// </summary>
        public void OnDataEntered(Pinview pinview, bool fromUser)
        {
            ViewModel.DoneCommand.Execute(pinview.Value);
        }
    }
}
