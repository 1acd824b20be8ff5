/*
 * Wraps a DropDownControlWithOptions in the item's llControlContainer layout; the control is
 * created once per holder and is fed each new question afterwards.
 */
using Android.Views;
using TalvoMex.Core.Course.Contract.Dto;
using MvvmCross.Binding.Droid.BindingContext;
using TalvoMex.Droid.Controls;
using Android.Widget;

namespace TalvoMex.Droid.Views.Forms.ViewHolders
{
    public class DropDownWithOptionViewHolder : BaseViewHolder<QuestionDto>
    {
        /// <summary>
        /// Read only when the control is first built, so it fixes the control's review mode for the
        /// life of this holder; it defaults to false.
        /// </summary>
        private bool _isReview;

        public DropDownWithOptionViewHolder(View itemView, IMvxAndroidBindingContext context, bool isReview = false) : base(itemView, context)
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

            _control = new DropDownControlWithOptions(base.ItemView.Context, question, _isReview);
            _llContainer.AddView(_control);
        }
    }
}
