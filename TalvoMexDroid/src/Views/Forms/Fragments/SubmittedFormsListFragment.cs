/*
 * Shows the forms view model's submitted assessments in one vertical list with dividers, or a
 * no-forms panel when there are none. OnCreateView inflates the bound layout, finds the views,
 * sets the no-forms font and creates the list's adapter. It then subscribes weakly to the view
 * model and replays SubmittedAssessments. The handler reacts to that one property only. Unlike the
 * RHS list, it offers no delete dialog.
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

namespace TalvoMex.Droid.Views.Forms.Fragments
{
    public class SubmittedFormsListFragment : BaseFragment
    {
        public SubmittedFormsListFragment()
        {
        }

        /// <summary>
        /// Cast on every access. A view model of another type makes this throw
        /// InvalidCastException.
        /// </summary>
        public FormsViewModel VM
        {
            get
            {
                return (FormsViewModel)ViewModel;
            }
        }
        TextView _txtNoForms, _txtSyncStatus, _txtSyncDate;
        LinearLayout _llNoForms;
        LinearLayout _llNewForms;
        MvxRecyclerView _rvSubmittedAssessments;

        MvxNotifyPropertyChangedEventSubscription _token;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // The base result is ignored. The returned view comes from BindingInflate, with
                // bindings attached to this fragment's binding context.
                base.OnCreateView(inflater, container, savedInstanceState);
                var view = this.BindingInflate(Resource.Layout.fragment_submitted_forms_list, container, false);
                _rvSubmittedAssessments = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerview_submitted_assessments);
                _txtNoForms = view.FindViewById<TextView>(Resource.Id.lbl_noform);
                _txtSyncStatus = view.FindViewById<TextView>(Resource.Id.txt_sync_status);
                _txtSyncDate = view.FindViewById<TextView>(Resource.Id.txt_sync_date);

                _llNoForms = view.FindViewById<LinearLayout>(Resource.Id.ll_no_forms);
                _llNewForms = view.FindViewById<LinearLayout>(Resource.Id.ll_new_forms);
                Helper.SetCustomRegularFont(_txtNoForms, 6);

                SetUpRecyclerView(view);

                // Keep the token in the field so the weak subscription stays alive. It is
                // subscribed after the adapter is set, because the handler casts it. The list the
                // view model already holds is shown at once, since no change may follow.
                _token = VM.WeakSubscribe(ViewModelPropertyChanged);
                ViewModelPropertyChanged(VM, new PropertyChangedEventArgs(nameof(VM.SubmittedAssessments)));
                return view;
            }
            catch (Exception ex)
            {
                // Logs the exception, then rethrows it with a bare throw, keeping the original
                // stack trace.
                Console.WriteLine(ex);
                throw;
            }
        }
        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(VM.SubmittedAssessments))
            {
                // Example: null or a Count of 0 hides the list section and shows the no-forms
                // panel. Two items show the section and make the adapter rebind all rows.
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
        }

        /// <summary>
        /// The layout manager and the divider share one orientation, so the dividers run between
        /// vertically stacked rows.
        /// </summary>
        private void SetUpRecyclerView(View view)
        {
            var manager = new LinearLayoutManager(Activity);
            manager.Orientation = LinearLayoutManager.Vertical;
            _rvSubmittedAssessments.SetLayoutManager(manager);

            var dividerItemDecoration = new DividerItemDecoration(_rvSubmittedAssessments.Context, manager.Orientation);
            _rvSubmittedAssessments.AddItemDecoration(dividerItemDecoration);
            _rvSubmittedAssessments.SetItemAnimator(new DefaultItemAnimator());
            // The adapter receives the view model as well as the binding context.
            var adapter = new SubmittedFormsListAdapter(BindingContext, VM);
            _rvSubmittedAssessments.Adapter = adapter;
        }

    }
}
