/*
 * Lets a user choose a new PIN after re-entering their current password. Typing in the password
 * field shows the Next arrow. Pressing the arrow compares the hash of the view model's Password
 * with the current user's stored hash, then reveals or hides the new-PIN section. The activity
 * listens to the Pinview itself, so finishing PIN entry copies the value into the view model and
 * runs DoneCommand at once, with no separate confirm button.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Widget;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Droid.Views.Common;
using Com.Goodiebag.Pinview;

namespace TalvoMex.Droid.Views.Home
{
    [Android.App.Activity(Label = "")]
    public class ChangePinView : BaseActivity<Core.ViewModels.Home.ChangePinViewModel>, Pinview.IPinViewEventListener
    {
        /// <summary>
        /// Pinview calls this once the PIN is entered: the value is copied into the view model, whose
        /// DoneCommand saves it.
        /// </summary>
        public void OnDataEntered(Pinview pinview, bool fromUser)
        {
            ViewModel.Pin = pinview.Value;
            // The fromUser flag is not checked; every call runs DoneCommand.
            ViewModel.DoneCommand.Execute(null);
        }

        /// <summary>
        /// Clears the isFirstResume flag each time the screen resumes.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (isFirstResume)
            {
                isFirstResume = false;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ChangePinView);

            GetReferences();
            // The listener is registered only after GetReferences has found _pinView; registering
            // earlier would use a null field.
            _pinView.SetPinViewEventListener(this);
            SetupToolbar();
            CreateUi();

        }

        private Android.Support.V7.Widget.Toolbar _toolbar;
        private TextView _toolbarTitle, _txtVerifyYourSelf, _txtForgotPassword, _txtInCorrectPassword, _txtUserId;
        /// <summary>
        /// With no access modifier, these two fields are private like the others.
        /// </summary>
        LinearLayout _llEnterNewPin, _llVerified;
        private ImageView _ivNext;
        private Pinview _pinView;
        private Android.Support.Design.Widget.TextInputLayout _txtPasswordToggle;

        private void GetReferences()
        {

            _toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            _toolbarTitle = FindViewById<TextView>(Resource.Id.toolbar_title);
            _pinView = FindViewById<Pinview>(Resource.Id.pinView);
            // This screen's Next arrow uses the ivNext1 id, not the ivNext id used on the password
            // screen.
            _ivNext = FindViewById<ImageView>(Resource.Id.ivNext1);

            _txtVerifyYourSelf = FindViewById<TextView>(Resource.Id.txtVerifyYourSelf);
            _txtForgotPassword = FindViewById<TextView>(Resource.Id.txtForgotPassword);
            _txtUserId = FindViewById<TextView>(Resource.Id.txtUserId);
            _txtInCorrectPassword = FindViewById<TextView>(Resource.Id.txtInCorrectPassword);
            _llVerified = FindViewById<LinearLayout>(Resource.Id.llVerified);
            _llEnterNewPin = FindViewById<LinearLayout>(Resource.Id.llEnterNewPin);
            _txtPasswordToggle = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.txtPasswordToggle);
        }

        private void SetupToolbar()
        {
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back);
            // The title comes from the view model's text source under the key "msgChangePin".
            _toolbarTitle.Text = ViewModel.TextSource.GetText("msgChangePin");
        }

        private void CreateUi()
        {

            // This only disables at start-up. If the field already holds text, the arrow and
            // toggle keep their layout state until the first edit.
            if (string.IsNullOrEmpty(_txtUserId.Text))
            {
                _ivNext.Visibility = Android.Views.ViewStates.Invisible;
                _txtPasswordToggle.PasswordVisibilityToggleEnabled = false;

            }

            _txtUserId.TextChanged += (object sender, TextChangedEventArgs e) =>
            {
                if (!string.IsNullOrEmpty(e.Text.ToString()))
                {
                    _ivNext.Visibility = Android.Views.ViewStates.Visible;
                    _txtPasswordToggle.PasswordVisibilityToggleEnabled = true;
                }
                else
                {
                    _ivNext.Visibility = Android.Views.ViewStates.Invisible;
                    _txtPasswordToggle.PasswordVisibilityToggleEnabled = false;
                }
            };

            _ivNext.Click += (sender, e) =>
            {
                // The hash is uppercased and compared exactly, so the stored PasswordHash must be
                // uppercase to match. _llEnterNewPin is changed only in this handler, so before
                // the first press it keeps the visibility set in the layout.
                if (ViewModel.CryptoProvider.ComputeHash(ViewModel.Password).ToUpper() == ViewModel.CurrentUser.PasswordHash)
                {
                    _llVerified.Visibility = Android.Views.ViewStates.Visible;
                    _txtVerifyYourSelf.Visibility = Android.Views.ViewStates.Gone;
                    _txtForgotPassword.Visibility = Android.Views.ViewStates.Gone;
                    _llEnterNewPin.Visibility = Android.Views.ViewStates.Visible;
                    _txtInCorrectPassword.Visibility = Android.Views.ViewStates.Gone;
                }
                else
                {
                    // A failed check hides the new-PIN section again, even if an earlier attempt
                    // had opened it.
                    _llVerified.Visibility = Android.Views.ViewStates.Gone;
                    _txtVerifyYourSelf.Visibility = Android.Views.ViewStates.Visible;
                    _txtForgotPassword.Visibility = Android.Views.ViewStates.Visible; ;
                    _llEnterNewPin.Visibility = Android.Views.ViewStates.Gone;
                    _txtInCorrectPassword.Visibility = Android.Views.ViewStates.Visible;
                }
            };
        }

        public override void OnBackPressed()
        {
            // The base back handling is skipped, so BackCommand alone decides navigation. The
            // toolbar Up arrow is routed here as well.
            ViewModel.BackCommand.Execute();
        }

        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }
    }
}
