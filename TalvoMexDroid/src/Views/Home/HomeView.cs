/*
 * Home screen that lists categories in a vertical recycler and greets the current user. OnCreate
 * loads the layout, finds the views, sets up the toolbar and list, and then subscribes to view
 * model property changes. From then on, each change of Categories switches between the list and an
 * empty-state panel and refreshes the adapter. OnResume runs the view model's LoadCommand whenever
 * the inherited addFocus flag is set, then clears it. Back asks for confirmation and sends the
 * task to the background rather than closing the activity.
 */
using Android.Widget;
using TalvoMex.Droid.Views.Common;
using Android.Support.V7.Widget;
using TalvoMex.Core.ViewModels.Home;
using Android.OS;
using Android.Graphics;
using Android.App;
using Android.Support.V7.App;
using Android.Views;
using System.ComponentModel;
using MvvmCross.Platform.WeakSubscription;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Droid.Utilities;
using TalvoMex.Droid.Views.Forms;

namespace TalvoMex.Droid.Views.Home
{
    [Activity(Label = "")]
    public class HomeView : BaseActivity<HomeViewModel>
    {
        private Android.Support.V7.Widget.Toolbar _toolbar;
        private TextView _toolbarTitle;

        private TextView _txtUserName;
        private TextView _txtSyncStatus;
        private TextView _txtSyncDate;

        private MvxRecyclerView _rvCategories;
        private LinearLayout _llMain;
        private LinearLayout _llNoForms;

        /// <summary>
        /// Holds the weak property-changed subscription made in CreateUi. Keeping the token in a
        /// field keeps the subscription reachable for as long as the activity lives.
        /// </summary>
        MvxNotifyPropertyChangedEventSubscription _token;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.HomeView);

            GetReferences();
            SetUpToolbar();
            SetUpRecyclerView();
            // CreateUi must run after GetReferences, because it writes to _txtUserName.
            CreateUi();
        }

        void CreateUi()
        {
            _txtUserName.Typeface = Helper.GetCustomBoldFont();
            // After this point every Categories change raised by the view model reaches
            // ViewModelPropertyChanged.
            _token = ViewModel.WeakSubscribe(ViewModelPropertyChanged);
            _txtUserName.Text = "Hi " + ViewModel.CurrentUser.Name + "!";
        }

        protected override void OnResume()
        {
            base.OnResume();

            // addFocus is inherited. Clearing it after one LoadCommand stops later resumes from
            // reloading unless something sets it again.
            if (addFocus)
            {
                ViewModel.LoadCommand.Execute();
                addFocus = false;
            }
        }

        private void GetReferences()
        {
            _toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            _toolbarTitle = FindViewById<TextView>(Resource.Id.toolbar_title);
            _rvCategories = FindViewById<MvxRecyclerView>(Resource.Id.rvCategories);
            _txtUserName = FindViewById<TextView>(Resource.Id.txtUserName);
            _llMain = FindViewById<LinearLayout>(Resource.Id.llMain);
            _llNoForms = FindViewById<LinearLayout>(Resource.Id.llNoForms);
        }

        private void SetUpToolbar()
        {
            SetSupportActionBar(_toolbar);
            _toolbarTitle.Text = ViewModel.TextSource.GetText("msgSurakshaCentralName");
            _toolbar.InflateMenu(Resource.Menu.progress_view_menu);
        }

        private void SetUpRecyclerView()
        {
            // If the layout has no rvCategories view, the list is left unset.
            // ViewModelPropertyChanged still uses _rvCategories.
            if (_rvCategories != null)
            {
                _rvCategories.HasFixedSize = true;

                LinearLayoutManager llm = new LinearLayoutManager(this);
                llm.Orientation = LinearLayoutManager.Vertical;
                _rvCategories.SetLayoutManager(llm);

                // The adapter receives the view model and this activity as well as the binding
                // context.
                _rvCategories.Adapter = new CategoriesAdapter((IMvxAndroidBindingContext)BindingContext, ViewModel, this);

                _rvCategories.SetItemAnimator(new DefaultItemAnimator());

               
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.progress_view_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        //Settings Menu ClickEvent
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Only the settings item is handled here. Every item, handled or not, still goes to
            // the base method, whose result is returned.
            if (item.ItemId == Resource.Id.action_settings)
            {
                ViewModel.SettingsCommand.Execute();
            }

            return base.OnOptionsItemSelected(item);
        }

        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names are ignored.
            if (e.PropertyName == nameof(ViewModel.Categories))
            {
                // An empty Categories hides the list and shows the no-forms panel. A non-empty one
                // does the reverse and tells the adapter to redraw every row.
                if (ViewModel.Categories.Count == 0)
                {
                    _rvCategories.Visibility = Android.Views.ViewStates.Gone;
                    _llNoForms.Visibility = Android.Views.ViewStates.Visible;
                }
                else
                {
                    _rvCategories.Visibility = Android.Views.ViewStates.Visible;
                    _llNoForms.Visibility = Android.Views.ViewStates.Gone;
                    ((MvxRecyclerAdapter)_rvCategories.Adapter).NotifyDataSetChanged();
                }
            }

        }

        /// <summary>
        /// base.OnBackPressed is never called, so Back alone never finishes this activity.
        /// </summary>
        public override void OnBackPressed()
        {
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
            alert.SetTitle(ViewModel.TextSource.GetText("msgConfirm"));
            alert.SetMessage(ViewModel.TextSource.GetText("msgSureExit"));
            // Not cancellable, so the dialog closes only through Yes or No.
            alert.SetCancelable(false);
            alert.Create();
            // Yes moves the whole task to the background and keeps the activity alive.
            alert.SetPositiveButton(ViewModel.TextSource.GetText("msgYes"), (sender, args) => { MoveTaskToBack(true); });
            // No leaves the screen as it is.
            alert.SetNegativeButton(ViewModel.TextSource.GetText("msgNo"), (sender, args) => { });
            alert.Show();
        }
    }
}
