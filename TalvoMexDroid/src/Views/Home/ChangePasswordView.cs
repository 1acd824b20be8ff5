/*
 * Lets a user set a new password, first checking the current one unless they arrived from the
 * forgot-password flow. The Next arrow hashes the view model's Password and compares it with the
 * current user's stored hash. A match reveals the new-password section; a miss shows an error and
 * the forgot-password link. The Done button runs DoneCommand only when the new password and its
 * confirmation are equal. Password-visibility toggles and the Next arrow are enabled only while
 * their field has text, and back navigation goes to BackCommand.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Widget;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Droid.Views.Common;

namespace TalvoMex.Droid.Views.Home
{
    [Activity(Label = "")]
    public class ChangePasswordView : BaseActivity<Core.ViewModels.Home.ChangePasswordViewModel>
    {
        /// <summary>
        /// Clears the isFirstResume flag each time the screen returns to the foreground.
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
            // The layout must be inflated before GetReferences looks up views, and GetReferences
            // must run before SetupToolbar and CreateUi, which use those fields.
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ChangePasswordView);

            GetReferences();
            SetupToolbar();
            CreateUi();
        }


        private Android.Support.V7.Widget.Toolbar _toolbar;
        private TextView _toolbarTitle, _txtVerifyYourSelf, _txtForgotPassword, _txtInCorrectPassword, _txtUserId, _txtNewPassword, _txtReEnterNewPassword, _txtPasswordMistmatch;
        private LinearLayout _llVerified, _llEnterNewPassword, _llVerifySelf, _llOtpVerified;
        private ImageView _ivNext;
        private Android.Support.Design.Widget.TextInputLayout _txtPasswordToggle, _txtReEnterNewPasswordToggle, _txtNewPasswordToggle;
        private Button _btnDone;

        private void GetReferences()
        {
            _toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            _toolbarTitle = FindViewById<TextView>(Resource.Id.toolbar_title);
            _ivNext = FindViewById<ImageView>(Resource.Id.ivNext);
            _txtVerifyYourSelf = FindViewById<TextView>(Resource.Id.txtVerifyYourSelf);
            _txtForgotPassword = FindViewById<TextView>(Resource.Id.txtForgotPassword);
            _txtUserId = FindViewById<TextView>(Resource.Id.txtUserId);
            _llVerified = FindViewById<LinearLayout>(Resource.Id.llVerified);
            _llOtpVerified = FindViewById<LinearLayout>(Resource.Id.llOtpVerified);
            _llVerifySelf = FindViewById<LinearLayout>(Resource.Id.llVerifySelf);
            _llEnterNewPassword = FindViewById<LinearLayout>(Resource.Id.llEnterNewPassword);
            _txtInCorrectPassword = FindViewById<TextView>(Resource.Id.txtInCorrectPassword);
            _txtPasswordToggle = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.txtPasswordToggle);
            _txtNewPasswordToggle = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.txtNewPasswordToggle);
            _txtReEnterNewPasswordToggle = FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.txtReEnterNewPasswordToggle);
            _txtNewPassword = FindViewById<TextView>(Resource.Id.txtNewPassword);
            _txtReEnterNewPassword = FindViewById<TextView>(Resource.Id.txtReEnterNewPassword);
            _txtPasswordMistmatch = FindViewById<TextView>(Resource.Id.txtPasswordMistmatch);
            _btnDone = FindViewById<Button>(Resource.Id.btnDone);
        }

        private void CreateUi()
        {
            // The start-up check only ever disables the toggle. If the field already has text, the
            // toggle keeps whatever state the layout gave it until the first text change.
            if (string.IsNullOrEmpty(_txtNewPassword.Text))
            {
                _txtNewPasswordToggle.PasswordVisibilityToggleEnabled = false;
            }

            // Checked again on every edit, so clearing the field hides the show-password icon and
            // typing brings it back.
            _txtNewPassword.TextChanged += (object sender, TextChangedEventArgs e) =>
            {
                if (!string.IsNullOrEmpty(e.Text.ToString()))
                {
                    _txtNewPasswordToggle.PasswordVisibilityToggleEnabled = true;
                }
                else
                {
                    _txtNewPasswordToggle.PasswordVisibilityToggleEnabled = false;
                }
            };

            if (string.IsNullOrEmpty(_txtReEnterNewPassword.Text))
            {
                _txtReEnterNewPasswordToggle.PasswordVisibilityToggleEnabled = false;
            }

            _txtReEnterNewPassword.TextChanged += (object sender, TextChangedEventArgs e) =>
            {
                if (!string.IsNullOrEmpty(e.Text.ToString()))
                {
                    _txtReEnterNewPasswordToggle.PasswordVisibilityToggleEnabled = true;
                }
                else
                {
                    _txtReEnterNewPasswordToggle.PasswordVisibilityToggleEnabled = false;
                }
            };

            // Text in this field controls both the Next arrow and the current-password toggle.
            // Invisible rather than Gone keeps the arrow's space in the layout, so nothing shifts
            // when it appears.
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
                // The computed hash is uppercased and then compared exactly and case-sensitively,
                // so the stored PasswordHash must be uppercase too. For example, a hash computed
                // as "a1b2" becomes "A1B2" and matches only a stored "A1B2". The check reads
                // ViewModel.Password, not the text view, so it uses whatever value the view model
                // holds at the moment of the tap.
                if (ViewModel.CryptoProvider.ComputeHash(ViewModel.Password).ToUpper() == ViewModel.CurrentUser.PasswordHash)
                {
                    _llVerified.Visibility = Android.Views.ViewStates.Visible;
                    _txtVerifyYourSelf.Visibility = Android.Views.ViewStates.Gone;
                    _txtForgotPassword.Visibility = Android.Views.ViewStates.Gone;
                    _llEnterNewPassword.Visibility = Android.Views.ViewStates.Visible;
                    _txtInCorrectPassword.Visibility = Android.Views.ViewStates.Gone;
                }
                else
                {
                    // A wrong password hides the new-password section again, so a user who passed
                    // once and then retypes a wrong value loses access to it.
                    _llVerified.Visibility = Android.Views.ViewStates.Gone;
                    _txtVerifyYourSelf.Visibility = Android.Views.ViewStates.Visible;
                    _txtForgotPassword.Visibility = Android.Views.ViewStates.Visible; ;
                    _llEnterNewPassword.Visibility = Android.Views.ViewStates.Gone;
                    _txtInCorrectPassword.Visibility = Android.Views.ViewStates.Visible;
                }
            };

            // Arriving from forgot-password skips the current-password step. The OTP banner and
            // the new-password section show at once, and the verification parts are hidden.
            if (ViewModel.ComingFrom == ComingFrom.ForgotPassword)
            {
                _llOtpVerified.Visibility = Android.Views.ViewStates.Visible;
                _llEnterNewPassword.Visibility = Android.Views.ViewStates.Visible;
                _llVerifySelf.Visibility = Android.Views.ViewStates.Gone;
                _txtVerifyYourSelf.Visibility = Android.Views.ViewStates.Gone;
                _llVerified.Visibility = Android.Views.ViewStates.Gone;

            }
            else
            {
                // This branch does not touch _llVerified, so its starting visibility comes from
                // the layout until the Next arrow is pressed.
                _llOtpVerified.Visibility = Android.Views.ViewStates.Gone;
                _llEnterNewPassword.Visibility = Android.Views.ViewStates.Gone;
                _llVerifySelf.Visibility = Android.Views.ViewStates.Visible;
                _txtVerifyYourSelf.Visibility = Android.Views.ViewStates.Visible;
            }


            _btnDone.Click += (sender, e) =>
            {
                // This is plain string equality: ordinal and case-sensitive, and two null values
                // count as equal. DoneCommand runs only on a match; otherwise the mismatch message
                // is shown and DoneCommand is not called.
                if (ViewModel.NewPassword == ViewModel.ConfirmNewPassword)
                {
                    _txtPasswordMistmatch.Visibility = Android.Views.ViewStates.Gone;
                    ViewModel.DoneCommand.Execute();
                }
                else
                {
                    _txtPasswordMistmatch.Visibility = Android.Views.ViewStates.Visible;
                }
            };

        }

        private void SetupToolbar()
        {
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back);
            _toolbarTitle.Text = ViewModel.TextSource.GetText("msgChangePassword");
        }

        public override void OnBackPressed()
        {
            // The base back handling is not called, so leaving the screen is up to BackCommand.
            // The toolbar Up arrow below is routed here too.
            ViewModel.BackCommand.Execute();
        }

        public override bool OnSupportNavigateUp()
        {
            OnBackPressed();
            return true;
        }
    }
}
