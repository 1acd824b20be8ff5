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
using TalvoMex.Core.ViewModels.RHS;

namespace TalvoMex.Droid.Views.Forms
{
    /// <summary>
    /// Lists the submitted RHS forms with their date and sent state. A tap opens the summary
    /// through ReviewAssessmentCommand; the delete button (or a long press) asks for the delete
    /// confirmation, which the fragment shows and which runs DeleteSubmittedAssessmentCommand.
    /// </summary>
    public class RHSSubmittedFormsListAdapter : MvxRecyclerAdapter
    {
        private RHSFormsViewModel _viewModel;
        private MvxNotifyPropertyChangedEventSubscription _token;

        public RHSSubmittedFormsListAdapter(IMvxBindingContext bindingContext, RHSFormsViewModel viewModel)
            : base((IMvxAndroidBindingContext)bindingContext)
        {
            _viewModel = viewModel;
            ItemClick = viewModel.ReviewAssessmentCommand;
            ItemLongClick = viewModel.PromptDeleteSubmittedAssessmentCommand;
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
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_rhs_submitted_form, parent, false);
            var holder = new MvxRecyclerViewHolder(view, bindingContext)
            {
                Click = ItemClick,
                LongClick = ItemLongClick
            };
            var btnDelete = view.FindViewById<Button>(Resource.Id.btnDeleteForm);
            btnDelete.Text = _viewModel.TextSource.GetText("msgDelete");
            // The row is read at tap time, so a recycled holder deletes the item it shows now.
            btnDelete.Click += (sender, e) => _viewModel.PromptDeleteSubmittedAssessmentCommand.Execute(GetItem(holder.AdapterPosition));
            return holder;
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
