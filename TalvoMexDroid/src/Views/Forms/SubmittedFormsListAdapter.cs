using System.Globalization;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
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

        public SubmittedFormsListAdapter(IMvxBindingContext bindingContext, FormsViewModel viewModel)
            : base((IMvxAndroidBindingContext)bindingContext)
        {
            _viewModel = viewModel;
            ItemClick = viewModel.ReviewAssessmentCommand;
            ItemTemplateId = Resource.Layout.item_submitted_form;
        }

        /// <summary>A form not sent yet has a Send button that uploads it at once.</summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var holder = (MvxRecyclerViewHolder)base.OnCreateViewHolder(parent, viewType);
            holder.ItemView.FindViewById<Button>(Resource.Id.btnSendForm).Click += (sender, e) => _viewModel.SubmitAssessmentCommand.Execute(holder.DataContext);
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
            ShowSubmittedForm(holder.ItemView, (AssessmentCompleteDto)GetItem(position));
        }

        /// <summary>Title, submission date and sent state of a submitted form's row; the Send button only while not sent.</summary>
        internal static void ShowSubmittedForm(View row, AssessmentCompleteDto submitted)
        {
            var txtTitle = row.FindViewById<TextView>(Resource.Id.txtFormTitle);
            txtTitle.Text = submitted.FormTitle;
            txtTitle.Typeface = Helper.GetCustomRegularFont();
            row.FindViewById<TextView>(Resource.Id.txtSubmittedDate).Text = submitted.CreatedDate.ToLocalTime().ToString("g", CultureInfo.CurrentCulture);
            row.FindViewById<TextView>(Resource.Id.txtSyncState).Text = submitted.IsSynced ? "Sent" : "Not sent";
            row.FindViewById<Button>(Resource.Id.btnSendForm).Visibility = submitted.IsSynced ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
