/*
 * Puts an ISTitleControl for the given QuestionDto into the row's llControlContainer, constructing
 * it on first configuration and only updating it afterwards.
 */
using Android.Views;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.ViewModels.Common;
using MvvmCross.Binding.Droid.BindingContext;
using TalvoMex.Droid.Controls;
using Android.Widget;

namespace TalvoMex.Droid.Views.Forms.ViewHolders
{
    public class ISTitleViewHolder : BaseViewHolder<QuestionDto>
    {
        /// <summary>
        /// Passed to the control's constructor once; changing it later would have no effect because
        /// the control is never rebuilt.
        /// </summary>
        private bool _isReview;

        public ISTitleViewHolder(View itemView, IMvxAndroidBindingContext context, bool isReview = false) : base(itemView, context)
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
            _control = new ISTitleControl(base.ItemView.Context, question, _isReview);
            _llContainer.AddView(_control);
        }
    }
}
