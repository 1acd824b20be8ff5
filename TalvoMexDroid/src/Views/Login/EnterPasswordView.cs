/*
 * Password step of the login. It shows the phone number carried by the view model and copies the
 * password field into ViewModel.Password on every text change. The next arrow runs LoginCommand
 * and the forgot text runs ForgotPasswordCommand. GetRefs finds the views after the layout is set,
 * and the handlers are attached once in OnCreate.
 */
using Android.App;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Widget;
using TalvoMex.Core.ViewModels.Login;
using TalvoMex.Droid.Views.Common;

namespace TalvoMex.Droid.Views.Login
{
    [Activity(Label = "")]
    public class EnterPasswordView : BaseActivity<EnterPasswordViewModel>
    {
        private TextView _txtPhoneNumber;
        private TextInputEditText _txtPassword;
        private ImageView _btnNext;
        private TextView _txtForgot;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.main_enter_password);

            GetRefs();
            // PhoneNumber is set by Init, before the screen is created.
            _txtPhoneNumber.Text = ViewModel.PhoneNumber;
            // Copying on each change keeps Password equal to the field's text whenever
            // LoginCommand runs.
            _txtPassword.TextChanged += (sender, e) => ViewModel.Password = _txtPassword.Text;
            _btnNext.Click += (sender, e) => ViewModel.LoginCommand.Execute(null);
            _txtForgot.Click += (sender, e) => ViewModel.ForgotPasswordCommand.Execute(null);
        }

        private void GetRefs()
        {
            _txtPhoneNumber = (TextView)FindViewById(Resource.Id.main_enter_password_txt_phone_number);
            _txtPassword = (TextInputEditText)FindViewById(Resource.Id.main_enter_password_edt_password);
            _btnNext = (ImageView)FindViewById(Resource.Id.main_enter_password_btn_next);
            _txtForgot = (TextView)FindViewById(Resource.Id.main_enter_password_txt_forgot);
        }
    }
}
