/*
 * Hosts a TitleControl inside llControlContainer for the bound question, constructing it on first
 * configuration and reusing it for every later question.
 */
using Android.Views;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.ViewModels.Common;
using MvvmCross.Binding.Droid.BindingContext;
using TalvoMex.Droid.Controls;
using Android.Widget;

namespace TalvoMex.Droid.Views.Forms.ViewHolders
{
    public class TitleControlViewHolder : BaseViewHolder<QuestionDto>
    {
        private bool _isReview;

        public TitleControlViewHolder(View itemView, IMvxAndroidBindingContext context, bool isReview = false) : base(itemView, context)
        {
            _isReview = isReview;
            _llContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llControlContainer);
        }

        public override void ConfigureViewHolder(QuestionDto question)
        {
            // An existing control is refreshed with the new question and the method returns, so
            // rebinding never stacks a second title in the container.
            if (_control != null)
            {
                _control.Update(question);
                return;
            }
            _control = new TitleControl(base.ItemView.Context, question, _isReview);
            _llContainer.AddView(_control);
        }
    }
}
