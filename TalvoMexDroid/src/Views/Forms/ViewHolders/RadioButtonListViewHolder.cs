/*
 * Wraps a RadioButtonListControl for a QuestionDto: the first ConfigureViewHolder call builds the
 * control with the review flag and adds it to _llContainer, and later calls hand the new question
 * to the existing control.
 */
using Android.Views;
using TalvoMex.Core.Course.Contract.Dto;
using MvvmCross.Binding.Droid.BindingContext;
using TalvoMex.Droid.Controls;
using Android.Widget;

namespace TalvoMex.Droid.Views.Forms.ViewHolders
{
    public class RadioButtonListViewHolder : BaseViewHolder<QuestionDto>
    {
        private bool _isReview;

        public RadioButtonListViewHolder(View itemView, IMvxAndroidBindingContext context, bool isReview = false) : base(itemView, context)
        {
            _isReview = isReview;
        }

        public override void ConfigureViewHolder(QuestionDto question)
        {
            // Reusing the control via Update stops a rebound holder from adding a second radio
            // list.
            if (_control != null)
            {
                _control.Update(question);
                return;
            }

            _control = new RadioButtonListControl(base.ItemView.Context, question, _isReview);
            _llContainer.AddView(_control);
        }
    }
}
