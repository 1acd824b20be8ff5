/*
 * Shows the forms view model's new and incomplete forms in two vertical recycler lists, with a
 * no-forms panel when there are no new forms. OnCreateView inflates the bound layout, finds the
 * views, sets fonts, and gives each list its own layout manager, divider and adapter. It then
 * subscribes weakly to the view model and replays both list properties. ViewModelPropertyChanged
 * is where section visibility changes: each list property toggles its own section and makes its
 * adapter rebind. The handler needs the views and adapters, so it can only run after OnCreateView
 * has filled them.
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
    public class FormsListFragment : BaseFragment
    {
        public FormsListFragment()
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
        /// <summary>
        /// These stay null until OnCreateView fills them, and the property handler dereferences
        /// them.
        /// </summary>
        MvxRecyclerView _rvAssessments;
        MvxRecyclerView _rvIncompleteForms;
        TextView _lblNewForms;
        TextView _txtNoForms;
        TextView _lblIncompleteForms;
        LinearLayout _llNoForms;
        LinearLayout _llNewForms;
        LinearLayout _llIncompleteForms;
        LinearLayout _llForms;

        MvxNotifyPropertyChangedEventSubscription _token;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // The base result is ignored. The returned view is the one from BindingInflate,
                // which attaches the layout's bindings to this fragment's binding context.
                base.OnCreateView(inflater, container, savedInstanceState);
                var view = this.BindingInflate(Resource.Layout.fragment_forms_list, container, false);
                _rvAssessments = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerview_assessments);
                _rvIncompleteForms = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerview_incomplete_forms);
                _lblNewForms = view.FindViewById<TextView>(Resource.Id.lbl_new_forms);
                _lblIncompleteForms = view.FindViewById<TextView>(Resource.Id.lbl_incomplete_forms);
                _txtNoForms = view.FindViewById<TextView>(Resource.Id.lbl_noform);

                _llNoForms = view.FindViewById<LinearLayout>(Resource.Id.ll_no_forms);
                _llNewForms = view.FindViewById<LinearLayout>(Resource.Id.ll_new_forms);
                _llIncompleteForms = view.FindViewById<LinearLayout>(Resource.Id.ll_incomplete_forms);
                _llForms = view.FindViewById<LinearLayout>(Resource.Id.ll_forms);

                Helper.SetCustomBoldFont(_lblNewForms, 6);
                Helper.SetCustomBoldFont(_lblIncompleteForms, 6);
                Helper.SetCustomRegularFont(_txtNoForms, 6);
                SetUpRecyclerView(view);

                // The subscription token must stay in a field, or the weak subscription can be
                // collected and updates stop. It is made after SetUpRecyclerView, so both adapters
                // exist when the handler casts them. The lists the view model already holds are
                // shown at once, since no change may follow.
                _token = VM.WeakSubscribe(ViewModelPropertyChanged);
                ViewModelPropertyChanged(VM, new PropertyChangedEventArgs(nameof(VM.Assessments)));
                ViewModelPropertyChanged(VM, new PropertyChangedEventArgs(nameof(VM.IncompleteForms)));
                return view;
            }
            catch (Exception ex)
            {
                // Logs the exception, then rethrows it with a bare throw, which keeps the original
                // stack trace for the caller.
                Console.WriteLine(ex);
                throw;
            }
        }
        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null or empty list hides the new-forms section and shows the no-forms panel. State
            // changes when this property is raised, and once when the view is created.
            if (e.PropertyName == nameof(VM.Assessments))
            {
                if (VM.Assessments == null || VM.Assessments.Count == 0)
                {
                    _llNewForms.Visibility = ViewStates.Gone;
                    _llNoForms.Visibility = ViewStates.Visible;
                }
                else
                {
                    _llNewForms.Visibility = ViewStates.Visible;
                    _llNoForms.Visibility = ViewStates.Gone;
                    ((MvxRecyclerAdapter)_rvAssessments.Adapter).NotifyDataSetChanged();
                }
            }

            // The incomplete list has no empty panel of its own. When it is null or empty, only
            // its section is hidden, and the no-forms panel is left as the Assessments branch set
            // it.
            if (e.PropertyName == nameof(VM.IncompleteForms))
            {
                if (VM.IncompleteForms == null || VM.IncompleteForms.Count == 0)
                {
                    _llIncompleteForms.Visibility = ViewStates.Gone;
                }
                else
                {
                    _llIncompleteForms.Visibility = ViewStates.Visible;
                    ((MvxRecyclerAdapter)_rvIncompleteForms.Adapter).NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Each list gets its own LinearLayoutManager, because one layout manager can be attached
        /// to only one RecyclerView.
        /// </summary>
        private void SetUpRecyclerView(View view)
        {
            var manager = new LinearLayoutManager(Activity);
            manager.Orientation = LinearLayoutManager.Vertical;
            _rvAssessments.NestedScrollingEnabled = false;
            _rvAssessments.SetLayoutManager(manager);

            var dividerItemDecoration = new DividerItemDecoration(_rvAssessments.Context, manager.Orientation);
            _rvAssessments.AddItemDecoration(dividerItemDecoration);
            _rvAssessments.SetItemAnimator(new DefaultItemAnimator());
            // The new-forms adapter takes only the binding context. The incomplete-forms adapter
            // also takes the view model.
            var adapter = new FormsListAdapter(BindingContext);
            _rvAssessments.Adapter = adapter;

            var manager2 = new LinearLayoutManager(Activity);
            manager2.Orientation = LinearLayoutManager.Vertical;
            _rvIncompleteForms.NestedScrollingEnabled = false;
            _rvIncompleteForms.SetLayoutManager(manager2);

            // Both dividers are vertical. This one reads manager's orientation, which holds the
            // same value as manager2's.
            var dividerItemDecoration2 = new DividerItemDecoration(_rvIncompleteForms.Context, manager.Orientation);
            _rvIncompleteForms.AddItemDecoration(dividerItemDecoration2);
            _rvIncompleteForms.SetItemAnimator(new DefaultItemAnimator());
            var adapter2 = new IncompleteFormsListAdapter(BindingContext, VM);
            _rvIncompleteForms.Adapter = adapter2;
        }

    }
}
