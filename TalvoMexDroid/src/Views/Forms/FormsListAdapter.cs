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
    /// Lists the new forms (Assessments) of the fragment's FormsViewModel, which it takes from
    /// the binding context. A tap starts the form through SelectedAssessmentCommand.
    /// </summary>
    public class FormsListAdapter : MvxRecyclerAdapter
    {
        public FormsListAdapter(IMvxBindingContext bindingContext)
            : base((IMvxAndroidBindingContext)bindingContext)
        {
            ItemClick = ((FormsViewModel)bindingContext.DataContext).SelectedAssessmentCommand;
            ItemTemplateId = Resource.Layout.item_form;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);

            var assessment = (AssessmentDto)GetItem(position);
            var txtTitle = holder.ItemView.FindViewById<TextView>(Resource.Id.txtFormTitle);
            txtTitle.Text = assessment.Name;
            txtTitle.Typeface = Helper.GetCustomRegularFont();
        }
    }
}
