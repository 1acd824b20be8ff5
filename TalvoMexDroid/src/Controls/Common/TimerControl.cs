/*
 * Shows a countdown as HH:MM:SS in a red, right-aligned label, and at zero shows an alert and then
 * runs an optional completion action. The constructor parses the time string into seconds, builds
 * the label and starts a System.Timers.Timer. Each tick decrements the remaining seconds on the
 * timer's thread and posts the label update to the UI thread.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using TalvoMex.Droid.Utilities;
using System;
using System.Threading.Tasks;
using System.Timers;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.Core.Resolver;

namespace TalvoMex.Droid.Controls.Common
{
	public class TimerControl : LinearLayout
	{
		public Timer Timer;
		public TextView TimeLabel;
		public int _totalDuration;
		public int _refreshInterval;
		public Activity _activity;
		public Action CompletedAction;
		string message;

		ICalnetroPrompt Prompt => CurrentResolver.Resolve<ICalnetroPrompt>();

		public TimerControl(Context context, string time, string completionMessage = "Your time is up.", int refreshInterval = 1, Action completedAction = null) : base(context)
		{
			_activity = context as Activity;
			// TimeSpan.Parse reads forms like "00:05:00", giving 300 seconds; a string it cannot
			// parse throws here.
			_totalDuration = (int)TimeSpan.Parse(time).TotalSeconds;
			message = completionMessage;
			_refreshInterval = refreshInterval;
			CompletedAction = completedAction;
			CreateUi(context);
		}

		void CreateUi(Context context)
		{
			Orientation = Android.Widget.Orientation.Vertical;
			LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, Helper.IsTabletDevice() ? Helper.ConvertDpToPx(40) : Helper.ConvertDpToPx(25))
			{
				RightMargin = Helper.ConvertDpToPx(10),
				LeftMargin = Helper.ConvertDpToPx(10),
				TopMargin = Helper.ConvertDpToPx(5),
				BottomMargin = Helper.ConvertDpToPx(5)
			};

			Focusable = true;
			FocusableInTouchMode = true;
			TimeLabel = new TextView(context)
			{
				LayoutParameters = new LayoutParams(
				LayoutParams.WrapContent,
				LayoutParams.WrapContent)
				{
					Gravity = GravityFlags.Right | GravityFlags.CenterVertical
				}
			};
			TimeLabel.TextSize = Helper.IsTabletDevice() ? 24 : 20;
			TimeLabel.SetTextColor(Color.Red);
			TimeLabel.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;
			TimeLabel.Text = GetTime(_totalDuration);
			TimeLabel.Typeface = Helper.GetCustomRegularFont();
			AddView(TimeLabel);

			StartTimer();
		}

		void StartTimer()
		{
			_activity.RunOnUiThread(() =>
			{
				Timer = new Timer();
				// Interval is in milliseconds, so the default refreshInterval of 1 gives a tick
				// every 1000 ms; each tick removes one second whatever the interval is.
				Timer.Interval = _refreshInterval * 1000;
				Timer.Elapsed += OnTimedEvent;
				Timer.Enabled = true;
			});
		}

		void OnTimedEvent(object sender, ElapsedEventArgs e)
		{
			// Once its screen is destroyed the timer is stopped and released, so no label update,
			// alert or completion action follows on a closed screen.
			if (_activity.IsDestroyed)
			{
				Timer.Stop();
				Timer.Dispose();
				return;
			}
			// The decrement runs on the timer thread, so the label change is marshalled to the UI
			// thread.
			_totalDuration--;
			_activity.RunOnUiThread(() =>
			{
				TimeLabel.Text = GetTime(_totalDuration);
			});

			// Example: starting from 3 seconds, the third tick brings the count to 0, which stops
			// the timer and starts the completion sequence on a pool thread.
			if (_totalDuration == 0)
			{
				Timer.Stop();
				Task.Run(async () =>
				{
					await Prompt.AlertAsync(message);
					// The completion action runs half a second after the alert's OK tap, still off
					// the UI thread.
					await Task.Delay(500);
					CompletedAction?.Invoke();
				});
			}
		}

		public string GetTime(int duration)
		{
			TimeSpan timeSpan = TimeSpan.FromSeconds(_totalDuration);
			return string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
		}
	}
}
