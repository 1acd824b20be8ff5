using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.WeakSubscription;
using TalvoMex.Core.ViewModels.RHS;
using TalvoMex.Droid.Views.Common;
using TalvoMex.Droid.Views.Forms;
using TalvoMex.Droid.Views.Forms.Fragments;

namespace TalvoMex.Droid.Views.RHS
{
    /// <summary>
    /// The RHS forms of a category: drafts, new forms and (in RHSSubmittedFormsListFragment) the
    /// submitted forms. The lists are reloaded on every resume, so a draft autosaved on the form
    /// screen shows when the user comes back.
    /// </summary>
    [Activity(Label = "")]
    public class RHSFormsView : BaseActivity<RHSFormsViewModel>
    {
        MvxRecyclerView _rvIncompleteForms;
        TextView _txtSyncStatus, _txtSyncDate;
        MvxNotifyPropertyChangedEventSubscription _token;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.RHSFormsView);

            FindViewById<TextView>(Resource.Id.lbl_incomplete_forms).Text = ViewModel.TextSource.GetText("msgDrafts");
            FindViewById<TextView>(Resource.Id.lbl_new_forms).Text = ViewModel.TextSource.GetText("msgNewForms");
            FindViewById<TextView>(Resource.Id.lbl_submitted_forms).Text = ViewModel.TextSource.GetText("msgSubmittedForms");

            var bindingContext = (IMvxAndroidBindingContext)BindingContext;
            _rvIncompleteForms = SetUpRecyclerView(Resource.Id.recyclerview_incomplete_forms, new RHSIncompleteFormsListAdapter(bindingContext, ViewModel));
            SetUpRecyclerView(Resource.Id.recyclerview_assessments, new MvxRecyclerAdapter(bindingContext)
            {
                ItemTemplateId = Resource.Layout.item_rhs_form,
                ItemClick = ViewModel.SelectedAssessmentCommand
            });
            ShowFragment(new RHSSubmittedFormsListFragment { ViewModel = ViewModel }, Resource.Id.llSubmittedForms);
            // The sync line sits in the submitted forms' fragment.
            _txtSyncStatus = FindViewById<TextView>(Resource.Id.txt_sync_status);
            _txtSyncDate = FindViewById<TextView>(Resource.Id.txt_sync_date);

            _token = ViewModel.WeakSubscribe(ViewModelPropertyChanged);
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel.LoadCommand.Execute(null);
        }

        MvxRecyclerView SetUpRecyclerView(int id, MvxRecyclerAdapter adapter)
        {
            var recyclerView = FindViewById<MvxRecyclerView>(id);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            recyclerView.Adapter = adapter;
            return recyclerView;
        }

        /// <summary>
        /// A deleted draft leaves the same list instance, so the list is redrawn by hand; every load
        /// sets the sync line; a draft waiting for delete confirmation opens the confirmation.
        /// </summary>
        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.IncompleteForms))
                _rvIncompleteForms.Adapter.NotifyDataSetChanged();
            if (e.PropertyName == nameof(ViewModel.UnsentFormsCount))
            {
                _txtSyncStatus.Text = ViewModel.UnsentFormsCount + " not sent";
                _txtSyncDate.Text = "Last sent: " + ViewModel.LastSyncDateText;
            }

            var draft = ViewModel.CurrentIncompleteAssessment;
            if (e.PropertyName != nameof(ViewModel.CurrentIncompleteAssessment) || draft == null)
                return;
            var alert = new AlertDialog.Builder(this);
            alert.SetTitle(draft.FormTitle);
            alert.SetMessage(ViewModel.TextSource.GetText("msgYouWantToDelete"));
            alert.SetPositiveButton(ViewModel.TextSource.GetText("msgDelete"), (s, args) => ViewModel.DeleteIncompleteAssessmentCommand.Execute(draft));
            alert.SetNegativeButton(ViewModel.TextSource.GetText("msgCancel"), (s, args) => { });
            alert.Show();
        }
    }
}
