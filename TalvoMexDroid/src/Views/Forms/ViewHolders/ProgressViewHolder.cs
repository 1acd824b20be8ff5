/*
 * Places a ProgressControl for one QuestionDto in the row's llControlContainer, constructing it
 * once and feeding it later questions through Update.
 */
using Android.Views;
using TalvoMex.Core.Course.Contract.Dto;
using MvvmCross.Binding.Droid.BindingContext;
using TalvoMex.Droid.Controls;
using Android.Widget;

namespace TalvoMex.Droid.Views.Forms.ViewHolders
{
    public class ProgressViewHolder : BaseViewHolder<QuestionDto>
    {
        private bool _isReview;

        public ProgressViewHolder(View itemView, IMvxAndroidBindingContext context, bool isReview = false) : base(itemView, context)
        {
            _isReview = isReview;
            _llContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llControlContainer);
        }

        public override void ConfigureViewHolder(QuestionDto question)
        {
            // Later binds take this branch, so the control and its container contents are reused
            // rather than rebuilt for each question.
            if (_control != null)
            {
                _control.Update(question);
                return;
            }
            _control = new ProgressControl(base.ItemView.Context, question, _isReview);
            _llContainer.AddView(_control);
        }
    }
}
