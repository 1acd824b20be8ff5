/*
 * Places a RankingDropdownControl for one question into llControlContainer, building it on the
 * first bind and afterwards only updating it.
 */
using Android.Views;
using TalvoMex.Core.Course.Contract.Dto;
using MvvmCross.Binding.Droid.BindingContext;
using TalvoMex.Droid.Controls;
using Android.Widget;

namespace TalvoMex.Droid.Views.Forms.ViewHolders
{
    public class RankingDropdownViewHolder : BaseViewHolder<QuestionDto>
    {
        private bool _isReview;

        public RankingDropdownViewHolder(View itemView, IMvxAndroidBindingContext context, bool isReview = false) : base(itemView, context)
        {
            _isReview = isReview;
            _llContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llControlContainer);
        }

        public override void ConfigureViewHolder(QuestionDto question)
        {
            // A holder configured before already owns a control, so it receives the new question
            // and the method returns before anything is added.
            if (_control != null)
            {
                _control.Update(question);
                return;
            }
            _control = new RankingDropdownControl(base.ItemView.Context, question, _isReview);
            _llContainer.AddView(_control);
        }
    }
}
