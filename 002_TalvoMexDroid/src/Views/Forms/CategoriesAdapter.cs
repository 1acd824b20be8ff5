using System.ComponentModel;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.WeakSubscription;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.ViewModels.Home;
using TalvoMex.Droid.Views.Home;

namespace TalvoMex.Droid.Views.Forms
{
    /// <summary>
    /// Lists the home screen's categories with their draft and unsent counts. A tap opens the
    /// category through SelectedCategoryCommand.
    /// </summary>
    public class CategoriesAdapter : MvxRecyclerAdapter
    {
        private HomeViewModel _viewModel;
        private HomeView _homeView;

        /// <summary>
        /// Kept so the subscription lives as long as the adapter.
        /// </summary>
        private MvxNotifyPropertyChangedEventSubscription _token;

        public CategoriesAdapter(IMvxAndroidBindingContext bindingContext, HomeViewModel viewModel, HomeView homeView)
            : base(bindingContext)
        {
            _viewModel = viewModel;
            _homeView = homeView;
            ItemClick = viewModel.SelectedCategoryCommand;
            ItemsSource = viewModel.Categories;
            // Subscribed before HomeView's own handler, so the new list is in place when the
            // screen refreshes the adapter.
            _token = viewModel.WeakSubscribe(ViewModelPropertyChanged);
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_viewModel.Categories))
                ItemsSource = _viewModel.Categories;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var view = LayoutInflater.From(_homeView).Inflate(Resource.Layout.item_category, parent, false);
            return new MvxRecyclerViewHolder(view, bindingContext)
            {
                Click = ItemClick
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);

            var category = (CategoryDto)GetItem(position);
            var txtName = holder.ItemView.FindViewById<TextView>(Resource.Id.txtCategoryName);
            txtName.Text = category.Name;
            txtName.Typeface = Helper.GetCustomBoldFont();
            holder.ItemView.FindViewById<TextView>(Resource.Id.txtIncompleteCount).Text = category.IncompleteFormsCount + " incomplete";
            holder.ItemView.FindViewById<TextView>(Resource.Id.txtUnsentCount).Text = category.NonSyncedFormsCount + " not sent";
        }
    }
}
