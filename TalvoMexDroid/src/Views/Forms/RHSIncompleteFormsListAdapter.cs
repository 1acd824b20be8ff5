/*
 * Fills a RecyclerView with RHS draft rows. The base adapter inflates item_rhs_incomplete_form and
 * binds each row. This class wires the row's delete button once for each created holder, and
 * writes the title and percentage texts on every bind. It keeps the RHSFormsViewModel it is given
 * so that holders created later can reach its commands and localized texts.
 */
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
    /// Lists the RHS drafts with how far each got. A tap reopens the draft through
    /// SelectedIncompleteFormCommand; the delete button asks for the delete confirmation
    /// (PromptDeleteIncompleteAssessmentCommand), which the RHS forms screen shows.
    /// </summary>
    public class RHSIncompleteFormsListAdapter : MvxRecyclerAdapter
    {
        private RHSFormsViewModel _viewModel;

        public RHSIncompleteFormsListAdapter(IMvxBindingContext bindingContext, RHSFormsViewModel viewModel)
            : base((IMvxAndroidBindingContext)bindingContext)
        {
            _viewModel = viewModel;
            ItemClick = viewModel.SelectedIncompleteFormCommand;
            ItemTemplateId = Resource.Layout.item_rhs_incomplete_form;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var holder = (MvxRecyclerViewHolder)base.OnCreateViewHolder(parent, viewType);
            var btnDelete = holder.ItemView.FindViewById<Button>(Resource.Id.btnDeleteDraft);
            btnDelete.Text = _viewModel.TextSource.GetText("msgDelete");
            // The position is read through AdapterPosition when the button is tapped, not captured
            // when the holder is made, so a recycled holder passes the draft it shows now.
            btnDelete.Click += (sender, e) => _viewModel.PromptDeleteIncompleteAssessmentCommand.Execute(GetItem(holder.AdapterPosition));
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
            var draft = (AssessmentCompleteDto)GetItem(position);
            holder.ItemView.FindViewById<TextView>(Resource.Id.txtFormTitle).Text = draft.FormTitle;
            // The percentage is shown with a percent sign appended, so 40 gives "40%". The cast on
            // the line above expects every item to be an AssessmentCompleteDto.
            holder.ItemView.FindViewById<TextView>(Resource.Id.txtCompletedPercentage).Text = draft.CompletedPercentage + "%";
        }
    }
}
