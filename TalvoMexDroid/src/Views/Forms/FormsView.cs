using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Widget;
using MvvmCross.Platform.WeakSubscription;
using TalvoMex.Core.ViewModels.Forms;
using TalvoMex.Droid.Views.Common;
using TalvoMex.Droid.Views.Forms.Fragments;

namespace TalvoMex.Droid.Views.Forms
{
    /// <summary>
    /// The forms of a category: new forms and drafts above, submitted forms below, with a search
    /// by name over both.
    /// </summary>
    [Activity(Label = "")]
    public class FormsView : BaseActivity<FormsViewModel>
    {
        private EditText _edtSearch;
        private TextView _txtSyncStatus, _txtSyncDate;

        MvxNotifyPropertyChangedEventSubscription _token;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.FormsView);
            ShowFragment(new FormsListFragment { ViewModel = ViewModel }, Resource.Id.forms_fl_forms);
            ShowFragment(new SubmittedFormsListFragment { ViewModel = ViewModel }, Resource.Id.forms_fl_submitted);

            _edtSearch = FindViewById<EditText>(Resource.Id.forms_edt_search);
            // The sync line sits in the submitted forms' fragment.
            _txtSyncStatus = FindViewById<TextView>(Resource.Id.txt_sync_status);
            _txtSyncDate = FindViewById<TextView>(Resource.Id.txt_sync_date);
            _edtSearch.TextChanged += (sender, e) => ViewModel.UpdateSource(_edtSearch.Text);
            _token = ViewModel.WeakSubscribe(ViewModelPropertyChanged);
            ViewModel.LoadCommand.Execute(null);
        }

        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every load sets the unsent count, also after an upload.
            if (e.PropertyName == nameof(ViewModel.UnsentFormsCount))
            {
                _txtSyncStatus.Text = ViewModel.UnsentFormsCount + " not sent";
                _txtSyncDate.Text = "Last sent: " + ViewModel.LastSyncDateText;
            }
        }
    }
}
