/*
 * Binds the home screen's category rows: the MvvmCross base adapter inflates item_category for
 * each item and applies its bindings, then OnBindViewHolder sets the name in the bold font and
 * writes both counts as text.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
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
        public CategoriesAdapter(IMvxAndroidBindingContext bindingContext, HomeViewModel viewModel, HomeView homeView)
            : base(bindingContext)
        {
            ItemClick = viewModel.SelectedCategoryCommand;
            ItemTemplateId = Resource.Layout.item_category;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Base binding runs first; the texts set below are written afterwards on the same row
            // views.
            base.OnBindViewHolder(holder, position);

            // Every item in the source is taken to be a CategoryDto; any other type throws on this
            // cast.
            var category = (CategoryDto)GetItem(position);
            var txtName = holder.ItemView.FindViewById<TextView>(Resource.Id.txtCategoryName);
            txtName.Text = category.Name;
            txtName.Typeface = Helper.GetCustomBoldFont();
            // A category with 3 drafts and 1 unsent form shows 3 incomplete and 1 not sent.
            holder.ItemView.FindViewById<TextView>(Resource.Id.txtIncompleteCount).Text = category.IncompleteFormsCount + " incomplete";
            holder.ItemView.FindViewById<TextView>(Resource.Id.txtUnsentCount).Text = category.NonSyncedFormsCount + " not sent";
        }
    }
}
