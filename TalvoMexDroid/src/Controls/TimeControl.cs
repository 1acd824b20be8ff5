/*
 * Shows a time question as a read-only text field that opens a TimePickerDialog when tapped. The
 * picked time is shown in the short time pattern of the current culture and stored in
 * Question.Value as hour and minute. A QuestionUpdatedMessage is published on every pick.
 * PopulateControl parses the stored value back into the display text and sets the review-mode
 * state.
 */
using System;
using Android.App;
using Android.Content;
using Android.Text.Format;
using Android.Views;
using Android.Widget;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Droid.Utilities;
using Calnetro.Core;
using Calnetro.Core.Core;
using Calnetro.Droid.Controls;

namespace TalvoMex.Droid.Controls
{
    public class TimeControl : FormBaseControl
    {
        private EditText _etTime;
        private TimePickerDialog _timePickerDialog;

        public TimeControl(Context context, QuestionDto question, bool isReview = false) :base(context, question, isReview)
        {
            _etTime = new EditText(context)
            {
                LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) {BottomMargin = Helper.IsTabletDevice()? Helper.ConvertDpToPx(10) : Helper.ConvertDpToPx(5)}
            };

            _etTime.Hint = "Time";
            _etTime.TextSize = Helper.IsTabletDevice() ? 18 : 16;
            _llContent.AddView(_etTime);
            var drawable = Resources.GetDrawable(Resource.Drawable.calendarIcon);
            // SetCompoundDrawables uses the drawable's own bounds, so it is sized here to 60 by 60
            // pixels before it is attached at the end.
            drawable.SetBounds(0, 0, 60, 60);
            _etTime.SetCompoundDrawables(null, null, drawable, null);

            // The dialog starts at the current time taken when the control is built, and follows
            // the device's 24-hour setting.
            _timePickerDialog = new TimePickerDialog(context, (sender, args) =>
            {
                var time = DateTime.Today;
                time = time.AddHours(args.HourOfDay);
                time = time.AddMinutes(args.Minute);
                _etTime.Text = time.ToString("t");
                // Hour and minute are stored without zero padding. For example, picking 14:07
                // shows "2:07 PM" in en-US and stores "14:7".
                Question.Value = $"{args.HourOfDay}:{args.Minute}";
                Resolver.CurrentResolver.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(
                    new TalvoMex.Core.Messages.QuestionUpdatedMessage(this, Question));
            }, DateTime.Now.Hour, DateTime.Now.Minute, DateFormat.Is24HourFormat(base.Context));

            _etTime.Click += (sender, args) =>
            {
                _timePickerDialog.Show();
            };
            PopulateControl();
        }

        protected override void PopulateControl()
        {
            base.PopulateControl();
            if (IsReview)
            {
                _etTime.Enabled = false;
                _etTime.SetTextColor(Android.Graphics.Color.Black);
            }
            else
            {
                _etTime.Enabled = true;
            }

            // Not focusable, so a tap runs the click handler and opens the picker instead of the
            // keyboard. When disabled in review mode, no click is delivered.
            _etTime.Focusable = false;

            if (!string.IsNullOrEmpty(Question.Value))
            {
                // DateTime.Parse throws a FormatException if the stored value cannot be read as a
                // time.
                _etTime.Text = DateTime.Parse(Question.Value).ToString("t");
            }
            else
            {
                _etTime.Text = string.Empty;
            }
        }


        public override void Update(QuestionDto question)
        {
            base.Update(question);
            PopulateControl();
        }
    }
}
