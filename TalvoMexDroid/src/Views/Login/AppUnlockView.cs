/*
 * Unlock screen with a PIN entry. The activity registers itself as the Pinview's listener, so each
 * value it reports is copied into the view model's Pin. The next arrow runs LoginCommand and the
 * forgot text runs ForgotPasswordCommand. GetRefs looks up the views and must run after
 * SetContentView and before any handler is attached.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Com.Goodiebag.Pinview;
using TalvoMex.Core.ViewModels.Login;
using TalvoMex.Droid.Views.Common;

namespace TalvoMex.Droid.Views.Login
{
    [Activity(Label = "")]
    public class AppUnlockView : BaseActivity<AppUnlockViewModel>, Pinview.IPinViewEventListener
    {
        private TextView _txtTitle;
        private Pinview _pinView;
        private ImageView _btnNext;
        private TextView _txtForgot;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.main_app_unlock);

            GetRefs();
            // AccountNoText is set by Init, before the screen is created.
            _txtTitle.Text = ViewModel.AccountNoText;
            _pinView.SetPinViewEventListener(this);
            _btnNext.Click += (sender, e) => ViewModel.LoginCommand.Execute(null);
            _txtForgot.Click += (sender, e) => ViewModel.ForgotPasswordCommand.Execute(null);
        }

        public void OnDataEntered(Pinview pinview, bool fromUser)
        {
            // Pin changes only when the Pinview calls this listener, so LoginCommand works with
            // the last value reported.
            ViewModel.Pin = pinview.Value;
        }

        private void GetRefs()
        {
            _txtTitle = (TextView)FindViewById(Resource.Id.main_app_unlock_title);
            _pinView = (Pinview)FindViewById(Resource.Id.main_app_unlock_pinview);
            _btnNext = (ImageView)FindViewById(Resource.Id.main_app_unlock_btn_next);
            _txtForgot = (TextView)FindViewById(Resource.Id.main_app_unlock_txt_forgot);
        }
    }
}
