/*
 * Hosts a DropDownControl for one QuestionDto inside the row's llControlContainer, building the
 * control on the first ConfigureViewHolder call and reusing it after that.
 */
using Android.Views;
using TalvoMex.Core.Course.Contract.Dto;
using MvvmCross.Binding.Droid.BindingContext;
using TalvoMex.Droid.Controls;
using Android.Widget;

namespace TalvoMex.Droid.Views.Forms.ViewHolders
{
    public class DropDownViewHolder : BaseViewHolder<QuestionDto>
    {
        private bool _isReview;

        public DropDownViewHolder(View itemView, IMvxAndroidBindingContext context, bool isReview = false) : base(itemView, context)
        {
            _isReview = isReview;
            _llContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llControlContainer);
        }

        public override void ConfigureViewHolder(QuestionDto question)
        {
            // Holders are reused for other questions, so an existing control is updated in place;
            // adding a second one would stack two controls in the container.
            if (_control != null)
            {
                _control.Update(question);
                return;
            }
            _control = new DropDownControl(base.ItemView.Context, question, _isReview);
            _llContainer.AddView(_control);
        }
    }
}
