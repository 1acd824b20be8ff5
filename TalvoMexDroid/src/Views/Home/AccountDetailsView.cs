/*
 * Shows the view model's CurrentUser name, phone number and email. They are read once in OnCreate
 * and set directly rather than bound, so the screen does not follow later changes to CurrentUser.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using TalvoMex.Core.ViewModels.Home;
using TalvoMex.Droid.Views.Common;

namespace TalvoMex.Droid.Views.Home
{
    [Activity(Label = "")]
    public class AccountDetailsView : BaseActivity<AccountDetailsViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.main_account_details);

            var user = ViewModel.CurrentUser;
            FindViewById<TextView>(Resource.Id.main_account_details_txt_name).Text = user.Name;
            FindViewById<TextView>(Resource.Id.main_account_details_txt_phone_number).Text = user.PhoneNo;
            FindViewById<TextView>(Resource.Id.main_account_details_txt_email).Text = user.Email;
        }
    }
}
