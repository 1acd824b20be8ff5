using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.ViewModels.RHS;

namespace TalvoMex.Droid.Views.Forms
{
    /// <summary>
    /// Lists the submitted RHS forms with their date and sent state. A tap opens the summary
    /// through ReviewAssessmentCommand; a form not sent yet has a Send button that uploads it at
    /// once; the delete button asks for the delete confirmation, which the fragment shows and
    /// which runs DeleteSubmittedAssessmentCommand.
    /// </summary>
    public class RHSSubmittedFormsListAdapter : MvxRecyclerAdapter
    {
        private RHSFormsViewModel _viewModel;

        public RHSSubmittedFormsListAdapter(IMvxBindingContext bindingContext, RHSFormsViewModel viewModel)
            : base((IMvxAndroidBindingContext)bindingContext)
        {
            _viewModel = viewModel;
            ItemClick = viewModel.ReviewAssessmentCommand;
            ItemTemplateId = Resource.Layout.item_rhs_submitted_form;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var holder = (MvxRecyclerViewHolder)base.OnCreateViewHolder(parent, viewType);
            var btnDelete = holder.ItemView.FindViewById<Button>(Resource.Id.btnDeleteForm);
            btnDelete.Text = _viewModel.TextSource.GetText("msgDelete");
            // The row is read at tap time, so a recycled holder deletes the item it shows now.
            btnDelete.Click += (sender, e) => _viewModel.PromptDeleteSubmittedAssessmentCommand.Execute(GetItem(holder.AdapterPosition));
            holder.ItemView.FindViewById<Button>(Resource.Id.btnSendForm).Click += (sender, e) => _viewModel.SubmitAssessmentCommand.Execute(GetItem(holder.AdapterPosition));
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
            SubmittedFormsListAdapter.ShowSubmittedForm(holder.ItemView, (AssessmentCompleteDto)GetItem(position));
        }
    }
}
