using System.ComponentModel;
using System.Globalization;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.WeakSubscription;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.ViewModels.Forms;

namespace TalvoMex.Droid.Views.Forms
{
    /// <summary>
    /// Lists the submitted forms with their date and whether they have reached the server yet. A
    /// tap opens the answers through ReviewAssessmentCommand.
    /// </summary>
    public class SubmittedFormsListAdapter : MvxRecyclerAdapter
    {
        private FormsViewModel _viewModel;
        private MvxNotifyPropertyChangedEventSubscription _token;

        public SubmittedFormsListAdapter(IMvxBindingContext bindingContext, FormsViewModel viewModel)
            : base((IMvxAndroidBindingContext)bindingContext)
        {
            _viewModel = viewModel;
            ItemClick = viewModel.ReviewAssessmentCommand;
            ItemsSource = viewModel.SubmittedAssessments;
            // Subscribed before the fragment's handler, so the new list is in place when the
            // fragment refreshes the adapter.
            _token = viewModel.WeakSubscribe(ViewModelPropertyChanged);
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_viewModel.SubmittedAssessments))
                ItemsSource = _viewModel.SubmittedAssessments;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_submitted_form, parent, false);
            return new MvxRecyclerViewHolder(view, bindingContext)
            {
                Click = ItemClick
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);

            var submitted = (AssessmentCompleteDto)GetItem(position);
            var txtTitle = holder.ItemView.FindViewById<TextView>(Resource.Id.txtFormTitle);
            txtTitle.Text = submitted.FormTitle;
            txtTitle.Typeface = Helper.GetCustomRegularFont();
            holder.ItemView.FindViewById<TextView>(Resource.Id.txtSubmittedDate).Text = submitted.CreatedDate.ToLocalTime().ToString("g", CultureInfo.CurrentCulture);
            holder.ItemView.FindViewById<TextView>(Resource.Id.txtSyncState).Text = submitted.IsSynced ? "Sent" : "Not sent";
        }
    }
}
