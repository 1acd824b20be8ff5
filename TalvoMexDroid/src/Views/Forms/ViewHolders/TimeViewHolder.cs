/*
 * Places a TimeControl for a QuestionDto in the row's llControlContainer; the first
 * ConfigureViewHolder call builds it and later calls only update it.
 */
using Android.Views;
using TalvoMex.Core.Course.Contract.Dto;
using MvvmCross.Binding.Droid.BindingContext;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Droid.Controls;
using Android.Widget;

namespace TalvoMex.Droid.Views.Forms.ViewHolders
{
    public class TimeViewHolder : BaseViewHolder<QuestionDto>
    {
        /// <summary>
        /// Handed to the control's constructor once, so changing review mode requires a new holder;
        /// it is false unless the creator passes true.
        /// </summary>
        private bool _isReview;

        public TimeViewHolder(View itemView, IMvxAndroidBindingContext context, bool isReview = false) : base(itemView, context)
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
            _control = new TimeControl(base.ItemView.Context, question, _isReview);
            _llContainer.AddView(_control);
        }
    }
}
