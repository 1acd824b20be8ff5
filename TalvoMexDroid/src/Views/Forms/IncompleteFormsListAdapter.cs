/*
 * Binds the draft rows: the base adapter inflates item_incomplete_form and applies its bindings,
 * then OnBindViewHolder writes the title in the regular font and the completion figure as text.
 */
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
    /// Lists the saved drafts (IncompleteForms) with how far each got. A tap reopens the draft
    /// through SelectedIncompleteFormCommand.
    /// </summary>
    public class IncompleteFormsListAdapter : MvxRecyclerAdapter
    {
        public IncompleteFormsListAdapter(IMvxBindingContext bindingContext, FormsViewModel viewModel)
            : base((IMvxAndroidBindingContext)bindingContext)
        {
            // Taps go to the FormsViewModel passed in, not to the binding context's data context.
            ItemClick = viewModel.SelectedIncompleteFormCommand;
            ItemTemplateId = Resource.Layout.item_incomplete_form;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Base binding runs first, so the texts set below are written after it on the same
            // views.
            base.OnBindViewHolder(holder, position);

            // Each item must be an AssessmentCompleteDto, or this cast throws.
            var draft = (AssessmentCompleteDto)GetItem(position);
            var txtTitle = holder.ItemView.FindViewById<TextView>(Resource.Id.txtFormTitle);
            txtTitle.Text = draft.FormTitle;
            txtTitle.Typeface = Helper.GetCustomRegularFont();
            // The percentage is printed as stored, so 40 shows 40% completed.
            holder.ItemView.FindViewById<TextView>(Resource.Id.txtCompletedPercentage).Text = draft.CompletedPercentage + "% completed";
        }
    }
}
