/*
 * Shows an RHSTitleControl for a question inside llControlContainer, building the control lazily
 * and then reusing it across rebinds.
 */
using Android.Views;
using TalvoMex.Core.Course.Contract.Dto;
using MvvmCross.Binding.Droid.BindingContext;
using TalvoMex.Droid.Controls;
using Android.Widget;

namespace TalvoMex.Droid.Views.Forms.ViewHolders
{
    public class RHSTitleViewHolder : BaseViewHolder<QuestionDto>
    {
        private bool _isReview;

        public RHSTitleViewHolder(View itemView, IMvxAndroidBindingContext context, bool isReview = false) : base(itemView, context)
        {
            _isReview = isReview;
            _llContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llControlContainer);
        }

        public override void ConfigureViewHolder(QuestionDto question)
        {
            // When a control already exists, the new question goes to Update and nothing is added,
            // keeping one control per container.
            if (_control != null)
            {
                _control.Update(question);
                return;
            }
            _control = new RHSTitleControl(base.ItemView.Context, question, _isReview);
            _llContainer.AddView(_control);
        }
    }
}
