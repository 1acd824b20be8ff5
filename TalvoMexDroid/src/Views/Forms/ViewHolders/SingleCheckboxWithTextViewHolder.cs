/*
 * Hosts a SingleCheckboxWithTextControl in the row's llControlContainer, creating it lazily and
 * reusing it when the holder shows another question.
 */
using Android.Views;
using TalvoMex.Core.Course.Contract.Dto;
using MvvmCross.Binding.Droid.BindingContext;
using TalvoMex.Droid.Controls;

namespace TalvoMex.Droid.Views.Forms.ViewHolders
{
    internal class SingleCheckboxWithTextViewHolder : BaseViewHolder<QuestionDto>
    {
        private bool _isReview;

        public SingleCheckboxWithTextViewHolder(View itemView, IMvxAndroidBindingContext context, bool isReview = false) : base(itemView, context)
        {
            _isReview = isReview;
            _llContainer = itemView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.llControlContainer);
        }

        public override void ConfigureViewHolder(QuestionDto question)
        {
            // Updating in place and returning early ensures the container never receives a second
            // control when the holder is rebound.
            if (_control != null)
            {
                _control.Update(question);
                return;
            }
            _control = new SingleCheckboxWithTextControl(base.ItemView.Context, question, _isReview);
            _llContainer.AddView(_control);
        }
    }
}
