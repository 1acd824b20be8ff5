/*
 * Lists RHSFormsViewModel's submitted assessments and asks for confirmation before deleting one.
 * OnCreateView keeps the container, inflates and finds the views, and sets up the list and its
 * adapter. It then subscribes weakly and replays SubmittedAssessments, so either the list or the
 * no-forms panel shows at once. The handler reacts to two properties. SubmittedAssessments toggles
 * the list section and rebinds the rows. A non-null CurrentAssessment opens a delete dialog whose
 * Delete button runs DeleteSubmittedAssessmentCommand.
 */
using System;
using System.ComponentModel;
using TalvoMex.Core.ViewModels.Forms;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TalvoMex.Droid.Utilities;
using TalvoMex.Droid.Views.Common;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.WeakSubscription;
using Android.App;
using Android.Graphics;
using TalvoMex.Core.ViewModels.RHS;
using TalvoMex.Droid.Views.RHS;

namespace TalvoMex.Droid.Views.Forms.Fragments
{
    public class RHSSubmittedFormsListFragment : BaseFragment
    {
        public RHSSubmittedFormsListFragment()
        {
        }

        /// <summary>
        /// Cast on every access. A view model of another type makes this throw
        /// InvalidCastException.
        /// </summary>
        public RHSFormsViewModel VM
        {
            get
            {
                return (RHSFormsViewModel)ViewModel;
            }
        }
        TextView _txtNoForms, _txtSyncStatus, _txtSyncDate;
        LinearLayout _llNoForms;
        LinearLayout _llNewForms;
        MvxRecyclerView _rvSubmittedAssessments;
        /// <summary>
        /// Kept so the delete dialog's layout can be inflated against this parent's layout
        /// parameters without attaching it.
        /// </summary>
        ViewGroup _container;

        /// <summary>
        /// This reference keeps the weak subscription alive. Without it the subscription could be
        /// collected and events would stop arriving.
        /// </summary>
        MvxNotifyPropertyChangedEventSubscription _token;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                _container = container;
                base.OnCreateView(inflater, container, savedInstanceState);
                var view = this.BindingInflate(Resource.Layout.fragment_submitted_forms_list_rhs, container, false);
                _rvSubmittedAssessments = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerview_submitted_assessments);
                _txtNoForms = view.FindViewById<TextView>(Resource.Id.lbl_noform);
                _txtSyncStatus = view.FindViewById<TextView>(Resource.Id.txt_sync_status);
                _txtSyncDate = view.FindViewById<TextView>(Resource.Id.txt_sync_date);

                _llNoForms = view.FindViewById<LinearLayout>(Resource.Id.ll_no_forms);
                _llNewForms = view.FindViewById<LinearLayout>(Resource.Id.ll_new_forms);
                Helper.SetCustomRegularFont(_txtNoForms, 6);

                SetUpRecyclerView(view);

                // Subscribed after SetUpRecyclerView, because the handler casts the list's
                // adapter.
                _token = VM.WeakSubscribe(ViewModelPropertyChanged);
                // The list the view model already holds is shown at once, since no change may follow.
                ViewModelPropertyChanged(VM, new PropertyChangedEventArgs(nameof(VM.SubmittedAssessments)));
                return view;
            }
            catch (Exception ex)
            {
                // Logs the exception, then rethrows it with a bare throw, which keeps the stack
                // trace for the caller.
                Console.WriteLine(ex);
                throw;
            }
        }
        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(VM.SubmittedAssessments))
            {
                // Example: null or a Count of 0 hides the list section and shows the no-forms
                // panel. A list of three shows the section and asks the adapter to rebind every
                // row.
                if (VM.SubmittedAssessments == null || VM.SubmittedAssessments.Count == 0)
                {
                    _llNewForms.Visibility = ViewStates.Gone;
                    _llNoForms.Visibility = ViewStates.Visible;
                }
                else
                {
                    _llNewForms.Visibility = ViewStates.Visible;
                    _llNoForms.Visibility = ViewStates.Gone;
                    ((MvxRecyclerAdapter)_rvSubmittedAssessments.Adapter).NotifyDataSetChanged();
                }
            }

            // Each raise with a non-null assessment builds and shows a new dialog. Null, as when
            // the selection is cleared, shows nothing.
            if (e.PropertyName == nameof(VM.CurrentAssessment))
            {
                if (VM.CurrentAssessment == null)
                    return;
                // The dialog title is the form's own title. The other texts come from the view
                // model's TextSource under the keys passed below.
                var builder = new AlertDialog.Builder(Activity);
                var dialogView = LayoutInflater.From(Activity).Inflate(Resource.Layout.alert_dialog_delete_form, _container, false);
                var txtAlertMessage = dialogView.FindViewById<TextView>(Resource.Id.txt_alert_message);
                var txtSubHeading = dialogView.FindViewById<TextView>(Resource.Id.txt_sub_heading);
                var txtMessage = dialogView.FindViewById<TextView>(Resource.Id.txt_message);
                var btnDelete = dialogView.FindViewById<Button>(Resource.Id.btn_delete);
                var btnCancel = dialogView.FindViewById<Button>(Resource.Id.btn_cancel);

                txtAlertMessage.Text = VM.CurrentAssessment.FormTitle;
                txtAlertMessage.Typeface = Helper.GetCustomBoldFont();

                txtSubHeading.Text = VM.TextSource.GetText("msgDeleteForm");
                txtSubHeading.Typeface = Helper.GetCustomRegularFont();

                txtMessage.Text = VM.TextSource.GetText("msgYouWantToDelete");
                txtMessage.Typeface = Helper.GetCustomRegularFont();

                btnDelete.Typeface = Helper.GetCustomRegularFont();
                // ORs the underline into the existing paint flags, so the flags already set are
                // kept.
                btnDelete.PaintFlags = btnDelete.PaintFlags | PaintFlags.UnderlineText;
                btnDelete.Text = VM.TextSource.GetText("msgDelete");

                btnCancel.Typeface = Helper.GetCustomRegularFont();
                btnCancel.Text = VM.TextSource.GetText("msgCancel");

                builder.SetView(dialogView);

                var alertDialog = builder.Create();


                // CurrentAssessment is read when Delete is tapped, not when the dialog opened, so
                // the command gets whatever the view model holds at that moment.
                btnDelete.Click += (se, ev) =>
                {
                    VM.DeleteSubmittedAssessmentCommand.Execute(VM.CurrentAssessment);
                    alertDialog.Dismiss();
                };

                btnCancel.Click += (se, ev) =>
                {
                    alertDialog.Dismiss();
                };

                alertDialog.Show();
            }
        }

        /// <summary>
        /// Unlike the other form lists, this one adds no divider and leaves nested scrolling at its
        /// default.
        /// </summary>
        private void SetUpRecyclerView(View view)
        {
            var manager = new LinearLayoutManager(Activity);
            manager.Orientation = LinearLayoutManager.Vertical;
            _rvSubmittedAssessments.SetLayoutManager(manager);
            _rvSubmittedAssessments.SetItemAnimator(new DefaultItemAnimator());
            var adapter = new RHSSubmittedFormsListAdapter(BindingContext, VM);
            _rvSubmittedAssessments.Adapter = adapter;
        }

    }
}
