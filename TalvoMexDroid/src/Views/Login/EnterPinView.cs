/*
 * PIN entry step. The title shows the view model's EnterPinText, and the activity listens to the
 * Pinview and stores each value it reports in ViewModel.Pin. The next arrow runs NextCommand.
 * Views come from GetRefs after the layout is set; unlike the unlock screen, there is no forgot
 * link.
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
    public class EnterPinView : BaseActivity<EnterPinViewModel>, Pinview.IPinViewEventListener
    {
        private TextView _txtTitle;
        private Pinview _pinView;
        private ImageView _btnNext;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.main_enter_pin);

            GetRefs();
            // EnterPinText is set by Init, before the screen is created.
            _txtTitle.Text = ViewModel.EnterPinText;
            _pinView.SetPinViewEventListener(this);
            _btnNext.Click += (sender, e) => ViewModel.NextCommand.Execute(null);
        }

        public void OnDataEntered(Pinview pinview, bool fromUser)
        {
            // Each report overwrites the previous value, so a re-entered PIN replaces the first
            // one.
            ViewModel.Pin = pinview.Value;
        }

        private void GetRefs()
        {
            _txtTitle = (TextView)FindViewById(Resource.Id.main_enter_pin_title);
            _pinView = (Pinview)FindViewById(Resource.Id.main_enter_pin_pinview);
            _btnNext = (ImageView)FindViewById(Resource.Id.main_enter_pin_btn_next);
        }
    }
}
