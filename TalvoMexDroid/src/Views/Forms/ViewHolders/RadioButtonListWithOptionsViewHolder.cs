/*
 * Hosts a RadioButtonListControlWithOptions in the row's llControlContainer, creating it when the
 * holder is first configured and reusing it for each later question.
 */
using Android.Views;
using TalvoMex.Core.Course.Contract.Dto;
using MvvmCross.Binding.Droid.BindingContext;
using TalvoMex.Droid.Controls;
using Android.Widget;

namespace TalvoMex.Droid.Views.Forms.ViewHolders
{
    public class RadioButtonListWithOptionsViewHolder : BaseViewHolder<QuestionDto>
    {
        /// <summary>
        /// Read only while the control is being created, so review mode is fixed per holder; it is
        /// false unless the creator passes true.
        /// </summary>
        private bool _isReview;

        public RadioButtonListWithOptionsViewHolder(View itemView, IMvxAndroidBindingContext context, bool isReview = false) : base(itemView, context)
        {
            _isReview = isReview;
            _llContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llControlContainer);
        }

        public override void ConfigureViewHolder(QuestionDto question)
        {
            if (_control != null)
            {
                _control.Update(question);
                return;
            }
            _control = new RadioButtonListControlWithOptions(base.ItemView.Context, question, _isReview);
            _llContainer.AddView(_control);
        }
    }
}
