/*
 * Shows an integer answer as a seek bar with a numeric readout beside it, placed in
 * FormBaseControl's content area. PopulateControl copies Question.Value into the bar. The
 * ProgressChanged handler copies the bar back into Question.Value as a string and publishes a
 * QuestionUpdatedMessage. In review mode the bar is disabled and the handler leaves the question
 * alone.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Messages;
using TalvoMex.Droid.Utilities;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Core;

namespace TalvoMex.Droid.Controls
{
    public class ProgressControl : FormBaseControl
    {
        private TextView _txtCurrentProgress;
        private LinearLayout _llSeekbar;
        private SeekBar _seekBar;

        public ProgressControl(Context context, QuestionDto question, bool isReview = false) : base(context, question, isReview)
        {
            _llSeekbar = new LinearLayout(context);
            _llSeekbar.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { BottomMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5) };
            _llSeekbar.Orientation = Orientation.Horizontal;

            _seekBar = new SeekBar(context);
            // Weight 1 lets the bar take all the width that the fixed 40dp readout leaves free.
            _seekBar.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
            {
                Weight = 1,
                Gravity = GravityFlags.CenterVertical
            };
            // The handler is attached before PopulateControl sets the first progress, so that
            // assignment also runs the handler whenever it changes the value.
            _seekBar.ProgressChanged += _seekBar_ProgressChanged;

            _txtCurrentProgress = new TextView(context);
            _txtCurrentProgress.TextSize = Helper.IsTabletDevice() ? 20 : 16;
            _txtCurrentProgress.SetTextColor(Color.Black);
            _txtCurrentProgress.Gravity = GravityFlags.Center;
            _txtCurrentProgress.LayoutParameters = new LinearLayout.LayoutParams(Helper.ConvertDpToPx(40), LinearLayout.LayoutParams.WrapContent) { LeftMargin = Helper.IsTabletDevice() ? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5) };

            _llSeekbar.AddView(_seekBar);
            _llSeekbar.AddView(_txtCurrentProgress);
            _llContent.AddView(_llSeekbar);

            PopulateControl();
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();
            _seekBar.Enabled = !IsReview;
            if (!string.IsNullOrEmpty(Question.Value))
            {
                int progress;
                // A value that is not an integer, such as "abc", leaves progress at 0, while "42"
                // gives 42. The bar's range is not set here, so SeekBar's default range clamps
                // larger values.
                int.TryParse(Question.Value, out progress);
                _seekBar.Progress = progress;
            }
            else
            {
                _seekBar.Progress = 0;
            }
            // The readout is taken from the bar rather than from the parsed number, so it shows
            // the clamped value.
            _txtCurrentProgress.Text = _seekBar.Progress.ToString();
        }

        public override void Update(QuestionDto question)
        {
            base.Update(question);
            PopulateControl();
        }

        private void _seekBar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (!IsReview)
            {
                _txtCurrentProgress.Text = _seekBar.Progress.ToString();
                Question.Value = _seekBar.Progress.ToString();
                // A message is published on every reported change, so one drag sends many
                // messages.
                Resolver.CurrentResolver.Resolve<IMvxMessenger>().Publish(new QuestionUpdatedMessage(this, Question));
            }
        }
    }
}
