using Android.Views;
using TalvoMex.Core.Course.Contract.Dto;
using MvvmCross.Binding.Droid.BindingContext;
using TalvoMex.Droid.Controls;
using Android.Widget;

namespace TalvoMex.Droid.Views.Forms.ViewHolders
{
    /// <summary>
    /// Holds an audio-with-text question's control, built once per recycled row and then
    /// refreshed in place. Its record, play, pause, seek and delete taps go to the listener.
    /// </summary>
    internal class AudioWithTextViewHolder : BaseViewHolder<QuestionDto>
    {
        private bool _isReview;
        private IAssessmentClickListener _recordingClickListener;

        public AudioWithTextViewHolder(View itemView, IMvxAndroidBindingContext context, IAssessmentClickListener recordingClickListener, bool isReview = false) : base(itemView, context)
        {
            _isReview = isReview;
            _recordingClickListener = recordingClickListener;
            _llContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llControlContainer);
        }

        /// <summary>
        /// Reused holders update their control rather than adding another to the container.
        /// </summary>
        public override void ConfigureViewHolder(QuestionDto question)
        {
            if (_control != null)
            {
                _control.Update(question);
                return;
            }
            _control = new AudioWithTextControl(base.ItemView.Context, question, _recordingClickListener, _isReview);
            _llContainer.AddView(_control);
        }
    }
}
